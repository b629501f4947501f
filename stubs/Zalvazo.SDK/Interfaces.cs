// Stand-in for the maker's SDK (not in this project): the plug-in contract between the host and its
// device and view plug-ins, written from the plug-ins' own calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using SaiNode.Schema.SD;
using Zalvazo.CustomArgs;

namespace Zalvazo.Interfaces
{
    public delegate void Handler<T>(T args);

    /// <summary>A device plug-in: the host asks it for its views and its branded page.</summary>
    public interface IProfileDevice
    {
        ReadOnlyCollection<IProfileView> Views();
        ReadOnlyCollection<IProfileView> Views(string skinID);
        IApplicationView ApplicationView(string skinID);
    }

    /// <summary>A WinForms view of the profile that the host shows.</summary>
    public interface IProfileView
    {
        string ViewName { get; set; }
        Icon ViewIcon { get; set; }
        Color BackColor { get; set; }
        Size Size { get; set; }
        bool Visible { get; set; }
        string Id { get; }
        void Initialize(IGetStreamData resources);
        void InitData(Profile profile, Controller controller);
        void Invalidate();
        void Close();
    }

    public interface IDeviceView
    {
        void SetId(string id);
    }

    /// <summary>Gives a view the skin resources of the device that loaded it.</summary>
    public interface IGetStreamData
    {
        Stream OpenStream(string name);
    }

    /// <summary>The branded WPF page of a device: its window buttons and links are the host's to act on.</summary>
    public interface IApplicationView
    {
        event EventHandler Close_Clicked;
        event EventHandler Maximize_Clicked;
        event EventHandler Minimize_Clicked;
        event EventHandler ShowTips_Clicked;
        event DownloadProfilesEventHandler DownloadProfiles_Clicked;
        event DownloadSoftwareEventHandler DownloadSoftware_Clicked;
        event ViewManualEventHandler ViewManual_Clicked;
        event ContactUsEventHandler ContactUs_Clicked;
        event EventHandler ProgrammingVisible_Changed;
        void Initialize(Controller Controller, Profile Profile);
        void Uninitialize();
    }

    public interface IBrand
    {
        System.Windows.Controls.Image ProductImage1 { get; set; }
        System.Windows.Controls.Image ProductImage2 { get; set; }
        System.Windows.Controls.Label ProductTitle { get; set; }
        System.Windows.Controls.UserControl ProductName { get; set; }
        IWPFSettingsPage SettingsPage { get; set; }
        bool WindowResizeable { get; set; }
        int WindowWidth { get; set; }
        int WindowHeight { get; set; }
    }

    public interface IShowSeedList
    {
        List<Zalvazo.DeviceSeeds.Seed> SeedList { get; set; }
    }

    public interface IWPFSettingsPage
    {
        bool IsEnabled { set; }
        void Uninitialize();
    }

    /// <summary>The skin resources of a device assembly under one namespace.</summary>
    public class ViewInterface : IGetStreamData
    {
        Assembly m_assembly;
        string m_namespace;

        public ViewInterface(Assembly assembly, string resourceNamespace)
        {
            m_assembly = assembly;
            m_namespace = resourceNamespace;
        }

        /// <summary>True when the assembly holds at least one resource under the namespace.</summary>
        public bool IsValidResource
        {
            get
            {
                foreach (string name in m_assembly.GetManifestResourceNames())
                    if (name.StartsWith(m_namespace + ".", StringComparison.Ordinal))
                        return true;
                return false;
            }
        }

        /// <summary>The resource <c>namespace.name</c>, or null when there is none.</summary>
        public Stream OpenStream(string name)
        {
            return m_assembly.GetManifestResourceStream(m_namespace + "." + name);
        }
    }
}
