using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Zalvazo.ProfileEvents;

namespace ZalvazoHost
{
    static class Program
    {
        /// <summary>ZalvazoHost DEVICE.dll [SKIN-ID] [PROFILE.xml]: shows the device's views over the profile.</summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ZalvazoHost DEVICE.dll [SKIN-ID|-] [PROFILE.xml]");
                return 2;
            }
            string skinId = args.Length > 1 && args[1] != "-" ? args[1] : null;
            string profile = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-profile.xml");

            Application.EnableVisualStyles();
            Host host = new Host();
            host.Start(args[0], skinId, profile);

            Form form = new Form { Text = "Zalvazo host - " + args[0], Width = 1000, Height = 700 };
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (IProfileView view in host.Views)
            {
                TabPage page = new TabPage(view.ViewName) { Tag = view };
                Control control = (Control)view;
                control.Dock = DockStyle.Fill;
                page.Controls.Add(control);
                tabs.TabPages.Add(page);
            }
            ToolStrip toolStrip = new ToolStrip { Visible = false };
            toolStrip.Items.Add("Save", null, (s, e) => EventsInstance.Events.Command_SaveProfile.Broadcast(new NoArgs()));
            host.ToolStripRequested += visible => toolStrip.Visible = visible;
            host.ViewRequested += id =>
            {
                foreach (TabPage page in tabs.TabPages)
                    if (((IProfileView)page.Tag).Id == id)
                        tabs.SelectedTab = page;
            };

            try
            {
                TabPage page = new TabPage("Application");
                page.Controls.Add(ApplicationView(host, skinId));
                tabs.TabPages.Add(page);
            }
            catch (Exception e)
            {
                Console.WriteLine("Application view: needs WPF, which this runtime lacks (" + e.GetType().Name + ")");
            }

            form.Controls.Add(tabs);
            form.Controls.Add(toolStrip);
            form.FormClosed += (s, e) => host.Close();
            Application.Run(form);
            return 0;
        }

        /// <summary>The device's branded WPF page in an ElementHost; kept apart so that a runtime without WPF fails here alone.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Control ApplicationView(Host host, string skinId)
        {
            IApplicationView view = host.Device.ApplicationView(skinId);
            view.Initialize(host.Controller, host.Profile);
            return new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = (System.Windows.UIElement)view };
        }
    }
}
