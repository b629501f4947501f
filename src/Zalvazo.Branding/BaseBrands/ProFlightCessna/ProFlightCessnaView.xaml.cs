/*
 * A branded shell control that hands its tabs, version labels, product image and title, settings
 * page and profile editor host to an owning object, and turns its button and link clicks into
 * events that owner handles. Assigning SeedList binds the product list to the seeds and reselects
 * the current seed from the shared Seeds instance. Picking a list item writes that seed back. Tab
 * headers, link texts and the intro text are localized when the template is applied and again
 * whenever the shared LanguageChanged event fires. The constructor registers for language changes,
 * and Uninitialize undoes that registration, the list handler and any settings page.
 */
#region usings

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Pr0fileEditorForms;
using Zalvazo.CustomArgs;
using Zalvazo.DeviceSeeds;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.Localization;
using SaiNode.Schema.SD;

#endregion

namespace Zalvazo.Branding.BaseBrands.ProFlightCessna
{
    public partial class ProFlightCessnaView : UserControl, IBrand, IApplicationView, IShowSeedList
    {
        #region member variables
        /// <summary>
        /// Only stored and returned by WindowWidth and WindowHeight; nothing in this class reads
        /// them for layout.
        /// </summary>
        private int _windowWidth;
        private int _windowHeight;
        /// <summary>
        /// Backs DriverVersionString, whose setter also copies the value into the home and support
        /// labels.
        /// </summary>
        private string m_driverString;
        private string m_softwareString;        
        /// <summary>
        /// Null until SeedList is assigned; each assignment rebuilds the product list binding.
        /// </summary>
        private System.Collections.Generic.List<DeviceSeeds.Seed> m_seedList = null;
        /// <summary>
        /// Stored and returned by LanguageList only; this class never reads it.
        /// </summary>
        private List<CultureInfo> m_languageList = null;
        /// <summary>
        /// Set through SettingsPage, which also decides whether the Settings tab is shown;
        /// Uninitialize tears it down.
        /// </summary>
        private IWPFSettingsPage m_settingsPage = null;
        /// <summary>
        /// The control currently hosted in productSelection, kept so the ProductName setter can
        /// remove it before adding a replacement.
        /// </summary>
        private UserControl m_name = null;
        #endregion



        #region interface wrappers
        // Brand interface
        private bool _windowResizeable = true;

        #endregion

        #region events

        /// <summary>
        /// Exposes the markup tab control; TabItem_MouseLeftButtonUp also selects tabs in it.
        /// </summary>
        public TabControl NavigationTab
        {
            get
            {
                return navigationTab;
            }
        }

        public TabItem ProgrammingTab
        {
            get
            {
                return Programming;
            }
        }

        /// <summary>
        /// Each click handler below checks its event for null before raising, so unsubscribed
        /// events are silently skipped.
        /// </summary>
        public event EventHandler Close_Clicked;
        public event EventHandler Maximize_Clicked;
        public event EventHandler Minimize_Clicked;
        public event EventHandler ShowTips_Clicked;
        public event DownloadProfilesEventHandler DownloadProfiles_Clicked;
        public event DownloadSoftwareEventHandler DownloadSoftware_Clicked;
        public event ViewManualEventHandler ViewManual_Clicked;
        public event ContactUsEventHandler ContactUs_Clicked;
        /// <summary>
        /// Raised when the profile editor host changes visibility, not when the Programming tab
        /// does.
        /// </summary>
        public event EventHandler ProgrammingVisible_Changed;
        #endregion

        #region public members

        /// <summary>
        /// Determine if the window can be resized.
        /// </summary>
        public bool WindowResizeable
        {
            get { return this._windowResizeable; }
            set { this._windowResizeable = value; }
        }

        public int WindowWidth
        {
            get { return this._windowWidth; }
            set { this._windowWidth = value; }
        }

        public int WindowHeight
        {
            get { return this._windowHeight; }
            set {this._windowHeight = value;}
        }

        public string DriverVersionString
        {
            get { return m_driverString; }
            set 
            {
                // Updates both labels on every set, so home and support always show the same
                // driver text.
                m_driverString = value;
                this.home_DriverVersion.Content = m_driverString;
                this.support_DriverVersion.Content = m_driverString;
            }
        }

        public string SoftwareVersionString
        {
            get { return m_softwareString;}
            set 
            {
                m_softwareString = value;
                home_SoftwareVersion.Content = m_softwareString;
                support_SoftwareVersion.Content = m_softwareString;
            
            }
        }

        public System.Collections.Generic.List<DeviceSeeds.Seed> SeedList
        {
            get { return m_seedList; }
            // Every assignment rebinds, so assigning the same list again still reselects the
            // current seed.
            set { m_seedList = value; populateProductList(); }
        }

        public System.Windows.Forms.Integration.WindowsFormsHost ProfileEditor
        {
            get { return ProfileEditorHost; }
        }

        public List<CultureInfo> LanguageList
        {
            get { return m_languageList; }
            set { m_languageList = value; }
            
        }

        /// <summary>
        /// ProductImage1 and ProductImage2 read and write the same home_ProductImage field, so they
        /// are interchangeable.
        /// </summary>
        public Image ProductImage1
        {
            get { return home_ProductImage; }
            set { home_ProductImage = value; }
        }

        public Image ProductImage2
        {
            get { return home_ProductImage; }
            set { home_ProductImage = value; }
        }

        public Label ProductTitle
        {
            get { return home_ProductTitle; }
            set { home_ProductTitle = value;}
        }

        public IWPFSettingsPage SettingsPage
        {
            get { return m_settingsPage; } 
            set 
            {
                // A null page empties the Settings tab and collapses it; any other page is shown
                // and the tab made visible.
                m_settingsPage = value;
                Settings.Content = m_settingsPage;
                if (m_settingsPage != null)
                    Settings.Visibility = Visibility.Visible;
                else
                    Settings.Visibility = Visibility.Collapsed;
            }
        }

        public UserControl ProductName
        {
            get { return m_name; }
            set 
            { 
                // Removing the old control before adding the new one keeps at most one control in
                // productSelection; setting null only removes.
                if(m_name != null)
                    productSelection.Children.Remove(m_name);
                if(value != null)
                    productSelection.Children.Add(value);
                m_name = value;
            }
        }
        #endregion

        public ProFlightCessnaView()
        {
            InitializeComponent();  
            // Registering here pairs with ProfileEventsUnregister in Uninitialize.
            ProfileEventsRegister();
        }
        #region interface methods
        /// <summary>
        /// Both arguments are ignored; this view needs no setup from the controller or profile.
        /// </summary>
        public void Initialize(Controller Controller, Profile Profile)
        {

        }
        public void Uninitialize()
        {
            // The page is uninitialized before being cleared; clearing goes through the
            // SettingsPage setter so the Settings tab also collapses.
            if (m_settingsPage != null )
            {
                m_settingsPage.Uninitialize();
                SettingsPage = null;
            }
            ProfileEventsUnregister();
            home_ProductList.SelectionChanged -= new SelectionChangedEventHandler(home_ProductList_SelectionChanged);
        }

        private void ProfileEventsRegister()
        {
            // The shared event instance keeps a reference to this handler until
            // ProfileEventsUnregister runs.
            ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Handler_LanguageChanged);
        }

        private void ProfileEventsUnregister()
        {
            ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Handler_LanguageChanged);
        }

        private void Handler_LanguageChanged(NoArgs args)
        {
            ApplyLocalizationStrings();
        }

        private void ApplyLocalizationStrings()
        {
            // Each call passes the element's current text as fallback, so when a Localize entry is
            // null the header keeps its existing text; for example a null Localize.Support leaves
            // the Support header unchanged.
            Product.Header = GetLocaleString((string)Product.Header, Localize.Product);
            Settings.Header = GetLocaleString((string)Settings.Header, Localize.Settings);
            Programming.Header = GetLocaleString((string)Programming.Header, Localize.Programming);
            Support.Header = GetLocaleString((string)Support.Header, Localize.Support);

            // Link texts pass true and are shown in upper case; tooltips and headers keep their
            // case.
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

            // Reloads the intro text box from the resource name in Localize.ProFlightIntro,
            // passing the Language type to Reflection.LoadRTFFromDLL.
            Reflection.LoadRTFFromDLL(home_TextBox, GetLocaleString(string.Empty, Localize.ProFlightIntro), new Language().GetType());
        }

        private string GetLocaleString(string defaultString, string newString)
        {
           return GetLocaleString(defaultString, newString, false);
        }

        /// <summary>
        /// Returns newString when it is non-null and defaultString otherwise, then optionally
        /// upper-cases it with ToUpper in the current culture. For example ("Home", null, true)
        /// gives "HOME" and ("Home", "Accueil", false) gives "Accueil".
        /// </summary>
        private string GetLocaleString(string defaultString, string newString, bool uppercase)
        {
            string returnString = defaultString;
            if (newString != null)
                returnString = newString;
            if (uppercase == true)
                returnString = returnString.ToUpper();

            return returnString;
        }

        public override void OnApplyTemplate()
        {
            // Localization runs here rather than in the constructor, and the list handler is
            // attached here and detached in Uninitialize.
            base.OnApplyTemplate();
            ApplyLocalizationStrings();
            home_ProductList.SelectionChanged += new SelectionChangedEventHandler(home_ProductList_SelectionChanged);
            // Hidden rather than Collapsed keeps the list's layout space when the seed list is
            // switched off.
            if (Seeds.Instance.ShowSeedList)
                home_ProductList.Visibility = Visibility.Visible;
            else
                home_ProductList.Visibility = Visibility.Hidden;
        }



        private void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Selects the clicked tab by setting the sender itself as the selected item.
            navigationTab.SelectedItem = sender;
        }

        private void ShowManual_Click(object sender, RoutedEventArgs e)
        {
            // Sends two locations built by appending Localize.Manual: one from the manual URL base
            // and one from the local manuals folder.
            if (ViewManual_Clicked != null)
                ViewManual_Clicked(sender, new ViewManualArgs(Url.Zalvazo_Manual + Pr0fileEditorForms.Localize.Manual, Folders.Manuals + Pr0fileEditorForms.Localize.Manual));
        }

        private void ShowStartupTipsPage_Click(object sender, RoutedEventArgs e)
        {
            // These click handlers raise fresh argument objects and carry no state from the view.
            if (ShowTips_Clicked != null)
                ShowTips_Clicked(sender, new EventArgs());
        }

        private void DownloadDriversAndSoftware_Click(object sender, RoutedEventArgs e)
        {
            if (DownloadSoftware_Clicked != null)
                DownloadSoftware_Clicked(sender, new DownloadSoftwareArgs());
        }

        private void DownloadProfiles_Click(object sender, RoutedEventArgs e)
        {
            if (DownloadProfiles_Clicked != null)
                DownloadProfiles_Clicked(sender, new DownloadProfilesArgs());
        }

        private void ContactUs_Click(object sender, RoutedEventArgs e)
        {
            if (ContactUs_Clicked != null)
                ContactUs_Clicked(sender, new ContactUsArgs());
        }

        /// <summary>
        /// Attached in markup but does nothing; programming visibility is reported from
        /// ProfileEditorHost_IsVisibleChanged.
        /// </summary>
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

        /// <summary>
        /// Clears items first because ItemsSource cannot be set while Items holds direct entries;
        /// once bound, Items.Clear would throw, so a later call only rebinds.
        /// The current seed is then reselected, which raises SelectionChanged and writes the same
        /// seed back.
        /// </summary>
        private void populateProductList()
        {
            if (home_ProductList.ItemsSource == null)
                home_ProductList.Items.Clear();

            // A binding with a Source and no Path binds to the list object itself, so ItemsSource
            // becomes m_seedList.
            Binding SeedsBinding = new Binding();
            SeedsBinding.Source = m_seedList;

            home_ProductList.SetBinding(ItemsControl.ItemsSourceProperty, SeedsBinding);
            home_ProductList.SelectedItem = Seeds.Instance.CurSeed;
        }

        private void home_ProductList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Anything that is not a Seed, including a cleared selection, is ignored, so
            // deselecting never resets the current seed.
            DeviceSeeds.Seed s = home_ProductList.SelectedItem as DeviceSeeds.Seed;
            if (s == null)
                return;

            Seeds.Instance.CurSeed = s;
        }

        public bool IsVisible_DriverVersion
        {
            set
            {
                // Write-only: false collapses both version labels and true shows them; the home
                // label copies the support label's state so the two always match.
                support_DriverVersion.Visibility = value == false ? Visibility.Collapsed :  Visibility.Visible;
                home_DriverVersion.Visibility = support_DriverVersion.Visibility;
            }
        }

        public bool IsVisible_ShowStartupTips
        {
            set
            {
                // Collapsed removes the link from layout entirely rather than leaving an empty
                // gap.
                support_StartupPage.Visibility = value == false ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public bool IsVisible_DownloadDriversAndSoftware
        {
            set { support_DownloadLink.Visibility = value == false ? Visibility.Collapsed : Visibility.Visible; }
        }

        public bool IsVisible_DownloadGameProfile
        {
            set { support_ProfileLink.Visibility = value == false ? Visibility.Collapsed : Visibility.Visible; }
        }

        public bool IsVisible_ReadProgrammingManual
        {
            set { support_ManualLink.Visibility = value == false ? Visibility.Collapsed : Visibility.Visible; }
        }

        private void ProfileEditorHost_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Forwards the host's sender but not the visibility values, so handlers must read the
            // new state themselves.
            if (ProgrammingVisible_Changed != null)
                ProgrammingVisible_Changed(sender, new EventArgs());
        }
        #endregion

    }
}
