using System.Collections;
using System.Linq;
using Xunit;
using Zalvazo.Branding.BaseBrands.CyborgRAT;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using ZalvazoHost;

namespace Tests
{
    /// <summary>
    /// The M.M.O.7 (009) and R.A.T. 5 to 9 (032) mice: the view of each skin and finish (job 2), its hot-spots (job 6),
    /// and the DPI modes of their settings pages (job 8) as far as they run without WPF; the pages themselves are WPF.
    /// </summary>
    public class MiceTests
    {
        const string Mmo7 = "CyborgRAT_15Button.dll", Rat = "CyborgMouse_V5.dll", Unknown = "0badc0de-0000-4000-8000-000000000000";

        /// <summary>
        /// A mouse with the finish code in its memory (0: no mouse plugged in) gives the skin's one rotational view. The
        /// parts ship only the names their Controllers choose, not the default skin's they fall back on, so a wrong
        /// choice gives no view.
        /// </summary>
        [Theory]
        [InlineData(Mmo7, null, 0)]                                     // matt black
        [InlineData(Mmo7, null, 2)]                                     // gloss white: the gloss black skin's view
        [InlineData(Mmo7, null, 3)]
        [InlineData(Mmo7, null, 4)]
        [InlineData(Mmo7, null, 9)]                                     // an unknown finish is matt black
        [InlineData(Mmo7, "2f3358ae-43c4-4a02-9f10-c812f41d72e9", 3)]   // a skin that ignores the finish
        [InlineData(Mmo7, Unknown, 0)]
        [InlineData(Mmo7, "not-a-guid", 0)]                             // a skin id that is no GUID: the default skin
        [InlineData(Rat, null, 0)]                                      // GalraZo R.A.T. 9
        [InlineData(Rat, null, 4)]
        [InlineData(Rat, "02a0db55-b1eb-4b83-b5bd-3050fa2eca54", 3)]    // GalraZo R.A.T. 5 gloss red
        [InlineData(Rat, "eb42c7f6-6dbf-4697-a334-ddd114ef50f5", 6)]    // GalraZo R.A.T. 7 gloss red
        [InlineData(Rat, "eb42c7f6-6dbf-4697-a334-ddd114ef50f5", 9)]
        [InlineData(Rat, "7748f4b5-3f39-48b0-aaa0-cd862ac8a98f", 2)]    // shown with the Cyborg R.A.T. 5's skin
        [InlineData(Rat, Unknown, 2)]
        [InlineData(Rat, "not-a-guid", 0)]
        public void MouseGivesTheViewOfItsSkinAndFinish(string dll, string skin, int finish)
        {
            Device mouse = new Device("mouse") { TypeInMemory = (ushort)finish };
            if (finish != 0)
                Device.PlugIn(mouse);   // which makes it the plugged-in seed the Controller reads
            try
            {
                IProfileDevice device = Host.LoadDevice(dll);
                IProfileView view = (skin == null ? device.Views() : device.Views(skin)).Single();
                Assert.Equal("Rotational View", view.ViewName);
                view.Close();
            }
            finally
            {
                if (finish != 0)
                    Device.Unplug(mouse);
            }
        }

        /// <summary>Started by the host over the sample profile, the mouse's first hot-spot shows its control's command.</summary>
        [Theory]
        [InlineData(Mmo7)]
        [InlineData(Rat)]
        public void HotSpotShowsTheProfilesCommand(string dll)
        {
            Host host = TestHost.Start(dll);
            try
            {
                IProfileView view = host.Views.Single();
                object page = ((IDictionary)RotationalViewTests.Get(view, "m_activeImage"))[0];
                object section = ((IList)RotationalViewTests.Get(page, "activeSection"))[0];
                Assert.Equal("Fire", RotationalViewTests.Call(view, "GetCommandName", RotationalViewTests.Get(section, "hid")));
            }
            finally { host.Close(); }
        }

        /// <summary>The pages cast the mouse's mode (0: none or its user mode, 1..4) to and from each of these names.</summary>
        [Theory]
        [InlineData(DPI_Mode.NONE, DPI_Mode.UserMode, DPI_Mode.None, 0)]
        [InlineData(DPI_Mode.LOW, DPI_Mode.One, DPI_Mode.Mode1, 1)]
        [InlineData(DPI_Mode.MED, DPI_Mode.Two, DPI_Mode.Mode2, 2)]
        [InlineData(DPI_Mode.HIGH, DPI_Mode.Three, DPI_Mode.Mode3, 3)]
        [InlineData(DPI_Mode.EXT, DPI_Mode.Four, DPI_Mode.Mode4, 4)]
        public void PagesNameTheMouseModesByNumber(DPI_Mode mmo7Page, DPI_Mode ratPage, DPI_Mode sliders, int mouseMode)
        {
            Assert.Equal(new[] { mouseMode, mouseMode, mouseMode }, new[] { (int)mmo7Page, (int)ratPage, (int)sliders });
        }
    }
}
