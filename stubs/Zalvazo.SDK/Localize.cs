// Stand-in for the host program's string resources (Pr0fileEditorForms, not in this project): its
// English strings and its pictures (blank placeholders).
using System.Drawing;

namespace Pr0fileEditorForms
{
    public static partial class Localize
    {
        static Bitmap Picture()
        {
            return new Bitmap(typeof(Localize).Assembly.GetManifestResourceStream("Pr0fileEditorForms.blank.png"));
        }

        public static Bitmap Image_GalraZoIntro { get { return Picture(); } }
        public static Bitmap Image_DoubleDpiSlider { get { return Picture(); } }
        public static Bitmap Image_PrecisionAim { get { return Picture(); } }

        public static string Cancel { get { return "Cancel"; } }
        public static string ResetToDefaults { get { return "Reset to defaults"; } }
        public static string OK { get { return "OK"; } }
        public static string Apply { get { return "Apply"; } }
        public static string Swatch { get { return "Swatch"; } }
        public static string RGB { get { return "RGB"; } }
        public static string DPISettings { get { return "DPI Settings"; } }
        public static string GridView { get { return "Grid View"; } }
        public static string Product { get { return "Product"; } }
        public static string Settings { get { return "Settings"; } }
        public static string Programming { get { return "Programming"; } }
        public static string Support { get { return "Support"; } }
        public static string Support_Tips_Link { get { return "Startup tips"; } }
        public static string Support_Tips_Link_Tip { get { return "Show the startup tips"; } }
        public static string Support_Download_Link { get { return "Download drivers and software"; } }
        public static string Support_Download_Link_Tip { get { return "Download the newest drivers and software"; } }
        public static string Support_Profile_Link { get { return "Download profiles"; } }
        public static string Support_Profile_Link_Tip { get { return "Download profiles for your games"; } }
        public static string Support_Manual_Link { get { return "View manual"; } }
        public static string Support_Manual_Link_Tip { get { return "View the product manual"; } }
        public static string Support_Contact_Link { get { return "Contact us"; } }
        public static string Support_Contact_Link_Tip { get { return "Contact customer support"; } }
        public static string SelectLanguage { get { return "Select Language"; } }
        /// <summary>Names of the intro texts, RTF resources of the localisation assembly.</summary>
        public static string GalrazoIntro { get { return "GalrazoIntro.rtf"; } }
        public static string CyborgIntro { get { return "CyborgIntro.rtf"; } }
        public static string ProFlightIntro { get { return "ProFlightIntro.rtf"; } }
        public static string ProFlightCombatIntro { get { return "ProFlightCombatIntro.rtf"; } }
        /// <summary>The manual's file name, after the manuals' web address or folder.</summary>
        public static string Manual { get { return "Manual.pdf"; } }
    }
}
