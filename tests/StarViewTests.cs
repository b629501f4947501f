using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SaiNode.Schema.SD;
using Xunit;
using Zalvazo.CustomArgs;
using Zalvazo.CustomButton;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.ProfileControl;
using Zalvazo.ProfileEvents;
using static Tests.RotationalViewTests;

namespace Tests
{
    /// <summary>The star view (job 7) over the Strike 5 and Strike 7 keyboards' skins, loaded the way the devices load it.</summary>
    public class StarViewTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test loads its own copy of the
        /// sample profile and can change it freely.
        /// </summary>
        readonly Profile m_profile = Profile.Load(TestHost.SampleProfile);
        readonly Form m_form = new Form { Width = 800, Height = 480 };
        IProfileView m_view;
        Control m_panel;

        /// <summary>Loads the profile into the host's profile parts, as the host does, and shows the device's view over it
        /// (over <paramref name="skin"/> where given).</summary>
        void Show(string device, IGetStreamData skin = null)
        {
            // ProfileParts.Instance is shared by every test, so each Show points it back at this
            // test's profile and lists before the view reads them.
            Controller controller = (Controller)m_profile.FindChildRecursive(Controller.StaticTag);
            ProfileParts.Instance.Profile = m_profile;
            ProfileParts.Instance.ShiftList = (ShiftList)controller.FindChildRecursive(ShiftList.StaticTag);
            ProfileParts.Instance.ControlList = (ControlList)controller.FindChildRecursive(ControlList.StaticTag);
            // Without a skin the view is the device's first view. With one, a bare star view is
            // built, and only that view is initialized from the skin.
            m_view = skin == null ? ZalvazoHost.Host.LoadDevice(device).Views()[0] : new StarView.View();
            if (skin != null)
                m_view.Initialize(skin);
            m_form.Controls.Add((Control)m_view);
            m_view.InitData(m_profile, controller);
            m_form.Show();
            // The panel is found by name. If it is missing, the indexer gives null and every
            // button or hot-spot lookup below fails.
            m_panel = ((Control)m_view).Controls["BmpPanel"];
            // The condition is never met, so this only waits out the span before the test reads
            // the view.
            WaitFor(() => false, 20, false);
        }

        /// <summary>
        /// xUnit calls this after each test. Closing the view comes before disposing the form, so
        /// the view can unhook itself while its controls still exist.
        /// </summary>
        public void Dispose()
        {
            if (m_view != null)
                m_view.Close();
            m_form.Dispose();
        }

        /// <summary>
        /// Matches the exact runtime type name, so subclasses under another name are not counted.
        /// The order is the panel's control order, which the tests index into.
        /// </summary>
        Control[] Buttons(string type)
        {
            return m_panel.Controls.Cast<Control>().Where(c => c.GetType().Name == type).ToArray();
        }

        /// <summary>The animation and frame shown.</summary>
        int[] Frame { get { return new[] { (int)Get(m_view, "m_currentAnimation"), (int)Get(m_view, "m_frame") }; } }

        /// <summary>
        /// The animation ends when the view stops its timer. Refresh then paints at once, so
        /// HotSpots reads the frame just reached.
        /// </summary>
        void Play(int viewIcon)
        {
            Click(Buttons("FlatButtonView")[viewIcon]);
            WaitFor(() => !((System.Timers.Timer)Get(m_view, "m_timer")).Enabled);
            m_panel.Refresh();
        }

        /// <summary>The hids of the hot-spots painted on the frame shown.</summary>
        uint[] HotSpots { get { return ((IEnumerable)Get(Get(m_view, "m_currentActiveImage"), "activeSection")).Cast<object>().Select(s => (uint)Get(s, "hid")).ToArray(); } }

        [Fact]
        public void ViewReadsTheSkinConfig()
        {
            Show("Strike5.dll");
            Assert.Equal(new Size(760, 420), m_panel.Size);
            Assert.Equal(new[] { "Unshifted", "Shift 1" }, Buttons("FlatButtonShift").Select(b => ((CustomButton)b).textOnButton));
            Assert.Equal("Profile:Sample profile", ((Control)Get(m_view, "m_profileTextSection")).Text);
            Assert.Equal(new[] { -1, -1 }, Frame);
            Assert.Equal(new uint[] { 0x1, 0x2, 0x3 }, HotSpots);
        }

        [Fact]
        public void ViewIconPlaysItsAnimationToItsFrameAndBackToTheHub()
        {
            Show("Strike5.dll");
            Play(2);
            // View icon 2 leads to frame 2 of animation 0. The icon for the frame shown is
            // disabled.
            Assert.Equal(new[] { 0, 2 }, Frame);
            Assert.Equal(new uint[] { 0x4, 0x5 }, HotSpots);
            Assert.False(Buttons("FlatButtonView")[2].Enabled);
            Play(0);
            Assert.Equal(new[] { -1, -1 }, Frame);
            Assert.Equal(new uint[] { 0x1, 0x2, 0x3 }, HotSpots);
        }

        [Fact]
        public void AnimationStepsOnTheUiThread()
        {
            Show("Strike5.dll");
            List<int> threads = new List<int>();
            // A System.Timers.Timer raises Elapsed on a pool thread unless it is given a
            // synchronizing object. The lock covers adds from any thread.
            m_panel.Invalidated += (sender, e) => { lock (threads) threads.Add(Thread.CurrentThread.ManagedThreadId); };
            Play(2);
            Assert.NotEmpty(threads);
            // Every repaint must come from the test's own thread, which owns the form.
            Assert.All(threads, thread => Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread));
        }

        [Fact]
        public void ViewRunsWithoutTheConfigsOptionalParts()
        {
            // The XPath strips every profiletextarea and viewicon node. Activating a profile must
            // then still leave the hub's hot-spots in place.
            Show("Strike5.dll", new SkinWithout("Strike5.dll", "Strike5._Strike5.StarView", "//profiletextarea | //viewicon"));
            EventsInstance.Events.Command_ActivateProfile.Broadcast(new NoArgs());
            Assert.Equal(new uint[] { 0x1, 0x2, 0x3 }, HotSpots);
        }

        [Fact]
        public void ShiftButtonSelectsWhenNoShiftStateIsShown()
        {
            PutUnsavedNodeFirst((Controller)m_profile.FindChildRecursive(Controller.StaticTag));
            Show("Strike5.dll");
            m_panel.Refresh();
            // With Shift 1 selected, hid 0x1 answers "Crouch" instead of the unshifted "Fire".
            Click(Buttons("FlatButtonShift")[1]);
            Assert.Equal("Crouch", Call(m_view, "GetCommandName", 0x1u));
        }

        [Fact]
        public void HotSpotShowsItsControlsCommand()
        {
            Show("Strike5.dll");
            Assert.Equal("Fire", Call(m_view, "GetCommandName", 0x1u));
            Assert.Equal("Button 4", Call(m_view, "GetCommandName", 0x4u));
            Click(Buttons("FlatButtonShift")[1]);
            Assert.Equal("Reload", Call(m_view, "GetCommandName", 0x3u));
        }

        [Fact]
        public void Strike7GenericButtonBroadcastsItsId()
        {
            Show("Strike7.dll");
            object tag = null;
            Handler<GenericViewButtonEventArgs> handler = args => tag = ((Control)args.Button).Tag;
            // The handler is registered only around the click and removed in finally, so the
            // shared event keeps nothing from this test.
            EventsInstance.Events.GenericViewButton.Register(handler);
            try { Click(Buttons("FlatButton").Single()); }
            finally { EventsInstance.Events.GenericViewButton.Unregister(handler); }
            Assert.Equal("Strike7_IconProgramming", tag);
        }

        [Fact]
        public void ViewIconGoesBackToAnEarlierFrameOfTheSameAnimation()
        {
            Show("Strike5.dll");
            Play(2);
            // Going from frame 2 back to frame 1 stays in animation 0.
            Play(1);
            Assert.Equal(new[] { 0, 1 }, Frame);
        }

        [Fact]
        public void ViewIconWithoutFrameGoesToTheFirstFrame()
        {
            Show("Strike5.dll");
            // Icon 3 names no frame, so animation 1 opens at frame 0.
            Play(3);
            Assert.Equal(new[] { 1, 0 }, Frame);
            Assert.Equal(new uint[] { 0x1 }, HotSpots);
        }

        [Fact]
        public void HidingAndShowingTheViewKeepsItsFrame()
        {
            Show("Strike5.dll");
            Play(1);
            ((Control)m_view).Visible = false;
            ((Control)m_view).Visible = true;
            // This gives any re-show handling time to run. The frame must still be frame 1 of
            // animation 0, not the hub.
            WaitFor(() => false, 20, false);
            Assert.Equal(new[] { 0, 1 }, Frame);
        }

        [Fact]
        public void ClosedViewLeavesNoCellListening()
        {
            // The Strike 7 skin has no hot-spot for some of the profile's controls.
            Show("Strike7.dll");
            m_view.Close();
            // Reads the handler list by reflection. A handler whose target is a Control means a
            // cell of the closed view is still subscribed.
            Assert.DoesNotContain(((IEnumerable)Get(EventsInstance.Events.ShiftStateSelectionChange, "m_handlers")).Cast<Delegate>(), h => h.Target is Control);
        }
    }
}
