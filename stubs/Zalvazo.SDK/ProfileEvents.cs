// Stand-in for the maker's SDK (not in this project): the host's event hub, one channel per event that
// the plug-ins register for or broadcast.
using System;
using System.Collections.Generic;
using Zalvazo.CustomArgs;

namespace Zalvazo.Interfaces
{
    /// <summary>One event channel: every registered handler gets each broadcast, in order, at once.</summary>
    public class ProfileEvent<T>
    {
        readonly List<Handler<T>> m_handlers = new List<Handler<T>>();

        public void Register(Handler<T> handler)
        {
            lock (m_handlers)
                m_handlers.Add(handler);
        }

        /// <summary>Removes a handler equal to the one registered (same method and target).</summary>
        public void Unregister(Handler<T> handler)
        {
            lock (m_handlers)
                m_handlers.Remove(handler);
        }

        public void Broadcast(T args)
        {
            Handler<T>[] handlers;
            lock (m_handlers)
                handlers = m_handlers.ToArray();
            foreach (Handler<T> handler in handlers)
                handler(args);
        }
    }

    public partial interface IProfileEvents
    {
        ProfileEvent<NoArgs> Command_ActivateProfile { get; }
        ProfileEvent<NoArgs> Command_NewProfile { get; }
        ProfileEvent<NoArgs> Command_OpenProfile { get; }
        ProfileEvent<NoArgs> Command_SaveProfile { get; }
        ProfileEvent<NoArgs> Command_SaveasProfile { get; }
        ProfileEvent<NoArgs> Command_TestProfile { get; }
        ProfileEvent<NoArgs> Command_ViewPressed { get; }
        ProfileEvent<NoArgs> LanguageChanged { get; }
        ProfileEvent<EventArgs> EditorGotFocus { get; }
        ProfileEvent<EventArgs> EditorLostFocus { get; }
        ProfileEvent<NewProfileDataArgs> NewProfileData { get; }
        ProfileEvent<ControlDataChangeArgs> ControlDataChange { get; }
        ProfileEvent<ShiftStateAddedArgs> ShiftStateAdded { get; }
        ProfileEvent<ShiftStateDeletedArgs> ShiftStateDeleted { get; }
        ProfileEvent<ShiftStateSelectionChangeArgs> ShiftStateSelectionChange { get; }
        ProfileEvent<ToolStripVisibleArgs> ToolStripVisible { get; }
        ProfileEvent<SetViewByIdArgs> SetViewById { get; }
        ProfileEvent<ProfileButtonActivatedChanged> ProfileButtonActivatedChanged { get; }
        ProfileEvent<ViewButtonActivatedChanged> ViewButtonActivatedChanged { get; }
        ProfileEvent<DeviceChangedArgs> DeviceChanged { get; }
        ProfileEvent<SeedChangedArgs> SeedChanged { get; }
    }
}

namespace Zalvazo.ProfileEvents
{
    using Zalvazo.Interfaces;

    /// <summary>The host's one event hub; it exists before any view or page is created.</summary>
    public static partial class EventsInstance
    {
        static readonly IProfileEvents s_events = new Hub();

        public static IProfileEvents Events
        {
            get { return s_events; }
        }

        partial class Hub : IProfileEvents
        {
            public ProfileEvent<NoArgs> Command_ActivateProfile { get; } = new ProfileEvent<NoArgs>();
            public ProfileEvent<NoArgs> Command_NewProfile { get; } = new ProfileEvent<NoArgs>();
            public ProfileEvent<NoArgs> Command_OpenProfile { get; } = new ProfileEvent<NoArgs>();
            public ProfileEvent<NoArgs> Command_SaveProfile { get; } = new ProfileEvent<NoArgs>();
            public ProfileEvent<NoArgs> Command_SaveasProfile { get; } = new ProfileEvent<NoArgs>();
            public ProfileEvent<NoArgs> Command_TestProfile { get; } = new ProfileEvent<NoArgs>();
            public ProfileEvent<NoArgs> Command_ViewPressed { get; } = new ProfileEvent<NoArgs>();
            public ProfileEvent<NoArgs> LanguageChanged { get; } = new ProfileEvent<NoArgs>();
            public ProfileEvent<EventArgs> EditorGotFocus { get; } = new ProfileEvent<EventArgs>();
            public ProfileEvent<EventArgs> EditorLostFocus { get; } = new ProfileEvent<EventArgs>();
            public ProfileEvent<NewProfileDataArgs> NewProfileData { get; } = new ProfileEvent<NewProfileDataArgs>();
            public ProfileEvent<ControlDataChangeArgs> ControlDataChange { get; } = new ProfileEvent<ControlDataChangeArgs>();
            public ProfileEvent<ShiftStateAddedArgs> ShiftStateAdded { get; } = new ProfileEvent<ShiftStateAddedArgs>();
            public ProfileEvent<ShiftStateDeletedArgs> ShiftStateDeleted { get; } = new ProfileEvent<ShiftStateDeletedArgs>();
            public ProfileEvent<ShiftStateSelectionChangeArgs> ShiftStateSelectionChange { get; } = new ProfileEvent<ShiftStateSelectionChangeArgs>();
            public ProfileEvent<ToolStripVisibleArgs> ToolStripVisible { get; } = new ProfileEvent<ToolStripVisibleArgs>();
            public ProfileEvent<SetViewByIdArgs> SetViewById { get; } = new ProfileEvent<SetViewByIdArgs>();
            public ProfileEvent<ProfileButtonActivatedChanged> ProfileButtonActivatedChanged { get; } = new ProfileEvent<ProfileButtonActivatedChanged>();
            public ProfileEvent<ViewButtonActivatedChanged> ViewButtonActivatedChanged { get; } = new ProfileEvent<ViewButtonActivatedChanged>();
            public ProfileEvent<DeviceChangedArgs> DeviceChanged { get; } = new ProfileEvent<DeviceChangedArgs>();
            public ProfileEvent<SeedChangedArgs> SeedChanged { get; } = new ProfileEvent<SeedChangedArgs>();
        }
    }
}
