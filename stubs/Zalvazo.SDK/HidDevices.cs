// Stand-in for the maker's SDK HID classes (not in this project) and the HID devices behind them: a
// device is opened by its link name among the devices plugged in with Device.PlugIn (none unless a caller
// plugs one in), and every feature report sent to it is kept on the Device, where a caller can read it.
using System;
using System.Collections.Generic;
using Zalvazo.Exceptions;

namespace Zalvazo.Devices
{
    public partial class Device
    {
        /// <summary>Raised after a device is plugged in or unplugged.</summary>
        internal static event Action<Device> Plugged, Unplugged;

        public string SerialNumber { get; set; }

        /// <summary>The feature reports the device took, oldest first.</summary>
        public List<byte[]> FeatureReports { get; } = new List<byte[]>();

        internal static Device[] PluggedIn()
        {
            lock (s_pluggedIn)
                return s_pluggedIn.ToArray();
        }
    }

    /// <summary>A HID device opened by its link name.</summary>
    public class HidDevice
    {
        /// <summary>The device interface class of HID devices.</summary>
        public static readonly Guid InterfaceGuid = new Guid("7e4f5a1c-2b3d-4c8e-9f60-1a2b3c4d5e6f");

        readonly Device m_device;
        bool m_open = true;

        public HidDevice(string linkName)
        {
            m_device = Device.Find(linkName);
            if (m_device == null)
                throw new DeviceException("No device at " + linkName);
        }

        public string LinkName { get { return m_device.LinkName; } }
        public string SerialNumber { get { return m_device.SerialNumber; } }

        /// <summary>Sends a feature report: 0 when the device took it, -1 when closed or unplugged.</summary>
        public int SetFeature(byte[] report)
        {
            if (!m_open || Device.Find(LinkName) != m_device)
                return -1;
            lock (m_device.FeatureReports)
                m_device.FeatureReports.Add((byte[])report.Clone());
            return 0;
        }

        public void Close()
        {
            m_open = false;
        }
    }

    public class DeviceChangeEventArgs : EventArgs
    {
        public DeviceChangeEventArgs(Device device) { Device = device; }
        public Device Device { get; private set; }
    }

    /// <summary>The HID devices plugged in, and news of those plugged in and out.</summary>
    public class DeviceList
    {
        public event EventHandler<DeviceChangeEventArgs> OnDeviceAdded;
        public event EventHandler<DeviceChangeEventArgs> OnDeviceRemoved;

        /// <summary>Every device plugged in with Device.PlugIn counts as one of the interface class.</summary>
        public DeviceList(Guid interfaceGuid) { }

        /// <summary>Raises OnDeviceAdded for each device plugged in now.</summary>
        public void EnumerateExistingDevices()
        {
            foreach (Device device in Device.PluggedIn())
                Raise(OnDeviceAdded, device);
        }

        /// <summary>From now on raises OnDeviceAdded and OnDeviceRemoved as devices are plugged in and out.</summary>
        public void StartListen()
        {
            Device.Plugged += device => Raise(OnDeviceAdded, device);
            Device.Unplugged += device => Raise(OnDeviceRemoved, device);
        }

        void Raise(EventHandler<DeviceChangeEventArgs> handler, Device device)
        {
            if (handler != null)
                handler(this, new DeviceChangeEventArgs(device));
        }
    }
}
