// Stand-in for the host program's string resources (Pr0fileEditorForms, not in this project): the
// English strings of the instrument panel's programming page.
namespace Pr0fileEditorForms
{
    public static partial class Localize
    {
        public static string ExportProgramming { get { return "Export"; } }
        public static string ImportProgramming { get { return "Import"; } }
        public static string Red { get { return "Red"; } }
        public static string Amber { get { return "Amber"; } }
        public static string Green { get { return "Green"; } }
        public static string Delete { get { return "Delete"; } }
    }
}
