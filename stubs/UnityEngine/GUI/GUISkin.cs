// Stand-in for UnityEngine.GUISkin: the styles GUI draws with.
namespace UnityEngine
{
    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button", fontSize = 0, alignment = TextAnchor.MiddleCenter };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", wordWrap = true };
    }
}
