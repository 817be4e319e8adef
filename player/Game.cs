using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SOLNETIA.Player
{
    /// <summary>The host: starts the game at a scene, steps frames and turns typed commands into input.</summary>
    public static class Game
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>Real-time pacing of frames (off in tests).</summary>
        public static bool Paced;
        static GameObject hovered;

        public static void Start(string scene = Scenes.First)
        {
            Engine.SceneBuilder = Scenes.Build;
            Engine.Reset();
            Engine.LoadScene(scene);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                DateTime begun = DateTime.UtcNow;
                Engine.Step(FrameTime);
                if (!Paced) continue;
                TimeSpan left = TimeSpan.FromSeconds(FrameTime) - (DateTime.UtcNow - begun);
                if (left > TimeSpan.Zero) System.Threading.Thread.Sleep(left);
            }
        }

        public static void Wait(float seconds) => Frames(Math.Max(1, (int)Math.Round(seconds / FrameTime)));

        /// <summary>A key goes down this frame and up the next; held keys stay down for <paramref name="seconds"/>.</summary>
        public static void Press(KeyCode key, float seconds = 0)
        {
            Input.Feed(key, true);
            Frames(1);
            if (seconds > 0) Wait(seconds);
            Input.Feed(key, false);
            Frames(1);
        }

        public static void MoveMouse(Vector3 screen) { Input.mousePosition = screen; Frames(1); }

        /// <summary>Where an object is drawn: UI in screen pixels, world objects through the main camera.</summary>
        public static Vector3 ScreenPoint(GameObject go)
        {
            if (go.GetComponentInParentCanvas()) return go.transform.position;
            Camera cam = Camera.main;
            return cam == null ? Vector3.zero : cam.WorldToScreenPoint(go.transform.position);
        }

        static bool GetComponentInParentCanvas(this GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent) if (t.GetComponent<Canvas>() != null) return true;
            return false;
        }

        static bool Shown(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent) if (t.GetComponent<Canvas>() is Canvas c && !c.enabled) return false;
            return go.activeInHierarchy;
        }

        /// <summary>Moves the mouse over the object, pointer-enters it if it is UI (and exits the last one).
        /// UI under a disabled canvas is not drawn, so it can't be pointed at.</summary>
        public static void Hover(GameObject go)
        {
            if (go.GetComponentInParentCanvas() && !Shown(go)) throw new ArgumentException($"'{go.name}' isn't shown");
            var data = new PointerEventData { position = ScreenPoint(go) };
            if (hovered != null && hovered != go)
                foreach (var h in hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
            Input.mousePosition = ScreenPoint(go);
            if (hovered != go && go.GetComponentInParentCanvas())
                foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
            hovered = go.GetComponentInParentCanvas() ? go : null;
            Frames(1);
        }

        public static void Unhover()
        {
            if (hovered != null)
                foreach (var h in hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData());
            hovered = null;
            Input.mousePosition = new Vector3(-1000, -1000, 0);
            Frames(1);
        }

        /// <summary>A left click where the object is drawn: the button goes down, then up; UI gets its click event.</summary>
        public static void Click(GameObject go)
        {
            Hover(go);
            Input.Feed(KeyCode.Mouse0, true);
            Frames(1);
            Input.Feed(KeyCode.Mouse0, false);
            if (go.GetComponentInParentCanvas())
                foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData { position = Input.mousePosition });
            Frames(1);
        }

        static T[] GetComponents<T>(this GameObject go) => go.GetComponentsInChildren<T>(true).Where(c => ((Component)(object)c).gameObject == go).ToArray();
    }
}
