/*
 * Hosts a tabbed brand view that pushes version strings, the device seed list, a settings page and
 * a product-name control into its labels and panels, and turns its button clicks into public
 * events that the hosting window handles. The constructor subscribes to the shared
 * language-changed event. OnApplyTemplate applies the localized strings and hooks the product
 * list. Uninitialize undoes both, so it should be called before the control is dropped. Choosing a
 * product in the list writes the chosen seed back to the shared Seeds instance, which makes this
 * view and that singleton share the current seed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Windows.Forms.Integration;
using Zalvazo.Interfaces;
using Zalvazo.Localization;
using Zalvazo.CustomArgs;
using SaiNode.Schema.SD;



namespace Zalvazo.Branding.BaseBrands.Cyborg
{
    /// <summary>
    /// Interaction logic for Cyborg.xaml
    /// </summary>
    public partial class Cyborg : UserControl, IBrand, IApplicationView, IShowSeedList
    {
        /// <summary>
        /// Size of the parent window wrapper.
        /// </summary>
        private int _windowWidth;
        /// <summary>
        /// Width and height are only stored and returned here; nothing in this class reads them to
        /// size anything.
        /// </summary>
        private int _windowHeight;
        /// <summary>
        /// Cached copies of the last version strings; the property setters also copy them onto both
        /// the home and support labels.
        /// </summary>
        private String m_driverString;
        private String m_softwareString;

        /// <summary>
        /// Close Clicked event handler.
        /// </summary>
        public event EventHandler Close_Clicked;

        /// <summary>
        /// Maximize Clicked event handler.
        /// </summary>
        public event EventHandler Maximize_Clicked;

        /// <summary>
        /// Minimize Clicked event handler.
        /// </summary>
        public event EventHandler Minimize_Clicked;

        /// <summary>
        /// Like the window-button events, each of these is raised only when a handler is attached,
        /// so clicks with no subscriber do nothing.
        /// </summary>
        public event EventHandler ShowTips_Clicked;

        public event DownloadProfilesEventHandler DownloadProfiles_Clicked;

        public event DownloadSoftwareEventHandler DownloadSoftware_Clicked;

        public event ViewManualEventHandler ViewManual_Clicked;

        public event ContactUsEventHandler ContactUs_Clicked;

        /// <summary>
        /// Raised whenever the profile editor host's visibility flips, forwarding the host as
        /// sender.
        /// </summary>
        public event EventHandler ProgrammingVisible_Changed;

        /// <summary>
        /// Source for the product combo box; replacing it through SeedList rebinds the list.
        /// </summary>
        List<Zalvazo.DeviceSeeds.Seed> m_seedList;
        /// <summary>
        /// Held for callers only; nothing in this class reads the language list.
        /// </summary>
        List<CultureInfo> m_languageList;
        IWPFSettingsPage m_settingsPage;
        /// <summary>
        /// The product-name control currently placed in productSelection, kept so the next
        /// assignment can remove it first.
        /// </summary>
        UserControl m_name;
        
        private bool _windowResizeable = true;

        /// <summary>
        /// Bool governing whether the window may be resized.
        /// </summary>
        public bool WindowResizeable
        {
            get
            {
                return _windowResizeable;
            }
            set
            {
                _windowResizeable = value;
            }
        }

        /// <summary>
        /// Width of associated parent window.
        /// </summary>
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

        /// <summary>
        /// Height of associated parent window.
        /// </summary>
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

        /// <summary>
        /// Setting this writes the same text to the home and support tabs, so the two labels always
        /// show one value.
        /// </summary>
        public String DriverVersionString
        {
            get
            {
                return m_driverString;
            }
            set
            {
                m_driverString = value;
                home_DriverVersion.Content = m_driverString;
                support_DriverVersion.Content = m_driverString;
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
                home_SoftwareVersion.Content = m_softwareString;
                support_SoftwareVersion.Content = m_softwareString;
            }
        }

        /// <summary>
        /// Assigning a new list rebinds the combo box at once and reselects the shared current
        /// seed.
        /// </summary>
        public List<Zalvazo.DeviceSeeds.Seed> SeedList
        {
            get
            {
                return m_seedList;
            }
            set
            {
                m_seedList = value;
                populateProductList();
            }
        }

        /// <summary>
        /// Exposes the Windows Forms host element so the caller can place the profile editor inside
        /// the programming tab.
        /// </summary>
        public WindowsFormsHost ProfileEditor
        {
            get
            {
                return ProfileEditorHost;
            }
        }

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

        /// <summary>
        /// Gets/Sets the current product title.
        /// </summary>
        public Label ProductTitle
        {
            get
            {
                return home_ProductTitle;
            }
            set
            {
                home_ProductTitle = value;
            }
        }

        /// <summary>
        /// Gets/Sets the current settings page.
        /// </summary>
        public IWPFSettingsPage SettingsPage
        {
            get
            {
                return m_settingsPage;
            }
            // A null page collapses the settings tab rather than leaving an empty tab visible.
            set
            {
                m_settingsPage = value;
                Settings.Content = m_settingsPage;
                if(m_settingsPage != null)
                    Settings.Visibility = Visibility.Visible;
                else
                    Settings.Visibility = Visibility.Collapsed;
            }
        }

        public UserControl ProductName
        {
            get
            {
                return m_name;
            }
            // Swaps controls in productSelection: the old one is removed before the new one is
            // added, so at most one name control sits in the panel; assigning null just removes
            // the current one.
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

        /// <summary>
        /// Constructor.
        /// </summary>
        public Cyborg()
        {
            // The language handler is registered here, before any template is applied, so it stays
            // attached until Uninitialize runs.
            InitializeComponent();
            ProfileEventsRegister();
        }

        public void Initialize(Controller Controller, Profile Profile)
        {
        }

        /// <summary>
        /// Tears down in order: the settings page is uninitialized first, then SettingsPage is
        /// cleared, which also collapses its tab. After that the language and selection handlers
        /// are detached.
        /// </summary>
        public void Uninitialize()
        {
            if (m_settingsPage != null)
            {
                m_settingsPage.Uninitialize();
                SettingsPage = null;
            }
            ProfileEventsUnregister();
            // Detaching the handler stops later selection changes from writing CurSeed on the
            // shared Seeds instance.
            home_ProductList.SelectionChanged -= new SelectionChangedEventHandler(home_ProductList_SelectionChanged);           
        }

        private void ProfileEventsRegister()
        {
            // Subscribes to an event on a shared instance; without the matching Unregister that
            // instance keeps a reference to this control.
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Handler_LanguageChanged);
        }

        private void ProfileEventsUnregister()
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Handler_LanguageChanged);
        }

        /// <summary>
        /// Runs after the language switch; the handler re-reads every localized string.
        /// </summary>
        private void Handler_LanguageChanged(Zalvazo.CustomArgs.NoArgs args)
        {
            ApplyLocalizationStrings();
        }

        /// <summary>
        /// Another language was selected, the resource dictionary has already been switched by the framework, we just need to update all the strings by which brand we are using.
        /// </summary>
        private void ApplyLocalizationStrings()
        {
            // Each call keeps the element's current text when the localized value is null, so
            // missing translations leave the previous label in place.
            Product.Header = GetLocaleString((string)Product.Header, Pr0fileEditorForms.Localize.Product);
            Settings.Header = GetLocaleString((string)Settings.Header, Pr0fileEditorForms.Localize.Settings);
            Programming.Header = GetLocaleString((string)Programming.Header, Pr0fileEditorForms.Localize.Programming);
            Support.Header = GetLocaleString((string)Support.Header, Pr0fileEditorForms.Localize.Support);

            // Link buttons pass uppercase true, so a localized value of "Tips" is shown as "TIPS";
            // their tooltips keep their original case.
            Tips_Button.Content = GetLocaleString((string)Tips_Button.Content, Pr0fileEditorForms.Localize.Support_Tips_Link, true);
            Tips_Button.ToolTip = GetLocaleString((string)Tips_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Tips_Link_Tip);

            DownloadSoftware_Button.Content = GetLocaleString((string)DownloadSoftware_Button.Content, Pr0fileEditorForms.Localize.Support_Download_Link, true);
            DownloadSoftware_Button.ToolTip = GetLocaleString((string)DownloadSoftware_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Download_Link_Tip);

            DownloadProfiles_Button.Content = GetLocaleString((string)DownloadProfiles_Button.Content, Pr0fileEditorForms.Localize.Support_Profile_Link, true);
            DownloadProfiles_Button.ToolTip = GetLocaleString((string)DownloadProfiles_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Profile_Link_Tip);

            Manual_Button.Content = GetLocaleString((string)Manual_Button.Content, Pr0fileEditorForms.Localize.Support_Manual_Link, true);
            Manual_Button.ToolTip = GetLocaleString((string)Manual_Button.ToolTip, Pr0fileEditorForms.Localize.Support_Manual_Link_Tip);

            ContactUs_Button.Content = GetLocaleString((string)ContactUs_Button.Content, Pr0fileEditorForms.Localize.Support_Contact_Link, true);
            support_LanguageSelect.Content = GetLocaleString((string)support_LanguageSelect.Content, Pr0fileEditorForms.Localize.SelectLanguage);

            // The intro text is rich text loaded from an embedded resource whose name comes from
            // the localized table and is written into home_TextBox.
            Zalvazo.Helpers.Reflection.LoadRTFFromDLL(home_TextBox, GetLocaleString(string.Empty, Pr0fileEditorForms.Localize.CyborgIntro), new Language().GetType());
        }

        private string GetLocaleString(string defaultString, string newString)
        {
            return GetLocaleString(defaultString, newString, false);
        }

        /// <summary>
        /// Picks newString when it is not null, otherwise defaultString, then optionally uppercases
        /// it. For example, ("Support", null, true) gives "SUPPORT" and ("Support", "Hilfe", false)
        /// gives "Hilfe".
        /// </summary>
        private string GetLocaleString(string defaultString, string newString, bool uppercase)
        {
            string result = defaultString;
            if (newString != null)
            {
                result = newString;
            }
            // ToUpper uses the current culture and needs a non-null result, so both inputs being
            // null with uppercase set would throw here.
            if (uppercase)
            {
                result = result.ToUpper();
            }
            return result;
        }

        /// <summary>
        /// Sets up event handlers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Strings are applied here as well as on language change, so the first display is
            // already localized.
            base.OnApplyTemplate();
            ApplyLocalizationStrings();
            // The selection handler is hooked only after the template exists, because
            // home_ProductList is a named element of the markup.
            home_ProductList.SelectionChanged += new SelectionChangedEventHandler(home_ProductList_SelectionChanged);
            // Hidden rather than Collapsed keeps the combo box's layout space when the seed list
            // is not shown.
            home_ProductList.Visibility = DeviceSeeds.Seeds.Instance.ShowSeedList ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Selects the clicked tab.
        /// </summary>
        void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is the tab item that received the mouse-up, so it becomes the selected
            // tab directly.
            navigationTab.SelectedItem = sender;
        }

        /// <summary>
        /// Method called when the visibility of the WindowsFormsHost tab changes.
        /// </summary>
        private void programmingTab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Minimize button clicked.
        /// </summary>
        void minButton_Click(object sender, RoutedEventArgs e)
        {
            // The window itself is not touched here; minimizing, maximizing and closing are left
            // to whoever handles these events.
            if (Minimize_Clicked != null)
                Minimize_Clicked(sender, new EventArgs());
        }

        /// <summary>
        /// Maximize button clicked.
        /// </summary>
        void maxButton_Click(object sender, RoutedEventArgs e)
        {
            if (Maximize_Clicked != null)
                Maximize_Clicked(sender, new EventArgs());
        }

        /// <summary>
        /// Close button clicked.
        /// </summary>
        void closeButton_Click(object sender, RoutedEventArgs e)
        {
            if (Close_Clicked != null)
                Close_Clicked(sender, new EventArgs());
        }

        private void populateProductList()
        {
            // WPF throws if Items is modified while ItemsSource is set, so the inline items are
            // cleared only before the first binding.
            if (home_ProductList.ItemsSource == null)
                home_ProductList.Items.Clear();

            Binding binding = new Binding();
            binding.Source = m_seedList;
            // The binding has no path, so the combo box binds to the seed list object itself. Each
            // later SeedList assignment replaces the binding.
            home_ProductList.SetBinding(ComboBox.ItemsSourceProperty, binding);
            // Setting SelectedItem raises SelectionChanged, which writes the same seed back to
            // CurSeed, so the list and the shared seed start in step.
            home_ProductList.SelectedItem = Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed;
        }
        void home_ProductList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared or the item is not a Seed.
            DeviceSeeds.Seed seed = home_ProductList.SelectedItem as DeviceSeeds.Seed;
            // Returning early keeps the shared current seed from being overwritten with null.
            if (seed == null)
                return;
            // The active seed is the one asked for.
            Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed = seed;
        }

        private void ProfileEditorHost_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Forwarded with EventArgs.Empty; listeners read the new visibility from the sender,
            // not from the arguments.
            if (this.ProgrammingVisible_Changed != null)
            {
                ProgrammingVisible_Changed(sender, EventArgs.Empty);
            }
        }

        private void ContactUs_Button_Click(object sender, RoutedEventArgs e)
        {
            // The contact address is fixed in the event arguments; the handler decides how to open
            // it.
            if (ContactUs_Clicked != null)
                ContactUs_Clicked(sender, new ContactUsArgs("http://www.peripherals.example/contact.asp"));

        }

        private void Manual_Button_Click(object sender, RoutedEventArgs e)
        {
            if (ViewManual_Clicked != null)
            {
                // The remote address and the local file path each end with the same localized
                // manual name, so one translation picks both the file to download and the place to
                // store it.
                string url = Url.Cyborg_Manual + Pr0fileEditorForms.Localize.Manual;
                string filename = Folders.Manuals_Cyborg + Pr0fileEditorForms.Localize.Manual;
                ViewManual_Clicked(sender, new ViewManualArgs(url, filename));
            }
        }

        private void DownloadProfiles_Button_Click(object sender, RoutedEventArgs e)
        {
            // No address is passed for profiles; the handler supplies its own target.
            if (DownloadProfiles_Clicked != null)
                DownloadProfiles_Clicked(sender, new DownloadProfilesArgs());
        }

        private void DownloadSoftware_Button_Click(object sender, RoutedEventArgs e)
        {
            if (DownloadSoftware_Clicked != null)
                DownloadSoftware_Clicked(sender, new DownloadSoftwareArgs("http://www.peripherals.example/download.htm"));
        }

        private void Tips_Button_Click(object sender, RoutedEventArgs e)
        {
            if (ShowTips_Clicked != null)
                ShowTips_Clicked(sender, new EventArgs());
        }
    }
}
