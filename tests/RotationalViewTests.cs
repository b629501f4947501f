using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SaiInplaceEdit;
using SaiNode;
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
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so every test
        /// starts with a fresh host, form and view.
        /// </summary>
        readonly Host m_host = TestHost.Start("CyborgRAT_5Button.dll");
        readonly Form m_form = new Form { Width = 700, Height = 500 };
        IProfileView m_view;
        Control m_panel;

        public RotationalViewTests()
        {
            m_view = m_host.Views.Single();
            m_form.Controls.Add((Control)m_view);
            // The form is shown before the panel is looked up and events are pumped, so the view
            // has a handle and a layout.
            m_form.Show();
            m_panel = ((Control)m_view).Controls["BmpPanel"];
            // Pumps events for 20 rounds, about 200 ms, and never asserts; it only lets the shown
            // form handle its own events first.
            WaitFor(() => false, 20, false);
        }

        public void Dispose()
        {
            // The view is closed before the host. This lets it drop its profile handlers while the
            // profile still exists.
            m_view.Close();
            m_host.Close();
            m_form.Dispose();
        }

        internal static object Get(object o, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = o.GetType().GetField(name, all);
            // Fields are tried before properties. A name that is neither makes GetProperty return
            // null, and the call throws.
            return field != null ? field.GetValue(o) : o.GetType().GetProperty(name, all).GetValue(o, null);
        }

        internal static object Call(object o, string name, params object[] args)
        {
            // The method is matched on the exact runtime types of the arguments, so no argument
            // can be null. Command passes a boxed uint, so an int would not find
            // GetCommandName(uint).
            MethodInfo method = o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
            return method.Invoke(o, args);
        }

        void Mouse(string what, int x, int y, MouseButtons button = MouseButtons.None)
        {
            // Calls the panel's protected handler directly, with one click and no wheel delta.
            Call(m_panel, "On" + what, new MouseEventArgs(button, 1, x, y, 0));
        }

        internal static void Click(Control button)
        {
            // Mouse enter comes before the click, in the order a real pointer gives them.
            Call(button, "OnMouseEnter", EventArgs.Empty);
            Call(button, "OnClick", EventArgs.Empty);
        }

        Control[] Buttons(string type)
        {
            // Matches the exact runtime type name, so subclasses with other names are left out.
            // The order is the panel's Controls order, which the indexes in the tests depend on.
            return m_panel.Controls.Cast<Control>().Where(c => c.GetType().Name == type).ToArray();
        }

        /// <summary>A device's view skin, as the device hands it to its view, with the config less the nodes an XPath finds.</summary>
        internal class SkinWithout : IGetStreamData
        {
            readonly ViewInterface m_skin;
            readonly string m_xpath;

            public SkinWithout(string device, string skin, string xpath)
            {
                m_skin = new ViewInterface(Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, device)), skin);
                m_xpath = xpath;
            }

            public Stream OpenStream(string name)
            {
                Stream stream = m_skin.OpenStream(name);
                // Only the view config, a name ending in "View.xml", is edited. Every other
                // resource is returned unchanged.
                if (!name.EndsWith("View.xml"))
                    return stream;
                XmlDocument config = new XmlDocument();
                config.Load(stream);
                // ToArray takes the matches first, so removing nodes does not change the list
                // while it is walked.
                foreach (XmlNode node in config.SelectNodes(m_xpath).Cast<XmlNode>().ToArray())
                {
                    // An attribute is not a child of its element, so it has to be removed through
                    // OwnerElement.
                    if (node is XmlAttribute)
                        ((XmlAttribute)node).OwnerElement.RemoveAttributeNode((XmlAttribute)node);
                    else
                        node.ParentNode.RemoveChild(node);
                }
                MemoryStream edited = new MemoryStream();
                config.Save(edited);
                // Rewound so the view reads the edited config from its start.
                edited.Position = 0;
                return edited;
            }
        }

        /// <summary>Shows, in place of the device's view, one over its skin less the config's nodes <paramref name="xpath"/> finds.</summary>
        void ShowWithout(string xpath)
        {
            // The old view is closed first, so its handlers on the shared events are gone before
            // the new view registers its own.
            m_view.Close();
            m_form.Controls.Clear();
            m_view = new RotationalView.View();
            m_view.Initialize(new SkinWithout("CyborgRAT_5Button.dll", "CyborgRAT_5Button._a8020a45_78a7_4a6f_9a6b_ab51793091dd.Rotational", xpath));
            m_form.Controls.Add((Control)m_view);
            // InitData comes after Initialize and after the view is on the form, the same order
            // the host uses.
            m_view.InitData(m_host.Profile, m_host.Controller);
            m_panel = ((Control)m_view).Controls["BmpPanel"];
            WaitFor(() => false, 20, false);
        }

        /// <summary>Puts a node that is not saved first in the shift list, so that no shift state is shown at first.</summary>
        internal static void PutUnsavedNodeFirst(Controller controller)
        {
            // Every shift is removed and then added back after the new node, so the unsaved node
            // comes first and the saved shifts keep their order.
            ShiftList shifts = (ShiftList)controller.FindChildRecursive(ShiftList.StaticTag);
            Base[] saved = shifts.Children.ToArray();
            foreach (Base shift in saved)
                shifts.RemoveChild(shift);
            shifts.AddChild(new NotSavedNode());
            foreach (Base shift in saved)
                shifts.AddChild(shift);
        }

        /// <summary>
        /// Read from m_rotation on the view.
        /// </summary>
        int Frame { get { return (int)Get(m_view, "m_rotation"); } }

        string Command(uint hid) { return (string)Call(m_view, "GetCommandName", hid); }

        /// <summary>The hot-spot <paramref name="index"/> of the page, as the config lists them.</summary>
        object Section(int page, int index) { return ((IList)Get(((IDictionary)Get(m_view, "m_activeImage"))[page], "activeSection"))[index]; }

        /// <summary>Lets the form handle its events (the shown form's own first, before a test's) until done.</summary>
        internal static void WaitFor(Func<bool> done, int rounds = 300, bool must = true)
        {
            // With the default of 300 rounds of at least 10 ms, this waits about 3 seconds before
            // failing.
            for (int i = 0; i < rounds && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // With must false, this only pumps events and never fails.
            Assert.True(done() || !must);
        }

        void TurnTo(int viewIcon, int frame)
        {
            Click(Buttons("FlatButtonView")[viewIcon]);
            // Waits until the animation timer has stopped as well as for the frame, so the turn is
            // finished.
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
            // The test assembly holds no skin with this name, so Initialize must throw
            // ViewFailedException.
            Assert.Throws<ViewFailedException>(() => new RotationalView.View().Initialize(new ViewInterface(GetType().Assembly, "No.Such.Skin")));
        }

        [Fact]
        public void ViewIconTurnsThePictureToItsPage()
        {
            // View icon 1 turns the picture to frame 4, and that icon's button is disabled while
            // its page is shown.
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
        public void ShiftButtonSelectsWhenNoShiftStateIsShown()
        {
            PutUnsavedNodeFirst(m_host.Controller);
            // The broadcast makes the view reload, so it starts with no shift state shown.
            EventsInstance.Events.NewProfileData.Broadcast(new NewProfileDataArgs(m_host.Profile, m_host.Controller));
            Click(Buttons("FlatButtonShift")[1]);
            Assert.Equal("Crouch", Command(0x1));
        }

        [Fact]
        public void DeletingTheShownShiftStateShowsTheFirstOneLeft()
        {
            Control cell = (Control)Get(Section(0, 0), "cellData");
            ShiftList shifts = (ShiftList)m_host.Controller.FindChildRecursive(ShiftList.StaticTag);
            Shift shown = shifts.Shifts.First();
            // The shift is removed before the broadcast, so the view finds it gone when it handles
            // the deletion.
            shifts.RemoveChild(shown);
            EventsInstance.Events.ShiftStateDeleted.Broadcast(new ShiftStateDeletedArgs(shown.Guid));
            Assert.Equal("Crouch", Command(0x1));
            Assert.Equal("Shift 1", ((Shift)Get(cell, "CurrentDisplayedShift")).Name);
        }

        [Fact]
        public void LatchToggleFlipsTheControlAndBroadcastsIt()
        {
            object changed = null;
            Handler<ControlDataChangeArgs> handler = args => changed = args.Data;
            // EventsInstance.Events is shared by every test. The finally block removes the handler
            // so it cannot catch events from other tests.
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
            // The move to x=100 comes before the press. The turn must be counted from the press at
            // x=300: 5 pixels leaves frame 0, and 25 pixels reaches frame 6.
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
            // The editor sits one pixel inside the cell on each side: its left is cell.Left + 1
            // and its width is cell.Width - 2.
            Assert.Equal(new[] { cell.Left + 1, cell.Width - 2 }, new[] { editor.Left, editor.Width });

            editor.SelectedItem = editor.Items.OfType<Command>().Single(c => c.Name == "Jump");
            // Closing with true keeps the chosen command, and the profile then shows "Jump" for
            // hid 0x1.
            InplaceEditManager.Instance.Close(true);
            Assert.Equal("Jump", Command(0x1));
        }

        [Fact]
        public void CellMovesUnderTheHotSpotOfAnotherPage()
        {
            Control cell = Hover(30, 110, Section(0, 0));
            TurnTo(1, 4);
            // Hovering at (30, 250) on page 4 puts the same cell at (20, 264).
            Mouse("MouseMove", 30, 250);
            Assert.Equal(new Point(20, 264), cell.Location);
        }

        [Fact]
        public void ClosedViewNoLongerFollowsTheProfileCommands()
        {
            // Removing the hot-spot for hid 0x5 leaves that control with a cell but no hot-spot,
            // which the last assert checks.
            ShowWithout("//activesection[@hid='0x5']");
            Control cell = (Control)Get(Section(0, 0), "cellData");
            // After Close, none of the broadcasts below may change the shown profile name or the
            // cell's shift.
            m_view.Close();
            m_host.Profile.Name = "Renamed";
            EventsInstance.Events.Command_SaveasProfile.Broadcast(new NoArgs());
            EventsInstance.Events.Command_ActivateProfile.Broadcast(new NoArgs());
            EventsInstance.Events.ShiftStateSelectionChange.Broadcast(new ShiftStateSelectionChangeArgs(m_host.Controller.Descendants<Shift>().Last()));
            Assert.Equal("Sample profile", ((Control)Get(m_view, "m_profileTextSection")).Text);
            Assert.Equal("Unshifted", ((Shift)Get(cell, "CurrentDisplayedShift")).Name);
            // Nor does the cell of a control that has no hot-spot.
            Assert.DoesNotContain(((IEnumerable)Get(EventsInstance.Events.ShiftStateSelectionChange, "m_handlers")).Cast<Delegate>(), h => h.Target is Control);
        }

        [Fact]
        public void ViewRunsWithoutTheConfigsOptionalParts()
        {
            // No profile text area, a latch toggle with no hid, hot-spots with a static piece alone.
            ShowWithout("//profiletextarea | //latchtoggle/@hid | //active");
            EventsInstance.Events.Command_ActivateProfile.Broadcast(new NoArgs());
            Hover(30, 110, Section(0, 0));
        }
    }
}
