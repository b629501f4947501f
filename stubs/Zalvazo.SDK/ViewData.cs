// Stand-in for the maker's SDK (not in this project): the grid of a profile's commands that the grid
// view derives from; a column per shift state, a row per control, each cell the command's name.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SaiNode.Schema.SD;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;

namespace Zalvazo.ViewData
{
    /// <summary>A column of the grid: one shift state.</summary>
    public partial class Column
    {
        public Column(Shift shift) { Shift = shift; }
        public Shift Shift { get; private set; }
    }

    /// <summary>The columns shown, and the column that adds a shift state.</summary>
    public partial class Grid
    {
        readonly List<Column> m_columns = new List<Column>();

        public List<Column> Columns { get { return m_columns; } }

        public bool AllowAddRemoveShiftstate { get; set; } = true;

        /// <summary>The column that adds a shift state when clicked; null until AddNewShiftColumn.</summary>
        public Column NewShiftColumn { get; private set; }

        public void AddNewShiftColumn()
        {
            NewShiftColumn = new Column(null);
        }

        public Column FindColumn(Guid shift)
        {
            return m_columns.Find(c => c.Shift.Guid == shift);
        }
    }

    public partial class ViewGrid : UserControl
    {
        readonly Grid m_grid = new Grid();
        readonly DataGridView m_table = new DataGridView();
        readonly ContextMenuStrip m_columnMenu = new ContextMenuStrip();
        Column m_menuColumn;

        public ViewGrid()
        {
            m_table.Dock = DockStyle.Fill;
            m_table.ReadOnly = true;
            m_table.AllowUserToAddRows = false;
            m_table.AllowUserToDeleteRows = false;
            m_table.RowHeadersWidth = 160;
            m_table.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_table.ColumnHeaderMouseClick += Table_ColumnHeaderMouseClick;
            m_columnMenu.Items.Add("Delete shift state", null, (s, e) => DeleteShift(m_menuColumn));
            Controls.Add(m_table);
        }

        public Profile Profile { get; set; }
        public Controller Controller { get; set; }

        /// <summary>The host's event hub.</summary>
        public IProfileEvents ProfileEvents { get { return Zalvazo.ProfileEvents.EventsInstance.Events; } }

        public Grid Grid { get { return m_grid; } }
        public Grid DataGrid { get { return m_grid; } }

        /// <summary>The table on screen: rows are controls, columns shift states.</summary>
        public DataGridView Table { get { return m_table; } }

        public bool ColumnDraggingEnabled
        {
            get { return m_table.AllowUserToOrderColumns; }
            set { m_table.AllowUserToOrderColumns = value; }
        }

        protected virtual void ProfileChanged()
        {
        }

        /// <summary>Builds a column for each shift state of the controller.</summary>
        protected void LoadColumns(Profile profile, Controller controller)
        {
            m_grid.Columns.Clear();
            ShiftList shifts = controller == null ? null : controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
            if (shifts != null)
                foreach (Shift shift in shifts.Shifts)
                    m_grid.Columns.Add(new Column(shift));
            Fill();
        }

        protected void NewShift(ShiftStateAddedArgs args)
        {
            if (m_grid.FindColumn(args.Shift.Guid) == null)
                m_grid.Columns.Add(new Column(args.Shift));
            Fill();
        }

        protected void DelShift(ShiftStateDeletedArgs args)
        {
            Column column = m_grid.FindColumn(args.ShiftState);
            if (column != null)
                m_grid.Columns.Remove(column);
            Fill();
        }

        protected void ControlDataChanged(ControlDataChangeArgs args)
        {
            Fill();
        }

        /// <summary>Writes the grid into the table: each cell is the command of a control in a shift.</summary>
        void Fill()
        {
            m_table.Rows.Clear();
            m_table.Columns.Clear();
            foreach (Column column in m_grid.Columns)
                AddTableColumn(column, column.Shift.Name);
            if (m_grid.NewShiftColumn != null && m_grid.AllowAddRemoveShiftstate)
                AddTableColumn(m_grid.NewShiftColumn, "+ New shift state");

            ControlList controls = Controller == null ? null : Controller.FindChildRecursive(ControlList.StaticTag) as ControlList;
            CommandList commands = Profile == null ? null : Profile.FindChildRecursive(CommandList.StaticTag) as CommandList;
            if (controls == null || m_table.Columns.Count == 0)
                return;
            foreach (NodeControl control in controls.Controls)
            {
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(m_table);
                row.HeaderCell.Value = control.Name;
                for (int i = 0; i < m_grid.Columns.Count; i++)
                {
                    ControlProgrammable programming = m_grid.Columns[i].Shift.FindControl(control.Hid);
                    Command command = programming == null || commands == null ? null : commands.Find(programming.Command(1));
                    row.Cells[i].Value = command == null ? "" : command.Name;
                }
                m_table.Rows.Add(row);
            }
        }

        void AddTableColumn(Column column, string header)
        {
            DataGridViewTextBoxColumn tableColumn = new DataGridViewTextBoxColumn();
            tableColumn.HeaderText = header;
            tableColumn.Tag = column;
            tableColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_table.Columns.Add(tableColumn);
        }

        void Table_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            Column column = (Column)m_table.Columns[e.ColumnIndex].Tag;
            if (!m_grid.AllowAddRemoveShiftstate)
                return;
            if (column == m_grid.NewShiftColumn && e.Button == MouseButtons.Left)
                AddShift();
            else if (column != m_grid.NewShiftColumn && e.Button == MouseButtons.Right)
            {
                m_menuColumn = column;
                m_columnMenu.Show(Cursor.Position);
            }
        }

        /// <summary>Adds a shift state to the controller and tells every view of it.</summary>
        public void AddShift()
        {
            ShiftList shifts = Controller == null ? null : Controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
            if (shifts == null)
                return;
            Shift shift = new Shift();
            shift.Guid = Guid.NewGuid();
            shift.Name = "Shift " + shifts.NChildren;
            shift.AddChild(new AssignmentList());
            shifts.AddChild(shift);
            ProfileEvents.ShiftStateAdded.Broadcast(new ShiftStateAddedArgs(shift));
        }

        /// <summary>Removes the column's shift state from the controller (the last one stays) and tells every view.</summary>
        public void DeleteShift(Column column)
        {
            if (column == null || column.Shift.Parent == null || column.Shift.Parent.NChildren < 2)
                return;
            column.Shift.Parent.RemoveChild(column.Shift);
            ProfileEvents.ShiftStateDeleted.Broadcast(new ShiftStateDeletedArgs(column.Shift.Guid));
        }
    }
}
