// Stand-in for the maker's SDK (not in this project): the arguments of the hub's events and of the
// brand pages' link events.
using System;
using SaiNode.Schema.SD;
using Zalvazo.Devices;

namespace Zalvazo.CustomArgs
{
    public class NoArgs : EventArgs
    {
    }

    public class NewProfileDataArgs : EventArgs
    {
        public NewProfileDataArgs(Profile profile, Controller controller)
        {
            Profile = profile;
            Controller = controller;
        }
        public Profile Profile { get; private set; }
        public Controller Controller { get; private set; }
    }

    public class ControlDataChangeArgs : EventArgs
    {
        public ControlDataChangeArgs(object data) { Data = data; }
        public object Data { get; private set; }
    }

    public class ShiftStateAddedArgs : EventArgs
    {
        public ShiftStateAddedArgs(Shift shift) { Shift = shift; }
        public Shift Shift { get; private set; }
    }

    public class ShiftStateDeletedArgs : EventArgs
    {
        public ShiftStateDeletedArgs(Guid shiftState) { ShiftState = shiftState; }
        public Guid ShiftState { get; private set; }
    }

    public class ShiftStateSelectionChangeArgs : EventArgs
    {
        public ShiftStateSelectionChangeArgs(Shift shiftState) { ShiftState = shiftState; }
        public Shift ShiftState { get; private set; }
    }

    public class ToolStripVisibleArgs : EventArgs
    {
        public ToolStripVisibleArgs(bool visible) { Visible = visible; }
        public bool Visible { get; private set; }
    }

    public class SetViewByIdArgs : EventArgs
    {
        public SetViewByIdArgs(string viewId) { ViewId = viewId; }
        public string ViewId { get; private set; }
    }

    public class ProfileButtonActivatedChanged : EventArgs
    {
        public ProfileButtonActivatedChanged(bool activated) { Activated = activated; }
        public bool Activated { get; private set; }
    }

    public class ViewButtonActivatedChanged : EventArgs
    {
        public ViewButtonActivatedChanged(bool activated) { Activated = activated; }
        public bool Activated { get; private set; }
    }

    public class DeviceChangedArgs : EventArgs
    {
        public DeviceChangedArgs(Device device) { Device = device; }
        public Device Device { get; private set; }
    }

    public class SeedChangedArgs : EventArgs
    {
    }

    /// <summary>Base of the brand pages' link events: the address the host opens, if any.</summary>
    public class LinkArgs : EventArgs
    {
        public LinkArgs() { }
        public LinkArgs(string url) { Url = url; }
        public string Url { get; private set; }
    }

    public class ContactUsArgs : LinkArgs
    {
        public ContactUsArgs() { }
        public ContactUsArgs(string url) : base(url) { }
    }

    public class DownloadProfilesArgs : LinkArgs
    {
        public DownloadProfilesArgs() { }
        public DownloadProfilesArgs(string url) : base(url) { }
    }

    public class DownloadSoftwareArgs : LinkArgs
    {
        public DownloadSoftwareArgs() { }
        public DownloadSoftwareArgs(string url) : base(url) { }
    }

    public class ViewManualArgs : LinkArgs
    {
        public ViewManualArgs(string url, string filename) : base(url) { Filename = filename; }
        public string Filename { get; private set; }
    }

    public delegate void ContactUsEventHandler(object sender, ContactUsArgs e);
    public delegate void DownloadProfilesEventHandler(object sender, DownloadProfilesArgs e);
    public delegate void DownloadSoftwareEventHandler(object sender, DownloadSoftwareArgs e);
    public delegate void ViewManualEventHandler(object sender, ViewManualArgs e);
}
