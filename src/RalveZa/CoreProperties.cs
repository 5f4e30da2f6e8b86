using CodeStage.AdvancedFPSCounter;

namespace RalveZa
{
    /// <summary>
    /// The settings the battle core reads as well as the client: the frame rate, debug mode,
    /// pause, and the frame counter's layout. GameProperties forwards its own properties of the
    /// same names here.
    /// </summary>
    public static class CoreProperties
    {
        public static int frameRate;
        public static bool debug;
        public static bool gamePaused;

        public static bool counterEnabled;
        public static OperationMode counterOperationMode;
        public static Labels.LabelAnchor counterFpsAnchor;
        public static bool counterFpsShowAverage;
        public static bool counterFpsShowMilliseconds;
        public static bool counterFpsShowMinMax;
        public static bool counterMemoryEnabled;
        public static Labels.LabelAnchor counterMemoryAnchor;
        public static bool counterMemoryPrecise;
        public static bool counterMemoryAllocated;
        public static bool counterMemoryMono;
        public static bool counterMemoryTotal;
        public static bool counterDeviceEnabled;
        public static Labels.LabelAnchor counterDeviceAnchor;
        public static bool counterDeviceCpu;
        public static bool counterDeviceGpu;
        public static bool counterDeviceRam;
        public static bool counterDeviceScreen;
    }
}
