/*
 * A WPF user control that works as a branded application shell. It shows driver and software
 * versions on its home and support pages, binds a product combo box to a seed list, hosts a
 * settings page and a Windows Forms profile editor, and turns button clicks into events for
 * whoever subscribes. The constructor registers a language-changed handler, and OnApplyTemplate
 * localizes the text and hooks the product list. Uninitialize removes both hooks, so it pairs with
 * construction. Product choices flow into the shared Seeds instance's CurSeed, and every language
 * change re-runs the localization pass.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using SaiNode.Schema.SD;
using Zalvazo.Localization;


namespace Zalvazo.Branding.BaseBrands.ProFlightCombat
{
	/// <summary>
	/// Interaction logic for ProFlightCombat.xaml
	/// </summary>
    public partial class ProFlightCombat : UserControl, IBrand, IApplicationView, IShowSeedList
	{
        #region Events
        /// <summary>
        /// Each of these is raised only by the click or visibility handlers further down. Those
        /// handlers check for a subscriber first, so a click with nothing attached does nothing.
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
        #region Properties
        /// <summary>
        /// These three properties only store their values; nothing in this control reads them or
        /// resizes anything. WindowResizeable starts as true.
        /// </summary>
        public bool WindowResizeable
        {
            get { return _windowResizeable; }
            set { _windowResizeable = value; }
        }
        public int WindowWidth
        {
            get { return _windowWidth; }
            set { _windowWidth = value; }
        }
        public int WindowHeight
        {
            get { return _windowHeight; }
            set { _windowHeight = value; }
        }
        #endregion
		#region Controlls
        /// <summary>
        /// The setter writes the same text to both the home and support labels so the two pages
        /// stay in step. The getter returns the stored string, not the label content.
        /// </summary>
        public string DriverVersionString
        {
            get { return m_driverString; }
            set
            {
                m_driverString = value;
                home_DriverVersion.Content = m_driverString;
                support_DriverVersion.Content = m_driverString;
            }
        }
        public string SoftwareVersionString
        {
            get { return m_softwareString; }
            set
            {
                m_softwareString = value;
                home_SoftwareVersion.Content = m_softwareString;
                support_SoftwareVersion.Content = m_softwareString;
            }
        }
        /// <summary>
        /// Assigning the list rebinds the product combo box through populateProductList. Adding to
        /// or removing from the same List instance afterwards does not refresh the box, because
        /// List&lt;T&gt; sends no change notifications.
        /// </summary>
        public System.Collections.Generic.List<Zalvazo.DeviceSeeds.Seed> SeedList
        {
            get { return m_seedList; }
            set
            {
                m_seedList = value;
                populateProductList();
            }
        }
        /// <summary>
        /// Read-only: it exposes the host declared in XAML so the caller can place a Windows Forms
        /// editor inside it.
        /// </summary>
        public System.Windows.Forms.Integration.WindowsFormsHost ProfileEditor
        {
            get { return ProfileEditorHost; }

        }
        public System.Collections.Generic.List<System.Globalization.CultureInfo> LanguageList
        {
            get { return m_languageList; }
            set { m_languageList = value; }
        }
        /// <summary>
        /// The getter returns the XAML-named Image itself, so callers usually change it in place,
        /// for example by setting its Source.
        /// </summary>
        public System.Windows.Controls.Image ProductImage1
        {
            get
            {
                return home_ProductImage;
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
                return support_ProductImage;
            }
            set
            {
                support_ProductImage = value;
            }
        }
        public System.Windows.Controls.Label ProductTitle
        {
            get { return home_ProductTitle; }
            set { home_ProductTitle = value; }
        }
        /// <summary>
        /// Assigning a page makes it the Settings tab content and shows the tab; assigning null
        /// clears the content and collapses the tab. Uninitialize relies on the null case to hide
        /// the tab.
        /// </summary>
        public IWPFSettingsPage SettingsPage
        {
            get { return m_settingsPage; }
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
            }


        }
        /// <summary>
        /// The old control is removed from productSelection before the new one is added, so this
        /// property keeps at most one child there. Assigning null only removes the old one.
        /// Reassigning the same instance removes it and then adds it back.
        /// </summary>
        public UserControl ProductName
        {
            get
            {
                return m_name;
            }
            set
            {
                if (m_name != null)
                {
                    productSelection.Children.Remove(m_name);
                }
                if (value != null)
                {
                    productSelection.Children.Add(value);
                }
                m_name = value;
            }
        }
        #endregion
        #region Variables
        private int _windowWidth;
        private int _windowHeight;
        private bool _windowResizeable = true;
        private string m_driverString;
        private string m_softwareString;
        private List<Zalvazo.DeviceSeeds.Seed> m_seedList;
        private List<System.Globalization.CultureInfo> m_languageList;
        private IWPFSettingsPage m_settingsPage;
        private UserControl m_name;
        #endregion
        #region Constructor / Destructor
        public ProFlightCombat()
        {
            InitializeComponent();
            // Paired with ProfileEventsUnregister in Uninitialize.
            ProfileEventsRegister();
        }
        #endregion
        #region Methods
        public void Initialize(SaiNode.Schema.SD.Controller Controller, Profile Profile)
        {
        }
        /// <summary>
        /// The settings page is uninitialized before SettingsPage is set to null, and that null
        /// assignment also collapses the tab. The SelectionChanged handler removed here is the one
        /// that OnApplyTemplate attached.
        /// </summary>
        public void Uninitialize()
        {
            if (m_settingsPage != null)
            {
                m_settingsPage.Uninitialize();
                SettingsPage = null;
            }
            ProfileEventsUnregister();
            home_ProductList.SelectionChanged -= home_ProductList_SelectionChanged;
        }
        #endregion
        #region Events / Delegates
        private void ProfileEventsRegister()
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Handler_LanguageChanged);
        }
        private void ProfileEventsUnregister()
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Handler_LanguageChanged);
        }
        private void Handler_LanguageChanged(NoArgs args)
        {
            // Runs the full localization pass on every language change, not just once at load.
            ApplyLocalizationStrings();
        }
        private void ApplyLocalizationStrings()
        {
            // Each element takes the localized value when it is non-null and otherwise keeps its
            // current text. For example, if Localize.Product is null, the Product header stays as
            // declared in XAML.
            Product.Header = GetLocaleString((string)Product.Header, Pr0fileEditorForms.Localize.Product);
            Settings.Header = GetLocaleString((string)Settings.Header, Pr0fileEditorForms.Localize.Settings);
            Programming.Header = GetLocaleString((string)Programming.Header, Pr0fileEditorForms.Localize.Programming);
            Support.Header = GetLocaleString((string)Support.Header, Pr0fileEditorForms.Localize.Support);

            
            // The link texts pass true and are uppercased, so a localized value such as "Download"
            // is shown as "DOWNLOAD". The tooltips keep their case.
            support_StartupPage_Run.Text = GetLocaleString(support_StartupPage_Run.Text, Pr0fileEditorForms.Localize.Support_Tips_Link, true);
            support_StartupPage.ToolTip = GetLocaleString((string)support_StartupPage.ToolTip, Pr0fileEditorForms.Localize.Support_Tips_Link_Tip);

            support_DownloadLink_Run.Text = GetLocaleString(support_DownloadLink_Run.Text, Pr0fileEditorForms.Localize.Support_Download_Link, true);
            support_DownloadLink.ToolTip = GetLocaleString((string)support_DownloadLink.ToolTip, Pr0fileEditorForms.Localize.Support_Download_Link_Tip);

            support_ProfileLink_Run.Text = GetLocaleString(support_ProfileLink_Run.Text, Pr0fileEditorForms.Localize.Support_Profile_Link, true);
            support_ProfileLink.ToolTip = GetLocaleString((string)support_ProfileLink.ToolTip, Pr0fileEditorForms.Localize.Support_Profile_Link_Tip);

            support_ManualLink_Run.Text = GetLocaleString(support_ManualLink_Run.Text, Pr0fileEditorForms.Localize.Support_Manual_Link, true);
            support_ManualLink.ToolTip = GetLocaleString((string)support_ManualLink.ToolTip, Pr0fileEditorForms.Localize.Support_Manual_Link_Tip);

            support_ContactLink_Run.Text = GetLocaleString(support_ContactLink_Run.Text, Pr0fileEditorForms.Localize.Support_Contact_Link, true);
            
            support_LanguageSelect.Content = GetLocaleString((string)support_LanguageSelect.Content, Pr0fileEditorForms.Localize.SelectLanguage);

			// Home Landing Page Intro
            Zalvazo.Helpers.Reflection.LoadRTFFromDLL(home_TextBox, GetLocaleString(string.Empty, Pr0fileEditorForms.Localize.ProFlightCombatIntro), (new Language()).GetType());
        }
        private string GetLocaleString(string defaultString, String newString)
        {
            // Delegates to the three-argument overload with uppercasing turned off.
            return GetLocaleString(defaultString, newString, false);
        }
        /// <summary>
        /// newString wins whenever it is not null, even when it is empty. For example, ("Product",
        /// null) returns "Product", and ("Product", "Produit", true) returns "PRODUIT". ToUpper
        /// follows the current culture.
        /// </summary>
        private string GetLocaleString(string defaultString, String newString, bool uppercase)
        {
            string localeString = defaultString;
            if (newString != null)
            {
                localeString = newString;
            }

            if(uppercase)
            {
                localeString = localeString.ToUpper();
            }
            return localeString;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Localizes the strings as soon as the template is applied, before any language change
            // arrives.
            ApplyLocalizationStrings();

            home_ProductList.SelectionChanged += new SelectionChangedEventHandler(home_ProductList_SelectionChanged);
            // Hidden rather than Collapsed, so the list keeps its layout space when the seed list
            // is not shown.
            home_ProductList.Visibility = Zalvazo.DeviceSeeds.Seeds.Instance.ShowSeedList ? Visibility.Visible : Visibility.Hidden;
            // One column per supported language; five languages give five columns.
            LocalizationFlags.Columns = Zalvazo.Localization.Language.SupportedLanguages().Count;
        }
        #region UI events
        private void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is the TabItem whose header was released, so clicking a header selects
            // that tab.
            navigationTab.SelectedItem = sender;
        }
        private void ShowManual_Click(object sender, RoutedEventArgs e)
        {
            if (ViewManual_Clicked != null)
            {
                // The localized Manual value is appended to both the online base URL and the local
                // manuals folder. Both paths therefore end with the same per-language file name.
                ViewManual_Clicked(sender, new ViewManualArgs(Url.Zalvazo_Manual + Pr0fileEditorForms.Localize.Manual, Folders.Manuals + Pr0fileEditorForms.Localize.Manual));
            }
        }
        private void ShowStartupTipsPage_Click(object sender, RoutedEventArgs e)
        {
            if (ShowTips_Clicked != null)
            {
                ShowTips_Clicked(sender, new EventArgs());
            }
        }
        private void DownloadDriversAndSoftware_Click(object sender, RoutedEventArgs e)
        {
            if (DownloadSoftware_Clicked != null)
            {
                DownloadSoftware_Clicked(sender, new DownloadSoftwareArgs());
            }
        }
        private void DownloadProfiles_Click(object sender, RoutedEventArgs e)
        {
            if (DownloadProfiles_Clicked != null)
            {
                DownloadProfiles_Clicked(sender, new DownloadProfilesArgs());
            }
        }
        private void ContactUs_Click(object sender, RoutedEventArgs e)
        {
            if (ContactUs_Clicked != null)
            {
                ContactUs_Clicked(sender, new ContactUsArgs());
            }
        }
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
        #region List Handling
        /// <summary>
        /// Items are cleared before ItemsSource is first bound, because a ComboBox cannot take an
        /// items source while it still holds direct items; once bound, Items.Clear would throw.
        /// </summary>
        private void populateProductList()
        {
            if (home_ProductList.ItemsSource == null)
                home_ProductList.Items.Clear();
            var binding = new System.Windows.Data.Binding();
            binding.Source = m_seedList;
            home_ProductList.SetBinding(ComboBox.ItemsSourceProperty, binding);
            // Set after the binding so the shared current seed is chosen among the bound items.
            // Once OnApplyTemplate has hooked SelectionChanged, this also raises that handler,
            // which writes the same seed back to CurSeed.
            home_ProductList.SelectedItem = Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed;
        }
        private void home_ProductList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The result is null when nothing is selected or the item is not a Seed. Returning
            // early means this handler never sets CurSeed to null.
            Zalvazo.DeviceSeeds.Seed seed = home_ProductList.SelectedItem as Zalvazo.DeviceSeeds.Seed;
            if (seed == null)
            {
                return;
            }
            Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed = seed;
        }
        #endregion
        /// <summary>
        /// Raised on every visibility change of the profile editor host, both shown and hidden. The
        /// arguments carry no direction, so subscribers must check the host's IsVisible themselves.
        /// </summary>
        private void ProfileEditorHost_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if( ProgrammingVisible_Changed != null )
            {
                ProgrammingVisible_Changed( sender, new EventArgs() );
            }
        }
        #endregion Delegates
	}
}
