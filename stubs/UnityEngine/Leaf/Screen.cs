// Stand-in for UnityEngine's Screen, ScreenOrientation and SystemInfo (engine not available here): a 1080x1920 portrait phone screen.
namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public static class Screen
    {
        internal static int sWidth = 1080, sHeight = 1920;

        public static int width => sWidth;
        public static int height => sHeight;
        public static Rect safeArea => new Rect(0, 0, sWidth, sHeight);
        public static Resolution currentResolution => new Resolution { width = sWidth, height = sHeight };
        /// <summary>
        /// Only stored here; Unity rotates the screen, swapping width and height.
        /// </summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Standalone PC";
    }
}
