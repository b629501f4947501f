/*
 * A WPF user control that acts as a branded application shell. It shows tabbed pages, window
 * buttons that are passed on as events, version labels, localized support links and a battery
 * gauge. The constructor subscribes to the shared language-change and device-change events, and
 * Uninitialize unsubscribes from them, so Uninitialize must run before the control is dropped.
 * OnApplyTemplate localizes the text, hooks up the product combo box and starts battery polling
 * when it is enabled and a device is already plugged in. The only battery poller is held in
 * m_readBatteryCapacity, and each start stops the previous one first. Choosing a product writes
 * back to the shared Seeds.Instance.CurSeed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Pr0fileEditorForms;
using Zalvazo;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using Zalvazo.WPF_ControlLib;
using Zalvazo.DeviceSeeds;
using System.Threading;
using Zalvazo.Localization;
using Zalvazo.Exceptions;
using Zalvazo.Helpers;
using System.Globalization;
using SD = SaiNode.Schema.SD;

namespace Zalvazo.Branding.BaseBrands.Cyborg
{
    public partial class GalraZoSilver : UserControl, IBrand,
                                         IApplicationView,
                                         IShowSeedList,
                                         Interfaces.IMMO7Settings,
                                         Interfaces.ILighting
    {
        #region Members

        /// <summary>
        /// These are only stored and returned; nothing in this control reads them to size or lay
        /// itself out.
        /// </summary>
        private int _windowWidth;
        private int _windowHeight;


        /// <summary>
        /// Starts true, but the maximize button's visibility changes only when the setter runs, so
        /// until then its initial state comes from the markup.
        /// </summary>
        private bool _windowResizeable = true;

        /// <summary>
        /// The running battery poller, or null when polling is stopped or could not start;
        /// StartBatteryReadThread and StopBatteryReadThread are the only places that assign it.
        /// </summary>
        private ReadBatteryCapacity m_readBatteryCapacity;
        /// <summary>
        /// Written only by the UseBattery setter; OnApplyTemplate and Handler_DeviceChanged read it
        /// to decide whether to start polling.
        /// </summary>
        private bool m_useBattery;
        /// <summary>
        /// Passed unchanged to each new ReadBatteryCapacity created in StartBatteryReadThread.
        /// </summary>
        private int m_batteryPollInterval = 500;

        private string m_driverString;
        private string m_softwareString;

        /// <summary>
        /// Bound as the product combo's ItemsSource by populateProductList whenever SeedList is
        /// assigned.
        /// </summary>
        private List<Zalvazo.DeviceSeeds.Seed> m_seedList;
        private List <CultureInfo> m_languageList;

        private IWPFSettingsPage m_settingsPage;
        private UserControl m_name;

        #endregion

        #region Events
        /// <summary>
        /// Each of these is raised by one of the handlers at the end of the class, with the clicked
        /// element as sender, and only when at least one listener is attached.
        /// </summary>
        public event EventHandler Close_Clicked;
        public event EventHandler Maximize_Clicked;
        public event EventHandler Minimize_Clicked;
        public event EventHandler ShowTips_Clicked;
        public event DownloadProfilesEventHandler DownloadProfiles_Clicked;
        public event DownloadSoftwareEventHandler DownloadSoftware_Clicked;
        public event ViewManualEventHandler ViewManual_Clicked;
        public event ContactUsEventHandler ContactUs_Clicked;
        public event EventHandler ProgrammingVisible_Changed;
        #endregion


        #region Constructor
        /// <summary>
        /// Registration happens here rather than in OnApplyTemplate, so the language and device
        /// handlers are live from construction until Uninitialize.
        /// </summary>
        public GalraZoSilver()
        {
            this.InitializeComponent();
            ProfileEventsRegister();
        }
        #endregion

        #region Properties

        public bool WindowResizeable
        {
            get
            {
                return _windowResizeable;
            }
            set
            {
                _windowResizeable = value;
                if (_windowResizeable)
                {
                    cyborg_MaxButton.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Collapsed instead of Hidden, so the button also gives up its layout space
                    // when resizing is off.
                    cyborg_MaxButton.Visibility = System.Windows.Visibility.Collapsed;                    
                }
            }
        }

        public System.Windows.Shapes.Rectangle FadeBackground
        {
            get
            {
                return FadeBackgroundRectangle;
            }
        }

        #region Size

        public int WindowWidth
        {
            get
            {
                return _windowWidth;
            }
            set
            {
                _windowWidth = value;
            }
        }

        public int WindowHeight
        {
            get
            {
                return _windowHeight;
            }
            set
            {
                _windowHeight = value;
            }
        } 
        #endregion
        
        #region Battery

        public BatteryChargeIndicator BatteryCharge
        {
            get
            {
                return this.Battery;
            }
        }

        /// <summary>
        /// Write-only. Assigning the current value returns at once, so repeated sets never restart
        /// polling. Turning it on zeroes the gauge and polls right away only if a seed is plugged
        /// in; otherwise polling waits for the next DeviceChanged event. Turning it off uses
        /// Hidden, which keeps the gauge's layout space.
        /// </summary>
        public bool UseBattery
        {
            set
            {
                if (m_useBattery == value)
                {
                    return;
                }

                m_useBattery = value;
                if (m_useBattery)
                {
                    this.Battery.Visibility = Visibility.Visible;
                    // Zeroed so the gauge does not show an old reading before the first poll
                    // result arrives.
                    this.Battery.Value = 0;
                    if (DeviceSeeds.Seeds.Instance.PluggedInSeed != null)
                        StartBatteryReadThread(DeviceSeeds.Seeds.Instance.PluggedInSeed.LinkName);
                }
                else
                {
                    this.Battery.Visibility = Visibility.Hidden;
                    StopBatteryReadThread();
                }
            }
        }

        #endregion

        #region Version numbers

        public String DriverVersionString
        {
            get
            {
                return m_driverString;
            }
            // The same string goes to both the home-tab and the support-tab labels, so the two
            // always match.
            set
            {
                m_driverString = value;
                this.home_DriverVersion.Content = m_driverString;
                this.support_DriverVersion.Content = m_driverString;
            }
        }

        public String SoftwareVersionString
        {
            get
            {
                return m_softwareString;
            }
            set
            {
                m_softwareString = value;
                this.home_SoftwareVersion.Content = m_softwareString;
                this.support_SoftwareVersion.Content = m_softwareString;
            }
        }

        #endregion

        #region IBrand Members

        public List<Zalvazo.DeviceSeeds.Seed> SeedList
        {
            get
            {
                return m_seedList;
            }
            // Each assignment rebinds the product combo to the new list and reselects the current
            // seed.
            set
            {
                m_seedList = value;
                populateProductList();
            }
        }

        #endregion

        #region Profile editor

        public System.Windows.Forms.Integration.WindowsFormsHost ProfileEditor
        {
            get
            {
                return ProfileEditorHost;
            }
        }

        #endregion

        #region Language

        public List<CultureInfo> LanguageList
        {
            get
            {
                return m_languageList;
            }
            set
            {
                m_languageList = value;
            }
        }

        #endregion

        #region Various Images

        public System.Windows.Controls.Image ProductImage1
        {
            get
            {
                return this.home_ProductImage;
            }
            set
            {
                home_ProductImage = value;
            }
        }
        
        public System.Windows.Controls.Image ProductImage2
        {
            get
            {
                return this.support_ProductImage;
            }
            set
            {
                this.support_ProductImage = value;
            }
        }

        public System.Windows.Controls.Label ProductTitle
        {
            get
            {
                return this.home_ProductTitle;
            }
            set
            {
                this.home_ProductTitle = value;
            }
        }

        public System.Windows.Controls.TabControl NavigationTab
        {
            get
            {
                return this.navigationTab;
            }
        }

        public System.Windows.Controls.Image BackgroundImage
        {
            get
            {
                return this.w_backgroundImage;
            }
        }

        public System.Windows.Controls.Image TitleHeaderImage
        {
            get
            {
                return this.TitleHeader;
            }
        }

        /// <summary>
        /// This is a direct cast: non-Panel content throws InvalidCastException, and null content
        /// returns null.
        /// </summary>
        public System.Windows.Controls.Panel RootPanel
        {
            get
            {
                return (Panel)this.Content;
            }
        }
        #endregion

        public IWPFSettingsPage SettingsPage
        {
            get
            {
                return m_settingsPage;
            }
            // A null page clears the tab's content and collapses the settings tab. Every set or
            // clear also hides the battery gauge again whenever battery use is off.
            set
            {
                m_settingsPage = value;
                Settings.Content = m_settingsPage;
                if (m_settingsPage != null)
                {
                    Settings.Visibility = Visibility.Visible;
                }
                else
                {
                    Settings.Visibility = Visibility.Collapsed;
                }

                if (!m_useBattery)
                {
                    this.Battery.Visibility = Visibility.Hidden;
                }
            }
        }

        public UserControl ProductName
        {
            get
            {
                return m_name;
            }
            // Removes the previous control from productSelection before adding the new one, so
            // this property keeps at most one child there. Assigning the same instance removes it
            // and then adds it back.
            set
            {
                if (m_name != null)
                {
                    this.productSelection.Children.Remove(m_name);
                }
                if (value != null)
                {
                    this.productSelection.Children.Add(value);
                }
                m_name = value;
            }
        }

        public SocialNetworkingLinks SocialNetworking
        {
            get
            {
                return this.w_socialNetworking;
            }
        }

        #endregion

        #region Methods

        #region IBrand Methods

        public void Initialize(SD.Controller Controller, SD.Profile Profile) {}

        /// <summary>
        /// The settings page is uninitialized before SettingsPage is cleared, because clearing
        /// drops the only reference to it. The shared events are then unsubscribed, the combo
        /// handler is detached and any battery reader is stopped.
        /// </summary>
        public void Uninitialize()
        {
            if (m_settingsPage != null)
            {
                m_settingsPage.Uninitialize();
                SettingsPage = null;
            }

            ProfileEventsUnregister();

            // Removal works even with a new delegate, because delegates for the same target and
            // method compare equal to the one added in OnApplyTemplate.
            home_ProductList.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(home_ProductList_SelectionChanged);

            if (m_readBatteryCapacity != null)
            {
                m_readBatteryCapacity.Stop();
            }
        }

        #endregion

        #region IApplicationView Methods
        
        private void ProfileEventsRegister()
        {
            ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Handler_LanguageChanged);
            ProfileEvents.EventsInstance.Events.DeviceChanged.Register(Handler_DeviceChanged);
        }

        private void ProfileEventsUnregister()
        {
            ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Handler_LanguageChanged);
            ProfileEvents.EventsInstance.Events.DeviceChanged.Unregister(Handler_DeviceChanged);
        }

        private void Handler_LanguageChanged(NoArgs args)
        {
            ApplyLocalizationStrings();
        }

        /// <summary>
        /// Stops the current poller first, so the old device never keeps updating the gauge. With
        /// no device, the gauge is zeroed and disabled and nothing restarts. Otherwise polling
        /// restarts on the new device's link name, but only if battery use is on.
        /// </summary>
        private void Handler_DeviceChanged(DeviceChangedArgs args)
        {
            StopBatteryReadThread();
            if (args.Device == null)
            {
                Battery.Value = 0;
                Battery.IsEnabled = false;
                return;
            }

            if (m_useBattery)
            {
                StartBatteryReadThread(args.Device.LinkName);
            }
        }

        private void Handler_BatteryCapacityChanged(object sender, BatteryCapacityEventArgs args)
        {
            Battery.Value = args.Value;
        }

        /// <summary>
        /// Each label takes the localized string when one exists and otherwise keeps its current
        /// text. Tab headers and link texts are uppercased; tooltips are not. The (String) casts
        /// throw if a header, tooltip or content holds something other than a string.
        /// </summary>
        private void ApplyLocalizationStrings()
        {
            this.Product.Header = GetLocaleString((String)this.Product.Header, Localize.Product, true);
            this.Settings.Header = GetLocaleString((String)this.Settings.Header, Localize.Settings, true);
            this.Programming.Header = GetLocaleString((String)this.Programming.Header, Localize.Programming, true);
            this.Support.Header = GetLocaleString((String)this.Support.Header, Localize.Support, true);

            this.Tips_Button.Text = GetLocaleString(this.Tips_Button.Text, Localize.Support_Tips_Link, true);
            this.Tips_Button.ToolTip = GetLocaleString((String)this.Tips_Button.ToolTip, Localize.Support_Tips_Link_Tip);
            this.DownloadSoftware_Button.Text = GetLocaleString(this.DownloadSoftware_Button.Text, Localize.Support_Download_Link, true);
            this.DownloadSoftware_Button.ToolTip = GetLocaleString((String)this.DownloadSoftware_Button.ToolTip, Localize.Support_Download_Link_Tip);
            this.DownloadProfiles_Button.Text = GetLocaleString(this.DownloadProfiles_Button.Text, Localize.Support_Profile_Link, true);
            this.DownloadProfiles_Button.ToolTip = GetLocaleString((String)this.DownloadProfiles_Button.ToolTip, Localize.Support_Profile_Link_Tip);
            this.Manual_Button.Text = GetLocaleString(this.Manual_Button.Text, Localize.Support_Manual_Link, true);
            this.Manual_Button.ToolTip = GetLocaleString((String)this.Manual_Button.ToolTip, Localize.Support_Manual_Link_Tip);
            this.ContactUs_Button.Text = GetLocaleString(this.ContactUs_Button.Text, Localize.Support_Contact_Link, true);
            this.ContactUs_Button.ToolTip = GetLocaleString((String)this.ContactUs_Button.ToolTip, Localize.Support_Contact_Link_Tip);
            this.support_LanguageSelect.Content = GetLocaleString((String)this.support_LanguageSelect.Content, Localize.SelectLanguage, true);

            // The intro image is rebuilt from the localized bitmap, and its width and height are
            // set to that bitmap's size.
            this.w_intro.Source = ImageHelpers.ConvertToBitmapSource(Localize.Image_GalraZoIntro);
            this.w_intro.Width = Localize.Image_GalraZoIntro.Width;
            this.w_intro.Height = Localize.Image_GalraZoIntro.Height;

            // when set to current flag, IsEnabled is false
            w_localizationCurrentFlag.LanguageInformation = new LanguageInfo(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            // Set after LanguageInformation so that it overrides the disabled state that
            // assignment leaves behind.
            w_localizationCurrentFlag.IsEnabled = true;
        }
        #endregion

        private String GetLocaleString(String defaultString, String newString)
        {
            return GetLocaleString(defaultString, newString, false);
        }

        /// <summary>
        /// For example, default "Support" with a null new string and uppercase true returns
        /// "SUPPORT"; with the new string "Soporte" it returns "SOPORTE". ToUpper uses the current
        /// culture. If both strings are null and uppercase is requested, ToUpper throws
        /// NullReferenceException.
        /// </summary>
        private String GetLocaleString(String defaultString, String newString, Boolean uppercase)
        {
            String retString = defaultString;
            if (newString != null)
            {
                retString = newString;
            }
            if (uppercase)
            {
                retString = retString.ToUpper();
            }
            return retString;
        }

        /// <summary>
        /// Strings are localized before the combo handler is attached. The combo is hidden, but
        /// keeps its space, when the shared seed settings say not to show the list. The gauge stays
        /// disabled until a poller starts successfully.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            ApplyLocalizationStrings();

            home_ProductList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(home_ProductList_SelectionChanged);
            home_ProductList.Visibility = DeviceSeeds.Seeds.Instance.ShowSeedList ? Visibility.Visible : Visibility.Hidden;

            this.Battery.IsEnabled = false;
            if (m_useBattery && DeviceSeeds.Seeds.Instance.PluggedInSeed != null)
            {
                StartBatteryReadThread(DeviceSeeds.Seeds.Instance.PluggedInSeed.LinkName);
            }
        }

        #region Set Panels
        /// <summary>
        /// Gives every tab whose content is a Panel a fixed, centered 700 by 600 size. Tabs whose
        /// content is not a Panel are skipped, as are panels with a WindowsFormsHost at any depth.
        /// </summary>
        public void SetPanelsForResizingWindow()
        {
            foreach (TabItem tabitem in this.NavigationTab.Items)
            {
                Panel panel = tabitem.Content as Panel;

                // This is to exclude the Profile Editor. It does not support resizing.
                if (panel != null && !ContainsWindowsFormsHost(panel))
                {
                    // Hard coding for this particular brand only
                    panel.Width = 700;
                    panel.Height = 600;
                    panel.HorizontalAlignment = HorizontalAlignment.Center;
                    panel.VerticalAlignment = VerticalAlignment.Center;
                }
            }
        }

        /// <summary>
        /// Depth-first search that stops at the first host it finds. Only Panel.Children are
        /// walked, so a host inside a non-Panel container such as a Border is not detected.
        /// </summary>
        private bool ContainsWindowsFormsHost(Panel parent)
        {
            bool isContains = false;
            foreach (object child in parent.Children)
            {
                if (child is Panel && ContainsWindowsFormsHost(child as Panel))
                {
                    isContains = true;
                    break;
                }
                else
                    if (child is System.Windows.Forms.Integration.WindowsFormsHost)
                    {
                        isContains = true;
                        break;
                    }
            }
            return isContains;
        }
        #endregion


        #region Battery Gadget

        /// <summary>
        /// Stopping first ensures at most one poller exists. A DeviceException thrown while the
        /// device is created or the poller starts leaves the field null and the gauge disabled.
        /// Other exception types propagate to the caller. The gauge is enabled only after Start
        /// returns.
        /// </summary>
        private void StartBatteryReadThread(String LinkName)
        {
            StopBatteryReadThread();

            try
            {
                TorontoDevice cyborg_device = new TorontoDevice(LinkName);

                // The handler is attached before Start, so no reading made right after starting is
                // missed.
                m_readBatteryCapacity = new ReadBatteryCapacity(cyborg_device, m_batteryPollInterval);
                m_readBatteryCapacity.BatteryCapaciyChanged += new EventHandler<BatteryCapacityEventArgs>(Handler_BatteryCapacityChanged);
                m_readBatteryCapacity.Start();

                Battery.IsEnabled = true;
            }
            catch (DeviceException ex)
            {
                PR("Handler_DeviceChanged: " + ex.Message);
                m_readBatteryCapacity = null;
            }
        }

        /// <summary>
        /// Does nothing when no poller exists, so in that case the gauge is not reset here.
        /// Otherwise the poller is stopped and unsubscribed, and the gauge is set to zero and
        /// disabled.
        /// </summary>
        private void StopBatteryReadThread()
        {
            if (m_readBatteryCapacity != null)
            {                
                m_readBatteryCapacity.Stop();
                m_readBatteryCapacity.BatteryCapaciyChanged -= Handler_BatteryCapacityChanged;
                m_readBatteryCapacity = null;
                Battery.Value = 0;
                Battery.IsEnabled = false;
            }
        }

        #endregion
        #endregion

        #region Events

        /// <summary>
        /// The sender is the TabItem that was released on, and it becomes the selected tab.
        /// </summary>
        private void TabItem_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.navigationTab.SelectedItem = sender;
        }

        private void programmingTab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #region Buttons

        /// <summary>
        /// The three window buttons only forward their clicks; minimizing, maximizing and closing
        /// are left to whoever handles the events.
        /// </summary>
        private void minButton_Click(object sender, RoutedEventArgs e)
        {
            if (Minimize_Clicked != null)
            {
                Minimize_Clicked(sender, new EventArgs());
            }
        }

        private void maxButton_Click(object sender, RoutedEventArgs e)
        {
            if (Maximize_Clicked != null)
            {
                Maximize_Clicked(sender, new EventArgs());
            }
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            if (Close_Clicked != null)
            {
                Close_Clicked(sender, new EventArgs());
            }
        }

        #endregion

        #region Product Tab

        /// <summary>
        /// The binding is cleared before Items.Clear because WPF throws InvalidOperationException
        /// when Items is changed while ItemsSource is in use. The new binding points at the List
        /// itself, which raises no change notifications, so later edits to it show only after
        /// SeedList is assigned again. Selecting CurSeed raises SelectionChanged, which writes the
        /// same seed back; a seed not in the list leaves the selection empty.
        /// </summary>
        private void populateProductList()
        {
            BindingOperations.ClearBinding(home_ProductList, ComboBox.ItemsSourceProperty);
            home_ProductList.Items.Clear();

            Binding binder = new Binding();
            binder.Source = m_seedList;
            home_ProductList.SetBinding(ComboBox.ItemsSourceProperty, binder);
            home_ProductList.SelectedItem = Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed;
        }

        private void home_ProductList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Seed sel = home_ProductList.SelectedItem as Seed;
            // Selection is null while the list is cleared or rebound, and returning here keeps
            // CurSeed from being overwritten with null.
            if (sel == null)
            {
                return;
            }
            Seeds.Instance.CurSeed = sel;
        }
        #endregion

        #region Programming Tab Events

        /// <summary>
        /// Fires both when the editor host becomes visible and when it becomes hidden; listeners
        /// must check the visibility themselves.
        /// </summary>
        private void ProfileEditorHost_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ProgrammingVisible_Changed != null)
            {
                ProgrammingVisible_Changed(sender, new EventArgs());
            }
        }
        #endregion

        #region Support Tab Events

        private void ContactUs_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.ContactUs_Clicked != null)
            {
                this.ContactUs_Clicked(sender, new ContactUsArgs("http://www.support-site.example/contact.asp"));
            }
        }

        private void Manual_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewManual_Clicked != null)
            {
                // The localized manual name is added both to the online manual base and to the
                // local manuals folder, so the online and local copies share a file name.
                this.ViewManual_Clicked(sender, new ViewManualArgs(Url.Cyborg_Manual + Localize.Manual, Folders.Manuals_Cyborg + Localize.Manual));
            }
        }

        private void DownloadProfiles_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.DownloadProfiles_Clicked != null)
            {
                this.DownloadProfiles_Clicked(sender, new DownloadProfilesArgs("http://www.support-site.example/download.htm#profilescol"));
            }
        }

        private void DownloadSoftware_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.DownloadSoftware_Clicked != null)
            {
                this.DownloadSoftware_Clicked(sender, new DownloadSoftwareArgs("http://www.support-site.example/download.htm"));
            }
        }

        private void Tips_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.ShowTips_Clicked != null)
            {
                this.ShowTips_Clicked(sender, new EventArgs());
            }
        }
        #endregion

        #endregion



        #region PR
        /// <summary>
        /// Writes diagnostics to the console with a fixed prefix; the device error path in
        /// StartBatteryReadThread uses it.
        /// </summary>
        private void PR(String msg)
        {
            Console.WriteLine("Branding: CyborgRAT: " + msg);
        }
        #endregion

         /// <summary>
         /// Index 0 hides the title header. Every other index shows it, including -1 when no tab is
         /// selected.
         /// </summary>
         private void navigationTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.navigationTab.SelectedIndex == 0)
            {
                this.TitleHeader.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.TitleHeader.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
