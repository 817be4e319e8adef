/*
 * Builds scene objects in code as a scene file would hold them. Obj, UI and Text create named
 * objects under a parent. Add reuses or attaches a component and fills its fields by name through
 * Set, which uses Field to find any field, private or inherited. Placeholder and BlankSprite make
 * empty named assets for art fields, and Find looks objects up by name among Engine.Objects.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

namespace SOLNETIA.Player
{
    /// <summary>What a scene file holds, said in code: objects, their components and serialized fields.</summary>
    public static class SceneKit
    {
        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            // With worldPositionStays false the new object sits at its parent's origin, so
            // positions that callers set afterwards are relative to the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A UI object (RectTransform) under <paramref name="parent"/>; its position is in screen pixels.</summary>
        public static GameObject UI(string name, Transform parent, float x = 0, float y = 0, params Type[] components)
        {
            // RectTransform comes first in the component list, so the object is a UI object before
            // the caller's components are added.
            GameObject go = Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            var t = UI(name, parent, x, y).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            // An existing component of T is reused. A component created through Obj's type list,
            // such as a Camera or BoxCollider, gets its fields set here instead of gaining a
            // duplicate.
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            // Fields are set in the order given; a wrong name throws from Set as soon as the scene
            // is built.
            foreach (var (field, value) in fields) Set(c, field, value);
            return c;
        }

        /// <summary>Sets a serialized field, private or not, as the inspector would.</summary>
        public static void Set(object target, string field, object value)
        {
            FieldInfo f = Field(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
            f.SetValue(target, value);
        }

        /// <summary>
        /// Unlike Set, a missing field gives null here, which reads the same as a field holding
        /// null.
        /// </summary>
        public static object Get(object target, string field) => Field(target.GetType(), field)?.GetValue(target);

        static FieldInfo Field(Type t, string field)
        {
            // The chain is searched from the most derived type up with DeclaredOnly, so private
            // fields of base classes are found. Where a subclass hides a base field of the same
            // name, the subclass's field wins.
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>A blank placeholder for missing art (sprites, clips, fonts).</summary>
        public static T Placeholder<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };
        public static Sprite BlankSprite(string name)
        {
            // A 1x1 texture with its full rect and a centred pivot, which is enough for an Image
            // to hold a sprite.
            Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        /// <summary>
        /// Among objects sharing a name, active ones sort first because true orders above false in
        /// a descending sort; the sort is stable, so ties keep Engine.Objects order. The result is
        /// null when no object has the name.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.Objects.Where(g => g.name == name).OrderByDescending(g => g.activeInHierarchy).FirstOrDefault();
    }
}
