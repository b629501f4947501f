using System;
using System.IO;
using System.Linq;
using BIP;
using Xunit;
using Zalvazo.Devices;
using ZalvazoHost;
using LensColour = Zalvazo.Devices.BipDevice.LensColour;

namespace Tests
{
    /// <summary>The instrument panel (016): its start, the LED reports it sends and its saved programming.</summary>
    public class BipTests
    {
        /// <summary>
        /// The image line must start with a digit from 1 to 9, so a logged picture with a zero
        /// first size fails the match.
        /// </summary>
        [Fact]
        public void StartGivesNameAndPictureAndNoViews()
        {
            Host host = TestHost.Start("BIP.dll");
            Assert.Empty(host.Views);
            Assert.Contains("Device: Backlit Instrument Panel (B.I.P.)", host.Log.ToString());
            Assert.Matches("Image: [1-9]", host.Log.ToString());
        }

        [Fact]
        public void LensColoursAndBrightnessReachThePanel()
        {
            Device panel = new Device("bip-1") { SerialNumber = "S1" };
            // Unplugged in the finally block, so a failed assert does not leave "bip-1" plugged in
            // for later tests.
            Device.PlugIn(panel);
            try
            {
                BipDevice bip = new BipDevice("bip-1");
                byte[] data = BipDevice.CreateColourDataPacket();
                BipDevice.SetLedColourData(data, 0, LensColour.Green);
                // LED 10 is set twice, Amber then Red, so the first report below shows what the
                // second call leaves.
                BipDevice.SetLedColourData(data, 10, LensColour.Amber);
                BipDevice.SetLedColourData(data, 10, LensColour.Red);
                BipDevice.SetLedColourData(data, 23, LensColour.Amber);
                Assert.True(bip.SendColourData(data));
                // A brightness of 150 is asked for, but the second report expects 100.
                Assert.True(bip.SendLedBrightness(150));

                // Feature reports are kept in the order they were sent: the colour data first,
                // then the brightness.
                Assert.Equal(new byte[] { 0xb8, 0x01, 0x00, 0x80, 0x00, 0x04, 0x80 }, panel.FeatureReports[0]);
                Assert.Equal(new byte[] { 0xb2, 100 }, panel.FeatureReports[1]);
            }
            finally { Device.Unplug(panel); }
        }

        static BipsConfig Load(string file)
        {
            BipsConfig config = new BipsConfig();
            Assert.True(config.XmlLoadProgramming(file));
            return config;
        }

        [Fact]
        public void ProgrammingIsSavedAndLoadedAgain()
        {
            string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string oldHome = Environment.GetEnvironmentVariable("ZALVAZO_HOME");
            // Pointing ZALVAZO_HOME at a new temp folder keeps the save away from real
            // programming. The old value is put back in the finally block.
            Environment.SetEnvironmentVariable("ZALVAZO_HOME", home);
            string file = Path.Combine(home, "BipProgramming.xml");
            try
            {
                BipsConfig config = new BipsConfig();
                BipProgramming programming = config.AddNewBipProgramming();
                programming.Id = "S1";
                programming.Brightness = 40;
                programming.LenseProgramming[LenseId.GPS].Assignment = 3;
                programming.LenseProgramming[LenseId.EngineFire].Colour = LensColour.Green;
                // The finally block deletes home, and Directory.Delete throws if the folder does
                // not exist. So this save has to create it.
                config.XmlSaveProgramming(file);

                BipProgramming loaded = Load(file).Programming.Single();
                Assert.Equal("S1", loaded.Id);
                Assert.Equal(40, loaded.Brightness);
                Assert.Equal(3, loaded.LenseProgramming[LenseId.GPS].Assignment);
                // EngineFire has only a colour and no Assignment, so it comes back not programmed
                // but keeps Green.
                Assert.False(loaded.LenseProgramming[LenseId.EngineFire].IsProgrammed);
                Assert.Equal(LensColour.Green, loaded.LenseProgramming[LenseId.EngineFire].Colour);
                // FuelLow was never set, so it loads with Amber.
                Assert.Equal(LensColour.Amber, loaded.LenseProgramming[LenseId.FuelLow].Colour);

                // A lens with no or a bad Assignment stays in its group.
                File.WriteAllText(file, "<Bip><BipProgramming Id=\"S2\">" +
                    "<Lense><Id>GPS</Id><Colour>Red</Colour></Lense>" +
                    "<Lense><Id>FuelLow</Id><Colour>Red</Colour><Assignment>x</Assignment></Lense></BipProgramming></Bip>");
                loaded = Load(file).Programming.Single();
                Assert.False(loaded.LenseProgramming[LenseId.GPS].IsProgrammed);
                Assert.False(loaded.LenseProgramming[LenseId.FuelLow].IsProgrammed);
                // A lens left unprogrammed still keeps the colour read from the file.
                Assert.Equal(LensColour.Red, loaded.LenseProgramming[LenseId.GPS].Colour);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ZALVAZO_HOME", oldHome);
                Directory.Delete(home, true);
            }
        }
    }
}
