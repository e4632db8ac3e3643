// Stand-in for UnityEngine.Input: no touches or clicks unless the stand-in's own setters feed them (mouse follows the first touch, as Unity simulates).
namespace UnityEngine
{
    public static class Input
    {
        private static Touch[] s_Touches = new Touch[0];
        private static readonly bool[] s_Buttons = new bool[3];
        private static readonly int[] s_DownFrame = { -1, -1, -1 };
        private static readonly int[] s_UpFrame = { -1, -1, -1 };

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (s_Buttons[button] == pressed) return;
            s_Buttons[button] = pressed;
            if (pressed) s_DownFrame[button] = Time.frameCount;
            else s_UpFrame[button] = Time.frameCount;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches == null ? new Touch[0] : multiTouchEnabled || touches.Length < 2 ? (Touch[])touches.Clone() : new[] { touches[0] };
            if (!simulateMouseWithTouches) return;
            if (s_Touches.Length > 0) mousePosition = s_Touches[0].position;
            bool pressed = false;
            foreach (Touch touch in s_Touches)
            {
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) pressed = true;
            }
            SetMouseButton(0, pressed);
        }
    }
}
