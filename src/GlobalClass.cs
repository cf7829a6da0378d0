/*
 * Holds mutable static settings: a trial flag, the version string, local installer paths, download
 * and version-check addresses, and a start timestamp.
 */
using System;
namespace Radio2MP3Project
{
    static class GlobalClass
    {
        public static bool isTrial = true;
        public static string AppVersion = "3.5.0";

        /// <summary>
        /// Evaluated once at type initialization; the literal backslash assumes Windows path
        /// separators.
        /// </summary>
        public static string updateLocationTrial = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\pelriria-setup-trial.exe";
        public static string updateLocationPro = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\pelriria-setup-pro.exe";
        public static string downlodLocationTrial = @"http://www.product.example/downloads/pelriria-setup.exe";
        public static string downloadLocationPro = @"http://www.product.example/downloads/pelriria-setup-pro.exe";
        public static string getVersionLink = @"http://versions.example/version/index.php";

        /// <summary>
        /// Captured once at type initialization and never refreshed by this class.
        /// </summary>
        public static DateTime today = DateTime.Now;
    }
}
