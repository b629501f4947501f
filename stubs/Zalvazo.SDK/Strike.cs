// Stand-in for the maker's SDK (not in this project) and the keyboards behind it, as the Strike 5 and Strike 7
// pages call them: the editor's folders, the program launch item, image resizing, the keyboards' (and mice's) vendor
// requests (kept in the plugged-in Device, so what is written can be read back), the seed's alias and the
// keyboard's file channel (MadCommLib.Mcp: files sent are kept in the plugged-in Device).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Zalvazo.Devices;

namespace Zalvazo
{
    public static partial class Folders
    {
        static string Existing(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The Start menu's programs folder: ZALVAZO_START_MENU, by default under ZALVAZO_HOME.</summary>
        public static string StartMenuPrograms
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("ZALVAZO_START_MENU");
                return Existing(string.IsNullOrEmpty(folder) ? Path.Combine(Home, "Start Menu", "Programs") : folder);
            }
        }

        /// <summary>Where the Strike 7 page keeps the images the user imports.</summary>
        public static string Strike7ImageImportDirectory { get { return Path.Combine(Home, "Strike7", "Images"); } }

        public static string GetFolder(SafeNativeMethods.FolderID folder)
        {
            switch (folder)
            {
                case SafeNativeMethods.FolderID.Pictures:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                default:
                    return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
        }
    }

    public static partial class SafeNativeMethods
    {
        public enum FolderID
        {
            ProgramFiles,
            Pictures
        }
    }

    /// <summary>
    /// A program the keyboard launches: its launch string (a program, shortcut, web address or XML file), the
    /// name shown and the picture.
    /// </summary>
    public class AppLaunchItem
    {
        public enum PROGRAM_TYPE
        {
            NONE,
            PROGRAM,
            WEBADDRESS,
            XML
        }

        Bitmap m_appImage;

        /// <summary>Raised when the picture changes.</summary>
        public event EventHandler Update;
        /// <summary>Raised when the launch string gives no picture, for the handler to set one.</summary>
        public event EventHandler SetDefaultIcon;

        public string Programming { get; private set; } = string.Empty;
        public string Name { get; private set; } = string.Empty;
        public PROGRAM_TYPE ProgramType { get; private set; }

        public Bitmap AppImage
        {
            get { return m_appImage; }
            set
            {
                m_appImage = value;
                if (Update != null)
                    Update(this, EventArgs.Empty);
            }
        }

        /// <summary>Takes the launch string, its name and the picture of the file it names; false (and cleared)
        /// for no launch string.</summary>
        public bool SetLaunchString(string launchString)
        {
            return SetLaunchString(launchString, FilePicture(launchString));
        }

        /// <summary>Takes the launch string with its picture; false (and cleared) for no launch string.</summary>
        public bool SetLaunchString(string launchString, Bitmap image)
        {
            if (string.IsNullOrEmpty(launchString))
            {
                Programming = string.Empty;
                Name = string.Empty;
                ProgramType = PROGRAM_TYPE.NONE;
                AppImage = null;
                return false;
            }

            Programming = launchString;
            if (launchString.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || launchString.StartsWith("https:", StringComparison.OrdinalIgnoreCase) || launchString.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            {
                ProgramType = PROGRAM_TYPE.WEBADDRESS;
                Name = launchString;
            }
            else
            {
                ProgramType = launchString.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? PROGRAM_TYPE.XML : PROGRAM_TYPE.PROGRAM;
                Name = Path.GetFileNameWithoutExtension(launchString);
            }

            m_appImage = image;
            if (m_appImage == null && SetDefaultIcon != null)
                SetDefaultIcon(this, EventArgs.Empty);
            AppImage = m_appImage;
            return true;
        }

        public AppLaunchItem Clone()
        {
            AppLaunchItem clone = new AppLaunchItem();
            clone.Programming = Programming;
            clone.Name = Name;
            clone.ProgramType = ProgramType;
            clone.m_appImage = m_appImage;
            return clone;
        }

        /// <summary>The shell's icon of an existing file, or null.</summary>
        static Bitmap FilePicture(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    return null;
                using (Icon icon = Icon.ExtractAssociatedIcon(path))
                    return icon == null ? null : icon.ToBitmap();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

namespace Zalvazo.Helpers
{
    public static partial class ImageHelpers
    {
        [Flags]
        public enum ResizeFlags
        {
            /// <summary>Keep the width to height ratio.</summary>
            Aspect = 1,
            /// <summary>Shrink a picture larger than the size to fit in it.</summary>
            Shrinkage = 2,
            /// <summary>Scale the picture to fit the size, smaller or larger.</summary>
            ExpandToSize = 4,
            PreserveAspectRatio = Aspect
        }

        /// <summary>A copy of the bitmap scaled as the flags say to fit width by height.</summary>
        public static Bitmap Resize(Bitmap bitmap, int width, int height, ResizeFlags flags)
        {
            double scaleX = (double)width / bitmap.Width;
            double scaleY = (double)height / bitmap.Height;
            if ((flags & ResizeFlags.Aspect) != 0)
                scaleX = scaleY = Math.Min(scaleX, scaleY);
            // Without ExpandToSize a picture is never made larger, and without Shrinkage never smaller.
            if ((flags & ResizeFlags.ExpandToSize) == 0)
            {
                scaleX = (flags & ResizeFlags.Shrinkage) != 0 ? Math.Min(scaleX, 1) : 1;
                scaleY = (flags & ResizeFlags.Shrinkage) != 0 ? Math.Min(scaleY, 1) : 1;
            }
            Bitmap resized = new Bitmap(Math.Max(1, (int)Math.Round(bitmap.Width * scaleX)), Math.Max(1, (int)Math.Round(bitmap.Height * scaleY)));
            using (Graphics graphics = Graphics.FromImage(resized))
                graphics.DrawImage(bitmap, 0, 0, resized.Width, resized.Height);
            return resized;
        }
    }
}

namespace Zalvazo.DeviceSeeds
{
    public partial class Seeds
    {
        /// <summary>The alias of the seed being edited.</summary>
        public Guid CurBalias { get { return CurSeed == null ? Guid.Empty : CurSeed.Alias; } }

        /// <summary>The plugged-in device with the alias, or null.</summary>
        public Device FindPluggedInDeviceWithAlias(Guid alias)
        {
            return Device.FindAlias(alias);
        }
    }
}

namespace Zalvazo.Devices
{
    public partial class Device
    {
        /// <summary>The data of the vendor requests written to the device, by value and index.</summary>
        internal readonly Dictionary<KeyValuePair<ushort, ushort>, byte[]> VendorData = new Dictionary<KeyValuePair<ushort, ushort>, byte[]>();

        /// <summary>The files sent to the device, by their path on it.</summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        internal static Device FindAlias(Guid alias)
        {
            lock (s_pluggedIn)
                return s_pluggedIn.Find(d => d.Alias == alias);
        }
    }

    public partial class ZalvazoDevice
    {
        /// <summary>Sends a vendor request with its data; the device keeps the data under value and index.</summary>
        public bool VendorCommandOut(byte request, ushort value, ushort index, byte[] data)
        {
            lock (m_device.VendorData)
                m_device.VendorData[new KeyValuePair<ushort, ushort>(value, index)] = (byte[])data.Clone();
            return true;
        }

        const ushort Colours = 0xB8, ColoursReset = 0x1B8;

        /// <summary>
        /// A request without data carries its one byte in the value's high byte, for the value's low byte (the mice's
        /// action lock: 0x100 at 0x76 sets byte 0 there to 1). At 0x1B8 it puts the colours at 0xB8 back to the
        /// device's own, which the stand-in doesn't know: they read as never written.
        /// </summary>
        public bool VendorCommandOut(byte request, ushort value, ushort index)
        {
            if (index == ColoursReset)
            {
                lock (m_device.VendorData)
                    foreach (KeyValuePair<ushort, ushort> key in new List<KeyValuePair<ushort, ushort>>(m_device.VendorData.Keys))
                        if (key.Value == Colours)
                            m_device.VendorData.Remove(key);
                return true;
            }
            return VendorCommandOut(request, (ushort)(value & 0xFF), index, new byte[] { (byte)(value >> 8) });
        }

        /// <summary>Reads into data what the device keeps under value and index; false when it keeps nothing of that size.</summary>
        public bool VendorCommandIn(byte request, ushort value, ushort index, byte[] data)
        {
            byte[] kept;
            lock (m_device.VendorData)
                if (!m_device.VendorData.TryGetValue(new KeyValuePair<ushort, ushort>(value, index), out kept) || kept.Length != data.Length)
                    return false;
            Array.Copy(kept, data, data.Length);
            return true;
        }
    }
}

namespace MadCommLib
{
    /// <summary>The file channel of one application to the plugged-in keyboard (the current seed's device).</summary>
    public class Mcp
    {
        public Mcp(int appId)
        {
            AppId = appId;
            Zalvazo.ProfileEvents.EventsInstance.Events.DeviceChanged.Register(Event_DeviceChanged);
        }

        /// <summary>The channel connects to the device the hub announces; when the hub says it is gone, the channel is done.</summary>
        void Event_DeviceChanged(Zalvazo.CustomArgs.DeviceChangedArgs args)
        {
            if (args.Device == null)
                Zalvazo.ProfileEvents.EventsInstance.Events.DeviceChanged.Unregister(Event_DeviceChanged);
            EventHandler handler = args.Device != null ? Connected : Disconnected;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public int AppId { get; private set; }

        public event EventHandler Connected;
        // The stand-in refuses no channel: this is never raised.
        public event EventHandler Rejected;
        public event EventHandler Disconnected;

        public bool IsConnected { get { return Zalvazo.DeviceSeeds.Seeds.Instance.PluggedInSeed != null; } }

        /// <summary>Copies the local file to the path on the keyboard.</summary>
        public void SendFile(string localPath, string devicePath)
        {
            Device device = Zalvazo.DeviceSeeds.Seeds.Instance.PluggedInSeed;
            if (device == null)
                return;
            byte[] content = File.ReadAllBytes(localPath);
            lock (device.Files)
                device.Files[devicePath] = content;
        }
    }
}

