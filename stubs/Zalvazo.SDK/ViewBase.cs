// Stand-in for the maker's SDK (not in this project): the WinForms base class of the view plug-ins.
using System.Windows.Forms;

namespace SaiProfileCommon
{
    public class ViewBase : UserControl
    {
        string m_id;

        /// <summary>The id the host gave the view; views with an id can be shown with SetViewById.</summary>
        public string Id
        {
            get { return m_id; }
        }

        public void SetId(string id)
        {
            m_id = id;
        }
    }
}
