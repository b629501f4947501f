/*
 * A docked grid view that loads its columns from a profile and controller and keeps them current
 * through profile events. The constructor adds the first shift column and registers four event
 * handlers through InitEvents. Close unregisters those same four handlers. InitData and a
 * NewProfileData event both store Profile and Controller and then call ProfileChanged.
 * ProfileChanged runs the base logic and then LoadColumns.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

using Zalvazo.Interfaces;
using Zalvazo.ViewData;
using SaiNode.Schema.SD;

namespace GridView
{
	class GridView : ViewGrid
	{
        /// <summary>
        /// An icon assigned through ViewIcon replaces the embedded resource icon; while it is null,
        /// the getter loads the resource.
        /// </summary>
        Icon m_newIcon = null;

		// Controls whether adding and removing shift states is allowed
        bool m_allowShiftstateManipulation = true;

        /// <summary>
        /// This is only the starting value; the constructor replaces it with the localized name
        /// when one exists.
        /// </summary>
        string m_name = "Grid View";

		public GridView()
		{
            // If the localized string is null, the name stays "Grid View".
            m_name = Pr0fileEditorForms.Localize.GridView != null ? Pr0fileEditorForms.Localize.GridView : "Grid View";
            PR(ViewName + " created");
            DataGrid.AddNewShiftColumn();
            ColumnDraggingEnabled = true;
            VisibleChanged+=new EventHandler(Event_GridView_VisibleChanged);
            InitEvents();
        }

        public bool AllowShiftstateManipulation
        {
            set
            {
                // Skipping an unchanged value avoids pushing the same setting to Grid again. The
                // property has no getter.
                if (value == m_allowShiftstateManipulation)
                    return;

                m_allowShiftstateManipulation = value;
                Grid.AllowAddRemoveShiftstate = value;
            }
        }

        public Icon ViewIcon
        {
            get
            {
                if (m_newIcon != null)
                {
                    return m_newIcon;
                }


                // When no icon has been assigned, each call creates a new Icon from the embedded
                // "GridView.View.ico" stream.
                Assembly asm = Assembly.GetExecutingAssembly();

                return new Icon(asm.GetManifestResourceStream("GridView.View.ico"));
            }
            set
            {
                m_newIcon = value;
            }
        }

        public string ViewName
        {
            get
            {
                return m_name;
            }
            set
            {
                // The log message is built before the assignment, so it shows both the old and the
                // new name.
                PR("<" + m_name + "> now known as <" + value + ">");
                m_name = value;
            }
        }

        public void Initialize(IGetStreamData resources)
        {
        }

		public void Close()
		{
            ProfileEvents.NewProfileData.Unregister(new Handler<Zalvazo.CustomArgs.NewProfileDataArgs>(Event_NewProfileData));
            ProfileEvents.ShiftStateAdded.Unregister(new Handler<Zalvazo.CustomArgs.ShiftStateAddedArgs>(NewShift));
            ProfileEvents.ShiftStateDeleted.Unregister(new Handler<Zalvazo.CustomArgs.ShiftStateDeletedArgs>(DelShift));
            ProfileEvents.ControlDataChange.Unregister(new Handler<Zalvazo.CustomArgs.ControlDataChangeArgs>(ControlDataChanged));

            PR(ViewName + ": Closed");
		}



        /// <summary>
        /// Both values must be stored before ProfileChanged runs, because LoadColumns reads them.
        /// </summary>
        public void InitData(Profile profile, Controller controller)
        {
            Profile = profile;
            Controller = controller;
            ProfileChanged();
        }

        public void InitEvents()
        {
            PR("GridView: Init events");
            ProfileEvents.NewProfileData.Register(new Handler<Zalvazo.CustomArgs.NewProfileDataArgs>(Event_NewProfileData));
            ProfileEvents.ShiftStateAdded.Register(new Handler<Zalvazo.CustomArgs.ShiftStateAddedArgs>(NewShift));
            ProfileEvents.ShiftStateDeleted.Register(new Handler<Zalvazo.CustomArgs.ShiftStateDeletedArgs>(DelShift));
            ProfileEvents.ControlDataChange.Register(new Handler<Zalvazo.CustomArgs.ControlDataChangeArgs>(ControlDataChanged));
        }

        protected override void ProfileChanged()
        {
			// The base update runs before the columns are rebuilt from the current Profile and
			// Controller.
			base.ProfileChanged();


            LoadColumns(Profile, Controller);


        }

		/// <summary>
		/// The body is empty, so every diagnostic message passed in here is discarded.
		/// </summary>
		static void PR(string message)
		{
		}


        private void Event_NewProfileData(Zalvazo.CustomArgs.NewProfileDataArgs args)
        {
            Profile = args.Profile;
            Controller = args.Controller;
            PR("GridView: Calling Profile changed in Grid view");
            ProfileChanged();
        }

        private void Event_GridView_VisibleChanged(object sender, EventArgs e)
        {
            // This returns early when no event hub is set, so no broadcast is attempted.
            if (this.ProfileEvents == null)
                return;

            // A broadcast is sent only when the view becomes visible; hiding it sends nothing.
            if (this.Visible)
            {
                this.ProfileEvents.ToolStripVisible.Broadcast(new Zalvazo.CustomArgs.ToolStripVisibleArgs(true));
            }
        }
	}
}
