using System.Drawing;
using System.Linq;
using Xunit;
using X65._cbe74543_4508_462f_85b3_6e55f23781ca.settings;
using ZalvazoHost;

namespace Tests
{
    /// <summary>The X65 views (job 2) and the force levels of its settings page (job 9) that run without WPF.</summary>
    public class X65Tests
    {
        [Fact]
        public void StartShowsStickThrottleAndPanelViews()
        {
            Host host = TestHost.Start("X65.dll");
            try
            {
                Assert.Equal(new[] { "Stick", "Throttle", "Panel", "Grid View" }, host.Views.Select(v => v.ViewName));
                Assert.Equal(new[] { "bmp_stick", "bmp_throttle", "bmp_panel" }, host.Views.Take(3).Select(v => v.Id));
                Assert.All(host.Views.Take(3), v => { Assert.NotNull(v.ViewIcon); Assert.Equal(Color.FromArgb(0, 0, 77), v.BackColor); });
            }
            finally { host.Close(); }
        }

        [Theory]
        [InlineData(ForceUnit.Kilograms, "1.25 kgf", "0.28 kgfm")]
        [InlineData(ForceUnit.NewtonMeters, "12.26 N", "2.79 Nm")]
        [InlineData(ForceUnit.FootPounds, "2.76 lbf", "2.05 lb-ft")]
        public void ForceLevelsShowInTheChosenUnit(ForceUnit unit, string pushPull, string twist)
        {
            ThreeAxisValues values = new ThreeAxisValues { X = 8.7, Z = 8 };
            // Conversion is static and shared, so finally resets it to Kilograms for the other
            // tests.
            ThreeAxisValues.Conversion = unit;
            try
            {
                Assert.Equal(pushPull, values.stringX);
                Assert.Equal(twist, values.stringZ);
            }
            finally { ThreeAxisValues.Conversion = ForceUnit.Kilograms; }
        }

        [Fact]
        public void DefaultForcesLightenFromModeOneToFour()
        {
            ThreeAxisValues values = new ThreeAxisValues();
            // Each mode lowers every axis by 2, from {10, 12, 11} to {4, 6, 5}. The modes run from
            // 1 to 4, hence expected[mode - 1].
            int[][] expected = { new[] { 10, 12, 11 }, new[] { 8, 10, 9 }, new[] { 6, 8, 7 }, new[] { 4, 6, 5 } };
            for (int mode = 1; mode <= 4; mode++)
            {
                values.SetToDefaultForceMode((ForceMode)mode);
                Assert.Equal(expected[mode - 1], new[] { values.index_X, values.index_Y, values.index_Z });
            }
        }
    }
}
