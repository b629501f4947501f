using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SaiNode.Schema.SD;
using Xunit;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Zalvazo.ProfileEvents;
using Zalvazo.ViewData;
using ZalvazoHost;

namespace Tests
{
    /// <summary>Starts a device plug-in through the example host, as the start does.</summary>
    public static class TestHost
    {
        /// <summary>
        /// sample-profile.xml must be copied next to the test binaries.
        /// </summary>
        public static readonly string SampleProfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-profile.xml");

        public static Host Start(string dll, string skin = null)
        {
            // A StringWriter log lets tests read what the start reported, such as the device line.
            Host host = new Host { Log = new StringWriter() };
            host.Start(dll, skin, SampleProfile);
            return host;
        }
    }

    /// <summary>The start (job 1) and the grid view (job 5), through the host's own code.</summary>
    public class StartTests
    {

        static DataGridView Table(IProfileView gridView)
        {
            return ((ViewGrid)((Control)gridView).Controls[0]).Table;
        }

        static string Cell(DataGridView table, string control, string shift)
        {
            // Single throws when the control has no row or more than one, so a missing or
            // duplicate header fails the lookup.
            DataGridViewRow row = table.Rows.Cast<DataGridViewRow>().Single(r => (string)r.HeaderCell.Value == control);
            DataGridViewColumn column = table.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == shift);
            return (string)row.Cells[column.Index].Value;
        }

        [Fact]
        public void StartShowsST290ProViewsOverTheProfile()
        {
            Host host = TestHost.Start("ST290Pro.dll");
            try
            {
                Assert.Equal(new[] { "Bitmap View", "Grid View" }, host.Views.Select(v => v.ViewName));
                Assert.NotNull(host.Views[0].ViewIcon);
                Assert.Contains("Device: ST290 Pro", host.Log.ToString());
                Assert.Equal("Fire", Cell(Table(host.Views[1]), "Button 1", "Unshifted"));
            }
            finally { host.Close(); }
        }

        [Fact]
        public void UnknownSkinFallsBackToTheDefaultSkin()
        {
            // The device is loaded without starting a host. An unknown skin name must still give a
            // bitmap view with its icon.
            IProfileDevice device = Host.LoadDevice("ST290Pro.dll");
            IProfileView bmpView = device.Views("unknown-skin")[0];
            Assert.NotNull(bmpView.ViewIcon);
        }

        [Fact]
        public void GridShowsCommandsPerShiftAndFollowsShiftStates()
        {
            Host host = TestHost.Start("ST290Pro.dll");
            try
            {
                DataGridView table = Table(host.Views[1]);
                Assert.Equal("Crouch", Cell(table, "Button 1", "Shift 1"));
                // An unassigned cell holds "", not null.
                Assert.Equal("", Cell(table, "Button 4", "Unshifted"));

                Shift shift = new Shift { Guid = Guid.NewGuid(), Name = "Shift 2" };
                EventsInstance.Events.ShiftStateAdded.Broadcast(new ShiftStateAddedArgs(shift));
                Assert.Contains("Shift 2", table.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));

                // The shift is deleted by the Guid it was added with, not by its name.
                EventsInstance.Events.ShiftStateDeleted.Broadcast(new ShiftStateDeletedArgs(shift.Guid));
                Assert.DoesNotContain("Shift 2", table.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            }
            finally { host.Close(); }
        }

        [Fact]
        public void SaveProfileWritesTheProfileBack()
        {
            string path = Path.GetTempFileName();
            // GetTempFileName has already created an empty file, so the copy needs overwrite.
            // Working on a copy keeps the shared sample profile unchanged.
            File.Copy(TestHost.SampleProfile, path, true);
            Host host = new Host { Log = new StringWriter() };
            host.Start("ST290Pro.dll", null, path);
            try
            {
                ((ViewGrid)((Control)host.Views[1]).Controls[0]).AddShift();
                EventsInstance.Events.Command_SaveProfile.Broadcast(new NoArgs());
                // 3 is the sample's two shifts, Unshifted and Shift 1, plus the one added.
                Assert.Equal(3, Profile.Load(path).FindChildRecursive(ShiftList.StaticTag).NChildren);
            }
            finally { host.Close(); File.Delete(path); }
        }
    }
}
