// Stand-in for UnityEngine.GUI (immediate-mode debug GUI): nothing is drawn or pressed on this device, so buttons answer false.
namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin s_Skin;

        public static GUISkin skin
        {
            get { return s_Skin ?? (s_Skin = new GUISkin()); }
            set { s_Skin = value; }
        }

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
    }
}
