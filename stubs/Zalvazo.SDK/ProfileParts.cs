// Stand-in for the maker's SDK (not in this project): the parts of the loaded profile that the host
// holds for its plug-ins (set as the profile loads).
using SaiNode.Schema.SD;

namespace Zalvazo.ProfileControl
{
    /// <summary>The profile the host has loaded, with its device's shift states and controls.</summary>
    public partial class ProfileParts
    {
        static readonly ProfileParts s_instance = new ProfileParts();

        public static ProfileParts Instance { get { return s_instance; } }

        public Profile Profile { get; set; }
        public ShiftList ShiftList { get; set; }
        public ControlList ControlList { get; set; }
    }
}
