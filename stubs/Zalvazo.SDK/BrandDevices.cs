// Stand-in for the maker's SDK device classes (not in this project) and the USB devices behind them. No
// device is plugged in unless a caller plugs one in with Device.PlugIn; opening one that isn't throws
// DeviceException, as the pages expect of an unplugged device. A device plugged in becomes the plugged-in
// seed and is announced on the hub; unplugged, it is announced gone.
using System;
using System.Collections.Generic;
using Zalvazo.CustomArgs;
using Zalvazo.DeviceSeeds;
using Zalvazo.Events;
using Zalvazo.Exceptions;
using Zalvazo.ProfileEvents;

namespace Zalvazo.Exceptions
{
    public class DeviceException : Exception
    {
        public DeviceException(string message) : base(message) { }
    }
}

namespace Zalvazo.Devices
{
    public partial class Device
    {
        static readonly List<Device> s_pluggedIn = new List<Device>();

        /// <summary>The device's battery charge in percent; -1 when it can't tell.</summary>
        public int BatteryChargeLevel { get; set; } = -1;

        public static void PlugIn(Device device)
        {
            lock (s_pluggedIn)
                s_pluggedIn.Add(device);
            if (Plugged != null)
                Plugged(device);
            Seeds.Instance.PluggedInSeed = device;
            EventsInstance.Events.HidDeviceOpened.Broadcast(new HidDeviceOpenedArgs(device));
            EventsInstance.Events.DeviceChanged.Broadcast(new DeviceChangedArgs(device));
        }

        public static void Unplug(Device device)
        {
            lock (s_pluggedIn)
                s_pluggedIn.Remove(device);
            if (Unplugged != null)
                Unplugged(device);
            bool wasSeed = Seeds.Instance.PluggedInSeed == device;
            if (wasSeed)
                Seeds.Instance.PluggedInSeed = null;
            EventsInstance.Events.HidDeviceClosed.Broadcast(new HidDeviceClosedArgs(device.LinkName));
            // A null device: the seed is gone.
            if (wasSeed)
                EventsInstance.Events.DeviceChanged.Broadcast(new DeviceChangedArgs(null));
        }

        /// <summary>The plugged-in device with the link name, or null.</summary>
        public static Device Find(string linkName)
        {
            lock (s_pluggedIn)
                return s_pluggedIn.Find(d => d.LinkName == linkName);
        }
    }

    /// <summary>A device of the maker opened by its link name.</summary>
    public partial class ZalvazoDevice
    {
        protected readonly Device m_device;

        public ZalvazoDevice(string linkName)
        {
            m_device = Device.Find(linkName);
            if (m_device == null)
                throw new DeviceException("No device at " + linkName);
        }

        public string LinkName { get { return m_device.LinkName; } }

        public int GetBatteryChargeLevel()
        {
            return m_device.BatteryChargeLevel;
        }
    }

    /// <summary>A wireless device with a battery.</summary>
    public partial class TorontoDevice : ZalvazoDevice
    {
        public TorontoDevice(string linkName) : base(linkName) { }
    }

    /// <summary>A mouse's X and Y resolution in one DPI mode.</summary>
    public class DpiPair
    {
        public DpiPair() { }
        public DpiPair(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
