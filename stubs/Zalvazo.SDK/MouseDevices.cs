// Stand-in for the maker's SDK (not in this project): what the DPI mice use of it: the mouse's alias,
// variant code, DPI modes and precision aim (kept in the plugged-in Device, so a read after a write gives it
// back), the host's events for HID devices opening and closing, and the page strings.
using System;
using System.Collections.Generic;
using System.Drawing;
using Zalvazo.Devices;
using Zalvazo.Events;

namespace Zalvazo.Devices
{
    public partial class Device
    {
        /// <summary>The controller alias the device reports (its product's skin id).</summary>
        public Guid Alias { get; set; }

        /// <summary>The variant (colour) code in the device's memory; 0 when none is written.</summary>
        public ushort TypeInMemory { get; set; }

        /// <summary>The DPI mode chosen with the mouse's mode button (1..4), 0 for none.</summary>
        public int DpiMode { get; set; }

        /// <summary>The precision aim of each axis; -1 (no reading) until written.</summary>
        public int PrecisionX { get; set; } = -1;
        public int PrecisionY { get; set; } = -1;

        internal readonly Dictionary<int, DpiPair> DpiSlots = new Dictionary<int, DpiPair>();
    }

    public partial class ZalvazoDevice
    {
        /// <summary>False, and type 0, when the device's memory holds no variant code.</summary>
        public bool GetTypeFromDeviceMemory(out ushort type)
        {
            type = m_device.TypeInMemory;
            return type != 0;
        }
    }

    public partial class TorontoDevice
    {
        /// <summary>The alias of the plugged-in device with the link name; Guid.Empty when there is none.</summary>
        public static Guid GetAlias(string linkName)
        {
            Device device = Device.Find(linkName);
            return device == null ? Guid.Empty : device.Alias;
        }
    }

    /// <summary>A mouse with four DPI slots (0..3, modes 1..4), a mode button and precision aim.</summary>
    public class DpiDevice : ZalvazoDevice
    {
        public DpiDevice(Device device) : base(device.LinkName) { }

        public DpiDevice(string linkName) : base(linkName) { }

        /// <summary>The pair written to the slot, or null when the slot was never written.</summary>
        public DpiPair Dpi(int slot)
        {
            DpiPair pair;
            return m_device.DpiSlots.TryGetValue(slot, out pair) ? new DpiPair(pair.X, pair.Y) : null;
        }

        public void Dpi(int slot, DpiPair pair)
        {
            m_device.DpiSlots[slot] = new DpiPair(pair.X, pair.Y);
        }

        /// <summary>The pair of DPI mode 1..4, in slot mode - 1.</summary>
        public DpiPair MouseDpi(int mode)
        {
            return Dpi(mode - 1);
        }

        public void MouseDpi(int mode, DpiPair pair)
        {
            Dpi(mode - 1, pair);
        }

        public int PrecisionX
        {
            get { return m_device.PrecisionX; }
            set { m_device.PrecisionX = value; }
        }

        public int PrecisionY
        {
            get { return m_device.PrecisionY; }
            set { m_device.PrecisionY = value; }
        }

        /// <summary>Puts the slots back to the mouse's own values, which the stand-in doesn't know: they read as never written.</summary>
        public void Reset()
        {
            m_device.DpiSlots.Clear();
        }

        /// <summary>Stores the slots in the mouse; the stand-in keeps each write at once.</summary>
        public void Commit()
        {
        }

        public int GetCurrentDpiMode()
        {
            return m_device.DpiMode;
        }

        public void SetCurrentDpiMode(int mode)
        {
            m_device.DpiMode = mode;
        }
    }
}

namespace Zalvazo.Events
{
    public class HidDeviceOpenedArgs : EventArgs
    {
        public HidDeviceOpenedArgs(Device hidDevice) { HidDevice = hidDevice; }
        public Device HidDevice { get; private set; }
    }

    public class HidDeviceClosedArgs : EventArgs
    {
        public HidDeviceClosedArgs(string linkName) { LinkName = linkName; }
        public string LinkName { get; private set; }
    }
}

namespace Zalvazo.Interfaces
{
    public partial interface IProfileEvents
    {
        ProfileEvent<HidDeviceOpenedArgs> HidDeviceOpened { get; }
        ProfileEvent<HidDeviceClosedArgs> HidDeviceClosed { get; }
    }
}

namespace Zalvazo.ProfileEvents
{
    using Zalvazo.Interfaces;

    public static partial class EventsInstance
    {
        partial class Hub
        {
            public ProfileEvent<HidDeviceOpenedArgs> HidDeviceOpened { get; } = new ProfileEvent<HidDeviceOpenedArgs>();
            public ProfileEvent<HidDeviceClosedArgs> HidDeviceClosed { get; } = new ProfileEvent<HidDeviceClosedArgs>();
        }
    }
}

namespace Pr0fileEditorForms
{
    public static partial class Localize
    {
        public static string Mode { get { return "Mode"; } }
        public static string Default { get { return "Default"; } }
        public static string ActionLockOn { get { return "Action lock on"; } }
        public static string ActionLockOff { get { return "Action lock off"; } }
        public static string EnableActionLockSystem { get { return "Enable action lock system"; } }
        public static string DisableActionLockSystem { get { return "Disable action lock system"; } }
        public static string ConfigureDPIPrecisionAimAndLighting { get { return "Configure DPI, precision aim and lighting"; } }
        public static string PresisionAim { get { return "Precision aim"; } }
        public static Bitmap Image_SingleDpiSlider { get { return Picture(); } }
    }
}
