// Stand-in for the maker's SDK and the host's strings (not in this project): what the star view uses
// besides what the rotational view does: a control's place in its device's control list.
using SaiNode;

namespace SaiNode.Schema.SD
{
    public partial class NodeControl
    {
        /// <summary>The place of the control with this hid in its device's control list, or -1.</summary>
        public int Index
        {
            get
            {
                Base controller = this;
                while (controller != null && !(controller is Controller))
                    controller = controller.Parent;
                ControlList controls = controller == null ? null : controller.FindChildRecursive(ControlList.StaticTag) as ControlList;
                return controls == null ? -1 : controls.Controls.FindIndex(control => control.Hid == Hid);
            }
        }
    }
}
