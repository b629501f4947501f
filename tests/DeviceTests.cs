using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;
using Zalvazo.Interfaces;
using ZalvazoHost;

namespace Tests
{
    /// <summary>Device plug-ins (job 2) and their names (job 3), loaded as the host loads them.</summary>
    public class DeviceTests
    {
        /// <summary>
        /// A skin id that no plug-in in the rows below has, so each device falls back to its
        /// default skin.
        /// </summary>
        const string Unknown = "0badc0de-0000-4000-8000-000000000000";

        // Per plug-in: no skin (its default), a named skin, an unknown skin (falls back to the default);
        // the bitmap view's back colour tells the skin apart, and the name is what GetName gives the host.
        [Theory]
        [InlineData("Cyborg_V1_Keyboard.dll", null, "#B8BABC", null)]
        [InlineData("Cyborg_V1_Keyboard.dll", "a3acac5d-573c-412e-b7fe-42b1ee5437c2", "#002949", null)]
        [InlineData("Cyborg_V1_Keyboard.dll", Unknown, "#B8BABC", null)]
        [InlineData("GM2400.dll", null, "Black", "Cyborg V.3 Mouse")]
        [InlineData("GM2400.dll", "601a4842-0fe2-4a66-a24f-a2acde70d011", "Black", "GM2400")]
        [InlineData("GM2400.dll", Unknown, "Black", null)]
        [InlineData("P2600.dll", null, "White", "P2600 Rumble")]
        [InlineData("P2600.dll", "7b27b621-5a6d-4a99-8e59-096fa6439d58", "White", "P2600 Rumble")]
        [InlineData("P2600.dll", Unknown, "White", null)]
        [InlineData("P880_P2500_P3000.dll", null, "White", null)]
        [InlineData("P880_P2500_P3000.dll", "77335984-f52c-43f9-87f9-04a2965102f8", "White", null)]
        [InlineData("P880_P2500_P3000.dll", Unknown, "White", null)]
        [InlineData("ProGamerCommandUnit.dll", null, "#002949", "Cyborg Command Unit")]
        [InlineData("ProGamerCommandUnit.dll", "33ed8ffe-ba2b-4ae0-ae6f-9801eabb395b", "Black", "Pro Gamer Command Unit")]
        [InlineData("ProGamerCommandUnit.dll", Unknown, "#002949", null)]
        [InlineData("CyborgKeyboard.dll", null, "#999A9E", null)]
        [InlineData("CyborgKeyboard.dll", "18d74164-8b1d-4ddd-b9ce-28239d1c8dc9", "#999A9E", null)]
        [InlineData("CyborgKeyboard.dll", Unknown, "#999A9E", null)]
        [InlineData("GamersKeyboard.dll", null, "Black", null)]
        [InlineData("GamersKeyboard.dll", "9a81c564-ed3f-41e0-b03e-5af8a9eb1148", "Black", null)]
        [InlineData("GamersKeyboard.dll", Unknown, "Black", null)]
        [InlineData("ProFlightCessnaYoke.dll", null, "#F5EDD6", "Cessna Yoke System")]
        [InlineData("ProFlightCessnaYoke.dll", "8bcb5851-4de6-4631-9eaa-c5e9c4b12fed", "#F5EDD6", "Cessna Yoke System")]
        [InlineData("ProFlightCessnaYoke.dll", Unknown, "#F5EDD6", null)]
        [InlineData("RudderPedals.dll", null, "#00004D", "")]
        [InlineData("RudderPedals.dll", "7d2b9a04-6165-4347-81f4-14c122c1560b", "#F5EDD6", "Cessna Rudder Pedals")]
        [InlineData("RudderPedals.dll", Unknown, "#00004D", null)]
        [InlineData("CyborgX.dll", null, "#999A9E", null)]
        [InlineData("CyborgX.dll", "48fa7494-a60b-4238-b32f-043129ba03c5", "#002949", null)]
        [InlineData("CyborgX.dll", Unknown, "#999A9E", null)]
        [InlineData("OfficeLaserMouse_M100V.dll", null, "Black", "Laser Office Mouse")]
        [InlineData("OfficeLaserMouse_M100V.dll", "7030f477-b915-4466-952d-a0b209e413ee", "Black", "Laser Office Mouse")]
        [InlineData("OfficeLaserMouse_M100V.dll", Unknown, "Black", null)]
        [InlineData("CyborgEvo.dll", null, "Black", "Cyborg Evo")]
        [InlineData("CyborgEvo.dll", "c0793304-7a8c-47d1-8ee2-975fff656c2f", "Black", "Cyborg Evo Force")]
        [InlineData("CyborgEvo.dll", Unknown, "Black", null)]
        [InlineData("PP22_Pad.dll", null, "Black", "Modern Warfare 2 Pad")]
        [InlineData("PP22_Pad.dll", "e035f32e-0437-4096-a26b-04fcc4a203a9", "Black", "Modern Warfare 2 Pad")]
        [InlineData("PP22_Pad.dll", Unknown, "Black", null)]
        [InlineData("TrimWheel.dll", null, "#F5EDD6", "Cessna Trim Wheel")]
        [InlineData("TrimWheel.dll", "5e0173f9-2a49-44ee-840e-9b238819695b", "#F5EDD6", "Cessna Trim Wheel")]
        [InlineData("TrimWheel.dll", Unknown, "#F5EDD6", null)]
        [InlineData("CyborgPad.dll", null, "#002949", "Cyborg XBox Pad")]
        [InlineData("CyborgPad.dll", "8efdcdf6-8466-440e-a349-9682d900bad6", "Black", "Stealth Pad")]
        [InlineData("CyborgPad.dll", Unknown, "#002949", null)]
        [InlineData("CyborgMouse.dll", null, "#002949", "Cyborg Mouse")]
        [InlineData("CyborgMouse.dll", "2E6CEC68-F3B2-4870-8E35-6AB2D817AF9A", "#002949", "Cyborg Mouse")]
        [InlineData("CyborgMouse.dll", Unknown, "#002949", null)]
        [InlineData("AV8R.dll", null, "#00004D", null)]
        [InlineData("AV8R.dll", "1f1967c3-2852-4312-9ee7-2b2144b14457", "Black", null)]
        [InlineData("AV8R.dll", "00000000-0000-0000-0000-000000000000", "#00004D", null)]
        [InlineData("ThrottlePitchMixture.dll", null, "#00004D", "")]
        [InlineData("ThrottlePitchMixture.dll", "1c7f1ec4-4d7a-48aa-945a-8595191ca60a", "#00004D", "Throttle, Pitch and Mixture System")]
        [InlineData("ThrottlePitchMixture.dll", Unknown, "#00004D", null)]
        [InlineData("P990_P2900.dll", null, "White", "P2900 Wireless")]
        [InlineData("P990_P2900.dll", "86c19909-59e2-4f34-8269-4cb11c955864", "White", "P900")]
        [InlineData("P990_P2900.dll", Unknown, "White", null)]
        [InlineData("Cyborg_V3_Pad.dll", null, "#002949", null)]
        [InlineData("Cyborg_V3_Pad.dll", "a14f7a98-e8c4-42e9-9a94-8a21eff2aaf1", "White", null)]
        [InlineData("Cyborg_V3_Pad.dll", Unknown, "#002949", null)]
        [InlineData("ProFlightYokeSystem.dll", null, "#00004D", "Yoke System")]
        [InlineData("ProFlightYokeSystem.dll", "80937975-9440-4a57-b5ee-33e7aa6fb3b7", "#00004D", "Yoke System")]
        [InlineData("ProFlightYokeSystem.dll", Unknown, "#00004D", null)]
        [InlineData("Cyborg_V1_Stick.dll", null, "#999A9E", null)]
        [InlineData("Cyborg_V1_Stick.dll", "b2a6c52e-4e2b-41b7-b7a8-1af348a21993", "#002949", null)]
        [InlineData("Cyborg_V1_Stick.dll", Unknown, "#999A9E", null)]
        public void DeviceGivesTheViewsOfItsSkin(string dll, string skin, string backColor, string name)
        {
            // Loaded as the host loads a device plug-in, with no host window.
            IProfileDevice device = Host.LoadDevice(dll);
            ReadOnlyCollection<IProfileView> views = skin == null ? device.Views() : device.Views(skin);
            bool trimWheel = dll == "TrimWheel.dll"; // a bitmap view alone, with no icon
            Assert.Equal(trimWheel ? new[] { "Bitmap View" } : new[] { "Bitmap View", "Grid View" }, views.Select(v => v.ViewName));
            Assert.Equal(!trimWheel, views[0].ViewIcon != null);
            // ColorTranslator.ToHtml gives the name of a known colour ("Black", "White") and
            // "#RRGGBB" for any other. That is why the rows mix both forms.
            Assert.Equal(backColor, ColorTranslator.ToHtml(views[0].BackColor));
            // A null name skips this check. An empty string means GetName must return "".
            if (name != null)
                Assert.Equal(name, device.GetType().GetMethod("GetName").Invoke(device, new object[] { skin ?? string.Empty }));
        }

        // A bitmap view that can't be loaded (BmpView.dll not in the host's folder; tests run one at a time)
        // is left out of each skin's views, and the grid view is still given.
        [Theory]
        [InlineData("AV8R.dll", null)]
        [InlineData("AV8R.dll", "1f1967c3-2852-4312-9ee7-2b2144b14457")]
        [InlineData("CyborgKeyboard.dll", null)]
        [InlineData("CyborgKeyboard.dll", "18d74164-8b1d-4ddd-b9ce-28239d1c8dc9")]
        public void MissingBitmapViewIsLeftOut(string dll, string skin)
        {
            // The device is loaded before BmpView.dll is moved, so only building the views can
            // miss the file.
            IProfileDevice device = Host.LoadDevice(dll);
            string bmpView = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BmpView.dll");
            // If this move succeeds but the move back fails, later tests lose the bitmap view.
            // That is why the move back is in a finally block.
            File.Move(bmpView, bmpView + ".aside");
            try
            {
                ReadOnlyCollection<IProfileView> views = skin == null ? device.Views() : device.Views(skin);
                Assert.Equal(new[] { "Grid View" }, views.Select(v => v.ViewName));
            }
            finally { File.Move(bmpView + ".aside", bmpView); }
        }

        [Fact]
        public void AV8RFallbackSkinGivesAPictureAndAViewIcon()
        {
            // Starting with the unknown skin makes AV8R use its fallback skin. The log must then
            // show a 64x64 picture.
            Host host = TestHost.Start("AV8R.dll", Unknown);
            try
            {
                Assert.Contains("Image: 64x64", host.Log.ToString());
                Assert.NotNull(host.Views[0].ViewIcon);
            }
            finally { host.Close(); }
        }
    }
}
