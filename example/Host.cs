using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using SaiNode.Schema.SD;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Zalvazo.ProfileControl;
using Zalvazo.ProfileEvents;

namespace ZalvazoHost
{
    /// <summary>
    /// The host's part of the editor: loads one device plug-in, gives its views the profile and acts on
    /// the events a host owns.
    /// </summary>
    public class Host
    {
        public IProfileDevice Device { get; private set; }
        public ReadOnlyCollection<IProfileView> Views { get; private set; }
        public Profile Profile { get; private set; }
        public Controller Controller { get; private set; }
        public string ProfilePath { get; private set; }
        public TextWriter Log { get; set; } = Console.Out;

        /// <summary>Raised for SetViewById with the id of the view to show.</summary>
        public event Action<string> ViewRequested;
        /// <summary>Raised for ToolStripVisible.</summary>
        public event Action<bool> ToolStripRequested;

        /// <summary>Creates the device class of the plug-in <paramref name="dll"/> (a name in the host's folder or a path).</summary>
        public static IProfileDevice LoadDevice(string dll)
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll));
            Type[] types;
            try { types = assembly.GetExportedTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; } // under Mono, those that need WPF don't load
            // GetInterfaces, unlike IsAssignableFrom, does not lay out the type's fields, which may need WPF.
            foreach (Type type in types)
                if (type != null && type.IsPublic && !type.IsAbstract && IsDevice(type))
                    return (IProfileDevice)Activator.CreateInstance(type);
            throw new ArgumentException(dll + " has no device class");
        }

        static bool IsDevice(Type type)
        {
            try { return Array.IndexOf(type.GetInterfaces(), typeof(IProfileDevice)) >= 0; }
            catch (TypeLoadException) { return false; } // a class with WPF fields, where the runtime lacks WPF
        }

        /// <summary>Loads the device, its views for the skin (null: the default one) and the profile, and starts listening.</summary>
        public void Start(string dll, string skinId, string profilePath)
        {
            ListenToEvents();
            Device = LoadDevice(dll);
            Views = skinId == null ? Device.Views() : Device.Views(skinId);
            // Name and picture of the skin shown; with no skin given, an empty id, which most devices take as their
            // default (013 and 027 know only exact ids, and give no name or picture for it).
            object[] skin = { skinId ?? string.Empty };
            MethodInfo getName = Device.GetType().GetMethod("GetName", new Type[] { typeof(string) });
            if (getName != null)
                Log.WriteLine("Device: " + getName.Invoke(Device, skin));
            MethodInfo getImage = Device.GetType().GetMethod("GetImage", new Type[] { typeof(string) });
            if (getImage != null)
            {
                System.Drawing.Image image = (System.Drawing.Image)getImage.Invoke(Device, skin);
                Log.WriteLine("Image: " + (image == null ? "none" : image.Width + "x" + image.Height));
            }
            foreach (IProfileView view in Views)
                Log.WriteLine("View: " + view.ViewName);

            ProfilePath = profilePath;
            Profile = Profile.Load(profilePath);
            Controller = Profile.FindChildRecursive(Controller.StaticTag) as Controller;
            ProfileParts.Instance.Profile = Profile;
            ProfileParts.Instance.ShiftList = Controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
            ProfileParts.Instance.ControlList = Controller.FindChildRecursive(ControlList.StaticTag) as ControlList;
            foreach (IProfileView view in Views)
                view.InitData(Profile, Controller);
        }

        /// <summary>Closes the views and stops listening to the hub.</summary>
        public void Close()
        {
            foreach (IProfileView view in Views)
                view.Close();
            foreach (Action unregister in m_unregister)
                unregister();
            m_unregister.Clear();
        }

        readonly List<Action> m_unregister = new List<Action>();

        void Listen<T>(ProfileEvent<T> channel, Handler<T> handler)
        {
            channel.Register(handler);
            m_unregister.Add(() => channel.Unregister(handler));
        }

        void ListenToEvents()
        {
            IProfileEvents events = EventsInstance.Events;
            Listen(events.SetViewById, args => { if (ViewRequested != null) ViewRequested(args.ViewId); });
            Listen(events.ToolStripVisible, args => { if (ToolStripRequested != null) ToolStripRequested(args.Visible); });
            Listen(events.Command_SaveProfile, args => Profile.Save(ProfilePath));

            // One line for every event of the hub.
            MethodInfo printer = GetType().GetMethod("Print", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (PropertyInfo channel in typeof(IProfileEvents).GetProperties())
                printer.MakeGenericMethod(channel.PropertyType.GetGenericArguments()[0]).Invoke(this, new object[] { channel.GetValue(events, null), channel.Name });
        }

        void Print<T>(ProfileEvent<T> channel, string name)
        {
            Listen(channel, args => Log.WriteLine("Event: " + name));
        }
    }
}
