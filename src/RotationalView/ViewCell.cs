/*
 * Shows one Grid cell, picked by a hid, for the displayed shift, for a parent control to paint and
 * drive with the mouse. InitData or a NewProfileData event supplies Profile and Controller.
 * ProfileChanged then clears the shift so that CurrentShiftChanged falls back to the first saved
 * one, rebuilds a one-column grid, takes its first cell and sizes the control to it. Notifications
 * events are rebroadcast through the IProfileEvents given to InitEvents, whose handlers rebuild,
 * re-mark or repaint, so InitEvents must come first and Close undoes it. Rectangles come from
 * Location, so the parent works in its own coordinates.
 */
using System.Windows.Forms;
using System.Drawing;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Zalvazo.ViewData;
using SaiInplaceEdit;
using SaiNode;
using SaiNode.Schema.SD;
using System;
using Cursor = System.Windows.Forms.Cursor;

namespace RotationalView
{
    internal class ViewCell : UserControl
    {
        /// <summary>
        /// Identifies the cell that Grid.AddColumn builds the column for; it is fixed at
        /// construction.
        /// </summary>
        private uint m_cellHid = 0;
        private Grid m_grid = new Grid();
        private Notifications m_notifications;
        protected Notifications Notifications
        {
            get { return m_notifications; }
            set { m_notifications = value; }
        }

        /// <summary>
        /// Set only by InitEvents. NewShift, DelShift, ChangeHandler and Close use it without a
        /// null check, so InitEvents must run before any of them.
        /// </summary>
        private Zalvazo.Interfaces.IProfileEvents profileEvents;
        protected Zalvazo.Interfaces.IProfileEvents ProfileEvents { get { return profileEvents; } }

        public Grid Grid { get { return m_grid; } }

        public enum CellType
        {
            NONE,
            BUTTON,
            MOUSE,
            MINISTICK,
            AXIS,
            POV
        }

        /// <summary>
        /// Set by CurrentShiftChanged from the runtime type of m_cell; it stays NONE when the cell
        /// matches none of the known kinds.
        /// </summary>
        private CellType m_cellType = CellType.NONE;
        public CellType cellType { get { return m_cellType ; } }

        private Profile profile = null;
        protected Profile Profile { get { return profile; } set { profile = value; } }
        private Controller controller = null;
        protected Controller Controller { get { return controller; } set { controller = value; } }

        /// <summary>
        /// The first non-null cell of column 0 after the last rebuild. It keeps the previous cell
        /// if a rebuild finds none, and PaintCell and the mouse methods need it set.
        /// </summary>
        private ICell m_cell;

        /// <summary>
        /// Recreated on each column rebuild. It carries the cursor position and hover token from
        /// MouseMoveInCell to MouseClickInCell and PaintCell.
        /// </summary>
        private CellHitTest m_cellHitTest;
        /// <summary>
        /// This control's bounds in parent coordinates, as Location plus Size; the location and
        /// size handlers keep it current.
        /// </summary>
        private Rectangle m_cellRect;

        /// <summary>
        /// Passed through to ICell.Clicked as the owning control.
        /// </summary>
        private UserControl m_parent;
        public UserControl parent { get { return m_parent; } set { m_parent = value; } }

        public ViewCell(uint cellHid)
        {
            InitializeComponent();
            m_cellHid = cellHid;

            // Stays hidden until its owner shows it; OnVisibleChanged repaints once it becomes
            // visible.
            Visible = false;

            // Cell edits raise events on this local Notifications object, and the handlers below
            // rebroadcast them through ProfileEvents.
            m_notifications = new Notifications();
            m_notifications.DataChanged += new Notifications.DataChangeNotification(ChangeHandler);
            m_notifications.NewShift += new Notifications.ShiftNotification(NewShift);
            m_notifications.DelShift += new Notifications.ShiftNotification(DelShift);
            SizeChanged += new EventHandler(ViewCell_SizeChanged);
            LocationChanged += new EventHandler(ViewCell_LocationChanged);
            BackColor = Color.Transparent;

        }

        void ViewCell_LocationChanged(object sender, EventArgs e)
        {
            m_cellRect = new Rectangle(Location, Size);
        }

        void ViewCell_SizeChanged(object sender, EventArgs e)
        {
            m_cellRect = new Rectangle(Location, Size);
        }

        public Shift CurrentDisplayedShift
        {
            get { return sCurrentDisplayedShift; }
            set
            {
                // The reference check skips the rebuild for the same shift. It also ends the
                // recursion when CurrentShiftChanged assigns its fallback shift.
                if (ReferenceEquals(sCurrentDisplayedShift, value))
                    return;

                // Any open in-place editor is closed before the grid it edits is replaced.
                InplaceEditManager.Instance.Close(true);
                sCurrentDisplayedShift = value;
                CurrentShiftChanged();
            }
        }

        private Shift sCurrentDisplayedShift = null;

        /// <summary>
        /// Rebuilds the single column for the displayed shift. When no shift is set, it picks a
        /// fallback and re-enters through the CurrentDisplayedShift setter.
        /// </summary>
        private void CurrentShiftChanged()
        {
            // With no shift, the first child of the shift list is used unless it is a
            // NotSavedNode. With no list, no children or an unsaved first child, the method
            // returns and the existing grid is left unchanged.
            if (sCurrentDisplayedShift == null)
            {
                ShiftList sl = Controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
                if (sl != null)
                {
                    Base bs = null;
                    if (sl.NChildren > 0)
                    {

                        bs = sl.GetChild(0);

                    }
                    if ((bs != null) && (bs.GetType().Name != "NotSavedNode"))
                    {
                        // The setter calls back into this method with a non-null shift, and that
                        // call does the rebuild.
                        CurrentDisplayedShift = bs as Shift;
                        return;
                    }
                }
                return;
            }

            // The use of column 0 below assumes AddSingleCellColumn added a column, which it does
            // only when Controller and Profile are set.
            m_grid.Columns.Clear();
            AddSingleCellColumn(m_cellHid, sCurrentDisplayedShift);

            HeaderCell HC = m_grid.Columns[0].Header as HeaderCell;
            if(HC!=null)
            {
                // This view shows one fixed shift column, so its header cannot be deleted and
                // hides the shift name.
                HC.AllowDelete       = false;
                HC.ShowShiftName    =false;
            }

            // Only the first non-null cell is used, and both breaks leave the loop there. The type
            // checks run in order, so a cell matching several types keeps the last match, with POV
            // taking precedence.
            foreach (ICell cell in m_grid.Columns[0].OrderedCells)
            {
                if (cell != null)
                {
                    m_cell = cell;
                    CellAxis cellAxis = m_cell as CellAxis;
                    CellButton cellButton = m_cell as CellButton;
                    CellMiniStick cellMini = m_cell as CellMiniStick;
                    CellMousePointer cellMouse = m_cell as CellMousePointer;
                    Hat cellPOV = m_cell as Hat;
                    m_cellType = CellType.NONE;
                    if (cellAxis != null) m_cellType = CellType.AXIS;
                    if (cellButton != null) m_cellType = CellType.BUTTON;
                    if (cellMini != null) m_cellType = CellType.MINISTICK;
                    if (cellMouse != null) m_cellType = CellType.MOUSE;
                    if (cellPOV != null)
                    {
                        m_cellType = CellType.POV;break;
                    }
                    break;
                }
            }

            if (m_cell != null)
            {

                // The control takes the cell's height and the column's width, so the rectangle
                // later passed to Paint fits the cell.
                Height = m_cell.Height;
                Width = m_grid.Columns[0].Width;
            }
            // Raised explicitly so that m_cellRect and SizeChanged listeners update even when the
            // new size equals the old one.
            OnSizeChanged(new EventArgs());
            Invalidate(true);
        }

        /// <summary>
        /// Looks up the control and shift lists under Controller and the command list under
        /// Profile. It then adds the column for cellHid and newShift, resets hit-test state and
        /// refreshes the grid. It returns without changes when Controller or Profile is null.
        /// </summary>
        protected void AddSingleCellColumn(uint cellHid,Shift newShift)
        {
            if ((Controller == null) || (Profile == null))
                return;

            ControlList cl = Controller.FindChildRecursive(ControlList.StaticTag) as ControlList;
            ShiftList sl = Controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
            CommandList coml = Profile.FindChildRecursive(CommandList.StaticTag) as CommandList;

            m_grid.AddColumn(cellHid, newShift, Profile, coml, cl, sl, Notifications);
            m_cellHitTest = new CellHitTest();


            UpdateGrid(Profile, coml, cl, sl);

        }

        /// <summary>
        /// Clearing the shift first forces CurrentShiftChanged down its fallback path, so it
        /// selects the first saved shift of the current controller.
        /// </summary>
        protected void ProfileChanged()
        {
            sCurrentDisplayedShift = null;
            CurrentShiftChanged();
        }


        /// <summary>
        /// Sets the data directly, the same way NewProfileData does from an event.
        /// </summary>
        public void InitData(Profile profile, Controller controller)
        {
            Profile = profile;
            Controller = controller;
           
            ProfileChanged();
        }

        /// <summary>
        /// These events are the ones Close unregisters.
        /// </summary>
        public void InitEvents(Zalvazo.Interfaces.IProfileEvents events)
        {
            // Stored so that the private Notifications handlers and Close reach the same event hub
            // the handlers are registered on.
            profileEvents = events;
            events.NewProfileData.Register(new Handler<NewProfileDataArgs>(NewProfileData));
            events.ShiftStateAdded.Register(new Handler<ShiftStateAddedArgs>(NewShift));
            events.ShiftStateDeleted.Register(new Handler<ShiftStateDeletedArgs>(DelShift));
            events.ControlDataChange.Register(new Handler<ControlDataChangeArgs>(ControlDataChanged));
            events.ShiftStateSelectionChange.Register(new Handler<ShiftStateSelectionChangeArgs>(ShifttStateSelectionChange));
        
        }

        public void NewProfileData(NewProfileDataArgs args)
        {

            Profile = args.Profile ;
            Controller = args.Controller ;

            ProfileChanged();

        }
    
        /// <summary>
        /// For each unsaved shift node in shiftList, gives the grid's new-shift column header
        /// references to that node's Shift child. Cell marks are refreshed whether or not a
        /// new-shift column exists.
        /// </summary>
        protected void UpdateGrid(Profile profile, CommandList commandList, ControlList controlList, ShiftList shiftList)
        {
            if (m_grid != null)
            {
                if (m_grid.NewShiftColumn != null)
                {
                    foreach (Base b in shiftList)
                    {
                        NotSavedNode ns = b as NotSavedNode;
                        if (ns != null)
                        {
                            Shift s = ns.FindChild(Shift.StaticTag) as Shift;
                            if (s != null)
                                m_grid.NewShiftColumn.Header.SetReferences(profile, controlList, commandList, shiftList, s, null, null, Notifications);
                        }

                    }

                }
            }

            SetCellEnabledStates();

        }

        /// <summary>
        /// Draws the cell, then its hover highlight for the current token, then the left, bottom
        /// and right border lines; the top edge is not drawn. Coordinates come from Location, so
        /// graphics must be the parent's surface, and m_cell must already be set.
        /// </summary>
        public void PaintCell(Graphics graphics)
        {
            m_cell.Paint(graphics, m_cellRect);
            m_cell.HotTrack(graphics, m_cellRect, m_cellHitTest.token, m_mouseInCell);

            Point P0 = Location;
            Point P1 = new Point(Location.X , Location.Y + Size.Height );
            Point P2 = new Point(Location.X + Size.Width, Location.Y + Size.Height);
            Point P3 = new Point(Location.X +Size.Width , Location.Y);

            graphics.DrawLine(SystemPens.ControlDarkDark, P0, P1);
            graphics.DrawLine(SystemPens.ControlDarkDark, P1, P2);
            graphics.DrawLine(SystemPens.ControlDarkDark, P2, P3);

        }
        private bool m_mouseInCell = false;
        public bool MouseInCell { get { return m_mouseInCell; } set { m_mouseInCell = value; } }

        /// <summary>
        /// Uses the cursor position recorded by the last MouseMoveInCell. Inside the hit-tested
        /// cell rectangle, the hit details and token go to Clicked; otherwise the click is passed
        /// at (0, 0) with the whole cell rectangle and token 0.
        /// </summary>
        public void MouseClickInCell(MouseEventArgs mouseArgs)
        {
            Rectangle Hit = m_cellHitTest.cellRectangle;
            if (Hit.Contains(m_cellHitTest.CursorPosition.X, m_cellHitTest.CursorPosition.Y))
            {
                m_cell.Clicked(m_cellHitTest.CursorPosition.X, m_cellHitTest.CursorPosition.Y, m_cellHitTest.hitRectangle, m_cellHitTest.cellRectangle, m_parent, mouseArgs, m_cellHitTest.token);
            }
            else
            {
                m_cell.Clicked(0, 0, m_cellRect, m_cellRect,m_parent,mouseArgs,0);
            }
        }

        /// <summary>
        /// Records the cursor and asks the cell to hit-test it against this control's bounds in
        /// parent coordinates. It returns true only when the hit changes the hover token, e.g.
        /// token 2 before and 3 after, which tells the caller a repaint is needed. No cell or no
        /// hit gives false.
        /// </summary>
        public bool MouseMoveInCell(Point Location)
        {
            bool hit = false;
            if (m_cell != null)
            {
                m_cellHitTest.CursorPosition = Location;
                int tokenStart = m_cellHitTest.token;

                if (m_cell.HitTest(new Rectangle(this.Location, this.Size), m_cellHitTest))
                {
                    // The cell chooses the cursor shape for the part under the pointer.
                    Cursor.Current = m_cellHitTest.cursorType;

                    hit = (tokenStart != m_cellHitTest.token);
                    
                }
            }

            return hit;
            
        }

        public void ShowRightClickMenu(MouseEventArgs mouseArgs)
        {
             // The event is rebuilt with the button forced to Right, so the cell handles it as a
             // right click whatever button triggered it. The cell rectangle is passed for both
             // rectangles, and the token is 1.
             mouseArgs = new MouseEventArgs(MouseButtons.Right, mouseArgs.Clicks, mouseArgs.X, mouseArgs.Y, mouseArgs.Delta);
            m_cell.Clicked(mouseArgs.X, mouseArgs.Y, m_cellRect, m_cellRect, m_parent, mouseArgs, 1);
        }

         protected override void OnVisibleChanged(EventArgs e)
         {
 	            base.OnVisibleChanged(e);

                if(Visible)
                {
                    Invalidate();
                    
                }
         }

        private static void PR(string Msg)
        {
            System.Diagnostics.Debug.WriteLine(Msg);

        }

        /// <summary>
        /// Refreshes the shift list's button list, then calls MarkAsShiftButton on every cell of
        /// every column, row by row.
        /// </summary>
        private void SetCellEnabledStates()
        {
            //cells can be enabled or disabled based on shift state and the current shift list
            if (Controller != null && m_grid != null)
            {
                ShiftList sl = Controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
                if (sl != null)
                {
                    sl.UpdateShiftButtonList();

                    if (m_grid.Columns.Count > 0)
                    {
                            // The row count comes from column 0, so every column must hold at
                            // least that many cells.
                            for (int j = 0, cellCount = m_grid.Columns[0].CellCount; j < cellCount; j++)
                            {
                                foreach (Column c in m_grid.Columns)
                                {
                                    c.Cells[j].MarkAsShiftButton();
                                }
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Raised by the local Notifications when a shift is added, and republished on
        /// ProfileEvents as a ShiftStateAdded event.
        /// </summary>
        private void NewShift(Shift shift)
        {
            ProfileEvents.ShiftStateAdded.Broadcast(new ShiftStateAddedArgs( shift));
        }

        protected void NewShift(ShiftStateAddedArgs args)
        {
            CurrentShiftChanged();//this will fall back if needed and update the grid as well.
        }

        /// <summary>
        /// Republishes a local shift deletion on ProfileEvents, identified by the shift's Guid.
        /// </summary>
        private void DelShift(Shift shift)
        {
            ProfileEvents.ShiftStateDeleted.Broadcast(new ShiftStateDeletedArgs( shift.Guid));
        }
      
        /// <summary>
        /// Removes the first column whose header shift has the deleted Guid; columns without a
        /// HeaderCell header are skipped.
        /// </summary>
        protected void DelShift(ShiftStateDeletedArgs args)
        {
            Guid oldShift = args.ShiftState ;
            Column oldColumn = null;
            foreach (Column C in m_grid.Columns)
            {
                HeaderCell HC = C.Header as HeaderCell;
                if (HC != null)
                {
                    if (oldShift == HC.Shift.Guid)
                    {
                        oldColumn = C;
                        break;
                    }
                }
            }
            if (oldColumn != null)
                m_grid.Columns.Remove(oldColumn);
            // A deleted displayed shift gives way to the first saved one left.
            if (sCurrentDisplayedShift != null && sCurrentDisplayedShift.Guid == oldShift)
                ProfileChanged();

            // OnResize with null arguments triggers a fresh layout pass before the repaint.
            OnResize(null);
            Invalidate(true);
        }
     
        /// <summary>
        /// Follows the shift selected elsewhere; selecting the shift already shown does nothing.
        /// </summary>
        private void ShifttStateSelectionChange(ShiftStateSelectionChangeArgs args)
        {
            CurrentDisplayedShift = args.ShiftState ;
        }
      
        /// <summary>
        /// Republishes a local data change on ProfileEvents as a ControlDataChange event.
        /// </summary>
        private void ChangeHandler(object obj)
        {
            ProfileEvents.ControlDataChange.Broadcast(new ControlDataChangeArgs(obj));

        }

        /// <summary>
        /// Shift-button marks may depend on the changed control data, so they are recomputed before
        /// the control and its children are repainted.
        /// </summary>
        protected void ControlDataChanged(ControlDataChangeArgs args)
        {
            args.ToString();
            SetCellEnabledStates();
            Invalidate(true);
        }

        /// <summary>
        /// Unregisters the five handlers InitEvents registered, using new delegates for the same
        /// methods on this instance. Any handler added to InitEvents needs a matching line here.
        /// </summary>
        public void Close()
        {

            ProfileEvents.NewProfileData.Unregister(new Handler<NewProfileDataArgs>(NewProfileData));
            ProfileEvents.ShiftStateAdded.Unregister(new Handler<ShiftStateAddedArgs>(NewShift));
            ProfileEvents.ShiftStateDeleted.Unregister(new Handler<ShiftStateDeletedArgs>(DelShift));
            ProfileEvents.ControlDataChange.Unregister(new Handler<ControlDataChangeArgs>(ControlDataChanged));
            ProfileEvents.ShiftStateSelectionChange.Unregister(new Handler<ShiftStateSelectionChangeArgs>(ShifttStateSelectionChange));
        }

        /// <summary>
        /// Sets the designer name and a 640 by 480 default size, which CurrentShiftChanged replaces
        /// with the cell's size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // DataView
            this.Name = "DataView";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);

        }


    }
}
