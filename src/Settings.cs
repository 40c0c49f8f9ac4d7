namespace RTTrP_Reader
{
    /// <summary>
    /// Provides Settings
    /// This class handles user settings
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Whether Loopback capturing is enabled
        /// </summary>
        public static bool LoopbackEnabled { get; set; } = false;

        /// <summary>
        /// Whether Wireless capturing is enabled
        /// </summary>
        public static bool WirelessEnabled { get; set; } = false;

        /// <summary>
        /// The RTTrPM Version
        /// </summary>
        public static int RTTrPMVersion { get; set; } = 3;

        /// <summary>
        /// Whether LatencyTester is enabled
        /// </summary>
        public static bool LatencyTesterEnabled { get; set; } = false;

        /// <summary>
        /// Whether the Advanced window is visible
        /// </summary>
        public static bool advancedWindowVisible = false;

        /// <summary>
        /// Whether the destination port has been set
        /// </summary>
        public static bool destinationPortSet = false;

        /// <summary>
        /// The selected tab
        /// </summary>
        public static int selectedTab = 0;

        /// <summary>
        /// Whether to pause packet parsing
        /// </summary>
        public static bool pauseParsing = false;

        /// <summary>
        /// RTTrPM Filter is active
        /// </summary>
        public static bool RTTrPMFilterActive = false;

        /// <summary>
        /// RTTrPL Universe Modules Filter is active
        /// </summary>
        public static bool RTTrPLUniverseModulesFilterActive = false;

        /// <summary>
        /// RTTrPL Universe Filter is active
        /// </summary>
        public static bool RTTrPLUniverseFilterActive = false;

        /// <summary>
        /// Art-Net Filter is active
        /// </summary>
        public static bool ArtNetFilterActive = false;

        /// <summary>
        /// sACN Filter is active
        /// </summary>
        public static bool sACNFilterActive = false;
    }
}
