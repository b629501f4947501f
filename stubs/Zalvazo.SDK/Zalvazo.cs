// Stand-in for the maker's SDK (not in this project): the web addresses and folders of the editor.
using System;
using System.IO;

namespace Zalvazo
{
    public static partial class Url
    {
        public const string Zalvazo_Manual = "http://www.vendor.example/manuals/";
        public const string Cyborg_Manual = "http://www.peripherals.example/manuals/";
    }

    /// <summary>The editor's folders, under ZALVAZO_HOME (default: the user's application data).</summary>
    public static partial class Folders
    {
        static string Home
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("ZALVAZO_HOME");
                return string.IsNullOrEmpty(home) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zalvazo") : home;
            }
        }

        public static string Manuals { get { return Path.Combine(Home, "Manuals") + Path.DirectorySeparatorChar; } }
        public static string Manuals_Cyborg { get { return Path.Combine(Home, "Manuals", "Cyborg") + Path.DirectorySeparatorChar; } }
        /// <summary>The folder of the user's profiles (made when first asked for).</summary>
        public static string Profile { get { return Directory.CreateDirectory(Path.Combine(Home, "Profiles")).FullName; } }
    }
}
