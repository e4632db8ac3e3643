// Stand-in for UnityEngine.Screen: a 1080x1920 portrait phone screen by default; the stand-in's SetResolution changes it.
namespace UnityEngine
{
    public static class Screen
    {
        private static ScreenOrientation s_Requested = ScreenOrientation.Portrait;

        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static ScreenOrientation orientation
        {
            get
            {
                if (s_Requested != ScreenOrientation.AutoRotation) return s_Requested;
                return width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            }
            set
            {
                s_Requested = value;
                bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
                bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
                if ((landscape && width < height) || (portrait && width > height))
                {
                    int w = width;
                    width = height;
                    height = w;
                }
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
