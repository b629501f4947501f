// Stand-in for the maker's SDK (not in this project): the force-sensing stick and the stick behind it, the
// host's HID input reader with its control events, and the hub channel that carries them. The stick's forces
// live in the plugged-in Device, so every ForceSensDevice opened on the same link sees the same stick.
using System;
using Zalvazo.Devices;

namespace Zalvazo.Devices
{
    public enum ForceAxisID
    {
        X,
        Y,
        Z
    }

    public partial class Device
    {
        // Force levels of a force-sensing stick, [mode 1..4, axis]: the ones in use and the saved ones.
        internal readonly int[,] Forces = new int[5, 3];
        internal readonly int[,] SavedForces = new int[5, 3];
        internal int ForceMode = 1;
    }

    /// <summary>A stick with four force modes of X, Y and Z levels; a change is in use at once and kept
    /// over a reload only once it is committed.</summary>
    public class ForceSensDevice : ZalvazoDevice
    {
        public ForceSensDevice(string linkName) : base(linkName) { }

        /// <summary>The stick's force mode, 1 to 4.</summary>
        public int GetCurrent()
        {
            return m_device.ForceMode;
        }

        public void SetCurrent(int mode)
        {
            m_device.ForceMode = mode;
        }

        public int GetSetting(ForceAxisID axis, int mode)
        {
            lock (m_device)
                return m_device.Forces[mode, (int)axis];
        }

        public void SetSetting(ForceAxisID axis, int mode, int level)
        {
            lock (m_device)
                m_device.Forces[mode, (int)axis] = level;
        }

        /// <summary>Saves the forces in use.</summary>
        public void Commit()
        {
            lock (m_device)
                Array.Copy(m_device.Forces, m_device.SavedForces, m_device.Forces.Length);
        }

        /// <summary>Puts the saved forces back in use.</summary>
        public void Cancel()
        {
            lock (m_device)
                Array.Copy(m_device.SavedForces, m_device.Forces, m_device.Forces.Length);
        }
    }

    /// <summary>The host's reader of a HID device's input.</summary>
    public class HidDeviceReader
    {
        /// <summary>Whether small changes of an axis are held back; on unless someone switches it off.</summary>
        public bool AntiJitterActivated { get; set; } = true;
    }

    /// <summary>One control (axis or button) of a HID device, with its value range.</summary>
    public class HidControl
    {
        public HidControl(HidDeviceReader parentHidReader, int min, int max)
        {
            ParentHidReader = parentHidReader;
            Min = min;
            Max = max;
        }

        public HidDeviceReader ParentHidReader { get; private set; }
        public int Min { get; private set; }
        public int Max { get; private set; }
    }

    /// <summary>A control's new value; Id is the HID usage (page in the high word).</summary>
    public class HidControlEventArgs : EventArgs
    {
        public HidControlEventArgs(HidControl sender, uint id, int value)
        {
            Sender = sender;
            Id = id;
            Value = value;
        }

        public HidControl Sender { get; private set; }
        public uint Id { get; private set; }
        public int Value { get; private set; }
    }
}

namespace Zalvazo.Interfaces
{
    public partial interface IProfileEvents
    {
        ProfileEvent<HidControlEventArgs> ControlValueChanged { get; }
    }
}

namespace Zalvazo.ProfileEvents
{
    using Zalvazo.Interfaces;

    public static partial class EventsInstance
    {
        partial class Hub
        {
            public ProfileEvent<HidControlEventArgs> ControlValueChanged { get; } = new ProfileEvent<HidControlEventArgs>();
        }
    }
}
