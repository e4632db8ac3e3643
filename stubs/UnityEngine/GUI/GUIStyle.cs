// Stand-in for UnityEngine.GUIStyle: keeps the look set on it (nothing is drawn).
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            normal.textColor = other.normal.textColor;
            normal.background = other.normal.background;
        }

        public static GUIStyle none { get { return new GUIStyle(); } }

        public string name { get; set; } = string.Empty;
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();

        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
    }
}
