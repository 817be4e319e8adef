// Stand-in for Unity's Input, Time and KeyCode: the host feeds keys and the mouse; the loop turns them into
// per-frame down/held/up states.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();
        static Vector3 lastMouse;
        static Vector2 mouseDelta;

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: the key goes down (press=true) or up at the start of the next frame.</summary>
        public static void Feed(KeyCode key, bool press) { lock (queued) queued.Add((key, press)); }

        internal static void BeginFrame()
        {
            lock (queued)
            {
                // One change per key a frame, so a press and its release land in consecutive frames.
                var seen = new HashSet<KeyCode>();
                foreach (var q in queued.ToList())
                {
                    if (!seen.Add(q.key)) continue;
                    queued.Remove(q);
                    if (q.press && held.Add(q.key)) down.Add(q.key);
                    if (!q.press && held.Remove(q.key)) up.Add(q.key);
                }
            }
            mouseDelta = new Vector2(mousePosition.x - lastMouse.x, mousePosition.y - lastMouse.y);
            lastMouse = mousePosition;
        }

        internal static void EndFrame() { down.Clear(); up.Clear(); }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>"Mouse X"/"Mouse Y": the mouse's movement this frame, scaled as Unity's default axis (0.1 a pixel).</summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Mouse X" => mouseDelta.x * 0.1f,
            "Mouse Y" => mouseDelta.y * 0.1f,
            _ => 0,
        };
    }
}
