/*
 * Hosts the BIP programming editor by keeping one BipLayout per saved programming entry or
 * plugged-in device in a TransitionPanel, with a matching list element in ProfileStack, and
 * tracking which layout is current so its LEDs can be shown. HID arrival and removal events attach
 * or detach BipDevice objects kept by serial number, and a layout is matched to a device when the
 * layout Id equals that serial. OnApplyTemplate creates the BipsConfig that new layouts take
 * programming from, and only after that does it start device listening. Programming is saved to
 * XML on unload and on loss of editor focus, and can be exported or imported through file dialogs.
 */
namespace BIP
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using Zalvazo;
    using Zalvazo.ProfileEvents;
    using Zalvazo.CustomArgs;
    using Zalvazo.Interfaces;
    using Zalvazo.Devices;

    public partial class Programming : UserControl
    {
        /// <summary>
        /// Layout whose programming is currently shown; null until one is brought to front, and
        /// reset when that layout is deleted.
        /// </summary>
        private BipLayout m_currentBip;
        /// <summary>
        /// Holds the BipProgramming entries; it is created in OnApplyTemplate, so the save handlers
        /// check it for null.
        /// </summary>
        private BipsConfig m_bipsConfig;
        /// <summary>
        /// Watches HID interfaces arriving and leaving; listening is started in OnApplyTemplate.
        /// </summary>
        private DeviceList m_hidDevices;
        /// <summary>
        /// Plugged-in BIP devices keyed by serial number, the same value each layout's Id is
        /// compared against.
        /// </summary>
        private Dictionary<string, BipDevice> m_bipDevices;
        
        /// <summary>
        /// Initializes a new instance of the Programming class
        /// </summary>
        public Programming()
        {
            this.InitializeComponent();

            m_hidDevices = new DeviceList(HidDevice.InterfaceGuid);
            m_bipDevices = new Dictionary<string, BipDevice>();

            // Arrival and removal of HID interfaces update m_bipDevices and attach or detach
            // devices on layouts.
            m_hidDevices.OnDeviceAdded += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceAdded);
            m_hidDevices.OnDeviceRemoved += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceRemoved);
            
            Loaded += new RoutedEventHandler(Event_Programming_Loaded);
            Unloaded += new RoutedEventHandler(Event_Programming_Unloaded);
            
            // Global editor events are registered here and unregistered in the finalizer; focus
            // changes switch the LEDs and trigger saves.
            Zalvazo.ProfileEvents.EventsInstance.Events.EditorGotFocus.Register(Event_EditorGotFocus);
            Zalvazo.ProfileEvents.EventsInstance.Events.EditorLostFocus.Register(Event_EditorLostFocus);
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);

            // Panel add and remove events keep ProfileStack's list elements in step with the
            // layouts in ProgrammingPanel.
            ProgrammingPanel.ItemAdded += new TransitionPanel.EventItemAdded(Event_ProgrammingPanel_ItemAdded);
            ProgrammingPanel.ItemRemoved += new TransitionPanel.EventItemRemoved(Event_ProgrammingPanel_ItemRemoved);

        }

        /// <summary>
        /// Undoes the three global event registrations made in the constructor.
        /// </summary>
        ~Programming()
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.EditorGotFocus.Unregister(Event_EditorGotFocus);
            Zalvazo.ProfileEvents.EventsInstance.Events.EditorLostFocus.Unregister(Event_EditorLostFocus);
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
        }

        /// <summary>
        /// Initialise stuff
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            try
            {
                m_bipsConfig = new BipsConfig();
            }
            catch(Exception ex)
            {
                PR("OnApplyTemplate: " + ex.Message);
            }
            
            // Loads the saved programming and builds one layout per entry, plus one for each
            // device not matched to an entry.
            m_bipsConfig.XmlLoadProgramming();
            AssignBipProgramming(m_bipsConfig);

            // Bit of a cludge but we have to wait here for the usercontrols to have 
            // been initialised and their iscomponent intialised methods have been called 
            // before we can assign the devices and update the leds. 
            m_hidDevices.EnumerateExistingDevices();
            m_hidDevices.StartListen();

            // Makes the first layout current directly on the panel; its programming is shown later
            // through TurnOnLeds on Loaded or editor focus.
            if (ProgrammingPanel.Items.Count > 0)
            {
                m_currentBip = ProgrammingPanel.Items[0] as BipLayout;
                ProgrammingPanel.BringToFront(0);
            }

            // Applies localized button text once at startup; later changes arrive through the
            // LanguageChanged registration.
            Event_LanguageChanged(new NoArgs());
        }

        /// <summary>
        /// Creates a layout for a device, or for no device when passed null, and wires its list
        /// element: selecting it brings the layout forward, panel selection notifies it, and its
        /// delete request removes the layout. Adding it to the panel raises ItemAdded, which puts
        /// the list element into ProfileStack.
        /// </summary>
        private BipLayout CreateBipLayout(BipDevice device)
        {
            BipLayout layout = new BipLayout(device);
            layout.Listelement.Selected += new EventHandler(Event_BipSelected);
            ProgrammingPanel.ItemSelected += layout.Listelement.NewSelectedItem;
            layout.Listelement.Delete += Event_Listelement_Delete;
            
            ProgrammingPanel.Add(layout);
            
            // First one is always shown
            if (m_currentBip == null)
            {
                // Only when no layout is current does the new one become current, so creating more
                // layouts does not change what is shown.
                BringToFront(layout);
            }
            
            // Hide the don't have bips
            PlugInYourBip.Visibility = Visibility.Collapsed;
            
            return layout;
        }

        /// <summary>
        /// Removes a layout and its programming entry, then rebuilds a layout for any plugged-in
        /// device left without one, so deleting a plugged-in BIP's layout gives it a fresh layout
        /// with new programming.
        /// </summary>
        private void DeleteBipLayout(BipLayout layout)
        {
            if(layout == null)
                return;
            
            // Iterates over an array copy of the programming list; only the first entry whose Id
            // matches the layout is removed.
            BipProgramming[] programming = m_bipsConfig.Programming.ToArray<BipProgramming>();
            foreach (BipProgramming p in programming)
            {
                if (layout.Id == p.Id)
                {
                    m_bipsConfig.Programming.Remove(p);
                    break;
                }
            }
            
            // Panel removal raises ItemRemoved, which takes the list element out of ProfileStack
            // and unhooks its selection handler.
            ProgrammingPanel.Remove(layout);
            if (layout.Equals(m_currentBip))
                m_currentBip = null;
            
            CreateMissingLayoutsForPlugedInBips();
            // If the deleted layout was current, the first remaining layout is shown;
            // BringToFront(0) does nothing when the panel is empty.
            if (m_currentBip == null)
                BringToFront(0);
            
            // Create will turn off the plugin bip if there is a bip
            // Check againt the programming panel to check for blank
            if (ProgrammingPanel.Count == 0)
            {
                PlugInYourBip.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Build layouts from config and missing config for plugged in bips
        /// </summary>
        /// <param name="config"></param>
        private void AssignBipProgramming(BipsConfig config)
        {
            // Builds one layout per saved programming with no device, then matches each known
            // device to a layout by Id and serial, appending new programming for devices with no
            // match. An exception is logged and ends the rebuild, and the layouts made so far are
            // kept.
            try
            {
                // Will end up with all the ones plugged in and all the ones in the config
                foreach (BipLayout l in ProgrammingPanel.Items)
                    ProgrammingPanel.ItemSelected -= l.Listelement.NewSelectedItem;
                // Clear does not raise ItemRemoved, so the selection handlers are unhooked and
                // ProfileStack is emptied here by hand.
                ProgrammingPanel.Clear();
                ProfileStack.Children.Clear();

                BipLayout layout;

                // Create from config
                foreach (BipProgramming program in config.Programming)
                {
                    // If m_currentBip still refers to a layout from before the clear, these
                    // layouts are not brought forward as they are created; the BringToFront(0)
                    // after the loop selects the first either way.
                    layout = CreateBipLayout(null);
                    layout.AssignProgramming(program);
                }

                // Check for missing layouts
                bool assigned;
                BipProgramming programming;

                foreach (BipDevice device in m_bipDevices.Values)
                {
                    assigned = false;
                    
                    
                    // Try find assigned layout
                    foreach (BipLayout l in ProgrammingPanel.Items)
                    {
                        // String.Compare returns 0 for equal strings; the first layout with a
                        // matching Id receives the device and the search stops.
                        if (String.Compare(l.Id, device.SerialNumber) == 0)
                        {
                            // Try assigning device
                            l.Device = device;
                            assigned = true;
                            break;
                        }
                    }

                    // Otherwise create missing layout
                    if (assigned == false)
                    {  
                        // Create and assign new programming
                        layout = CreateBipLayout(device);
                        programming = config.AddNewBipProgramming();
                        layout.AssignProgramming(programming);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine("XmlProgrammingLenses: " + ex.Message);
            }

            // Runs even after an exception, so the first of whatever layouts were built becomes
            // current with its programming shown.
            if (ProgrammingPanel.Items.Count > 0)
            {
                BringToFront(0);
            }
        }

        /// <summary>
        /// Finds the layout's position by Equals and delegates to the index overload; a layout not
        /// in the panel is ignored.
        /// </summary>
        private void BringToFront(BipLayout layout)
        {
            if (layout == null)
                return;

            for (int i = 0; i < ProgrammingPanel.Items.Count; ++i)
            {
                if (layout.Equals(ProgrammingPanel[i]))
                {
                    BringToFront(i);
                    
                    return;
                }
            }

        }

        /// <summary>
        /// Out-of-range indexes are ignored. The old layout's programming is hidden before the new
        /// one becomes current, the panel fades it in and raises ItemSelected, and then the new
        /// programming is shown.
        /// </summary>
        private void BringToFront(int index)
        {
            if (index < 0)
                return;

            if (index >= ProgrammingPanel.Items.Count)
                return;

            if (m_currentBip != null)
            {
                m_currentBip.ShowProgramming(false);
            }

            m_currentBip = ProgrammingPanel.Items[index] as BipLayout;
            ProgrammingPanel.BringToFront(index);

            m_currentBip.ShowProgramming(true);
        }

        /// <summary>
        /// Turn on leds if plugged in
        /// </summary>
        private void TurnOnLeds()
        {
            if (m_currentBip != null)
            {
                m_currentBip.ShowProgramming(true);
            }
        }

        /// <summary>
        /// Turn off leds if plugged in
        /// </summary>
        /// <param name="fade"></param>
        private void TurnOffLeds(bool fade)
        {
            if (m_currentBip != null)
            {
                // With fade, the layout hides its programming itself; without it, a blank LED
                // packet goes straight to the device, and only when one is attached.
                if (fade)
                    m_currentBip.ShowProgramming(false);
                else
                {
                    if (m_currentBip.Device != null)
                        m_currentBip.Device.SendLedColoursBlank();
                }
            }
        }

        /// <summary>
        /// Languahe changed so update window
        /// </summary>
        /// <param name="args"></param>
        private void Event_LanguageChanged(NoArgs args)
        {
            // A null localized string leaves the button's existing text in place.
            ExportButton.Content = (Pr0fileEditorForms.Localize.ExportProgramming != null) ?
                            Pr0fileEditorForms.Localize.ExportProgramming :
                            ExportButton.Content;

            ImportButton.Content = (Pr0fileEditorForms.Localize.ImportProgramming != null) ?
                            Pr0fileEditorForms.Localize.ImportProgramming :
                            ImportButton.Content;
        }

        private void Event_Listelement_Delete(object sender, EventArgs e)
        {
            // Only delete requests from a BipListElement are handled; its Layout is the layout to
            // remove.
            if (!(sender is BipListElement))
            {
                return;
            }
            
            BipListElement element = sender as BipListElement;
            DeleteBipLayout(element.Layout);

        }

        /// <summary>
        /// Removes the list element of a layout taken off the panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        private void Event_ProgrammingPanel_ItemRemoved(object sender, UIElement item)
        {
            // Undoes what CreateBipLayout and ItemAdded attached for a layout, whichever path
            // removed it from the panel.
            BipLayout layout = item as BipLayout;
            if (layout == null)
                return;

            ProfileStack.Children.Remove(layout.Listelement);
            ProgrammingPanel.ItemSelected -= layout.Listelement.NewSelectedItem;
            
            // If removed the last one then show plug
            if (ProgrammingPanel.Count == 0)
            {
                PlugInYourBip.Visibility = Visibility.Visible;
            }
        }

        private void Event_ProgrammingPanel_ItemAdded(object sender, UIElement item)
        {
            BipLayout layout = item as BipLayout;
            if (layout == null)
                return;

            // Each layout added to the panel gets its list element appended to ProfileStack.
            ProfileStack.Children.Add(layout.Listelement);
        }

        private void Event_Programming_Loaded(object sender, RoutedEventArgs e)
        {
            TurnOnLeds();
        }

        private void Event_Programming_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading saves the programming and fades the current layout's LEDs off, whereas
            // lost editor focus blanks them at once.
            if (m_bipsConfig != null)
            {
                m_bipsConfig.XmlSaveProgramming();
            }

            TurnOffLeds(true);
        }

        private void Event_EditorGotFocus(EventArgs args)
        {
            // If not loaded leave
            if (!IsLoaded)
                return;
            
            // Shows the current layout's programming again when the editor regains focus.
            TurnOnLeds();
        }

        private void Event_EditorLostFocus(EventArgs args)
        {
            // Every loss of editor focus saves the programming (once the template has made it),
            // then blanks the LEDs without a fade.
            if (m_bipsConfig != null)
            {
                m_bipsConfig.XmlSaveProgramming();
            }

            TurnOffLeds(false);
        }

        /// <summary>
        /// Device unplugged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_OnDeviceRemoved(object sender, DeviceChangeEventArgs e)
        {
            // Search for the programming panels device and remove the devixe
            foreach (BipLayout layout in ProgrammingPanel.Items)
            {
                // Matches by LinkName, since the event carries the HID device rather than a
                // BipDevice; the layout stays in the panel with its programming and only loses its
                // device.
                if (layout.Device != null)
                {
                    if (layout.Device.LinkName == e.Device.LinkName)
                    {
                        // Assign via the collection
                        if (m_bipDevices.ContainsKey(layout.Id))
                        {
                            // The dictionary is keyed by serial number, so the entry is removed
                            // under the layout's Id, which equals the serial for a layout attached
                            // by Id match.
                            m_bipDevices.Remove(layout.Id);
                        }

                        // Assign layout device to null
                        layout.Device = null;
                    }
                }
            }
        }

        /// <summary>
        /// Device plugged in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            // Only HID devices whose Vid and Pid equal these two constants are handled as BIPs;
            // all others are ignored.
            if (e.Device == null)
                return;

            if (e.Device.Vid != 0x06a3)
                return;

            if (e.Device.Pid != 0x0b4e)
                return;
            
            // Create device
            BipDevice device = new BipDevice(e.Device.LinkName);

            // The LEDs are blanked as soon as the device object is created, before any programming
            // is shown.
            device.SendLedColoursBlank();

            // Add to collection
            m_bipDevices.Add(device.SerialNumber, device);

            // Create layout or assign device to layout
            CreateMissingLayoutsForPlugedInBips();
            
        }

        /// <summary>
        /// Walks every known device, not just a newly added one: each is attached to the layout
        /// whose Id equals its serial, and any device without such a layout gets a new layout and
        /// new programming from m_bipsConfig.
        /// </summary>
        private void CreateMissingLayoutsForPlugedInBips()
        {
            // Search to find one for the device or create one. 

            bool assigned = false;
            BipLayout layout;

            foreach (BipDevice device in m_bipDevices.Values)
            {
                assigned = false;

                // Try find assigned layout
                foreach (BipLayout l in ProgrammingPanel.Items)
                {
                    if (String.Compare(l.Id, device.SerialNumber) == 0)
                    {
                        // Try assigning device
                        l.Device = device;
                        assigned = true;

                        if (m_currentBip != null)
                        {
                            if (m_currentBip.Equals(l))
                            {
                                // Shows the current layout's programming again so it reaches the
                                // newly attached device.
                                m_currentBip.ShowProgramming(true);
                            }
                        }
                        break;
                    }
                }

                // So now create
                if (assigned == false)
                {
                    // crate a new one.
                    layout = CreateBipLayout(device);
                    BipProgramming programming = m_bipsConfig.AddNewBipProgramming();
                    layout.AssignProgramming(programming);
                }
            }

            
            
            
        }

        private void Event_BipSelected(object sender, EventArgs e)
        {
            BipListElement element = sender as BipListElement;

            if(element == null)
                return;

            // Selecting the layout that is already current does nothing, so no fade runs.
            if (m_currentBip.Equals(element.Layout))
                return;

            BringToFront(element.Layout);
        }

        /// <summary>
        /// Writes diagnostic messages with a Programming prefix to the console.
        /// </summary>
        private void PR(string msg)
        {
            Console.WriteLine("Programming: " + msg);
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            SaveAs();
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog gives null and ends the import with nothing changed.
            String filename = PickLoadFile();
            
            if (String.IsNullOrEmpty(filename))
                return;

            new BipsConfig();
            // Layouts are rebuilt only when loading the file reports success.
            if (m_bipsConfig.XmlLoadProgramming(filename))
            {
                AssignBipProgramming(m_bipsConfig);
            }
        }

        private void SaveAs()
        {
            string filename = PickSaveFile();

            // Nothing is written when the dialog is cancelled.
            if (!String.IsNullOrEmpty(filename))
            {
                m_bipsConfig.XmlSaveProgramming(filename);
            }
        }

        private string PickSaveFile()
        {
            string result = null;

            SaveFileDialog dlg = new SaveFileDialog();
            // Both dialogs open in the profile folder and list only .xml files.
            dlg.InitialDirectory = Folders.Profile;
            dlg.DefaultExt = ".bip";
            dlg.Filter = "BIP Profiles (.xml)|*.xml";
            
            // ShowDialog returns a nullable bool; only true means a file was chosen, so cancelling
            // or closing leaves the result null.
            bool? s = dlg.ShowDialog();

            if (s == true)
            {
                result = dlg.FileName;
            }

            return result;
        }

        private string PickLoadFile()
        {
            string result = null;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Folders.Profile;
            dlg.DefaultExt = ".bip";
            dlg.Filter = "BIP Profiles (.xml)|*.xml";

            bool? s = dlg.ShowDialog();

            if (s == true)
            {
                result = dlg.FileName;
            }

            return result;
        }

    }
}
