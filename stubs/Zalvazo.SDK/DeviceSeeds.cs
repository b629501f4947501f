// Stand-in for the maker's SDK (not in this project): the host's list of supported devices (seeds)
// and which of them is plugged in. No device is plugged in unless a caller sets one.
using System;
using System.Collections.Generic;
using Zalvazo.Devices;

namespace Zalvazo.DeviceSeeds
{
    /// <summary>A device the editor can program.</summary>
    public class Seed
    {
        public Seed(string name, Guid alias) { Name = name; Alias = alias; }
        public string Name { get; private set; }
        public Guid Alias { get; private set; }
        public override string ToString() { return Name; }
    }

    public partial class Seeds
    {
        static readonly Seeds s_instance = new Seeds();

        public static Seeds Instance { get { return s_instance; } }

        /// <summary>The seed being edited.</summary>
        public Seed CurSeed { get; set; }

        /// <summary>The device of the current seed that is plugged in, or null.</summary>
        public Device PluggedInSeed { get; set; }

        public bool CurSeedPluggedIn { get { return PluggedInSeed != null; } }

        /// <summary>Whether the brand pages offer the list of seeds.</summary>
        public bool ShowSeedList { get; set; }
    }
}

namespace Zalvazo.Devices
{
    /// <summary>A plugged-in USB device, known by its link name.</summary>
    public partial class Device
    {
        public Device(string linkName) { LinkName = linkName; }
        public string LinkName { get; private set; }
        public int Vid { get; set; }
        public int Pid { get; set; }
    }
}
