/*
 * Wraps a single GridView that fills this control and passes the view name, icon, initialization,
 * profile data and Close on to it. The explicit IDeviceView and IProfileView members go to this
 * wrapper's own base members instead. So Id, SetId, Invalidate, Size and Visible describe the
 * wrapper, not the inner grid.
 */
using System.Windows.Forms;
using System.Drawing;

using SaiNode.Schema.SD;
using SaiProfileCommon;
using Zalvazo.Interfaces;

namespace GridView
{
    public class View : ViewBase, IDeviceView, IProfileView
	{
        GridView m_gridView = null;

        public View()
        {
            // The inner grid is created once here and is not replaced anywhere in this class.
            m_gridView = new GridView();
   
            this.Dock = DockStyle.Fill;
            // Both controls are docked to fill, so the grid always covers the whole area of this
            // wrapper.
            m_gridView.Dock = DockStyle.Fill;

            Controls.Add(m_gridView);

        }

        // Name of the view
        public string ViewName
        {
            get
            {
                return m_gridView.ViewName;
            }
            set
            {
                m_gridView.ViewName = value;
            }
        }

        public System.Drawing.Icon ViewIcon
        {
            get
            {

                return m_gridView.ViewIcon;

            }
            set
            {
                m_gridView.ViewIcon = value;
            }
        }

        public void Initialize(IGetStreamData resources)
        {
            m_gridView.Initialize(resources);
        }

        /// <summary>
        /// Init the profile data
        /// </summary>
        public void InitData(Profile profile, Controller controller)
        {
            m_gridView.InitData(profile, controller);
        }


        /// <summary>
        /// Close the view down
        /// </summary>
        public void Close()
        {
            // This has to be called when the view is discarded so that the inner grid's profile
            // event handlers are unregistered.
            m_gridView.Close();
        }

        #region IDeviceView Members

        void Zalvazo.Interfaces.IDeviceView.SetId(string id)
        {
            // The id is stored on the wrapper's base class; the inner grid does not receive it.
            base.SetId(id);
        }

        #endregion

        #region IProfileView

        void IProfileView.Invalidate()
        {
            base.Invalidate();
        }

        /// <summary>
        /// These explicit members return the wrapper control's own size and visibility.
        /// </summary>
        Size IProfileView.Size { get { return Size; } set { Size = value; } }

        bool IProfileView.Visible { get { return Visible; } set { Visible = value; } }

        string IProfileView.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
