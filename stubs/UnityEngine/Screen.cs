// Stand-in for Unity (UnityEngine): Screen size (host sets it with SetResolution) and cursor lock
namespace UnityEngine {
    public sealed class Screen {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool lockCursor { get; set; }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }
}
