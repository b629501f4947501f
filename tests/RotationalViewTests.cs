using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SaiInplaceEdit;
using SaiNode.Schema.SD;
using Xunit;
using Zalvazo.CustomArgs;
using Zalvazo.CustomButton;
using Zalvazo.Exceptions;
using Zalvazo.Interfaces;
using Zalvazo.ProfileEvents;
using ZalvazoHost;

namespace Tests
{
    /// <summary>The rotational view (job 6) of the RAT 5 mouse, started through the host as the start does.</summary>
    public class RotationalViewTests : IDisposable
    {
        readonly Host m_host = TestHost.Start("CyborgRAT_5Button.dll");
        readonly Form m_form = new Form { Width = 700, Height = 500 };
        readonly IProfileView m_view;
        readonly Control m_panel;

        public RotationalViewTests()
        {
            m_view = m_host.Views.Single();
            m_form.Controls.Add((Control)m_view);
            m_form.Show();
            m_panel = ((Control)m_view).Controls["BmpPanel"];
            WaitFor(() => false, 20, false);
        }

        public void Dispose()
        {
            m_host.Close();
            m_form.Dispose();
        }

        internal static object Get(object o, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = o.GetType().GetField(name, all);
            return field != null ? field.GetValue(o) : o.GetType().GetProperty(name, all).GetValue(o, null);
        }

        internal static object Call(object o, string name, params object[] args)
        {
            MethodInfo method = o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
            return method.Invoke(o, args);
        }

        void Mouse(string what, int x, int y, MouseButtons button = MouseButtons.None)
        {
            Call(m_panel, "On" + what, new MouseEventArgs(button, 1, x, y, 0));
        }

        internal static void Click(Control button)
        {
            Call(button, "OnMouseEnter", EventArgs.Empty);
            Call(button, "OnClick", EventArgs.Empty);
        }

        Control[] Buttons(string type)
        {
            return m_panel.Controls.Cast<Control>().Where(c => c.GetType().Name == type).ToArray();
        }

        int Frame { get { return (int)Get(m_view, "m_rotation"); } }

        string Command(uint hid) { return (string)Call(m_view, "GetCommandName", hid); }

        /// <summary>The hot-spot <paramref name="index"/> of the page, as the config lists them.</summary>
        object Section(int page, int index) { return ((IList)Get(((IDictionary)Get(m_view, "m_activeImage"))[page], "activeSection"))[index]; }

        /// <summary>Lets the form handle its events (the shown form's own first, before a test's) until done.</summary>
        internal static void WaitFor(Func<bool> done, int rounds = 300, bool must = true)
        {
            for (int i = 0; i < rounds && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done() || !must);
        }

        void TurnTo(int viewIcon, int frame)
        {
            Click(Buttons("FlatButtonView")[viewIcon]);
            WaitFor(() => Frame == frame && !((System.Timers.Timer)Get(m_view, "m_timer")).Enabled);
            m_panel.Refresh();
        }

        /// <summary>Hovers the hot-spot until its cell shows, and paints it.</summary>
        Control Hover(int x, int y, object section)
        {
            Mouse("MouseMove", x, y);
            Control cell = (Control)Get(section, "cellData");
            WaitFor(() => cell.Visible);
            m_panel.Refresh();
            return cell;
        }

        [Fact]
        public void Rat5ViewIsTheRotationalViewOverItsSkin()
        {
            Assert.Equal("Rotational View", m_view.ViewName);
            Assert.Equal(new Size(640, 420), m_panel.Size);
            Assert.Equal(new[] { "Unshifted", "Shift 1" }, Buttons("FlatButtonShift").Select(b => ((CustomButton)b).textOnButton));
            Assert.Equal("Sample profile", ((Control)Get(m_view, "m_profileTextSection")).Text);
        }

        [Fact]
        public void MissingConfigFailsTheView()
        {
            Assert.Throws<ViewFailedException>(() => new RotationalView.View().Initialize(new ViewInterface(GetType().Assembly, "No.Such.Skin")));
        }

        [Fact]
        public void ViewIconTurnsThePictureToItsPage()
        {
            TurnTo(1, 4);
            Assert.False(Buttons("FlatButtonView")[1].Enabled);
        }

        [Fact]
        public void HotSpotShowsItsControlsCommandInTheShownShift()
        {
            Assert.Equal("BUTTON", Get(Get(Section(0, 0), "cellData"), "cellType").ToString());
            Assert.Equal("Fire", Command(0x1));
            Assert.Equal("Button 4", Command(0x4));
        }

        [Fact]
        public void ShiftButtonChangesTheShownCommands()
        {
            Click(Buttons("FlatButtonShift")[1]);
            Assert.Equal("Crouch", Command(0x1));
            Assert.Equal("Reload", Command(0x3));
        }

        [Fact]
        public void LatchToggleFlipsTheControlAndBroadcastsIt()
        {
            object changed = null;
            Handler<ControlDataChangeArgs> handler = args => changed = args.Data;
            EventsInstance.Events.ControlDataChange.Register(handler);
            try { Click(Buttons("FlatToggleButton")[0]); }
            finally { EventsInstance.Events.ControlDataChange.Unregister(handler); }
            ControlButton button = (ControlButton)changed;
            Assert.Equal(0x3u, button.Hid);
            Assert.True(button.Latched);
        }

        [Fact]
        public void DragTurnsFromWhereThePressWas()
        {
            Mouse("MouseMove", 100, 50);
            Mouse("MouseDown", 300, 50, MouseButtons.Right);
            Mouse("MouseMove", 305, 50, MouseButtons.Right);
            Assert.Equal(0, Frame);
            Mouse("MouseMove", 325, 50, MouseButtons.Right);
            Assert.Equal(6, Frame);
        }

        [Fact]
        public void ClickInTheCellEditsTheCommandOverThePartHit()
        {
            Control cell = Hover(30, 110, Section(0, 0));
            Mouse("MouseMove", 50, 134);
            Mouse("MouseDown", 50, 134, MouseButtons.Left);
            Assert.True(InplaceEditManager.Instance.Active);
            ComboBox editor = m_panel.Controls.OfType<ComboBox>().Single(c => c.Visible);
            Assert.Equal(new[] { cell.Left + 1, cell.Width - 2 }, new[] { editor.Left, editor.Width });

            editor.SelectedItem = editor.Items.OfType<Command>().Single(c => c.Name == "Jump");
            InplaceEditManager.Instance.Close(true);
            Assert.Equal("Jump", Command(0x1));
        }

        [Fact]
        public void CellMovesUnderTheHotSpotOfAnotherPage()
        {
            Control cell = Hover(30, 110, Section(0, 0));
            TurnTo(1, 4);
            Mouse("MouseMove", 30, 250);
            Assert.Equal(new Point(20, 264), cell.Location);
        }

        [Fact]
        public void ClosedViewNoLongerFollowsTheProfileCommands()
        {
            m_view.Close();
            m_host.Profile.Name = "Renamed";
            EventsInstance.Events.Command_SaveasProfile.Broadcast(new NoArgs());
            EventsInstance.Events.Command_ActivateProfile.Broadcast(new NoArgs());
            Assert.Equal("Sample profile", ((Control)Get(m_view, "m_profileTextSection")).Text);
        }
    }
}
