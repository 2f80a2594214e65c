// Stand-in for Unity: Screen, Resolution, SleepTimeout. Plain data holders and the behaviour the game's code relies on.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    // A 1920x1080 display; the host or a test sets another size with SetResolution.
    public static class Screen
    {
        static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1366, height = 768 },
            new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 },
        };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static float dpi { get; set; } = 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution[] resolutions => (Resolution[])modes.Clone();

        // In a window this is the desktop's resolution (the largest mode), full screen it is the screen's.
        public static Resolution currentResolution =>
            fullScreen ? new Resolution { width = width, height = height } : modes[modes.Length - 1];

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
