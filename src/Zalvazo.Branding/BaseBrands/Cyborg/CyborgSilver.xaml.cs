/*
 * A branded WPF main-window view that hands its named XAML parts to a host through interface
 * properties and raises window-button and support-link events for the host to act on. It keeps a
 * product combo box in step with the current seed in the Seeds registry, in both directions. It
 * shows a battery gauge fed by one background ReadBatteryCapacity reader at a time, started from
 * the UseBattery setter, OnApplyTemplate or a device change, always through
 * StartBatteryReadThread. The constructor registers language and device handlers with the profile
 * event hub, so Uninitialize must be called to drop them, stop the reader and release the settings
 * page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Zalvazo.Localization;
using Zalvazo.ProfileEvents;
using Zalvazo.CustomArgs;
using Zalvazo.WPF_ControlLib;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Zalvazo.DeviceSeeds;
using Zalvazo.Devices;
using Zalvazo.Exceptions;
using Pr0fileEditorForms;
using Zalvazo.Branding.BaseBrands.Cyborg.Interfaces;

namespace Zalvazo.Branding.BaseBrands.Cyborg
{
	/// <summary>
	/// Interaction logic for CyborgSilver.xaml
	/// </summary>
	public partial class CyborgSilver : UserControl, IBrand, IApplicationView, IShowSeedList, IMMO7Settings, ILighting
	{
		#region EventHandlers

		/// <summary>
		/// Each event is raised by a click or visibility handler below, after a null check, so with
		/// no subscriber the action does nothing.
		/// </summary>
		public event System.EventHandler Close_Clicked;
		public event System.EventHandler Maximize_Clicked;
		public event System.EventHandler Minimize_Clicked;
		public event System.EventHandler ShowTips_Clicked;
		public event DownloadProfilesEventHandler DownloadProfiles_Clicked;
		public event DownloadSoftwareEventHandler DownloadSoftware_Clicked;
		public event ViewManualEventHandler ViewManual_Clicked;
		public event ContactUsEventHandler ContactUs_Clicked;
		public event EventHandler ProgrammingVisible_Changed;

		#endregion

		#region Member Variables
		/// <summary>
		/// Passed as the interval argument to every ReadBatteryCapacity created in
		/// StartBatteryReadThread.
		/// </summary>
		private int m_batteryPollInterval = 500;
		public Boolean WindowResizeable { get { return _windowResizeable; } set { _windowResizeable = value; } }
		private Boolean _windowResizeable = true;
		public Rectangle FadeBackground { get { return FadeBackgroundRectangle; } }
		public int WindowWidth { get { return _windowWidth; } set { _windowWidth = value; } }
		private int _windowWidth;
		public int WindowHeight { get { return _windowHeight; } set { _windowHeight = value; } }
		private int _windowHeight;
		public BatteryChargeIndicator BatteryCharge { get { return Battery; } }
		/// <summary>
		/// Write-only; the flag it sets also decides whether OnApplyTemplate and
		/// Handler_DeviceChanged start a reader and whether the SettingsPage setter hides the
		/// gauge.
		/// </summary>
		public Boolean UseBattery
		{
            set
            {
                // Setting the same value again is ignored, so re-enabling does not reset a running
                // gauge to 0. Turning it on starts polling a mouse already plugged in; otherwise
                // that happens in OnApplyTemplate or on the next device change.
                if (m_useBattery == value)
                    return;
                m_useBattery = value;
			    if (m_useBattery)
			    {
                    Battery.Visibility = Visibility.Visible;
				    // The gauge starts empty and stays at 0 until the reader reports a first
				    // value.
				    Battery.Value = 0;
				    if (DeviceSeeds.Seeds.Instance.PluggedInSeed != null)
					    StartBatteryReadThread(DeviceSeeds.Seeds.Instance.PluggedInSeed.LinkName);
			    }
			    else
			    {
				    Battery.Visibility = Visibility.Hidden;
				    StopBatteryReadThread();
			    }
            }
        }
		/// <summary>
		/// The one running reader, or null when none is running or the last start threw a
		/// DeviceException.
		/// </summary>
		private ReadBatteryCapacity m_readBatteryCapacity;
        private Boolean m_useBattery = false;
        private string m_driverString;
        private string m_softwareString;
		private List<Seed> m_seedList;
		private List<CultureInfo> m_languageList;
		/// <summary>
		/// The setter copies the text into the labels on both the home and the support tabs.
		/// </summary>
		public string DriverVersionString
		{
			set
			{
				m_driverString	   = value;
				home_DriverVersion.Content	  = m_driverString;
				support_DriverVersion.Content  = m_driverString;
			}
			get { return m_driverString; }
		}
		public string SoftwareVersionString
		{
			set
			{
				m_softwareString		 = value;
				home_SoftwareVersion.Content   = m_softwareString;
				support_SoftwareVersion.Content = m_softwareString;
			}
			get { return m_softwareString; }
		}
		/// <summary>
		/// Setting the list rebinds the combo box; a List does not raise change notifications, so
		/// later edits to the same list only show after the property is set again.
		/// </summary>
		public List<Seed> SeedList
		{
			set
			{
				m_seedList = value;
				populateProductList();
			}
			get { return m_seedList; }
		}
		public WindowsFormsHost ProfileEditor { get { return ProfileEditorHost; } }
		public List<CultureInfo> LanguageList
		{
			set { m_languageList = value; }
			get { return m_languageList; }
		}
		public Image ProductImage1
		{
			set { home_ProductImage = value; }
			get { return home_ProductImage; }
		}
		public Image ProductImage2
		{
			set { support_ProductImage = value; }
			get { return support_ProductImage; }
		}
		public Label ProductTitle
		{
			set { home_ProductTitle = value; }
			get { return home_ProductTitle; }
		}
		public TabControl NavigationTab { get { return this.navigationTab; } }
		public Image BackgroundImage { get { return w_backgroundImage; } }
		public Image TitleHeaderImage { get { return this.TitleHeader; } }
        /// <summary>
        /// The cast throws InvalidCastException if Content is not a Panel.
        /// </summary>
        public Panel RootPanel { get { return (Panel)Content; } }
		private IWPFSettingsPage m_settingsPage;
		/// <summary>
		/// Null empties the Settings tab and collapses it, so it takes no space in the tab strip.
		/// </summary>
		public IWPFSettingsPage SettingsPage
		{
			set
			{
				m_settingsPage = value;
				Settings.Content = m_settingsPage;
				if (m_settingsPage != null)
                    Settings.Visibility = Visibility.Visible;
                else 
                    Settings.Visibility = Visibility.Collapsed;
                // Independently of the page, the gauge is hidden again whenever battery display is
                // off.
                if (!m_useBattery)
                    Battery.Visibility = Visibility.Hidden;
			}
			get { return m_settingsPage; }
		}
		UserControl m_name;
		/// <summary>
		/// The previous control is removed from productSelection before the new one is added, so
		/// this property only ever has one control in that panel; null just removes the old one.
		/// </summary>
		public UserControl ProductName
		{
			set
			{
				if (m_name != null)
					productSelection.Children.Remove(m_name);
				if (value != null)
					productSelection.Children.Add(value);
				m_name = value;
			}
			get { return m_name; }
		}
		public SocialNetworkingLinks SocialNetworking { get { return w_socialNetworking; } }
		#endregion

		/// <summary>
		/// Profile events are registered here, at construction, rather than when the control loads.
		/// </summary>
		public CyborgSilver()
        {
            InitializeComponent();
            ProfileEventsRegister();
        }

		#region Initialization
		/// <summary>
		/// Takes no action; the arguments are ignored.
		/// </summary>
		public void Initialize(SaiNode.Schema.SD.Controller Controller, SaiNode.Schema.SD.Profile Profile)
		{
		}

		/// <summary>
		/// The settings page is uninitialized before SettingsPage is set to null, which also
		/// collapses the Settings tab; the reader is then stopped directly.
		/// </summary>
		public void Uninitialize()
		{
			if (m_settingsPage != null)
			{
				m_settingsPage.Uninitialize();
				SettingsPage = null;
			}
            ProfileEventsUnregister();
			// Detaches the handler attached in OnApplyTemplate.
			this.home_ProductList.SelectionChanged -= new SelectionChangedEventHandler(home_ProductList_SelectionChanged);
            if (m_readBatteryCapacity != null)
                m_readBatteryCapacity.Stop();
		}
		#endregion

		#region Handlers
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
		/// Any running reader is stopped first; with no device the gauge is zeroed and disabled,
		/// otherwise a reader for the new device starts only if battery display is on.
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
				StartBatteryReadThread(args.Device.LinkName);
		}
		private void Handler_BatteryCapacityChanged(object sender, BatteryCapacityEventArgs args)
		{
			Battery.Value = args.Value;
		}
		#endregion

		#region View Logic
		/// <summary>
		/// Each text keeps its current value when the localized resource is null; headers and link
		/// labels are uppercased, tooltips are not.
		/// </summary>
		private void ApplyLocalizationStrings()
		{
			// Set tabitem headers.
			Product.Header = GetLocaleString((string)Product.Header, Pr0fileEditorForms.Localize.Product, true);
			Settings.Header = GetLocaleString((string)Settings.Header, Pr0fileEditorForms.Localize.Settings, true);
			Programming.Header = GetLocaleString((string)Programming.Header, Pr0fileEditorForms.Localize.Programming, true);
			Support.Header = GetLocaleString((string)Support.Header, Pr0fileEditorForms.Localize.Support, true);
			// Set support tab content.
			Tips_Button.Text = GetLocaleString(Tips_Button.Text, Pr0fileEditorForms.Localize.Support_Tips_Link, true);
			Tips_Button.ToolTip = GetLocaleString((string)Tips_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Tips_Link_Tip);
			DownloadSoftware_Button.Text = GetLocaleString(DownloadSoftware_Button.Text, Pr0fileEditorForms.Localize.Support_Download_Link, true);
			DownloadSoftware_Button.ToolTip = GetLocaleString((string)DownloadSoftware_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Download_Link_Tip);
			DownloadProfiles_Button.Text = GetLocaleString(DownloadProfiles_Button.Text, Pr0fileEditorForms.Localize.Support_Profile_Link, true);
			DownloadProfiles_Button.ToolTip = GetLocaleString((string)DownloadProfiles_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Profile_Link_Tip);
			Manual_Button.Text = GetLocaleString(Manual_Button.Text, Pr0fileEditorForms.Localize.Support_Manual_Link, true);
			Manual_Button.ToolTip = GetLocaleString((string)Manual_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Manual_Link_Tip);
			ContactUs_Button.Text = GetLocaleString(ContactUs_Button.Text, Pr0fileEditorForms.Localize.Support_Contact_Link, true);
			ContactUs_Button.ToolTip = GetLocaleString((string)ContactUs_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Contact_Link_Tip);
			support_LanguageSelect.Content = GetLocaleString((string)support_LanguageSelect.Content, Pr0fileEditorForms.Localize.SelectLanguage, true);

			// The intro image is sized to the resource bitmap's own width and height.
			w_intro.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(Pr0fileEditorForms.Localize.Image_GalraZoIntro);
			w_intro.Width = Pr0fileEditorForms.Localize.Image_GalraZoIntro.Width;
			w_intro.Height = Pr0fileEditorForms.Localize.Image_GalraZoIntro.Height;

			// The flag shows the language of the current thread's UI culture.
			w_localizationCurrentFlag.LanguageInformation = new Zalvazo.Localization.LanguageInfo(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
			w_localizationCurrentFlag.IsEnabled = true;
		}
		private String GetLocaleString(String defaultString, String newString)
		{
			return GetLocaleString(defaultString, newString, false);
		}
		/// <summary>
		/// Example: ("Product", null, true) gives "PRODUCT" and ("Product", "Produkt", true) gives
		/// "PRODUKT"; ToUpper uses the current culture. With both strings null, uppercase true
		/// throws NullReferenceException and false returns null.
		/// </summary>
		private String GetLocaleString(String defaultString, String newString, Boolean uppercase)
		{
			String localeString = defaultString;
			
			if (newString != null)
				localeString = newString;
			
			if (uppercase == true)
				localeString = localeString.ToUpper();
			
			return localeString;
		}
		/// <summary>
		/// Runs once the visual tree exists, so the localized texts, the selection handler and a
		/// battery reader for an already plugged-in device are set up here.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			ApplyLocalizationStrings();
			this.home_ProductList.SelectionChanged += new SelectionChangedEventHandler(home_ProductList_SelectionChanged);

            // Hidden rather than collapsed, so the box keeps its layout space when the seed list
            // is not shown.
            home_ProductList.Visibility = DeviceSeeds.Seeds.Instance.ShowSeedList ? Visibility.Visible : Visibility.Hidden;
			// Battery controls.
			Battery.IsEnabled = false;
			if (m_useBattery && DeviceSeeds.Seeds.Instance.PluggedInSeed !=null)
				StartBatteryReadThread(DeviceSeeds.Seeds.Instance.PluggedInSeed.LinkName);
		}
		/// <summary>
		/// Gives each tab's top-level panel a fixed 600 by 700 centered size, except panels that
		/// hold a WindowsFormsHost anywhere inside; tabs whose content is not a Panel are left
		/// alone.
		/// </summary>
		public void SetPanelsForResizingWindow()
		{
			foreach (TabItem tabItem in NavigationTab.Items)
			{
				Panel panel = tabItem.Content as Panel;
				if (panel != null && !ContainsWindowsFormsHost(panel))
				{
					panel.Width = 600;
					panel.Height = 700;
					panel.HorizontalAlignment = HorizontalAlignment.Center;
					panel.VerticalAlignment = VerticalAlignment.Center;
				}
			}
		}
        /// <summary>
        /// Depth-first search that only descends into nested Panels, so a host inside any other
        /// kind of container is not found.
        /// </summary>
        private bool ContainsWindowsFormsHost(Panel parent)
        {
            bool isWindowsFormsHost = false;
            foreach (Object childObject in parent.Children)
            {
                if (childObject is Panel && ContainsWindowsFormsHost((Panel)childObject))
                {
                    isWindowsFormsHost = true;
                    break;
                }
                else if (childObject is WindowsFormsHost)
                {
                    isWindowsFormsHost = true;
                    break;
                }
            }
            return isWindowsFormsHost;
        }
		/// <summary>
		/// Stopping first keeps at most one reader alive. A DeviceException from opening the device
		/// or starting the reader leaves the field null and the gauge disabled; other exceptions
		/// pass to the caller.
		/// </summary>
		private void StartBatteryReadThread(string LinkName)
		{
			StopBatteryReadThread();
			try
			{
				Zalvazo.Devices.TorontoDevice td = new Zalvazo.Devices.TorontoDevice(LinkName);
				m_readBatteryCapacity = new Zalvazo.Branding.BaseBrands.Cyborg.ReadBatteryCapacity(td, m_batteryPollInterval);
				m_readBatteryCapacity.BatteryCapaciyChanged += Handler_BatteryCapacityChanged;
				m_readBatteryCapacity.Start();
				// Enabled only after Start returns without throwing.
				Battery.IsEnabled = true;
			}
			catch (DeviceException e)
			{
				PR("Handler_DeviceChanged: " + e.Message);
				m_readBatteryCapacity = null;
			}
		}
		/// <summary>
		/// Does nothing when no reader exists; otherwise stops it, unsubscribes, drops it and
		/// resets the gauge.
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

		#region Event Handling
		/// <summary>
		/// Selects the tab item that received the click.
		/// </summary>
		private void TabItem_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			//Changes selection to match user click 
			navigationTab.SelectedItem = sender;
		}

		private void programmingTab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}
		
		private void minButton_Click(object sender, RoutedEventArgs e)
		{
			if (Minimize_Clicked != null)
				Minimize_Clicked(sender, new EventArgs());
		}

		private void maxButton_Click(object sender, RoutedEventArgs e)
		{
			if (Maximize_Clicked != null)
				Maximize_Clicked(sender, new EventArgs());
		}
 
		private void closeButton_Click(object sender, RoutedEventArgs e)
		{
			if (Close_Clicked != null)
				Close_Clicked(sender, new EventArgs());
		}
		#endregion

		#region Product selection methods

        private void populateProductList()
        {
            //clear the box; Items.Clear throws once the ItemsSource below is bound
            if (home_ProductList.ItemsSource == null)
                home_ProductList.Items.Clear();
            Binding b = new Binding();
            b.Source = m_seedList;
            home_ProductList.SetBinding(ComboBox.ItemsSourceProperty, b);
            // Preselects the registry's current seed; the resulting selection change runs
            // home_ProductList_SelectionChanged, which writes the same seed back.
            home_ProductList.SelectedItem = Seeds.Instance.CurSeed;
        }

        /// <summary>
        /// A null or non-Seed selection, as when the list is cleared, leaves the registry's current
        /// seed unchanged.
        /// </summary>
        private void home_ProductList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
            Seed seed = home_ProductList.SelectedItem as Seed;

            if (seed == null)
                return;

            Seeds.Instance.CurSeed = seed;
		}
		#endregion

		#region Programming Tab
		/// <summary>
		/// Forwards every visibility change of the profile editor host to
		/// ProgrammingVisible_Changed.
		/// </summary>
		private void ProfileEditorHost_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (ProgrammingVisible_Changed != null)
				ProgrammingVisible_Changed(sender, new EventArgs());
		}
		#endregion

		#region Support_Buttons

        /// <summary>
        /// The args carry a fixed address string for the host to open.
        /// </summary>
        private void ContactUs_Button_Click(object sender, RoutedEventArgs e)
        {
			if (ContactUs_Clicked != null)
				ContactUs_Clicked(sender, new ContactUsArgs("http://www.vendor.example/contact.asp"));
        }

        private void Manual_Button_Click(object sender, RoutedEventArgs e)
        {
			// Both the web address and the local manuals folder get Localize.Manual appended, so
			// the file chosen follows the current language resources.
			if (ViewManual_Clicked !=null)
				ViewManual_Clicked(sender, 
					new ViewManualArgs(Url.Cyborg_Manual + Localize.Manual,
                                       Folders.Manuals_Cyborg + Localize.Manual));
        }

        private void DownloadProfiles_Button_Click(object sender, RoutedEventArgs e)
        {
			if (DownloadProfiles_Clicked != null)
				DownloadProfiles_Clicked(sender, new DownloadProfilesArgs("http://www.vendor.example/download.htm#profilescol"));
        }

        private void DownloadSoftware_Button_Click(object sender, RoutedEventArgs e)
        {
			if (DownloadSoftware_Clicked != null)
				DownloadSoftware_Clicked(sender, new DownloadSoftwareArgs("http://www.vendor.example/download.htm"));
        }

        private void Tips_Button_Click(object sender, RoutedEventArgs e)
        {
            if (ShowTips_Clicked != null)
                ShowTips_Clicked(sender, new EventArgs()); 
        }
		#endregion

		/// <summary>
		/// Writes diagnostics to the console with a fixed prefix.
		/// </summary>
		private void PR(string msg)
		{
			Console.WriteLine("Branding: CyborgRAT: " + msg);
		}

        /// <summary>
        /// The title header is hidden only on the first tab; any other index, including -1 when
        /// nothing is selected, shows it.
        /// </summary>
        private void navigationTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (navigationTab.SelectedIndex == 0)
                TitleHeader.Visibility = Visibility.Hidden;
            else
                TitleHeader.Visibility = Visibility.Visible;
        }
	}
}
