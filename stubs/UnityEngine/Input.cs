// Engine stand-in: UnityEngine.Input. The example and tests set the touches, the mouse and the keys pressed.

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] frameTouches = new Touch[0];
        static readonly bool[] buttons = new bool[3], down = new bool[3], up = new bool[3];
        static readonly System.Collections.Generic.HashSet<KeyCode> keysDown = new System.Collections.Generic.HashSet<KeyCode>();
        static Vector3 lastMousePosition;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>"Mouse X" and "Mouse Y": the mouse's movement since the last frame; other axes are 0.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return mousePosition.x - lastMousePosition.x;
            if (axisName == "Mouse Y") return mousePosition.y - lastMousePosition.y;
            return 0f;
        }

        /// <summary>Presses the key for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>The touches of the next frame (they last one frame).</summary>
        public static void SetTouches(params Touch[] t) { frameTouches = t; }

        /// <summary>Moves the mouse and presses or releases its first button; the down and up flags last one frame.</summary>
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            if (pressed != buttons[0]) { if (pressed) down[0] = true; else up[0] = true; }
            buttons[0] = pressed;
        }

        internal static void EndFrame()
        {
            frameTouches = new Touch[0];
            keysDown.Clear();
            lastMousePosition = mousePosition;
            down[0] = down[1] = down[2] = up[0] = up[1] = up[2] = false;
        }

        internal static void Clear()
        {
            EndFrame();
            buttons[0] = buttons[1] = buttons[2] = false;
            mousePosition = lastMousePosition = Vector3.zero;
        }
    }
}
