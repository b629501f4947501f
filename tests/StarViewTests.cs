using System;
using System.Collections;
using System.Drawing;
using System.Linq;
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
        readonly Profile m_profile = Profile.Load(TestHost.SampleProfile);
        readonly Form m_form = new Form { Width = 800, Height = 480 };
        IProfileView m_view;
        Control m_panel;

        /// <summary>Loads the profile into the host's profile parts, as the host does, and shows the device's view over it.</summary>
        void Show(string device)
        {
            Controller controller = (Controller)m_profile.FindChildRecursive(Controller.StaticTag);
            ProfileParts.Instance.Profile = m_profile;
            ProfileParts.Instance.ShiftList = (ShiftList)controller.FindChildRecursive(ShiftList.StaticTag);
            ProfileParts.Instance.ControlList = (ControlList)controller.FindChildRecursive(ControlList.StaticTag);
            m_view = ZalvazoHost.Host.LoadDevice(device).Views()[0];
            m_form.Controls.Add((Control)m_view);
            m_view.InitData(m_profile, controller);
            m_form.Show();
            m_panel = ((Control)m_view).Controls["BmpPanel"];
            WaitFor(() => false, 20, false);
        }

        public void Dispose()
        {
            if (m_view != null)
                m_view.Close();
            m_form.Dispose();
        }

        Control[] Buttons(string type)
        {
            return m_panel.Controls.Cast<Control>().Where(c => c.GetType().Name == type).ToArray();
        }

        /// <summary>The animation and frame shown.</summary>
        int[] Frame { get { return new[] { (int)Get(m_view, "m_currentAnimation"), (int)Get(m_view, "m_frame") }; } }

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
            Assert.Equal(new[] { 0, 2 }, Frame);
            Assert.Equal(new uint[] { 0x4, 0x5 }, HotSpots);
            Assert.False(Buttons("FlatButtonView")[2].Enabled);
            Play(0);
            Assert.Equal(new[] { -1, -1 }, Frame);
            Assert.Equal(new uint[] { 0x1, 0x2, 0x3 }, HotSpots);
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
            Play(1);
            Assert.Equal(new[] { 0, 1 }, Frame);
        }

        [Fact]
        public void ViewIconWithoutFrameGoesToTheFirstFrame()
        {
            Show("Strike5.dll");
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
            WaitFor(() => false, 20, false);
            Assert.Equal(new[] { 0, 1 }, Frame);
        }
    }
}
