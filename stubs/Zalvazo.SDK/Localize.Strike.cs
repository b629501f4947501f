// Stand-in for the host program's string resources (Pr0fileEditorForms, not in this project): the English
// strings and help pictures (blank placeholders) of the Strike 5 and Strike 7 pages.
using System.Drawing;

namespace Pr0fileEditorForms
{
    public static partial class Localize
    {
        // Also used by other parts: Save and SaveAs (views), Mode (mouse DPI), Image_LightingAdjustment (mouse lighting).
        public static string Save { get { return "Save"; } }
        public static Bitmap Image_LightingAdjustment { get { return Picture(); } }

        public static string Launcher { get { return "Launcher"; } }
        public static string SelectAnApplication { get { return "Select an application"; } }
        public static string BrowseForApps { get { return "Browse"; } }
        public static string Strike7LauncherAppTitle { get { return "Choose the programs the keyboard's screen launches"; } }
        public static string Strike7CommandIconsTitle { get { return "Choose the icons of the screen's keys"; } }
        public static string SelectAnIcon { get { return "Select an icon"; } }
        public static string ImportImage { get { return "Import image"; } }
        public static string Macros { get { return "Macros"; } }
        public static string EditCommands { get { return "Edit commands"; } }
        public static string Unprogrammed { get { return "&Unprogrammed"; } }
        public static string Fallback { get { return "&Fallback"; } }
        public static Bitmap Image_Strike7_LauncherHelp { get { return Picture(); } }
        public static Bitmap Image_Strike7_TFTHelp { get { return Picture(); } }
        public static string Strike5LauncherTitle { get { return "Choose the programs the keyboard launches"; } }
        public static string Lighting { get { return "Lighting"; } }
        public static string Strike5LightingTitle { get { return "Choose the colour of each mode"; } }
        public static Bitmap Image_Strike5_LauncherHelp { get { return Picture(); } }
    }
}
