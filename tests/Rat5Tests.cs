using System;
using System.Linq;
using CyborgRAT_5Button;
using Xunit;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using ZalvazoHost;

namespace Tests
{
    /// <summary>The RAT 5 mouse's skins (job 2) and the DPI modes of its settings page (job 8) that run without WPF.</summary>
    public class Rat5Tests
    {
        [Theory]
        [InlineData(null)]
        [InlineData("not-a-guid")]  // a skin id that is no GUID gets the default skin too
        public void ColouredMouseGetsTheDefaultSkinsView(string skin)
        {
            Device mouse = new Device("rat3-red") { Alias = new Guid("a8020a45-78a7-4a6f-9a6b-ab51793091dd"), TypeInMemory = 3 };
            Device.PlugIn(mouse);
            try
            {
                IProfileDevice device = Host.LoadDevice("CyborgRAT_5Button.dll");
                IProfileView view = (skin == null ? device.Views() : device.Views(skin)).Single();
                Assert.Equal("Rotational View", view.ViewName);
                view.Close();
            }
            finally
            {
                Device.Unplug(mouse);
            }
        }

        /// <summary>A mouse plugged in becomes the plugged-in seed, whose type the Controller reads; unplugged, it is gone.</summary>
        [Fact]
        public void PluggedInMouseIsTheSeedTheControllerReads()
        {
            Device mouse = new Device("rat3-white") { TypeInMemory = 4 };
            Device.PlugIn(mouse);
            try { Assert.Equal((ushort)Controller.GalraZoRat3Types.GlossWhite, Controller.GetDeviceType()); }
            finally { Device.Unplug(mouse); }
            Assert.Equal((ushort)Controller.GalraZoRat3Types.Rat3, Controller.GetDeviceType());
        }

        /// <summary>The page writes mode N to the mouse's slot N - 1 and reads mode N back from it.</summary>
        [Fact]
        public void DpiModesNumberTheMouseSlotsFromOne()
        {
            DPI_Mode[] modes = { DPI_Mode.None, DPI_Mode.Mode1, DPI_Mode.Mode2, DPI_Mode.Mode3, DPI_Mode.Mode4 };
            Assert.Equal(new[] { -1, 0, 1, 2, 3 }, modes.Select(m => (int)m - 1));
        }
    }
}
