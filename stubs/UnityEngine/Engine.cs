// Stand-in for Unity's player loop. Not Unity: the host (the console player) builds scenes, feeds input and steps frames
// through this class; scripts get Awake, Start, FixedUpdate, Update, coroutines, LateUpdate and OnDestroy as Unity sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        static readonly List<Object> toDestroy = new List<Object>();
        internal static int sequence;

        /// <summary>Script execution order (lower first), as set in Unity's project settings.</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        /// <summary>Builds a scene by name; set by the host. SceneManager.LoadScene hands the name here at the end of the frame.</summary>
        public static Action<string> SceneBuilder;
        internal static string pendingScene;

        /// <summary>Everything the host creates between BeginScene and EndScene wakes together, as a scene file loads.</summary>
        public static void BeginScene() => loading = true;
        public static void EndScene()
        {
            loading = false;
            foreach (MonoBehaviour b in Behaviours().ToList()) if (b.gameObject.activeInHierarchy) Awake(b);
        }

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed);

        internal static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(g => g.components).OfType<MonoBehaviour>()
                .OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0).ThenBy(b => b.order);

        static readonly BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static void Send(MonoBehaviour b, string message)
        {
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, Flags, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try
                {
                    object r = m.Invoke(b, null);
                    if (r is IEnumerator routine) b.StartCoroutine(routine);
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
        }

        internal static void WakeHierarchy(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true)
                         .Where(b => b.gameObject.activeInHierarchy && !b.awoken)
                         .OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0).ThenBy(b => b.order).ToList())
                Awake(b);
        }

        internal static void Awake(Component c)
        {
            if (c is not MonoBehaviour b || b.awoken) return;
            b.awoken = true;
            // No OnEnable follows Awake in this stub, whereas Unity calls OnEnable right after
            // Awake on an enabled script.
            Send(b, "Awake");
        }

        /// <summary>Runs one frame of <paramref name="dt"/> seconds.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            Input.BeginFrame();
            foreach (MonoBehaviour b in Behaviours().Where(Live).ToList())
                if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per Step with Time.deltaTime equal to dt. Unity
            // instead calls it zero or more times a frame on a fixed timestep and reports
            // Time.fixedDeltaTime as deltaTime there.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList()) if (Live(b)) Send(b, "FixedUpdate");
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList()) if (Live(b)) Send(b, "Update");
            // Coroutines of an inactive object are only skipped here and resume once it is active
            // again, while Unity stops them when the object is deactivated.
            foreach (MonoBehaviour b in Behaviours().ToList())
                foreach (Coroutine c in b.coroutines.ToList()) if (b.gameObject.activeInHierarchy) c.Tick();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList()) if (Live(b)) Send(b, "LateUpdate");
            Input.EndFrame();
            FlushDestroyed();
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;

        /// <summary>Host: ends the running game (every object, kept ones too), as quitting the player does.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) Destroy(go);
            FlushDestroyed();
            pendingScene = null;
            Time.time = 0;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null && !go.keepOnLoad) Destroy(go);
            FlushDestroyed();
            BeginScene();
            SceneBuilder?.Invoke(name);
            SceneManagement.SceneManager.active = new SceneManagement.Scene(name);
            EndScene();
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void FlushDestroyed()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go) DestroyHierarchy(go);
                else if (o is Component c) DestroyComponent(c);
                else o.destroyed = true;
            }
        }

        static void DestroyHierarchy(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyHierarchy(child.gameObject);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---- Instantiate: clone a hierarchy and its components' serialized fields; references inside it point at the clone.

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            loading = wasLoading;
            if (!loading && copy.activeInHierarchy) WakeHierarchy(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name + (source.transform.parent == null && !map.Any() ? "(Clone)" : ""),
                source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rs && copy.transform is RectTransform rc) { rc.sizeDelta = rs.sizeDelta; rc.pivot = rs.pivot; }
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            foreach (Component c in source.components.Where(c => !(c is Transform))) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (!f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        /// <summary>
        /// References to objects inside the copied hierarchy are redirected to their clones, and
        /// arrays and generic lists are copied. Any other reference value, such as an instance of a
        /// serializable class, stays shared with the original here, whereas Unity's Instantiate
        /// gives the clone its own copy.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
