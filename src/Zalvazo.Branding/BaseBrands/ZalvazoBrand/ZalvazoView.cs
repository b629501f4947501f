using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using Zalvazo.Branding;
using Zalvazo.DeviceSeeds;
using Zalvazo.Interfaces;
using SaiNode.Schema.SD;
using Zalvazo.CustomArgs;
using Pr0fileEditorForms;
using System.Globalization;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Zalvazo.Localization;
using Zalvazo.Helpers;

namespace Zalvazo.Branding.BaseBrands.ZalvazoBrand
{
	/// <summary>
	/// Interaction logic for Zalvazo.xaml
	/// </summary>
	public partial class ZalvazoView : UserControl, IBrand, IApplicationView, IShowSeedList
	{
		#region Events

		public event EventHandler Close_Clicked = null;
		public event EventHandler Maximize_Clicked = null;
		public event EventHandler Minimize_Clicked = null;
		public event EventHandler ShowTips_Clicked = null;
		public event DownloadProfilesEventHandler DownloadProfiles_Clicked = null;
		public event DownloadSoftwareEventHandler DownloadSoftware_Clicked = null;
		public event ViewManualEventHandler ViewManual_Clicked = null;
		public event ContactUsEventHandler ContactUs_Clicked = null;
		

		private bool _windowResizeable = true;

		public TabControl NavigationTab
		{
			get { return navigationTab; }
		}

		public TabItem ProgrammingTab
		{
			get { return Programming; }
		}
		#endregion

		public ZalvazoView()
		{
			InitializeComponent();
			ProfileEventsRegister();
		}


		#region Public Properties

		public bool WindowResizeable
		{
			get { return _windowResizeable; }
			set { _windowResizeable = value; }
		}

		int _windowWidth;
		public int WindowWidth
		{
			get { return _windowWidth; }
			set { _windowWidth = value; }
		}

		int _windowHeight;
		public int WindowHeight
		{
			get { return _windowHeight;}
			set{ _windowHeight = value;}
		}

		string m_driverString;
		public string DriverVersionString
		{
			get { return m_driverString; }
			set 
			{ 
				m_driverString = value;
				// Both tabs show the same driver text, so the Product and Support labels always
				// change together.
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
				// Both tabs show the same software text, so the Product and Support labels always
				// change together.
				home_SoftwareVersion.Content = m_softwareString;
				support_SoftwareVersion.Content = m_softwareString;
			}
		}

		List<Seed> m_seedList;
		public List<Seed> SeedList
		{
			get { return m_seedList; }
			set 
			{ 
				m_seedList = value;
                // Each new list rebinds the product picker and selects the current seed again.
                populateProductList();
			}
		}

		public WindowsFormsHost ProfileEditor
		{
			get { return ProfileEditorHost; }
		}

		public bool IsVisible_DriverVersion
		{
			set
			{
				support_DriverVersion.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
				// The Product label copies the Support label's visibility, so one flag controls
				// both.
				home_DriverVersion.Visibility = support_DriverVersion.Visibility;
			}
		}

		public bool IsVisible_ShowStartupTips
		{
			set
			{
				support_StartupPage.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public bool IsVisible_DownloadDriversAndSoftware
		{
			set
			{
				support_DownloadLink.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public bool IsVisible_DownloadGameProfile
		{
			set
			{
				support_ProfileLink.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public bool IsVisible_ReadProgrammingManual
		{
			set
			{
				support_ManualLink.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		List<System.Globalization.CultureInfo> m_languageList;
		public List<System.Globalization.CultureInfo> LanguageList
		{
			get { return m_languageList; }
			set { m_languageList = value; }
		}

        public Image ProductImage1
        {
			get { return home_ProductImage; }
			set { this.home_ProductImage = value; }
        }

        public Image ProductImage2
        {
			get { return this.support_ProductImage; }
			set { this.support_ProductImage = value; }
        }

		public Label ProductTitle
		{
			get { return home_ProductTitle; }
			set { this.home_ProductTitle = value; }
		}

		public event EventHandler ProgrammingVisible_Changed = null;
		IWPFSettingsPage m_settingsPage;
		public IWPFSettingsPage SettingsPage
		{
			get{ return m_settingsPage; }
			set
			{
				m_settingsPage = value;
				// A null page leaves the Settings tab empty, and the tab is collapsed below so it
				// is not shown.
				Settings.Content = m_settingsPage;

				if ( m_settingsPage != null )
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
		public UserControl ProductName
		{
			get { return m_name; }
			set
			{
				// The old name control is removed before the new one is added. This way
				// productSelection holds at most one, and setting the same instance again moves it
				// back in place.
				if ( m_name != null )
				{
					productSelection.Children.Remove( m_name );
				}
				if ( value != null )
				{
					productSelection.Children.Add( value );
				}
				m_name = value;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes the specified controller.
		/// </summary>
		/// <param name="Controller">The controller.</param>
		/// <param name="Profile">The profile.</param>
		public void Initialize( Controller Controller, Profile Profile )
		{

		}

		
		/// <summary>
		/// Uninitializes this instance.
		/// </summary>
		public void Uninitialize()
		{
			// The page is uninitialized before the property is cleared, because clearing it drops
			// the only reference this view keeps.
			if ( m_settingsPage != null )
			{
				m_settingsPage.Uninitialize();
				// This goes through the property so the Settings tab is also collapsed.
				SettingsPage = null;
			}

			// Without this, the global language event keeps a reference to this view after it is
			// gone.
			ProfileEventsUnregister();

			// This undoes the subscription made in OnApplyTemplate.
			home_ProductList.SelectionChanged -= new SelectionChangedEventHandler(home_ProductList_SelectionChanged);
		}
		#endregion


		#region Private EVents

		void ProfileEventsRegister()
		{
			// This registers in the constructor and unregisters in Uninitialize, so each view
			// registers once.
			ProfileEvents.EventsInstance.Events.LanguageChanged.Register( Handler_LanguageChanged );
		}

		void ProfileEventsUnregister()
		{
			ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister( Handler_LanguageChanged );
		}


		/// <summary>
		/// Handlers the language changed.
		/// </summary>
		/// <param name="args">The <see cref="Zalvazo.CustomArgs.NoArgs"/> instance containing the event data.</param>
		void Handler_LanguageChanged( NoArgs args )
		{
			ApplyLocalizationStrings();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Applies the localization strings.
		/// </summary>
		void ApplyLocalizationStrings()
		{
			// Headers are read back as strings, so a localized value of null leaves the text set
			// in XAML.
			Product.Header = GetLocaleString( (string)Product.Header, Localize.Product );
			Settings.Header = GetLocaleString( (string)Settings.Header, Localize.Settings );
			Programming.Header = GetLocaleString( (string)Programming.Header, Localize.Programming );		
			Support.Header = GetLocaleString( (string)Support.Header, Localize.Support );
				
			// Link texts are uppercased to match the all-caps defaults in XAML. Tooltips and
			// headers keep their case.
			support_StartupPage_Run.Text = GetLocaleString( support_StartupPage_Run.Text, Localize.Support_Tips_Link, true );
			support_StartupPage.ToolTip = GetLocaleString( (string)support_StartupPage.ToolTip, Localize.Support_Tips_Link_Tip );

			support_DownloadLink_Run.Text = GetLocaleString( support_DownloadLink_Run.Text, Localize.Support_Download_Link, true );
			support_DownloadLink.ToolTip = GetLocaleString( (string)support_DownloadLink.ToolTip, Localize.Support_Download_Link_Tip );

			support_ProfileLink_Run.Text = GetLocaleString( support_ProfileLink_Run.Text, Localize.Support_Profile_Link, true );
			support_ProfileLink.ToolTip = GetLocaleString( (string)support_ProfileLink.ToolTip, Localize.Support_Profile_Link_Tip );

			support_ManualLink_Run.Text = GetLocaleString( support_ManualLink_Run.Text, Localize.Support_Manual_Link, true );
			support_ManualLink.ToolTip = GetLocaleString( (string)support_ManualLink.ToolTip, Localize.Support_Manual_Link_Tip );

            support_ContactLink_Run.Text = GetLocaleString( support_ContactLink_Run.Text, Localize.Support_Contact_Link, true );

			support_LanguageSelect.Content = GetLocaleString( (string)support_LanguageSelect.Content, Localize.SelectLanguage );


			// The intro has no XAML default, so a null lookup gives an empty string for the
			// loader.
			string intro = GetLocaleString( string.Empty, Localize.ProFlightIntro );

			// The RTF is loaded from the assembly that holds Language, not from this brand's
			// assembly.
			Reflection.LoadRTFFromDLL( home_TextBox, intro, ( new Zalvazo.Localization.Language() ).GetType() );
		}

		/// <summary>
		/// Gets the locale string.
		/// </summary>
		/// <param name="defaultString">The default string.</param>
		/// <param name="newString">The new string.</param>
		/// <returns></returns>
		string GetLocaleString( string defaultString, string newString)
		{
			return GetLocaleString( defaultString, newString, false );
		}

		/// <summary>
		/// Gets the locale string.
		/// </summary>
		/// <param name="defaultString">The default string.</param>
		/// <param name="newString">The new string.</param>
		/// <param name="uppercase">if set to <c>true</c> [uppercase].</param>
		/// <returns></returns>
		string GetLocaleString( string defaultString, string newString, bool uppercase )
		{
			// A null newString keeps the default, so a missing translation leaves the current text
			// in place.
			string localStr = defaultString;

			if ( newString != null )
			{
				localStr = newString;
			}

			if ( uppercase )
			{
				// This uppercases with the current culture.
				localStr = localStr.ToUpper();
			}

			return localStr;
		}
		#endregion
	
		#region Event Handlers

		/// <summary>
		/// Called when [apply template].
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Strings are applied here, once the named parts exist, and again on every language
			// change.
			ApplyLocalizationStrings();

            home_ProductList.SelectionChanged += new SelectionChangedEventHandler(home_ProductList_SelectionChanged);

			// Hidden keeps the combo box's layout space when the seed list is off, so the grid
			// does not shift.
			home_ProductList.Visibility = Seeds.Instance.ShowSeedList == true ? Visibility.Visible : Visibility.Hidden;
		}

		/// <summary>
		/// Handles the MouseLeftButtonUp event of the TabItem control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		void TabItem_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
		{
			// The tab is selected on mouse release, as well as by the TabControl's own handling.
			navigationTab.SelectedItem = sender;
		}
	

		/// <summary>
		/// Called when [click].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void ShowManual_Click( object sender, RoutedEventArgs e)
		{
			if ( ViewManual_Clicked != null )
			{
				// The same manual name is added to both the online URL and the local manuals
				// folder, so each lookup points at the same file.
				ViewManual_Clicked( sender, new ViewManualArgs( Url.Zalvazo_Manual + Localize.Manual, Folders.Manuals + Localize.Manual ) );
			}
		}


		/// <summary>
		/// Shows the startup tips page_ click.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void ShowStartupTipsPage_Click( object sender, RoutedEventArgs e )
		{
			if ( ShowTips_Clicked != null )
			{
				ShowTips_Clicked( sender, new EventArgs() );
			}
		}

		/// <summary>
		/// Called when [click].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void DownloadDriversAndSoftware_Click( object sender, RoutedEventArgs e )
		{
			if ( DownloadSoftware_Clicked != null )
			{
				DownloadSoftware_Clicked( sender, new DownloadSoftwareArgs() );
			}
		}

		/// <summary>
		/// Called when [click].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void DownloadProfiles_Click( object sender, RoutedEventArgs e )
		{
			if ( DownloadProfiles_Clicked != null )
			{
				DownloadProfiles_Clicked( sender, new DownloadProfilesArgs() );
			}
		}

		/// <summary>
		/// Handles the Click event of the ContactUs control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void ContactUs_Click( object sender, RoutedEventArgs e )
		{
			if ( ContactUs_Clicked != null )
			{
				ContactUs_Clicked( sender, new ContactUsArgs() );
			}
		}


		/// <summary>
		/// Handles the IsVisibleChanged event of the programmingTab control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private void programmingTab_IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			
		}

		/// <summary>
		/// minButton Click event.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event Args.</param>
		private void minButton_Click( object sender, System.Windows.RoutedEventArgs e )
		{
			if ( Minimize_Clicked != null )
			{
				Minimize_Clicked( sender, new EventArgs() );
			}
		}

		/// <summary>
		/// maxButton Click event.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event Args.</param>
		private void maxButton_Click( object sender, System.Windows.RoutedEventArgs e )
		{
			if ( Maximize_Clicked != null )
			{
				Maximize_Clicked( sender, new EventArgs() );
			}
		}

		/// <summary>
		/// closeButton Click event.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event Args.</param>
		private void closeButton_Click( object sender, System.Windows.RoutedEventArgs e )
		{
			if ( Close_Clicked != null )
			{
				Close_Clicked( sender, new EventArgs() );
			}
		}

       #endregion

		#region home_ProductList

		/// <summary>
		/// Populates the product list.
		/// </summary>
		void populateProductList()
		{
			// WPF only allows Items.Clear while no ItemsSource is in use. After the first bind,
			// the new binding replaces the items instead.
			if ( home_ProductList.ItemsSource == null )
			{
				home_ProductList.Items.Clear();
			}


			Binding binding = new Binding();
			// This binds to the list instance. Later changes to that List are not announced, so
			// replace the whole list through SeedList.
			binding.Source = m_seedList;

			home_ProductList.SetBinding( ComboBox.ItemsSourceProperty, binding );
			// This can raise SelectionChanged, which writes the same seed back to Seeds.Instance.
			home_ProductList.SelectedItem = Seeds.Instance.CurSeed;
		}

		/// <summary>
		/// Handles the SelectionChanged event of the home_ProductList control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
		private void home_ProductList_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			// ensure its a seed
			Seed s = home_ProductList.SelectedItem as Seed;

			// A cleared selection or a non-seed item leaves the current seed as it is.
			if ( s == null )
			{
				return;
			}

			// Make it the current seed.
			Seeds.Instance.CurSeed = s;
        }
        #endregion

		#region Localization

		/// <summary>
		/// Handles the IsVisibleChanged event of the ProfileEditorHost control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private void ProfileEditorHost_IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			// This is raised on every visibility change of the editor host, both shown and hidden.
			// Listeners get the host as sender.
			if ( ProgrammingVisible_Changed != null )
			{
				ProgrammingVisible_Changed( sender, new EventArgs() );
			}
		}
		#endregion
	}
}
