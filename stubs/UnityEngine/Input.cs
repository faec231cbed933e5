// Stands in for UnityEngine.Input: mouse (pointer) and key state fed by StandIn.Host, edges last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only None and Escape are defined in this stub, while Unity's KeyCode names the full set of
    /// keys and mouse buttons.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        internal const int PointerDown = 0;
        internal const int PointerMove = 1;
        internal const int PointerUp = 2;

        struct Pending
        {
            public int kind;
            public Vector2 pos;
        }

        static readonly List<Pending> s_pending = new List<Pending>();
        static readonly List<KeyCode> s_pendingKeys = new List<KeyCode>();
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static bool s_held;
        static bool s_down;
        static bool s_up;
        static Vector3 s_mouse;

        public static bool multiTouchEnabled { get; set; } = true;

        public static Vector3 mousePosition => s_mouse;

        /// <summary>A desktop player: the pointer is the mouse, never a touch.</summary>
        public static int touchCount => 0;
        /// <summary>
        /// Only button 0 ever reads as held here. Unity also reports the right and middle buttons,
        /// 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        internal static void Queue(int kind, Vector2 pos) => s_pending.Add(new Pending { kind = kind, pos = pos });
        internal static void QueueKey(KeyCode key) => s_pendingKeys.Add(key);

        /// <summary>Clears last frame's edges and applies what the host queued since.</summary>
        internal static void BeginFrame()
        {
            s_down = s_up = false;
            s_keysDown.Clear();
            foreach (Pending p in s_pending)
            {
                s_mouse = new Vector3(p.pos.x, p.pos.y, 0f);
                if (p.kind == PointerDown)
                {
                    s_held = s_down = true;
                }
                else if (p.kind == PointerUp)
                {
                    s_held = false;
                    s_up = true;
                }
            }
            s_pending.Clear();
            s_keysDown.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
        }

        internal static void Reset()
        {
            s_pending.Clear();
            s_pendingKeys.Clear();
            s_keysDown.Clear();
            s_held = s_down = s_up = false;
            s_mouse = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}
