using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using Xunit;
using ZalvazoHost;

namespace Tests
{
    /// <summary>The Strike 5 and Strike 7 keyboards (jobs 11, 12) where they run without WPF: their pages are WPF.</summary>
    public class StrikeTests
    {
        [Theory]
        [InlineData("Strike5.dll")]
        [InlineData("Strike7.dll")]
        public void StartLoadsTheKeyboardWithItsViewsOnBlack(string dll)
        {
            Host host = TestHost.Start(dll);
            try
            {
                // Compares ARGB values because Color equality also compares names, and the named
                // Color.Black is not equal to an unnamed black.
                Assert.All(host.Views, v => Assert.Equal(Color.Black.ToArgb(), v.BackColor.ToArgb()));
            }
            finally { host.Close(); }
        }

        [Fact]
        public void Strike7HasItsKeyTileColoursAndStockIcons()
        {
            Assembly strike7 = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Strike7.dll"));
            Assert.IsType<Bitmap>(new ResourceManager("Strike7.Components.IconButton.Resources", strike7).GetObject("Purple"));
            // Only the prefix is checked, ignoring case, since each icon is its own resource under
            // it.
            Assert.Contains(strike7.GetManifestResourceNames(), n => n.StartsWith("Strike7.Components.TftCommandIcons.Icons", StringComparison.OrdinalIgnoreCase));
        }
    }
}
