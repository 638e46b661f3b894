// Stand-in for UnityEngine.Screen, SleepTimeout and QualitySettings, written for this project's
// host; not Unity's code. The screen is a 1080 x 1920 phone at 320 dpi.
namespace UnityEngine {
    public static class Screen {
        // Settable by the host and tests; Unity's are read-only.
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings {
        public static int vSyncCount { get; set; } = 1;
    }
}
