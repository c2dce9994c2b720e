// Engine stand-in: the immediate-mode GUI (GUI, GUILayout). It draws nothing; a button answers a click of the
// mouse's first button inside its rect in that frame (GUI space: y from the top of the screen).
namespace UnityEngine
{
    public static class GUI
    {
        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;

        internal static bool Clicked(Rect position)
        {
            Vector3 m = Input.mousePosition;
            return enabled && Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
        }

        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        /// <summary>
        /// Unity's GUI.Button reports a click when the mouse button is released inside the rect;
        /// this stub reports it on the press.
        /// </summary>
        public static bool Button(Rect position, string text) { return Clicked(position); }
        public static bool Toggle(Rect position, bool value, string text) { return Clicked(position) ? !value : value; }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (!Clicked(position)) return value;
            float t = (Input.mousePosition.x - position.x) / position.width;
            return Mathf.Lerp(leftValue, rightValue, t);
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Unity scales GUI.matrix here; this stub does nothing, so clicks are tested against
        /// unscaled rects.
        /// </summary>
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
