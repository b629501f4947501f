/*
 * Provides a WPF user control that serves as a branded application shell, with product, settings,
 * programming and support tabs, window buttons and support links. The control does not act on
 * window or link clicks itself; it raises them as events for a host to handle. Property setters
 * push values into named XAML elements: version strings go to labels on two tabs, the seed list is
 * bound to the product list, and a settings page shows or hides the Settings tab. The constructor
 * subscribes to a shared language-changed event, OnApplyTemplate localizes text and hooks product
 * selection, and Uninitialize releases the settings page and both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvazo.CustomArgs;
using Zalvazo.DeviceSeeds;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.Localization;
using Zalvazo.ProfileEvents;
using Pr0fileEditorForms;
using Seed = Zalvazo.DeviceSeeds.Seed;

namespace Zalvazo.Branding.BaseBrands.Galrazo {
	public partial class Quadanor : UserControl, IBrand, IApplicationView, IShowSeedList {
		/// <summary>
		/// Window-chrome events; each click handler below raises its event with a new EventArgs
		/// only when a subscriber is attached.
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

		private bool _windowResizeable = true;
		public bool WindowResizeable {
			get { return _windowResizeable; }
			set { _windowResizeable = value; }
		}
		private int _windowWidth;
		public int WindowWidth {
			get { return _windowWidth; }
			set { _windowWidth = value; }
		}
		private int _windowHeight;
		public int WindowHeight {
			get { return _windowHeight; }
			set { _windowHeight = value; }
		}
		// Use this to set version information on the control
		private string m_driverString;
		/// <summary>
		/// Writes the same string to the home and support labels so both tabs stay in step; the
		/// getter returns the stored field, not the label content.
		/// </summary>
		public string DriverVersionString {
			set {
				m_driverString = value;
				home_DriverVersion.Content = m_driverString;
				support_DriverVersion.Content = m_driverString;
			}
			get { return m_driverString; }
		}  // Driver version string

		private string m_softwareString;
		public string SoftwareVersionString {
			set {
				m_softwareString = value;
				home_SoftwareVersion.Content = m_softwareString;
				support_SoftwareVersion.Content = m_softwareString;
			}
			get { return m_softwareString; }
		}  // Software version string

		private List<Seed> m_seedList;
		/// <summary>
		/// Assigning rebinds the product list at once through populateProductList, so a new list
		/// appears without any further call.
		/// </summary>
		public List<Seed> SeedList {
			set {
				m_seedList = value;
				populateProductList();
			}
			get { return m_seedList; }
		}

		/// <summary>
		/// Exposes the XAML host element so callers can place a Windows Forms editor inside it.
		/// </summary>
		public System.Windows.Forms.Integration.WindowsFormsHost ProfileEditor {
			get { return ProfileEditorHost; }
		}

		private List<CultureInfo> m_languageList;
		public List<CultureInfo> LanguageList {
			set { m_languageList = value; }
			get { return m_languageList; }
		}

		public Image ProductImage1 {
			get { return home_ProductImage; }
			set { home_ProductImage = value; }
		}

		public Image ProductImage2 {
			get { return support_ProductImage; }
			set { support_ProductImage = value; }
		}

		public Label ProductTitle {
			get { return home_ProductTitle; }
			set { home_ProductTitle = value; }
		}

		private IWPFSettingsPage m_settingsPage = null;
		/// <summary>
		/// Content is set first, then visibility: a non-null page shows the Settings tab, and null
		/// collapses it.
		/// </summary>
		public IWPFSettingsPage SettingsPage {
			set {
				m_settingsPage = value;
				Settings.Content = m_settingsPage;
				if (m_settingsPage != null) {
					Settings.Visibility = Visibility.Visible;
				} else {
					Settings.Visibility = Visibility.Collapsed;
				}
			}
			get { return (m_settingsPage); }
		}

		private UserControl m_name = null;
		/// <summary>
		/// Removes the previous control from productSelection before adding the new one, so at most
		/// one assigned control is a child there; assigning null just removes the old one.
		/// </summary>
		public UserControl ProductName {
			get { return m_name; }
			set {
				if (m_name != null) {
					productSelection.Children.Remove(m_name);
				}
				if (value != null) {
					productSelection.Children.Add(value);
				}
				m_name = value;
			}
		}

		/// <summary>
		/// The language subscription starts before the template is applied and is paired with the
		/// unregister call in Uninitialize.
		/// </summary>
		public Quadanor() {
			InitializeComponent();

			ProfileEventsRegister();
		}

		#region IBrand interface

		/// <summary>
		/// Empty; both arguments are ignored.
		/// </summary>
		public void Initialize(SaiNode.Schema.SD.Controller Controller, SaiNode.Schema.SD.Profile Profile) {
		}
		/// <summary>
		/// Clearing through the property also collapses the Settings tab. Until this runs, the
		/// shared language event keeps calling back into this control.
		/// </summary>
		public void Uninitialize() {
			if (m_settingsPage != null) {
				m_settingsPage.Uninitialize();
				SettingsPage = null;
			}
			ProfileEventsUnregister();

			home_ProductList.SelectionChanged -= home_ProductList_SelectionChanged;
		}

		#endregion


		#region Private Functions

		private void ProfileEventsRegister() {
			ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Handler_LanguageChanged);
		}
		private void ProfileEventsUnregister() {
			ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Handler_LanguageChanged);
		}
		private void Handler_LanguageChanged(NoArgs args) {
			ApplyLocalizationStrings();
		}

		/// <summary>
		/// Each call passes the element's current text as the default, so a null Localize entry
		/// leaves the element unchanged. Link texts are uppercased; headers and tooltips keep their
		/// case.
		/// </summary>
		private void ApplyLocalizationStrings() {
			// Localisation of Main tab headers
			Product.Header = GetLocaleString((string)Product.Header, Localize.Product);
			Settings.Header = GetLocaleString((string)Settings.Header, Localize.Settings);
			Programming.Header = GetLocaleString((string)Programming.Header, Localize.Programming);
			Support.Header = GetLocaleString((string)Support.Header, Localize.Support);

			// Localisation of the quick start strings in the Support tab
			support_StartupPage_Run.Text = GetLocaleString(support_StartupPage_Run.Text, Localize.Support_Tips_Link, true);
			support_StartupPage.ToolTip = GetLocaleString((string)support_StartupPage.ToolTip, Localize.Support_Tips_Link_Tip);

			support_DownloadLink_Run.Text = GetLocaleString(support_DownloadLink_Run.Text, Localize.Support_Download_Link, true);
			support_DownloadLink.ToolTip = GetLocaleString((string)support_DownloadLink.ToolTip, Localize.Support_Download_Link_Tip);

			support_ProfileLink_Run.Text = GetLocaleString(support_ProfileLink_Run.Text, Localize.Support_Profile_Link, true);
			support_ProfileLink.ToolTip = GetLocaleString((string)support_ProfileLink.ToolTip, Localize.Support_Profile_Link_Tip);

			support_ManualLink_Run.Text = GetLocaleString(support_ManualLink_Run.Text, Localize.Support_Manual_Link, true);
			support_ManualLink.ToolTip = GetLocaleString((string)support_ManualLink.ToolTip, Localize.Support_Manual_Link_Tip);

			support_ContactLink_Run.Text = GetLocaleString(support_ContactLink_Run.Text, Localize.Support_Contact_Link, true);
			support_LanguageSelect.Content = GetLocaleString((string)support_LanguageSelect.Content, Localize.SelectLanguage);

			Reflection.LoadRTFFromDLL(home_TextBox, GetLocaleString(string.Empty, Localize.GalrazoIntro), new Language().GetType());
		}
		private string GetLocaleString(string defaultString, string newString) {
			return GetLocaleString(defaultString, newString, false);
		}
		/// <summary>
		/// Example: default "Support", newString null, uppercase true gives "SUPPORT"; with
		/// newString "Aide" it gives "AIDE". ToUpper uses the current culture.
		/// </summary>
		private string GetLocaleString(string defaultString, string newString, bool uppercase) {
			string str = defaultString;
			if (newString != null) {
				str = newString;
			}
			if (uppercase) {
				str = str.ToUpper();
			}
			return str;

		}
		#endregion


		#region Event handlers

		/// <summary>
		/// Localizing here as well as on language changes means the first text shown is already
		/// localized. Hidden, unlike Collapsed, keeps the list's layout space when the seed list is
		/// turned off.
		/// </summary>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();

			ApplyLocalizationStrings();

			home_ProductList.SelectionChanged += home_ProductList_SelectionChanged;

			home_ProductList.Visibility = Seeds.Instance.ShowSeedList ? Visibility.Visible : Visibility.Hidden;
		}

		/// <summary>
		/// Makes a click anywhere on a tab header select that tab directly.
		/// </summary>
		private void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			navigationTab.SelectedItem = sender;
		}

		/// <summary>
		/// Both the online address and the local folder path get Localize.Manual appended, so the
		/// manual offered follows the current language.
		/// </summary>
		private void ShowManual_Click(object sender, RoutedEventArgs e) {
			if (ViewManual_Clicked != null) {
				ViewManual_Clicked(sender, new ViewManualArgs(Url.Zalvazo_Manual + Localize.Manual, Folders.Manuals + Localize.Manual));
			}
		}

		private void ShowStartupTipsPage_Click(object sender, RoutedEventArgs e) {
			if (ShowTips_Clicked != null) {
				ShowTips_Clicked(sender, new EventArgs());
			}
		}

		private void DownloadDriversAndSoftware_Click(object sender, RoutedEventArgs e) {
			if (DownloadSoftware_Clicked != null) {
				DownloadSoftware_Clicked(sender, new DownloadSoftwareArgs());
			}
		}

		private void DownloadProfiles_Click(object sender, RoutedEventArgs e) {
			if (DownloadProfiles_Clicked != null) {
				DownloadProfiles_Clicked(sender, new DownloadProfilesArgs());
			}
		}

		private void ContactUs_Click(object sender, RoutedEventArgs e) {
			if (ContactUs_Clicked != null) {
				ContactUs_Clicked(sender, new ContactUsArgs());
			}
		}

		private void programmingTab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
		}

		private void minButton_Click(object sender, RoutedEventArgs e) {
			if (Minimize_Clicked != null) {
				Minimize_Clicked(sender, new EventArgs());
			}
		}

		private void maxButton_Click(object sender, RoutedEventArgs e) {
			if (Maximize_Clicked != null) {
				Maximize_Clicked(sender, new EventArgs());
			}
		}

		private void closeButton_Click(object sender, RoutedEventArgs e) {
			if (Close_Clicked != null) {
				Close_Clicked(sender, new EventArgs());
			}
		}

		#endregion

		#region Product List Stuff

		private void populateProductList() {
			// Items.Clear throws once the ItemsSource below is bound.
			if (home_ProductList.ItemsSource == null)
				home_ProductList.Items.Clear();

			// A new Binding with the list as Source replaces any earlier one. The current shared
			// seed is then selected. If the selection handler is already attached, that can raise
			// SelectionChanged, which writes the same seed back to CurSeed.
			System.Windows.Data.Binding b = new System.Windows.Data.Binding();

			b.Source = m_seedList;

			home_ProductList.SetBinding(ItemsControl.ItemsSourceProperty, b);

			home_ProductList.SelectedItem = Seeds.Instance.CurSeed;
		}

		/// <summary>
		/// A null or non-Seed selection, such as after the list is cleared, is ignored, so CurSeed
		/// keeps its last value.
		/// </summary>
		private void home_ProductList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			Seed seed = home_ProductList.SelectedItem as Seed;
			if (seed == null) {
				return;
			}

			Seeds.Instance.CurSeed = seed;
		}

		/// <summary>
		/// Forwards visibility changes of the editor host as ProgrammingVisible_Changed, with the
		/// host as sender.
		/// </summary>
		private void ProfileEditorHost_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
			if (ProgrammingVisible_Changed != null) {
				ProgrammingVisible_Changed(sender, new EventArgs());
			}
		}

		#endregion

	}
}
