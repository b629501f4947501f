// Stand-in for the host program's string resources (Pr0fileEditorForms, not in this project): the English
// strings of the X65 views and force settings page.
namespace Pr0fileEditorForms
{
    public static partial class Localize
    {
        public static string FlightStick { get { return "Stick"; } }
        public static string Throttle { get { return "Throttle"; } }
        public static string Panel { get { return "Panel"; } }
        public static string Test { get { return "Test"; } }
        public static string SetForces { get { return "Set Forces"; } }
        public static string SelectedForce { get { return "Selected Force"; } }
        public static string ForceUnit { get { return "Force Unit"; } }
        public static string Axis { get { return "Axis"; } }
        public static string Force { get { return "Force"; } }
        public static string SaveForces { get { return "Save Forces"; } }
        public static string ReloadLastSavedForces { get { return "Reload Last Saved Forces"; } }
        public static string ResetToDefaultForces { get { return "Reset To Default Forces"; } }
        public static string KilogramsForce { get { return "Kilograms Force"; } }
        public static string NewtonMeters { get { return "Newton Meters"; } }
        public static string PoundsForceFoot { get { return "Pounds Force Foot"; } }
    }
}
