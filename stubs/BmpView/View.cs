// Stand-in for the host's bitmap view plug-in (BmpView.dll, not in this project): a plain view that
// lets the devices' Views() hand it to the host. It shows its name and nothing of the skin.
using System.Drawing;
using System.Windows.Forms;
using SaiNode.Schema.SD;
using Zalvazo.Interfaces;

namespace BmpView
{
    public class View : SaiProfileCommon.ViewBase, IProfileView, IDeviceView
    {
        readonly Label m_label = new Label();

        public View()
        {
            ViewName = "Bitmap View";
            Dock = DockStyle.Fill;
            m_label.Dock = DockStyle.Fill;
            m_label.TextAlign = ContentAlignment.MiddleCenter;
            m_label.ForeColor = Color.Gray;
            Controls.Add(m_label);
        }

        public string ViewName { get; set; }
        public Icon ViewIcon { get; set; }

        public void Initialize(IGetStreamData resources)
        {
        }

        public void InitData(Profile profile, Controller controller)
        {
            m_label.Text = ViewName + (profile == null ? "" : ": " + profile.Name);
        }

        public void Close()
        {
        }
    }
}
