using System;
using System.Diagnostics;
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
                page.Controls.Add(ApplicationView(host, skinId ?? string.Empty, form));
                tabs.TabPages.Add(page);
            }
            catch (Exception e)
            {
                Console.WriteLine("Application view: " + e.Message);
            }

            form.Controls.Add(tabs);
            form.Controls.Add(toolStrip);
            form.FormClosed += (s, e) => host.Close();
            Application.Run(form);
            return 0;
        }

        /// <summary>The device's branded WPF page in an ElementHost; kept apart so that a runtime without WPF fails here alone.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Control ApplicationView(Host host, string skinId, Form form)
        {
            IApplicationView view = host.Device.ApplicationView(skinId);
            view.Initialize(host.Controller, host.Profile);
            Listen(view, form, host.Log);
            return new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = (System.Windows.UIElement)view };
        }

        /// <summary>Acts on the page's window buttons and links, printing one line for each.</summary>
        static void Listen(IApplicationView view, Form form, TextWriter log)
        {
            view.Close_Clicked += (s, e) => { log.WriteLine("Page: Close_Clicked"); form.Close(); };
            view.Minimize_Clicked += (s, e) => { log.WriteLine("Page: Minimize_Clicked"); form.WindowState = FormWindowState.Minimized; };
            view.Maximize_Clicked += (s, e) =>
            {
                log.WriteLine("Page: Maximize_Clicked");
                form.WindowState = form.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
            };
            view.ShowTips_Clicked += (s, e) => log.WriteLine("Page: ShowTips_Clicked");
            view.ProgrammingVisible_Changed += (s, e) => log.WriteLine("Page: ProgrammingVisible_Changed");
            view.DownloadProfiles_Clicked += (s, e) => Open(log, "DownloadProfiles_Clicked", e.Url);
            view.DownloadSoftware_Clicked += (s, e) => Open(log, "DownloadSoftware_Clicked", e.Url);
            view.ContactUs_Clicked += (s, e) => Open(log, "ContactUs_Clicked", e.Url);
            // The manual's file where it is there, else its address.
            view.ViewManual_Clicked += (s, e) => Open(log, "ViewManual_Clicked", File.Exists(e.Filename) ? e.Filename : e.Url);
        }

        static void Open(TextWriter log, string name, string target)
        {
            log.WriteLine("Page: " + name + " " + target);
            if (!string.IsNullOrEmpty(target))
                Process.Start(target);
        }
    }
}
