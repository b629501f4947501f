/*
 * Runs a WPF settings page that picks a mouse picture and LED style from an alias string and a
 * type number, then binds the DPI and precision-aim controls to a DpiDevice opened for the
 * plugged-in mouse. SetRatEdition and OnApplyTemplate both end in
 * ConnectToPluggedInSeedAndUpdateTheInterfaceWithItsSettings, which opens the device only when its
 * alias equals m_controllerAlias, then reads four DPI modes and the precision value into the
 * controls. Edits flow back through control events that write to m_deviceDPI. A ReadMouseMode
 * poller reports mode switches made on the mouse itself and moves the DPI page to match. Loaded,
 * Unloaded and editor focus events start and stop the poller, and it is rebuilt each time a device
 * is opened.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;

using Zalvazo.Devices;
using Zalvazo.Interfaces;
using Zalvazo.DeviceSeeds;
using Zalvazo.ProfileEvents;
using Zalvazo.CustomArgs;
using Zalvazo.Branding.BaseBrands.CyborgRAT;
using System.Runtime.InteropServices;
using System.Drawing;
using ReadMouseMode = CyborgRAT_5Button.ReadMouseMode;
using MouseModeEventArgs = CyborgRAT_5Button.MouseModeEventArgs;

namespace CyborgMouse_V5
{
    /// <summary>
    /// Settings page for the Cyborg mouse family. Shows the connected mouse and lets the user
    /// edit its DPI modes and precision aim values.
    /// </summary>
    public partial class RatSettingsPage : System.Windows.Controls.UserControl, IWPFSettingsPage 
    {
        #region Member variables
        /// <summary>
        /// Type numbers compared against the type argument of SetRatEdition. The three groups reuse
        /// the same values (2 to 4 appear in each), so a number only has meaning inside the alias
        /// branch whose inner switch checks it; for example, type 3 selects the red gloss image
        /// under one alias and the contagion image under another.
        /// </summary>
        private const ushort Cyborg_RAT_5_Gloss_Black = 2;
        private const ushort Cyborg_RAT_5_Gloss_Red = 3;
        private const ushort Cyborg_RAT_5_Gloss_White = 4;
        private const ushort Cyborg_RAT_9_Gloss_Black = 2;
        private const ushort Cyborg_RAT_9_Gloss_Red = 3;
        private const ushort Cyborg_RAT_9_Gloss_White = 4;
        private const ushort Cyborg_RAT_7_Albino = 2;
        private const ushort Cyborg_RAT_7_Contagion = 3;
        private const ushort Cyborg_RAT_7_Infection = 4;
        private const ushort Cyborg_RAT_7_Gloss_Black = 5;
        private const ushort Cyborg_RAT_7_Gloss_Red = 6;

        /// <summary>
        /// Poller for the mode currently selected on the mouse. It stays null until a matching
        /// device is opened, and OpenMouseAsDPIDevice replaces it for each device it opens.
        /// </summary>
        private ReadMouseMode       m_readMouseMode = null;
        private IProfileEvents      m_events = null;
        /// <summary>
        /// Null whenever no matching mouse is open. Every handler that writes to the device checks
        /// it first, so edits made with no mouse attached change only the on-screen controls.
        /// </summary>
        private DpiDevice           m_deviceDPI = null;
        /// <summary>
        /// Alias a plugged-in device must report before OpenMouseAsDPIDevice will open it.
        /// SetRatEdition overwrites it, so until that call only the alias given here is accepted.
        /// </summary>
        private Guid                m_controllerAlias = new Guid("ad4560db-1749-405c-a571-b09790fd7fc4"); // RAT 9
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// Standard Constructor for RatSettings class.
        /// </summary>
        public RatSettingsPage()
        {        
            // Handler for when the coller loads this object, i.e. when this tab is selected.
            InitializeComponent();
            // These two handlers start and stop the mode poller as the tab is shown and hidden.
            Loaded += new RoutedEventHandler(Settings_Loaded);
            Unloaded += new RoutedEventHandler(Settings_Unloaded);

            // Initialise the UI with the LED set to RED which is how the Rat 7 behaves.
            DpiControl.Dpi = DpiSliders.SliderDpi.Two;
        }
        
        /// <summary>
        /// Stops and detaches the mode poller, if any, when the page is finalized.
        /// </summary>
        ~RatSettingsPage()
        {
            DestroyReadMouseModeThread();
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Lets callers holding the page as IWPFSettingsPage enable or disable it through the
        /// UIElement IsEnabled property.
        /// </summary>
        bool IWPFSettingsPage.IsEnabled
        {
            set { this.IsEnabled = value; }
        }

         ///<summary>
         ///  Each member of the "family" has a different image associated with it, plus each member handled the Dpi
         ///  LED differently, so upon connecting to a Cyborg Mouse we display a different graphic and different LED
         ///  color depending on the image of the member that was connected.
         ///</summary> 		
        public void SetRatEdition(string alias, ushort type)
	    {
		    //
		    // Turn off visibilitly of all possible images and graphics.
		    //
            Rat7Image.Visibility = System.Windows.Visibility.Hidden;     
            // Every image is hidden first so that at most one stays visible after the switch
            // below; an alias with no case leaves them all hidden.
            Rat9Image.Visibility = System.Windows.Visibility.Hidden;     
            Rat5Image.Visibility = System.Windows.Visibility.Hidden;     
            Rat7ContagionImage.Visibility = System.Windows.Visibility.Hidden;     
            StealthMouseImage.Visibility = System.Windows.Visibility.Hidden;     
            Rat7AlbinoImage.Visibility = System.Windows.Visibility.Hidden;     
            Rat7InfectionImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat5Image.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat7Image.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat7AlbinoImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat7ContagionImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat7InfectionImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat9Image.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat7GlossBlackImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat7GlossRedImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat5GlossBlackImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat5GlossRedImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat5GlossWhiteImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat9GlossBlackImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat9GlossRedImage.Visibility = System.Windows.Visibility.Hidden;     
            GalraZo_Rat9GlossWhiteImage.Visibility = System.Windows.Visibility.Hidden;     

		    // Default the view to the simple one!  We'll make it pretty when we know we need to...
		     PrecisionAimControl.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
		    // The simple precision view and black foregrounds are the baseline. Only some branches
		    // switch to the complex view, and only one switches the foregrounds to white.
		    PrecisionAimControl.Type = PrecisionAim.TypeEnum.Simple;
		    DpiControl.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
    		
		     // Set before the connect call at the end, because OpenMouseAsDPIDevice compares the
		     // device alias against this value. A string that is not a GUID makes the Guid
		     // constructor throw here, before any image has been made visible.
		     m_controllerAlias = new System.Guid(alias);

		    // Determine which Type of Rat was passed in, and update the GUI
		    // appropriately.
		    //
		    switch (alias)
		    {
            // The switch is an exact string comparison, so the alias must match the lowercase
            // hyphenated text of a case. An alias that parses as the same GUID but is written in
            // another form still updates m_controllerAlias, yet falls to the default branch.
            case "ebd1eff2-e21c-4e06-b8ae-b1b96e38bbcb": // Rat7 Albino (aka Rat7 Pearl) CM_BU_REDFLASH
                Rat7AlbinoImage.Visibility = Visibility.Visible;
                DpiControl.Dpi = DpiSliders.SliderDpi.Two;
                DpiBigDisplay.Type = DpiLed.DpiType.White;
                break;

            case "2f5bfa24-2ef9-4cb1-becb-3fbdc054962b": // Rat7 Contagion CM_BU_REDFLASH
			    Rat7ContagionImage.Visibility = Visibility.Visible;
			    DpiControl.Dpi = DpiSliders.SliderDpi.Two;
			    DpiBigDisplay.Type = DpiLed.DpiType.White;
			break;

            case "59bea7db-4d7d-45a2-a64e-304307061e05": // Rat7 Infection CM_BU_REDFLASH
			    Rat7InfectionImage.Visibility = Visibility.Visible;
			    DpiControl.Dpi = DpiSliders.SliderDpi.Two;
			    DpiBigDisplay.Type = DpiLed.DpiType.Infection;
			break;

		    case "9089e681-30ab-4a7f-901b-20e9634ce580": // Cyborg RAT 5 CM_BU_GREENFLASH
			    Rat5Image.Visibility = Visibility.Visible;
			    DpiControl.Dpi = DpiSliders.SliderDpi.Four;
			    DpiBigDisplay.Type = DpiLed.DpiType.Black;
			break;
		
		    // Shares the image and LED style of the branch above but starts on slider page Three
		    // instead of Four.
		    case "7748f4b5-3f39-48b0-aaa0-cd862ac8a98f": // Cyborg RAT 2 CM_BU_GREENFLASH
			    Rat5Image.Visibility = Visibility.Visible;
			    DpiControl.Dpi = DpiSliders.SliderDpi.Three;
			    DpiBigDisplay.Type = DpiLed.DpiType.Black;
			break;

		    // Uses the complex precision view, and the type number then chooses the picture and
		    // LED colour. Any type other than the three listed values falls back to the plain
		    // image with a black LED.
		    case "02a0db55-b1eb-4b83-b5bd-3050fa2eca54": // GalraZo Alien RAT 5 CM_BU_GREENFLASH
			    PrecisionAimControl.Type = PrecisionAim.TypeEnum.Complex;     
			    DpiControl.Dpi = DpiSliders.SliderDpi.Three;

			    switch (type)
			    {
			    case Cyborg_RAT_5_Gloss_Black:
				    GalraZo_Rat5GlossBlackImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
				    break;
			    case Cyborg_RAT_5_Gloss_Red:
				    GalraZo_Rat5GlossRedImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Red;  
				    break;
			    case Cyborg_RAT_5_Gloss_White:
				    GalraZo_Rat5GlossWhiteImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.White;    
				    break;

    			
			    default:
				    GalraZo_Rat5Image.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
				    break;
			    }
			    break;

		    case "fa5bd368-039f-4360-882d-6aae5d56557e": // GalraZo Alien RAT 9 CM_BU_GREENFLASH
			    // Shows the same image as the two other alias branches further down that use
			    // Rat7Image; these differ only in the starting slider page.
			    Rat7Image.Visibility = Visibility.Visible;     
			    DpiControl.Dpi = DpiSliders.SliderDpi.Three;
			    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
			    break;
		
		    case "ecf12411-4c28-47ce-9cc1-e3c29d0ed825": // GalraZo Alien RAT 7 CM_BU_REDFLASH
			    Rat7Image.Visibility = Visibility.Visible;     
			    DpiControl.Dpi = DpiSliders.SliderDpi.Two;
			    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
			    break;

		    case "ad4560db-1749-405c-a571-b09790fd7fc4": // Cyborg RAT 9 CM_BU_GREENFLASH
			    Rat9Image.Visibility = Visibility.Visible;     
			    DpiControl.Dpi = DpiSliders.SliderDpi.Three;
			    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
			    break;
		
		    case "81ccb64c-cf54-431c-886d-d101762fdc62": // Cyborg RAT 7 CM_BU_REDFLASH
			    Rat7Image.Visibility = Visibility.Visible;     
			    DpiControl.Dpi = DpiSliders.SliderDpi.Two;
			    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
			    break;

		    // No image is set before the inner switch, so the type number alone decides which
		    // picture appears.
		    case "0839b3fa-e3ae-40b3-ba24-2df2e2c9c9f5": // GalraZo Alien RAT 9 FPS CM_BU_GREENFLASH
			    DpiControl.Dpi = DpiSliders.SliderDpi.Two;
                PrecisionAimControl.Type = PrecisionAim.TypeEnum.Complex;

			    switch (type)
			    {
			    case Cyborg_RAT_9_Gloss_Black:
				    GalraZo_Rat9GlossBlackImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
				    break;
			    case Cyborg_RAT_9_Gloss_Red:
				    GalraZo_Rat9GlossRedImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Red; 
				    break;
			    case Cyborg_RAT_9_Gloss_White:
				    GalraZo_Rat9GlossWhiteImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.White; 
				    break;
			    default:
				    GalraZo_Rat9Image.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
				    break;
			    }
			    break;

		    // The only branch that switches both controls to white text.
		    case "cdafc361-948a-4973-989a-29affdef280f": // Stealth Mouse  CM_BU_REDFLASH
			    StealthMouseImage.Visibility = Visibility.Visible;     
			    DpiControl.Dpi = DpiSliders.SliderDpi.Three;
			    DpiBigDisplay.Type = DpiLed.DpiType.Black; 
			     PrecisionAimControl.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xFF, 0xFF, 0xFF));  
			     DpiControl.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xFF, 0xFF, 0xFF));  
			    break;

		    // Five type values are recognised here; with the constants above, 2 gives albino, 3
		    // contagion, 4 infection, 5 gloss black and 6 gloss red, and anything else falls back
		    // to the plain image.
		    case "eb42c7f6-6dbf-4697-a334-ddd114ef50f5": // GalraZo Alien RAT 7 FPS CM_BU_REDFLASH
              PrecisionAimControl.Type = PrecisionAim.TypeEnum.Complex;
			    DpiControl.Dpi = DpiSliders.SliderDpi.Two;

			    switch (type)
			    { 
			    case Cyborg_RAT_7_Gloss_Black:
				    GalraZo_Rat7GlossBlackImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Black;
				    break;
			    case Cyborg_RAT_7_Gloss_Red:
				    GalraZo_Rat7GlossRedImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Red;
				    break;
			    case Cyborg_RAT_7_Albino:
				    GalraZo_Rat7AlbinoImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.White;
				    break;
			    case Cyborg_RAT_7_Contagion:
				    GalraZo_Rat7ContagionImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.White;
				    break;
			    case Cyborg_RAT_7_Infection:
				    GalraZo_Rat7InfectionImage.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Infection;
				    break;
			    default:
				    GalraZo_Rat7Image.Visibility = Visibility.Visible;     
				    DpiBigDisplay.Type = DpiLed.DpiType.Black;
				    break;
			    }
			    break;

		    // Leaves the images hidden, the simple view and black text from the reset above, and
		    // the slider page and LED style unchanged, but the method still tries to connect
		    // below.
		    default:                                     // default
			break;
		    }

		    // Re-runs the device lookup with the new alias, so a mouse that was already plugged in
		    // gets opened and its values shown.
		    ConnectToPluggedInSeedAndUpdateTheInterfaceWithItsSettings();   
	    }
		
        /// <summary>
        /// Invoked when an application has called System.Windows.FrameworkElement.ApplyTemplate().OnApplyTemplate() is
        /// invoked explicitly or is called by System framework methods. This gives us a way to apply translations to any dynamic text in our interface.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Event wiring happens here rather than in the constructor; InitEvents attaches to
            // DpiControl and PrecisionAimControl.
            InitEvents();

            // Start the big display on the first DPI mode
            DpiBigDisplay.SetDpiMode(DPI_Mode.One);

            // Fills the controls from the mouse if one with the current alias is already plugged
            // in when the template is applied.
            ConnectToPluggedInSeedAndUpdateTheInterfaceWithItsSettings();
        }

        private void ConnectToPluggedInSeedAndUpdateTheInterfaceWithItsSettings()
        {
            // The null check comes first so LinkName is only read when a seed exists; the values
            // are read only if the device was actually opened.
            if( (Seeds.Instance.PluggedInSeed != null) && (OpenMouseAsDPIDevice(Seeds.Instance.PluggedInSeed.LinkName)))
            {
                ReadAndSetDpiFromMouse();
            }

            // The page is enabled whenever a seed is plugged in, even if its alias did not match
            // and no device was opened.
            if( Seeds.Instance.CurSeedPluggedIn )
            {
                this.IsEnabled = true;
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Handle our Settings tab loading, This will actually get called by events that show the tab in the Control panel
        /// and Profile editor.
        /// </summary>
        private void Settings_Loaded(object sender, RoutedEventArgs e)
        {
            // With no device there is nothing to poll or read. A hidden page stays idle until it
            // becomes visible and another event starts the poller.
            if (m_deviceDPI == null) return;
            if (Visibility != Visibility.Visible) return;

            if (m_readMouseMode != null) m_readMouseMode.Start();

            ReadAndSetDpiFromMouse();
        }

        /// <summary>
        /// Handle our Settings tab unloading.
        /// </summary>
        private void Settings_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only stops the poller; the device and poller objects are kept so Loaded can start
            // them again.
            if (m_readMouseMode != null) m_readMouseMode.Stop();
        }
        
        #endregion
        #region Private Methods

        public void ApplyLocalisationStrings()
        {
            DpiControl.ApplyLocalisationStrings();
            PrecisionAimControl.ApplyLocalisationStrings();
        }

		public void InitEvents()
		{
            // If no shared events instance exists, the four profile events are not registered, but
            // the control events below are still attached.
            m_events = EventsInstance.Events;

            if (m_events != null)
			{
				m_events.EditorGotFocus.Register(Handler_EditorGotFocus);
				m_events.EditorLostFocus.Register(Handler_EditorLostFocus);
			    m_events.LanguageChanged.Register(Handler_LanguageChanged);
			    m_events.DeviceChanged.Register(Handler_DeviceChanged);
			}

            PrecisionAimControl.ValueChanged += new EventHandler<PrecisionAimEventArgs>(PrecisionAimControl_ValueChanged);
            DpiControl.ModeChanged += new EventHandler<DpiModeChangedEventArgs>(DpiControl_ModeChanged);
            DpiControl.ValueChanged += new EventHandler<DpiValueChangedEventArgs>(DpiControl_ValueChanged);
            DpiControl.SendCommitToDevice += new EventHandler<EventArgs>(DpiControl_SendCommitToDevice);
            DpiControl.SendResetToDevice += new EventHandler<EventArgs>(DpiControl_SendResetToDevice);
        }

		public void Uninitialize()
		{
			UnregisterEvents();
		}

        /// <summary>
        /// When m_events is null this returns before detaching anything, so the control events
        /// attached in InitEvents stay attached in that case.
        /// </summary>
        private void UnregisterEvents()
        {
            if (m_events == null) return;

            m_events.EditorGotFocus.Unregister(Handler_EditorGotFocus);
            m_events.EditorLostFocus.Unregister(Handler_EditorLostFocus);
            m_events.LanguageChanged.Unregister(Handler_LanguageChanged);
            m_events.DeviceChanged.Unregister(Handler_DeviceChanged);

            PrecisionAimControl.ValueChanged -= new EventHandler<PrecisionAimEventArgs>(PrecisionAimControl_ValueChanged);
            DpiControl.ModeChanged -= new EventHandler<DpiModeChangedEventArgs>(DpiControl_ModeChanged);
            DpiControl.ValueChanged -= new EventHandler<DpiValueChangedEventArgs>(DpiControl_ValueChanged);
            DpiControl.SendCommitToDevice -= new EventHandler<EventArgs>(DpiControl_SendCommitToDevice);
            DpiControl.SendResetToDevice -= new EventHandler<EventArgs>(DpiControl_SendResetToDevice);
        }

        /// <summary>
        /// One slider value is written to both axes; ReadPrecisionSlider later reads only X back
        /// into the control.
        /// </summary>
        private void PrecisionAimControl_ValueChanged(object sender, PrecisionAimEventArgs e)
        {
            if (m_deviceDPI != null)
            {
                m_deviceDPI.PrecisionX = e.Value;
                m_deviceDPI.PrecisionY = e.Value;
            }
        }
  
        /// <summary>
        /// The big display follows the selected mode even with no device open; the device is only
        /// told when one exists.
        /// </summary>
        private void DpiControl_ModeChanged(object sender, DpiModeChangedEventArgs e)
        {
            DpiBigDisplay.SetDpiMode(e.mode);

            if (m_deviceDPI != null)
            {
                m_deviceDPI.SetCurrentDpiMode((int)e.mode);
            }
        }

        /// <summary>
        /// Sends the edited X and Y pair for the mode carried by the event.
        /// </summary>
        private void DpiControl_ValueChanged(object sender, DpiValueChangedEventArgs e)
        {
            if (m_deviceDPI != null)
            {
                m_deviceDPI.MouseDpi((int)e.mode, new DpiPair(e.x, e.y));
            }
        }

        /// <summary>
        /// Reset, then Commit, then a fresh read, so the controls show whatever values the mouse
        /// reports after the reset. The pauses separate the device calls.
        /// </summary>
        private void DpiControl_SendResetToDevice(object sender, EventArgs e)
        {
            if (m_deviceDPI != null)
            {
                m_deviceDPI.Reset();
                Thread.Sleep(100); //<Hack!? mouse needs a ms or two for resetting properly 
                m_deviceDPI.Commit();
                Thread.Sleep(25); //<Hack!? mouse needs a ms or two for resetting properly 
                ReadAndSetDpiFromMouse();
            }
        }

        private void DpiControl_SendCommitToDevice(object sender, EventArgs e)
        {
            if (m_deviceDPI != null)
            {
                // Commit is the step that sends the staged changes to the device; the value and
                // mode handlers above only stage them.
                m_deviceDPI.Commit();
            }
        }

        private void Handler_DeviceChanged(DeviceChangedArgs args)
        {
            // A null device means the mouse went away: the page is disabled and the poller is torn
            // down so it stops using the old device.
            if (args.Device == null)
            {
                m_deviceDPI = null;
                IsEnabled = false;
                DestroyReadMouseModeThread();
            }
            else if (OpenMouseAsDPIDevice(args.Device.LinkName))
            {
                // A device whose alias does not match leaves m_deviceDPI and the poller as they
                // were.
                ReadAndSetDpiFromMouse();
            }
        }

        private void Handler_EditorGotFocus(EventArgs args)
        {
            if (m_deviceDPI != null) ReadAndSetDpiFromMouse();
            // The poller is restarted only while the page is in the visual tree, matching the
            // conditions checked by Settings_Loaded.
            if ((m_readMouseMode != null) && (IsLoaded)) m_readMouseMode.Start();
        }

        private void Handler_EditorLostFocus(EventArgs args)
        {
            if (m_readMouseMode != null) m_readMouseMode.Stop();
        }

        private void Handler_LanguageChanged(NoArgs args)
        {
            ApplyLocalisationStrings();
        }

        private bool OpenMouseAsDPIDevice(string LinkName)
        {
            // Only a device whose alias equals m_controllerAlias is opened; otherwise nothing
            // changes and false is returned.
            if (TorontoDevice.GetAlias(LinkName).CompareTo(m_controllerAlias) == 0)
            {
                m_deviceDPI = new DpiDevice(LinkName);

                // The old poller is destroyed before the new one is made, so only one poller is
                // subscribed to MouseModeChanged.
                DestroyReadMouseModeThread();
                CreateReadMouseModeThread(m_deviceDPI);
                
                // The poller is only started when the page is loaded and visible; otherwise
                // Settings_Loaded or Handler_EditorGotFocus starts it later.
                if ((IsLoaded) && (Visibility == Visibility.Visible)) m_readMouseMode.Start();
                IsEnabled = true;
                return (true);
            }

            return (false);
        }

        private void CreateReadMouseModeThread(DpiDevice device)
        {
            m_readMouseMode = new ReadMouseMode(device);
            m_readMouseMode.MouseModeChanged += new EventHandler<MouseModeEventArgs>(MouseModeChanged);
        }

        /// <summary>
        /// Stops the poller, detaches the handler and clears the field; calling it again with the
        /// field already null does nothing.
        /// </summary>
        private void DestroyReadMouseModeThread()
        {
            if (m_readMouseMode != null)
            {
                m_readMouseMode.Stop();
                m_readMouseMode.MouseModeChanged -= MouseModeChanged;
                m_readMouseMode = null;
            }
        }

        private void MouseModeChanged(object sender, MouseModeEventArgs e)
        {
            // The mode number from the poller is cast to DPI_Mode. If it already matches the
            // page's current mode, the return avoids a redundant page switch.
            DPI_Mode mode = (DPI_Mode)e.Mode;
            if (mode == DpiControl.CurrentDpiSetting.Mode) return;

            // Ignore user mode for now. It ends up mapping to DpiMode.One
            if (mode != DPI_Mode.UserMode)
            {
                DpiControl.SetPageMode(mode);
            }
        }

        /// <summary>
        /// Returns null when no device is open; the caller passes that null straight to
        /// SetDpiValues.
        /// </summary>
        private DpiPair ReadDpiFromMouse(DPI_Mode mode)
        {
            if (m_deviceDPI == null) return (null);
            
            return (m_deviceDPI.MouseDpi((int)mode));
        }

        private DpiPair ReadPrecisionSlider()
        {
            if (m_deviceDPI == null) return (null);

            int x = m_deviceDPI.PrecisionX;
            int y = m_deviceDPI.PrecisionY;

            // A negative X or Y is treated as no reading, so the precision control keeps its
            // current value.
            if ((x < 0) || (y < 0)) return (null);
            return (new DpiPair(x, y));
        }

        /// <summary>
        /// Reads the four DPI modes in order and hands each pair to the DPI control, then the
        /// precision value. With no device open, all four pairs passed on are null and the
        /// precision control is left alone.
        /// </summary>
        private void ReadAndSetDpiFromMouse()
        {
            DpiPair dpi = null;

            dpi = ReadDpiFromMouse(DPI_Mode.One);
            DpiControl.SetDpiValues(DPI_Mode.One, dpi);

            dpi = ReadDpiFromMouse(DPI_Mode.Two);
            DpiControl.SetDpiValues(DPI_Mode.Two, dpi);

            dpi = ReadDpiFromMouse(DPI_Mode.Three);
            DpiControl.SetDpiValues(DPI_Mode.Three, dpi);

            dpi = ReadDpiFromMouse(DPI_Mode.Four);
            DpiControl.SetDpiValues(DPI_Mode.Four, dpi);

            dpi = ReadPrecisionSlider();
            if (dpi != null) PrecisionAimControl.Value = dpi.X;
        }
        #endregion
    }

    public partial class RatName : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Loads the control's XAML content; there is no other behaviour in this class.
        /// </summary>
        public RatName()
        {
            InitializeComponent();
        }
    }

    public partial class RAT9Name : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Loads the control's XAML content; like the class above, it has only this constructor.
        /// </summary>
        public RAT9Name()
        {
            InitializeComponent();
        }
    }
}
