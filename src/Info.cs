using System.Net.NetworkInformation;
using System.Reflection;

namespace RTTrP_Reader
{
    /// <summary>
    /// Provides Info
    /// This class handles global information
    /// </summary>
    public static class Info
    {
        /// <summary>
        /// The current application version
        /// </summary>
        public static System.Version currentAppVersion { get; set; }

        /// <summary>
        /// Gets the application version
        /// </summary>
        public static void getAppVersion()
        {
            // Reads the file version of the executing assembly's file on disk, not its assembly
            // version.
            var version = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            currentAppVersion = new System.Version(version.FileMajorPart, version.FileMinorPart, version.FileBuildPart);
        }
    }
}
