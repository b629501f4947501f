/*
 * Hosts a branded application shell with product, settings, programming and support tabs, and
 * turns its button clicks into events for the hosting window. The host supplies version strings, a
 * seed list, a settings page and a product name control. Setting the seed list binds the product
 * combo box, and choosing an item there writes it back to Seeds.Instance.CurSeed. Text and the
 * intro image are taken from Localize when the template is applied and again on every shared
 * LanguageChanged broadcast, which the constructor subscribes to. Uninitialize is the only place
 * that subscription is removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms.Integration;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using SaiNode.Schema.SD;
using Zalvazo.Helpers;
using Zalvazo.Localization;
using Zalvazo.CustomArgs;
using Pr0fileEditorForms;
using Zalvazo.DeviceSeeds;
using Zalvazo.Interfaces;

namespace Zalvazo.Branding.OtherBrands
{
    /// <summary>
    /// Interaction logic for CallOfDuty_BlackOps_Brand.xaml
    /// </summary>
    public partial class CallOfDuty_BlackOps : UserControl, IBrand, IApplicationView, IShowSeedList
    {
        #region [ Properties ]

        public event EventHandler Close_Clicked;
        public event EventHandler Maximize_Clicked;
        public event EventHandler Minimize_Clicked;
        public event EventHandler ShowTips_Clicked;
        public event DownloadProfilesEventHandler DownloadProfiles_Clicked;
        public event DownloadSoftwareEventHandler DownloadSoftware_Clicked;
        public event ViewManualEventHandler ViewManual_Clicked;
        public event ContactUsEventHandler ContactUs_Clicked;
        public event EventHandler ProgrammingVisible_Changed;

        /// <summary>
        /// WindowResizeable, WindowWidth and WindowHeight are plain stored values that this control
        /// never reads itself; only the host uses them.
        /// </summary>
        private bool _windowResizeable = true;
        public bool WindowResizeable
        {
            get { return _windowResizeable; }
            set { _windowResizeable = value; }
        }

        /// <summary>
        /// new int() is 0, so both sizes stay 0 until the host sets them.
        /// </summary>
        int _windowWidth = new int();
        public int WindowWidth
        {
            get { return _windowWidth; }
            set { _windowWidth = value; }
        }

        int _windowHeight = new int();
        public int WindowHeight
        {
            get { return _windowHeight; }
            set { _windowHeight = value; }
        }

        string m_driverString;
        /// <summary>
        /// The version text appears on both the home and the support tab, so each setter updates
        /// both labels together.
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

        string m_softwareString;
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

        List<Seed> m_seedList;
        /// <summary>
        /// Assigning a list rebinds the product combo box at once through populateProductList and
        /// reselects the current seed.
        /// </summary>
        public List<Seed> SeedList
        {
            get { return m_seedList; }
            set
            {
                m_seedList = value;
                populateProductList();
            }
        }

        public WindowsFormsHost ProfileEditor
        {
            get { return ProfileEditorHost; }
        }

        List<CultureInfo> m_languageList = new List<CultureInfo>();
        public List<CultureInfo> LanguageList
        {
            get { return m_languageList; }
            set { m_languageList = value; }
        }

        /// <summary>
        /// ProductImage1, ProductImage2 and ProductTitle hand out the named XAML elements, so the
        /// host can set their content directly.
        /// </summary>
        public Image ProductImage1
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

        public Image ProductImage2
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

        public Label ProductTitle
        {
            get { return home_ProductTitle; }
            set { home_ProductTitle = value; }
        }

        IWPFSettingsPage m_settingsPage;
        /// <summary>
        /// Visibility follows the page, so assigning null empties the settings tab and hides it
        /// instead of showing it blank.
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

        UserControl m_name;
        /// <summary>
        /// The old control is removed before the new one is added, so two name controls never sit
        /// in productSelection at once. Assigning null only removes the current one.
        /// </summary>
        public UserControl ProductName
        {
            get { return m_name; }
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

        #region [ Constructor ]
        /// <summary>
        /// The subscription starts here and lasts until Uninitialize, not until Unloaded as in
        /// FlagGrid.
        /// </summary>
        public CallOfDuty_BlackOps()
        {
            InitializeComponent();
            ProfileEventsRegister();
        }

        #endregion

        public void Initialize(SaiNode.Schema.SD.Controller Controller, SaiNode.Schema.SD.Profile Profile)
        {

        }

        #region [ ProfileEvent functions ]

        void ProfileEventsRegister()
        {
            ProfileEvents.EventsInstance.Events.LanguageChanged.Register(new Handler<NoArgs>(Handler_LanguageChanged));
        }

        void ProfileEventsUnregister()
        {
            ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(new Handler<NoArgs>(Handler_LanguageChanged));
        }

        void Handler_LanguageChanged(NoArgs args)
        {
            ApplyLocalizationStrings();
        }

        #endregion

        #region [ Image resource overload ]

        // apply any strings we have to the ui.

        void ApplyLocalizationStrings()
        {
            // Each call falls back to the element's current text when Localize gives null for a
            // key. A missing translation therefore keeps whatever the previous language or the
            // XAML had put there.
            Product.Header = GetLocaleString(Product.Header as string, Localize.Product);
            Settings.Header = GetLocaleString(Settings.Header as string, Localize.Settings);
            Programming.Header = GetLocaleString(Programming.Header as string, Localize.Programming);
            Support.Header = GetLocaleString(Support.Header as string, Localize.Support);

            // The link texts pass true and are upper-cased, so "Download" shows as "DOWNLOAD";
            // headers and tooltips keep their case.
            support_StartupPage_Run.Text = GetLocaleString(support_StartupPage_Run.Text, Localize.Support_Tips_Link, true);
            support_StartupPage.ToolTip = GetLocaleString(support_StartupPage.ToolTip as string, Localize.Support_Tips_Link_Tip);
            support_DownloadLink_Run.Text = GetLocaleString(support_DownloadLink_Run.Text, Localize.Support_Download_Link, true);
            support_DownloadLink.ToolTip = GetLocaleString(support_DownloadLink.ToolTip as string, Localize.Support_Download_Link_Tip);
            support_ProfileLink_Run.Text = GetLocaleString(support_ProfileLink_Run.Text, Localize.Support_Profile_Link, true);
            support_ProfileLink.ToolTip = GetLocaleString(support_ProfileLink.ToolTip as string, Localize.Support_Profile_Link_Tip);
            support_ManualLink_Run.Text = GetLocaleString(support_ManualLink_Run.Text, Localize.Support_Manual_Link, true);
            support_ManualLink.ToolTip = GetLocaleString(support_ManualLink.ToolTip as string, Localize.Support_Manual_Link_Tip);
            support_ContactLink_Run.Text = GetLocaleString(support_ContactLink_Run.Text, Localize.Support_Contact_Link, true);
            support_LanguageSelect.Content = GetLocaleString(support_LanguageSelect.Content as string, Localize.SelectLanguage);

            // The element takes the localized bitmap's own width and height, so a language with a
            // wider intro image widens the element to match.
            w_intro.Source = ImageHelpers.ConvertToBitmapSource(Localize.Image_GalraZoIntro);
            w_intro.Width = Localize.Image_GalraZoIntro.Width;
            w_intro.Height = Localize.Image_GalraZoIntro.Height;
        }

        string GetLocaleString(string defaultString, string newString)
        {
            return GetLocaleString(defaultString, newString, false);
        }

        /// <summary>
        /// Chooses newString when it is not null, otherwise defaultString, then upper-cases if
        /// asked. For example, ("Support", null, true) gives "SUPPORT" and ("Support", "Aide",
        /// false) gives "Aide".
        /// </summary>
        string GetLocaleString(string defaultString, string newString, bool uppercase)
        {
            string initial = defaultString;
            if (newString != null)
            {
                initial = newString;
            }

            if (uppercase)
            {
                initial = initial.ToUpper();
            }
            return initial;
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // apply localisation strings after our control is parsed.
            ApplyLocalizationStrings();
            
            home_ProductList.SelectionChanged += new SelectionChangedEventHandler(home_ProductList_SelectionChanged);
            // ShowSeedList decides whether the product box shows. Hidden, unlike Collapsed, keeps
            // its layout space, so the surrounding layout does not shift.
            home_ProductList.Visibility = Seeds.Instance.ShowSeedList ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        #region [ IBrand Members ]

        /// <summary>
        /// Releases what the control holds. The settings page is uninitialized and then detached
        /// through the SettingsPage setter, which also hides the tab. After that the language
        /// subscription and the combo box handler are dropped.
        /// </summary>
        public void Uninitialize()
        {
            if (m_settingsPage != null)
            {
                m_settingsPage.Uninitialize();
                SettingsPage = null;
            }

            ProfileEventsUnregister();

            // Removing with a new delegate works because delegates to the same method on the same
            // instance compare equal.
            home_ProductList.SelectionChanged -= new SelectionChangedEventHandler(home_ProductList_SelectionChanged);
        }
        #endregion

        /// <summary>
        /// Clicking a tab item's header selects it by making the sender navigationTab's selected
        /// item.
        /// </summary>
        void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            navigationTab.SelectedItem = sender;
        }
               
        void programmingTab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The window buttons only raise events. Minimizing, maximizing and closing are left to
        /// subscribers, and with no subscriber a click does nothing.
        /// </summary>
        void minButton_Click(object sender, RoutedEventArgs e)
        {
            if (Minimize_Clicked != null)
            {
                Minimize_Clicked(sender, new EventArgs());
            }
        }

        void maxButton_Click(object sender, RoutedEventArgs e)
        {
            if (Maximize_Clicked != null)
            {
                Maximize_Clicked(sender, new EventArgs());
            }
        }

        void closeButton_Click(object sender, RoutedEventArgs e)
        {
            if (Close_Clicked != null)
            {
                Close_Clicked(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Clearing Items first matters only while the combo box still holds direct items; once
        /// ItemsSource is bound, Items.Clear throws, so a later call only rebinds.
        /// </summary>
        private void populateProductList()
        {
            if (home_ProductList.ItemsSource == null)
                home_ProductList.Items.Clear();
            Binding bind = new Binding();
            bind.Source = m_seedList;
            home_ProductList.SetBinding(ComboBox.ItemsSourceProperty, bind);
            // Opens the box on the seed Seeds already holds. If this changes the selection, the
            // SelectionChanged handler writes that same seed back to CurSeed.
            home_ProductList.SelectedItem = Seeds.Instance.CurSeed;
        }

        void home_ProductList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // write our selected product to seeds

            Seed seed = home_ProductList.SelectedItem as Seed;
            // A cleared selection gives null and is ignored, so CurSeed keeps its last value.
            if (seed == null)
            {
                return;
            }
            Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed = seed;
        }

        /// <summary>
        /// Fires whenever the editor host's visibility changes in either direction, so subscribers
        /// must read the current state themselves.
        /// </summary>
        void ProfileEditorHost_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ProgrammingVisible_Changed != null)
            {
                ProgrammingVisible_Changed(sender, new EventArgs());
            }
        }

        void ContactUs_Button_Click(object sender, RoutedEventArgs e)
        {
            if (ContactUs_Clicked != null)
            {
                ContactUs_Clicked(sender, new ContactUsArgs());
            }
        }

        void Manual_Button_Click(object sender, RoutedEventArgs e)
        {
            if (ViewManual_Clicked != null)
            {
                // Localize.Manual is appended to both Url.Cyborg_Manual and
                // Folders.Manuals_Cyborg. The handler thus gets a remote and a local location for
                // the same localized manual file.
                ViewManual_Clicked(sender, new ViewManualArgs(Url.Cyborg_Manual + Localize.Manual, Folders.Manuals_Cyborg + Localize.Manual));
            }
        }

        void DownloadProfiles_Button_Click(object sender, RoutedEventArgs e)
        {
            if (DownloadProfiles_Clicked != null)
            {
                DownloadProfiles_Clicked(sender, new DownloadProfilesArgs());
            }
        }

        void DownloadSoftware_Button_Click(object sender, RoutedEventArgs e)
        {
            if (DownloadSoftware_Clicked != null)
            {
                DownloadSoftware_Clicked(sender, new DownloadSoftwareArgs());
            }
        }

        void Tips_Button_Click(object sender, RoutedEventArgs e)
        {
            if (ShowTips_Clicked != null)
            {
                ShowTips_Clicked(sender, new EventArgs());
            }
        }
    }
}
