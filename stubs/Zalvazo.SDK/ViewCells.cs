// Stand-in for the maker's SDK (not in this project): the cells of the profile grid that a view paints
// for one control (the command of the control in a shift state), their hit tests and the in-place
// editor that assigns a command to a cell.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SaiInplaceEdit;
using SaiNode.Schema.SD;

namespace Zalvazo.ViewData
{
    /// <summary>A cell of the grid: it paints itself into a rectangle its owner gives it.</summary>
    public interface ICell
    {
        int Height { get; }
        void Paint(Graphics graphics, Rectangle cellRectangle);
        void HotTrack(Graphics graphics, Rectangle cellRectangle, int token, bool mouseIn);
        bool HitTest(Rectangle cellRectangle, IHitTestCells hitTest);
        void Clicked(int x, int y, Rectangle hitRectangle, Rectangle cellRectangle, UserControl parent, MouseEventArgs args, int token);
        void MarkAsShiftButton();
    }

    /// <summary>Told each part of a cell (its rectangle, token and cursor); true when the cursor is in the part.</summary>
    public interface IHitTestCells
    {
        bool HitTestRectangle(Rectangle hitRectangle, ICell cell, Rectangle cellRectangle, int token, Cursor cursor);
    }

    /// <summary>Raised by the cells for the owner of the grid.</summary>
    public class Notifications
    {
        public delegate void DataChangeNotification(object obj);
        public delegate void ShiftNotification(Shift shift);

        public event DataChangeNotification DataChanged;
        public event ShiftNotification NewShift;
        public event ShiftNotification DelShift;

        internal void OnDataChanged(object obj)
        {
            if (DataChanged != null)
                DataChanged(obj);
        }
    }

    /// <summary>The header of a column; the grid stand-in draws no header of its own.</summary>
    public class HeaderCell
    {
        public HeaderCell(Shift shift) { Shift = shift; }
        public bool AllowDelete { get; set; } = true;
        public bool ShowShiftName { get; set; } = true;
        public Shift Shift { get; private set; }

        public void SetReferences(Profile profile, ControlList controlList, CommandList commandList, ShiftList shiftList, Shift shift, object controlData, object commandData, Notifications notifications)
        {
            Shift = shift;
        }
    }

    public partial class Column
    {
        readonly List<ICell> m_cells = new List<ICell>();
        HeaderCell m_header;

        public HeaderCell Header { get { return m_header ?? (m_header = new HeaderCell(Shift)); } }
        public List<ICell> Cells { get { return m_cells; } }
        public IEnumerable<ICell> OrderedCells { get { return m_cells; } }
        public int CellCount { get { return m_cells.Count; } }
        public int Width { get; set; } = 120;
    }

    public partial class Grid
    {
        /// <summary>Adds a column for the shift state with the cell of the control <paramref name="hid"/>.</summary>
        public void AddColumn(uint hid, Shift shift, Profile profile, CommandList commandList, ControlList controlList, ShiftList shiftList, Notifications notifications)
        {
            Column column = new Column(shift);
            foreach (NodeControl control in controlList.Controls)
            {
                if (control.Hid != hid)
                    continue;
                ControlProgrammable programming = shift.FindControl(hid);
                Cell cell = programming is ControlButton ? new CellButton() : new Cell();
                cell.Hid = hid;
                cell.Programming = programming;
                cell.Commands = commandList;
                cell.Shifts = shiftList;
                cell.Notifications = notifications;
                column.Cells.Add(cell);
            }
            m_columns.Add(column);
        }

        /// <summary>The width of all columns and the height of the tallest.</summary>
        public Size BodySize
        {
            get
            {
                Size size = Size.Empty;
                foreach (Column column in m_columns)
                {
                    int height = 0;
                    foreach (ICell cell in column.Cells)
                        height += cell.Height;
                    size = new Size(size.Width + column.Width, Math.Max(size.Height, height));
                }
                return size;
            }
        }
    }

    /// <summary>
    /// The command of a control in a shift state. Its one part lies inside the border its owner draws;
    /// a click there opens a list of the profile's commands over the part.
    /// </summary>
    public class Cell : ICell
    {
        bool m_shiftButton;

        internal uint Hid { get; set; }
        internal ControlProgrammable Programming { get; set; }
        internal CommandList Commands { get; set; }
        internal ShiftList Shifts { get; set; }
        internal Notifications Notifications { get; set; }

        public int Height { get { return 20; } }

        string Text
        {
            get
            {
                if (m_shiftButton)
                    return "Shift select";
                Command command = Programming == null || Commands == null ? null : Commands.Find(Programming.Command(1));
                return command == null ? "" : command.Name;
            }
        }

        static Rectangle Part(Rectangle cellRectangle)
        {
            return new Rectangle(cellRectangle.X + 1, cellRectangle.Y, cellRectangle.Width - 2, cellRectangle.Height - 1);
        }

        public void Paint(Graphics graphics, Rectangle cellRectangle)
        {
            graphics.FillRectangle(SystemBrushes.Window, cellRectangle);
            TextRenderer.DrawText(graphics, Text, SystemFonts.DefaultFont, cellRectangle, m_shiftButton ? SystemColors.GrayText : SystemColors.WindowText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }

        public void HotTrack(Graphics graphics, Rectangle cellRectangle, int token, bool mouseIn)
        {
            if (mouseIn && token == 1 && !m_shiftButton)
            {
                Rectangle part = Part(cellRectangle);
                graphics.DrawRectangle(SystemPens.Highlight, part.X, part.Y, part.Width - 1, part.Height - 1);
            }
        }

        public bool HitTest(Rectangle cellRectangle, IHitTestCells hitTest)
        {
            return hitTest.HitTestRectangle(Part(cellRectangle), this, cellRectangle, 1, m_shiftButton ? Cursors.No : Cursors.Hand);
        }

        /// <summary>Opens the list of commands over the part clicked; choosing one assigns it to the control.</summary>
        public void Clicked(int x, int y, Rectangle hitRectangle, Rectangle cellRectangle, UserControl parent, MouseEventArgs args, int token)
        {
            if (m_shiftButton || Programming == null || parent == null)
                return;
            ComboBox editor = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = hitRectangle };
            editor.Items.Add("(Unprogrammed)");
            foreach (Command command in Commands.Descendants<Command>())
                editor.Items.Add(command);
            Command current = Commands.Find(Programming.Command(1));
            editor.SelectedItem = current == null ? editor.Items[0] : current;
            editor.SelectionChangeCommitted += (s, e) => InplaceEditManager.Instance.Close(true);
            InplaceEditManager.Instance.Open(editor, parent, () =>
            {
                Command chosen = editor.SelectedItem as Command;
                Programming.SetCommand(1, chosen == null ? Guid.Empty : chosen.Guid);
                Notifications.OnDataChanged(Programming);
            });
        }

        /// <summary>Marks the cell when its control selects a shift state (as of ShiftList.UpdateShiftButtonList).</summary>
        public void MarkAsShiftButton()
        {
            m_shiftButton = Shifts != null && Shifts.ShiftButtons.Contains(Hid);
        }
    }

    public class CellButton : Cell { }

    // Kinds of the controls that the stand-in's profile tree has no node for; no column makes them.
    public class CellAxis : Cell { }
    public class CellMiniStick : Cell { }
    public class CellMousePointer : Cell { }
    public class Hat : Cell { }
}

namespace SaiInplaceEdit
{
    /// <summary>The one in-place editor open at a time: a control over a cell that commits on Close(true).</summary>
    public class InplaceEditManager
    {
        static readonly InplaceEditManager s_instance = new InplaceEditManager();
        Control m_editor;
        Action m_commit;

        public static InplaceEditManager Instance { get { return s_instance; } }

        public bool Active { get { return m_editor != null; } }

        /// <summary>Shows the editor on the parent; an editor already open is committed first.</summary>
        public void Open(Control editor, Control parent, Action commit)
        {
            Close(true);
            m_editor = editor;
            m_commit = commit;
            parent.Controls.Add(editor);
            editor.BringToFront();
            editor.Focus();
        }

        public void Close(bool commit)
        {
            Control editor = m_editor;
            Action action = m_commit;
            if (editor == null)
                return;
            m_editor = null;
            m_commit = null;
            if (commit)
                action();
            if (editor.Parent != null)
                editor.Parent.Controls.Remove(editor);
            editor.Dispose();
        }
    }
}
