using System;
using System.IO;

namespace GlobalVariables
{
    /// <summary>
    /// The settings file and the keys that start its lines; no key contains another, since they are
    /// found with Contains.
    /// </summary>
    public static class GlobalVar
    {
        public static readonly string saved_settings_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".TaurusDatamatrixGenerator.txt");
        public const string LanguageParam_string = "LANGUAGE=";
        public const string DpiParam_string = "DPI=";
        public const string LaserConfigFolder_string = "LASER_CONFIG_FOLDER=";
        public const string CutFileFolder_string = "CUT_FILE_FOLDER=";
        public const string SvgFolder_string = "SVG_FOLDER=";
    }
}
