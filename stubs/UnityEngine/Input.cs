// Stand-in for UnityEngine.Input (Unity engine): keys pressed by the host (Input.PressKey: down for the next frame) and
// mouse button 0 as the host's finger holds it (Input.PressMouse / ReleaseMouse); the finger has no position.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<int> pendingMouseDown = new HashSet<int>();
        static readonly HashSet<int> mouseDown = new HashSet<int>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>();
        static readonly HashSet<int> pendingMouseUp = new HashSet<int>();
        static readonly HashSet<int> mouseUp = new HashSet<int>();

        // Host API: the key goes down during the next frame (and up again after it).
        public static void PressKey(KeyCode key) { pending.Add(key); }

        // Host API: the mouse button (0 = a finger) is held from now on, and goes down during the next frame.
        public static void PressMouse(int button) { mouseHeld.Add(button); pendingMouseDown.Add(button); }

        // Host API: the mouse button is no longer held, and comes up during the next frame.
        public static void ReleaseMouse(int button) { mouseHeld.Remove(button); pendingMouseUp.Add(button); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButton(int button) { return mouseHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
            mouseDown.Clear();
            mouseDown.UnionWith(pendingMouseDown);
            pendingMouseDown.Clear();
            mouseUp.Clear();
            mouseUp.UnionWith(pendingMouseUp);
            pendingMouseUp.Clear();
        }

        internal static void Reset() { pending.Clear(); down.Clear(); pendingMouseDown.Clear(); mouseDown.Clear(); mouseHeld.Clear(); pendingMouseUp.Clear(); mouseUp.Clear(); }
    }
}
