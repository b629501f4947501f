using System;
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Helpers;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Zalvazo.Devices;
using Zalvazo;
using System.Windows.Media;
using Zalvazo.Branding.BaseBrands.Cyborg.Interfaces;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Branding.BaseBrands.CyborgRAT;
using Pr0fileEditorForms;
using CyborgMouse_V5;
using ReadMouseMode = CyborgRAT_5Button.ReadMouseMode;
using MouseModeEventArgs = CyborgRAT_5Button.MouseModeEventArgs;

namespace CyborgRAT_15Button
{
    /// <summary>
    /// Interaction logic for SettingsPage.xaml
    /// </summary>
    public partial class SettingsPage : UserControl, IWPFSettingsPage
    {
        private ReadMouseMode m_readMouseMode = null;
        bool IWPFSettingsPage.IsEnabled { set { base.IsEnabled = value; } }
        private System.Guid m_controllerAlias = new System.Guid("2f3358ae-43c4-4a02-9f10-c812f41d72e9");
        private DeviceDetails.GalraZoMMO7Types m_type = DeviceDetails.GalraZoMMO7Types.MattBlack;
        private bool m_actionLockOn
        {
            get
            {
                return _actionLockOn;
            }
            set
            {
                // Do nothing if there is no change
                if (value == _actionLockOn)
                {
                    return;
                }

                // Do nothing if no device
                if (null == m_deviceDPI)
                {
                    return;
                }

                // Do not change if mouse fails to activate mode.
                bool success = false;

                // Work out the type of command to send
                if (value == true)
                {
                    // Turn off the other LEDs so that only the thumb LED is active to show the latch is ACTIVE.
                    if (m_deviceDPI.VendorCommandOut(0x91, 0x100, 0x76)) // Write Command: 0x91  State: 0x98 Bank: 0x03 Pos: 0x76 (118) (state controls Thumb Button LEDs), Len: 1 Data on: 256 off: 0
                    {
                        // Only runs when the device accepted the write, so the on-screen buttons
                        // never change state for a command the mouse rejected. This storyboard
                        // dims the enable button and brightens the disable button.
                        ActionLockOn_BeginStoryboard.Storyboard.Begin();
                        success = true;
                    }
                }
                else
                {
                    // Return the last saved known state of the lighting
                    if (m_deviceDPI.VendorCommandOut(0x91, 0x000, 0x76))  // Write Command: 0x91  State: 0x90 Bank: 0x03 Pos: 0x76 (118) (state controls Thumb Button LEDs), Len: 1 Data on: 256 off: 0
                    {
                        // Dims the disable button and brightens the enable button. It is the
                        // mirror of the storyboard for the on state.
                        ActionLockOff_BeginStoryboard.Storyboard.Begin();
                        success = true;
                    }
                }

                // Write the configuration
                if (success)
                {
                    // Need a delay as the hardware is a little slow to react.
                    System.Threading.Thread.Sleep(50);

                    // Save in case of success.
                    _actionLockOn = value;

                    // Commit command to mouse - apply the new lighting
                    m_deviceDPI.VendorCommandOut(0x91, 81, 112); // Write Command: 0x91  Commit Action: 0x51 (81) Index: 0x0000 Bank: 0x03 Pos: 0x70 (112)
                }
            }
        }
        /// <summary>
        /// Starts as true, so a mouse that reports the lock as on at connect time does not trigger
        /// a write. When the mouse reports false, the setter sends the off command and commits.
        /// </summary>
        private bool _actionLockOn = true;
        /// <summary>
        /// Index order is right-normal, right-unlatched, right-latched, left-normal,
        /// left-unlatched, left-latched, which matches the device colour indices 0 to 5 used in
        /// ReadColoursFromMouse. The left and right entries hold the same values, so mixing up the
        /// halves still compares equal.
        /// </summary>
        private System.Windows.Media.Color[] m_defaultColours = new System.Windows.Media.Color[6] {   new System.Windows.Media.Color() { R = 0xff, G = 0x16, B = 0x00, A = 255 },   // RGB Right Normal - Blood Orange
                                                                                                    new System.Windows.Media.Color() { R = 0x00, G = 0xff, B = 0x00, A = 255 },   // RGB Right Unlatched - Neon Green
                                                                                                    new System.Windows.Media.Color() { R = 0x33, G = 0x00, B = 0xff, A = 255 },   // RGB Right Latched - Royal Blue
                                                                                                    new System.Windows.Media.Color() { R = 0xff, G = 0x16, B = 0x00, A = 255 },   // RGB Left Normal - Blood Orange
                                                                                                    new System.Windows.Media.Color() { R = 0x00, G = 0xff, B = 0x00, A = 255 },   // RGB Left Unlatched - Neon Green
                                                                                                    new System.Windows.Media.Color() { R = 0x33, G = 0x00, B = 0xff, A = 255 }    // RGB Left Latched - Royal Blue                                                                                                  
                                                                                                  };
        private IProfileEvents m_events = null;
        private DpiDevice _deviceDPI = null;

        /// <summary>
        /// Setting this property has side effects. Null disables the page and stops polling. A
        /// device enables the page, pulls DPI, colours and lock state from the mouse, then restarts
        /// the mode poller. Every connect and disconnect goes through here.
        /// </summary>
        private DpiDevice m_deviceDPI
        {
            get
            {
                return _deviceDPI;
            }
            set
            {
                // Update the instance variable
                _deviceDPI = value;

                // Value to false if the device is being unplugged
                if (null == value)
                {
                    // Update the setting page components ready to display the 'not connected' graphic
                    DisableSettingsPage();

                    // Do not poll for DPI changes
                    DestroyReadMouseModeThread();
                    // The return skips the read-back and poller start below, which would
                    // dereference a null device.
                    return;
                }


                // Update the setting page components from this point that things are connected to the mouse.

                // Enable the controls on the page
                EnableSettingsPage();

                // Update Dpi settings widget
                ReadAndSetDpiFromMouse();

                // Update the gui for the colours settings (lighting settings)
                ReadColoursFromMouse();

                // Update action lock state in gui - this will cause the graphics to change state.
                m_actionLockOn = ReadActionLockStatus();

                // This device is pluggedin, so poll for mode changes
                DestroyReadMouseModeThread();
                CreateReadMouseModeThread(m_deviceDPI);
                m_readMouseMode.Start();
            }
        }
        private IMMO7Settings m_brandRoot;
        private ColourPicker m_colourPicker;
        private ColourSpotButton m_editingColourButton;
        public SettingsPage(IMMO7Settings brandRoot, string controllerAlias, DeviceDetails.GalraZoMMO7Types type)
        {
            m_colourPicker = new ColourPicker();

            // The picker is built before InitializeComponent, so it exists before anything in the
            // XAML can reach it.
            InitializeComponent();

            // Store the controller alias
            m_controllerAlias = new System.Guid(controllerAlias);

            // An MMO7
            m_type = type;
     
            // A Cyborg DPI control
            w_dpiControl.Dpi = DpiSliders.SliderDpi.Mmo7;
     
            // Store local reference to the MMO7 brandRoot
            m_brandRoot = brandRoot;

            // Add the colour picker
            // The picker goes into the brand root panel instead of this control, so it can overlay
            // the whole window. The fade background it uses also belongs to that root.
            m_brandRoot.RootPanel.Children.Add(m_colourPicker);

            // Put the colour picker on top
            m_colourPicker.SetValue(System.Windows.Controls.Panel.ZIndexProperty, (int)UInt16.MaxValue);

            // Make the colour picker intially invisible
            m_colourPicker.Visibility = System.Windows.Visibility.Collapsed;

            // Ensure the colour picker is in the top left
            m_colourPicker.HorizontalAlignment = HorizontalAlignment.Left;
            m_colourPicker.VerticalAlignment = VerticalAlignment.Top;
            m_colourPicker.Margin = new Thickness(100, 75, 0, 0);

            // Register colour picker button events
            m_colourPicker.OK += new EventHandler(Event_ColourPicker_OK);
            m_colourPicker.Cancel += new EventHandler(Event_ColourPicker_Cancel);

            // Register for colour picker preview event
            m_colourPicker.ColourPickPreview += new EventHandler(Event_ColourPicker_ColourPickPreview);
        }

        /// <summary>
        /// Live preview writes the picked colour to all six slots at once, with no commit, so the
        /// EEPROM keeps the old colours. Cancel restores the old colours by rewriting them from the
        /// colour spots.
        /// </summary>
        private void Event_ColourPicker_ColourPickPreview(object sender, EventArgs e)
        {
            // Only update the mouse colours (DO NOT SAVE)
            WriteColourToMouse(0, m_colourPicker.Colour);
            WriteColourToMouse(1, m_colourPicker.Colour);
            WriteColourToMouse(2, m_colourPicker.Colour);
            WriteColourToMouse(3, m_colourPicker.Colour);
            WriteColourToMouse(4, m_colourPicker.Colour);
            WriteColourToMouse(5, m_colourPicker.Colour);
        }

        #region Localisation
        public void ApplyLocalisationStrings()
        {
            m_colourPicker.ApplyLocalizationStrings();
            w_dpiControl.ApplyLocalisationStrings();
            w_precisionAimControl.ApplyLocalisationStrings();

            w_lightingResetButton.Content = Localize.ResetToDefaults.ToUpper();

            w_settingsHelpText.Content = Localize.ConfigureDPIPrecisionAimAndLighting.ToUpper();

            w_DPItabItem.Header = Localize.DPISettings.ToUpper();
            w_precisionAimTabItem.Header = Localize.PresisionAim.ToUpper();

            w_latchNotActiveLabel.Content = Localize.Default.ToUpper();
            w_latchedLabel.Content = Localize.ActionLockOn.ToUpper();
            w_unlatchedLabel.Content = Localize.ActionLockOff.ToUpper();

            w_lightingHelp.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(Localize.Image_LightingAdjustment);

            w_setActionLockOn.Content = Localize.EnableActionLockSystem.ToUpper();
            w_setActionLockOff.Content = Localize.DisableActionLockSystem.ToUpper();
        }
        #endregion
        #region IUSBUIComponent methods and Init/Uninit

        /// <summary>
        /// Strings, the disabled state and event hooks are set here instead of in the constructor,
        /// so the named template parts exist first. If this runs more than once, InitEvents
        /// registers its handlers again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplyLocalisationStrings();

            DisableSettingsPage();

            InitEvents();

            // Hide all images
            w_dpiProductImageContagion.Visibility = Visibility.Hidden;
            w_dpiProductImage.Visibility = Visibility.Hidden;
            w_galraZo_dpiProductImage.Visibility = Visibility.Hidden;
            w_galraZo_GlossRed_dpiImage.Visibility = Visibility.Hidden;
            w_galraZo_GlossBlack_dpiImage.Visibility = Visibility.Hidden;

            w_sideImage.Visibility = Visibility.Hidden;
            w_sideImageContagion.Visibility = Visibility.Hidden;
            w_sideImage_GlossRed.Visibility = Visibility.Hidden;
            w_sideImage_GlossBlack.Visibility = Visibility.Hidden;

            w_MMO7_MouseButtons.Visibility = Visibility.Hidden;
            w_MMO7_Contagion_MouseButtons.Visibility = Visibility.Hidden;
            w_galraZo_MMO7_MouseButtons.Visibility = Visibility.Hidden;
            w_galraZo_GlossBlack_MouseButtons.Visibility = Visibility.Hidden;
            w_galraZo_GlossRed_MouseButtons.Visibility = Visibility.Hidden;

            // Show the determined images
            switch (m_controllerAlias.ToString())
            {
                // MMO7 Contagion
                case "2490c186-24f0-4415-8386-3ce127668223":
                  w_dpiProductImageContagion.Visibility = Visibility.Visible;
                  w_sideImageContagion.Visibility = Visibility.Visible;
                  w_MMO7_Contagion_MouseButtons.Visibility = Visibility.Visible;
                  w_setActionLockOn.Visibility = Visibility.Visible;
                  w_setActionLockOff.Visibility = Visibility.Visible;
                  w_dpiLed.Type = DpiLed.DpiType.White;
                  w_precisionAimControl.Type = PrecisionAim.TypeEnum.White;
                  break;

                // MMO7
                case "2f3358ae-43c4-4a02-9f10-c812f41d72e9":
                  w_dpiProductImage.Visibility = Visibility.Visible;
                  w_sideImage.Visibility = Visibility.Visible;
                  w_MMO7_MouseButtons.Visibility = Visibility.Visible;
                  w_setActionLockOn.Visibility = Visibility.Hidden;
                  w_setActionLockOff.Visibility = Visibility.Hidden;
                  w_dpiLed.Type = DpiLed.DpiType.Black;
                  w_precisionAimControl.Type = PrecisionAim.TypeEnum.Black;
                  break;

                // Gloss MMO7
                case "49ecc75b-2a50-4fd8-8e85-e724f454c3b1":
                  // For the gloss alias, the finish in m_type picks the art. Gloss white reuses
                  // the Contagion images. Any other finish, including matt black, takes the
                  // default branch.
                  switch (m_type)
                  {
                      case DeviceDetails.GalraZoMMO7Types.GlossWhite:
                        w_dpiProductImageContagion.Visibility = Visibility.Visible;
                        w_sideImageContagion.Visibility = Visibility.Visible;
                        w_MMO7_Contagion_MouseButtons.Visibility = Visibility.Visible;
                        w_setActionLockOn.Visibility = Visibility.Visible;
                        w_setActionLockOff.Visibility = Visibility.Visible;
                        w_dpiLed.Type = DpiLed.DpiType.White;
                        w_precisionAimControl.Type = PrecisionAim.TypeEnum.White;
                        break;
                      case DeviceDetails.GalraZoMMO7Types.GlossBlack:
                        w_galraZo_GlossBlack_dpiImage.Visibility = Visibility.Visible;
                        w_sideImage_GlossBlack.Visibility = Visibility.Visible;
                        w_galraZo_GlossBlack_MouseButtons.Visibility = Visibility.Visible;
                        w_setActionLockOn.Visibility = Visibility.Visible;
                        w_setActionLockOff.Visibility = Visibility.Visible;
                        w_dpiLed.Type = DpiLed.DpiType.Black;
                        w_precisionAimControl.Type = PrecisionAim.TypeEnum.White;
                        break;
                      case DeviceDetails.GalraZoMMO7Types.GlossRed:
                        w_galraZo_GlossRed_dpiImage.Visibility = Visibility.Visible;
                        w_sideImage_GlossRed.Visibility = Visibility.Visible;
                        w_galraZo_GlossRed_MouseButtons.Visibility = Visibility.Visible;
                        w_setActionLockOn.Visibility = Visibility.Visible;
                        w_setActionLockOff.Visibility = Visibility.Visible;
                        w_dpiLed.Type = DpiLed.DpiType.Red;
                        w_precisionAimControl.Type = PrecisionAim.TypeEnum.White;
                         break;
                      default:
                        w_galraZo_dpiProductImage.Visibility = Visibility.Visible;
                        w_sideImage.Visibility = Visibility.Visible;
                        w_galraZo_MMO7_MouseButtons.Visibility = Visibility.Visible;
                        w_setActionLockOn.Visibility = Visibility.Visible;
                        w_setActionLockOff.Visibility = Visibility.Visible;
                        w_dpiLed.Type = DpiLed.DpiType.Black;
                        w_precisionAimControl.Type = PrecisionAim.TypeEnum.White;
                        break;
                  }
                break;
            }

            // Set the default colours
            SetDefaultColours();

            // Opens a mouse that was already plugged in before this page existed, because no
            // DeviceChanged event will come for it.
            if (Zalvazo.DeviceSeeds.Seeds.Instance.PluggedInSeed != null)
            {
                OpenMouseAsDPIDevice(Zalvazo.DeviceSeeds.Seeds.Instance.PluggedInSeed.LinkName);
            }
        }

        private void DisableSettingsPage()
        {
            w_DPIGrid.IsEnabled = false;
            w_precisionAimGrid.IsEnabled = false;
            w_lightingGrid.IsEnabled = false;
            w_mouseDisconnected.Visibility = Visibility.Visible;
        }
        private void EnableSettingsPage()
        {
            w_DPIGrid.IsEnabled = true;
            w_precisionAimGrid.IsEnabled = true;
            w_lightingGrid.IsEnabled = true;
            w_mouseDisconnected.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Public, so it can be called again. Each call adds another set of handlers, which
        /// UnregisterEvents removes only once.
        /// </summary>
        public void InitEvents()
        {
            m_events = Zalvazo.ProfileEvents.EventsInstance.Events;

            if (m_events != null)
            {
                m_events.LanguageChanged.Register(Event_LanguageChanged);
                m_events.DeviceChanged.Register(Event_DeviceChanged);
            }

            // Setup event hooks for mouse settings page
            w_precisionAimControl.ValueChanged += new EventHandler<PrecisionAimEventArgs>(Event_PrecisionAimControl_ValueChanged);
            w_dpiControl.ModeChanged += new EventHandler<DpiModeChangedEventArgs>(Event_DpiControl_ModeChanged);
            w_dpiControl.ValueChanged += new EventHandler<DpiValueChangedEventArgs>(Event_DpiControl_ValueChanged);
            w_dpiControl.SendCommitToDevice += new EventHandler<EventArgs>(Event_DpiControl_SendCommitToDevice);
            w_dpiControl.SendResetToDevice += new EventHandler<EventArgs>(Event_DpiControl_SendResetToDevice);
        }
        public void Uninitialize()
        {
            UnregisterEvents();
            DestroyReadMouseModeThread();
        }
        private void UnregisterEvents()
        {
            if (m_events != null)
            {
                m_events.LanguageChanged.Unregister(Event_LanguageChanged);
                m_events.DeviceChanged.Unregister(Event_DeviceChanged);
            }
            // Remove event hooks for mouse settings page
            w_precisionAimControl.ValueChanged -= new EventHandler<PrecisionAimEventArgs>(Event_PrecisionAimControl_ValueChanged);
            w_dpiControl.ModeChanged -= new EventHandler<DpiModeChangedEventArgs>(Event_DpiControl_ModeChanged);
            w_dpiControl.ValueChanged -= new EventHandler<DpiValueChangedEventArgs>(Event_DpiControl_ValueChanged);
            w_dpiControl.SendCommitToDevice -= new EventHandler<EventArgs>(Event_DpiControl_SendCommitToDevice);
            w_dpiControl.SendResetToDevice -= new EventHandler<EventArgs>(Event_DpiControl_SendResetToDevice);
        }
        #endregion
        #region Widget Event Handlers

        // Called when the full sliding widget changes its value
        private void Event_PrecisionAimControl_ValueChanged(object sender, PrecisionAimEventArgs e)
        {
            // Update mouse value if mouse is connected
            if (null != m_deviceDPI)
            {
                // One slider value drives both axes. ReadPrecisionSlider shows only X back.
                m_deviceDPI.PrecisionX = e.Value;
                m_deviceDPI.PrecisionY = e.Value;
            }
        }

        // Called when the Mouse LED spot Changes state
        private void Event_DpiControl_ModeChanged(object sender, DpiModeChangedEventArgs e)
        {
            // The LED graphic updates even with no mouse connected. Only the device write needs
            // the null check.
            w_dpiLed.SetDpiMode(e.mode);

            // Mode changed so make note
            if (null != m_deviceDPI)
            {
                m_deviceDPI.SetCurrentDpiMode((int)e.mode);
            }
        }

        // Called when the dpi slider bar moves
        private void Event_DpiControl_ValueChanged(object sender, DpiValueChangedEventArgs e)
        {
            if (null != m_deviceDPI)
            {
                m_deviceDPI.MouseDpi((int)e.mode, new DpiPair(e.x, e.y));
            }
        }

        // Called when the mouse reset button is clicked
        private void Event_DpiControl_SendResetToDevice(object sender, EventArgs e)
        {
            if (null != m_deviceDPI)
            {
                // The pauses give the mouse time to apply the reset and then the commit, before
                // the DPI values are read back into the sliders.
                m_deviceDPI.Reset();
                System.Threading.Thread.Sleep(100);
                m_deviceDPI.Commit();
                System.Threading.Thread.Sleep(25);
                ReadAndSetDpiFromMouse();
            }
        }
        private void Event_DpiControl_SendCommitToDevice(object sender, EventArgs e)
        {
            if (null != m_deviceDPI)
            {
                m_deviceDPI.Commit();
            }
        }
        #endregion

        #region Plugin Event Handlers
        private void Event_DeviceChanged(DeviceChangedArgs args)
        {
            // Check for disconnect
            if (null == args.Device)
            {
                // Disable page and clear out controllerDevice
                m_deviceDPI = null;
                return;
            }

            // This needs to be called as it will find this controller DPI capable and also get this installed
            OpenMouseAsDPIDevice(args.Device.LinkName);
        }
        #endregion

        #region LocalEventHandlers
        private void Event_LanguageChanged(NoArgs args)
        {
            ApplyLocalisationStrings();
        }
        #endregion

        #region MouseDevice

        private bool OpenMouseAsDPIDevice(string LinkName)
        {
            System.Guid alias = Zalvazo.Devices.TorontoDevice.GetAlias(LinkName);
            // Only a device with exactly this page's alias is opened. Anything else leaves
            // m_deviceDPI as it was.
            if (alias.CompareTo(m_controllerAlias) != 0)
            {
                return false;
            }
            m_deviceDPI = new DpiDevice(LinkName);

            return true;
        }
        #endregion
        #region Preview mouse DPI slider

        private bool ReadActionLockStatus()
        {
            // Storage for data
            byte[] buffer = new byte[1];

            // Check a valid device is plugged in
            if (null == m_deviceDPI)
            {
                return false;
            }

            // Read the action lock state
            m_deviceDPI.VendorCommandIn(0x90, 0x000, 0x76, buffer); // Read Command: 0x90  Null: 0x00 Bank: 0x03 Pos: 0x76 (118)

            // Parse it.
            if (buffer[0] > 0)
            {
                return true;
            }
            return false;
        }

        private void CreateReadMouseModeThread(DpiDevice device)
        {
            m_readMouseMode = new ReadMouseMode(device);
            m_readMouseMode.MouseModeChanged += new EventHandler<MouseModeEventArgs>(MouseModeChanged);
        }
        private void DestroyReadMouseModeThread()
        {
            // Shutdown read
            if (null != m_readMouseMode)
            {
                m_readMouseMode.Stop();
                m_readMouseMode.MouseModeChanged -= new EventHandler<MouseModeEventArgs>(MouseModeChanged);
                m_readMouseMode = null;
            }
        }

        /// <summary>
        /// Raised by the poller. Skips updates when the mode is already shown or the mouse reports
        /// NONE, so the slider page is not reset needlessly.
        /// </summary>
        private void MouseModeChanged(object sender, MouseModeEventArgs e)
        {
            DPI_Mode new_value = (DPI_Mode)e.Mode;

            if (new_value == w_dpiControl.CurrentDpiSetting.Mode)
            {
                return;
            }

            if (new_value != DPI_Mode.NONE)
            {
                w_dpiControl.SetPageMode(new_value);
            }
        }

        private DpiPair ReadDpiFromMouse(DPI_Mode mode)
        {
            if (null == m_deviceDPI)
            {
                return null;
            }
            return m_deviceDPI.MouseDpi((int)mode);
        }

        private DpiPair ReadPrecisionSlider()
        {
            if (null == m_deviceDPI)
            {
                return null;
            }
            int x = m_deviceDPI.PrecisionX;
            int y = m_deviceDPI.PrecisionY;
            // A negative value on either axis is treated as a failed read, and the slider keeps
            // its current position.
            if (0 > x || 0 > y)
            {
                return null;
            }

            return new DpiPair(x, y);
        }

        private void ReadAndSetDpiFromMouse()
        {
            DpiPair local_value = null;

            // Get and set low dpi
            local_value = ReadDpiFromMouse(DPI_Mode.LOW);
            // A null pair comes back when no device is connected. Handling that case is left to
            // SetDpiValues.
            w_dpiControl.SetDpiValues(DPI_Mode.LOW, local_value);

            // Get and set medium dpi
            local_value = ReadDpiFromMouse(DPI_Mode.MED);
            w_dpiControl.SetDpiValues(DPI_Mode.MED, local_value);

            // Get and set high dpi
            local_value = ReadDpiFromMouse(DPI_Mode.HIGH);
            w_dpiControl.SetDpiValues(DPI_Mode.HIGH, local_value);

            // Get and set extreme dpi
            local_value = ReadDpiFromMouse(DPI_Mode.EXT);
            w_dpiControl.SetDpiValues(DPI_Mode.EXT, local_value);

            // Read up full slider present values 
            local_value = ReadPrecisionSlider();
            if (null != local_value)
            {
                // This will show the right thumb position.
                w_precisionAimControl.Value = local_value.X;
            }
        }

        #endregion
        #region Widget Event Handlers
        private void Event_ResetToDefaults_Click(object sender, RoutedEventArgs e)
        {
            // The same restore, pause, commit and pause sequence as the DPI reset. The read-back
            // then refreshes the colour spots and the visibility of the reset button.
            SendResetToColourDefaults();
            System.Threading.Thread.Sleep(25);
            SendSaveToEeprom();
            System.Threading.Thread.Sleep(25);
            ReadColoursFromMouse();
        }

        private void Event_questionDpi_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            w_dpiControl.ShowHelp = true;
        }

        private void Event_questionDpi_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            w_dpiControl.ShowHelp = false;
        }

        private void Event_questionPrecision_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            w_precisionAimControl.ShowHelp = true;
        }

        private void Event_questionPrecision_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            w_precisionAimControl.ShowHelp = false;
        }

        private void SendResetToColourDefaults()
        {
            if (null == m_deviceDPI)
            {
                return;
            }
            // Index 0 at position 0x1B8 is the colour-defaults reset command. Unlike a colour
            // write, it sends no data.
            m_deviceDPI.VendorCommandOut(0x91, 0, 0x01B8);
        }

        private void SendSaveToEeprom()
        {
            if (null == m_deviceDPI)
            {
                return;
            }
           m_deviceDPI.Commit();
        }

        private void SetDefaultColours()
        {
            // Defaults 0 to 2 go to the left spots and 3 to 5 to the right, matching the index
            // order of CheckForDeviationFromDefaultColoursAndSetResetButtonVisivility. The left
            // and right defaults are identical, so the order does not change the result.
            w_colourSpotLeftNormal.SetColour(m_defaultColours[0]);
            w_colourSpotLeftUnlatched.SetColour(m_defaultColours[1]);
            w_colourSpotLeftLatched.SetColour(m_defaultColours[2]);

            w_colourSpotRightNormal.SetColour(m_defaultColours[3]);
            w_colourSpotRightUnlatched.SetColour(m_defaultColours[4]);
            w_colourSpotRightLatched.SetColour(m_defaultColours[5]);
        }

        #region Colour spot button handlers
        private void ReadColoursFromMouse()
        {
            // Is the colour picker visible
            if (Visibility.Visible == m_colourPicker.Visibility)
            {
                // Skipped while the picker is open, so a reconnect cannot overwrite a colour being
                // edited or the preview state.
                return;
            }

            // Set all the colours to defaults first to make sure the current colours are obviously different.
            SetDefaultColours();

            // Read all the stored lighting colours/
            Color local_result = new Color();
            // Device index 0 is right-normal and index 3 is left-normal. This mapping must match
            // WriteColoursToMouse.
            if (ReadColourFromMouse(0, ref local_result))
            {
                w_colourSpotRightNormal.Colour = local_result;
            }
            if (ReadColourFromMouse(1, ref local_result))
            {
                w_colourSpotRightUnlatched.Colour = local_result;
            }
            if (ReadColourFromMouse(2, ref local_result))
            {
                w_colourSpotRightLatched.Colour = local_result;
            }
            if (ReadColourFromMouse(3, ref local_result))
            {
                w_colourSpotLeftNormal.Colour = local_result;
            }
            if (ReadColourFromMouse(4, ref local_result))
            {
                w_colourSpotLeftUnlatched.Colour = local_result;
            }
            if (ReadColourFromMouse(5, ref local_result))
            {
                w_colourSpotLeftLatched.Colour = local_result;
            }

            // Check to see if reset button needs to be shown
            CheckForDeviationFromDefaultColoursAndSetResetButtonVisivility();
        }

        private void CheckForDeviationFromDefaultColoursAndSetResetButtonVisivility()
        {
            if ((w_colourSpotLeftNormal.Colour != m_defaultColours[0]) ||
                (w_colourSpotLeftUnlatched.Colour != m_defaultColours[1]) ||
                (w_colourSpotLeftLatched.Colour != m_defaultColours[2]) ||
                (w_colourSpotRightNormal.Colour != m_defaultColours[3]) ||
                (w_colourSpotRightUnlatched.Colour != m_defaultColours[4]) ||
                (w_colourSpotRightLatched.Colour != m_defaultColours[5]))
            {
                // The storyboard makes the button visible at time zero and then fades it in. The
                // hide storyboard fades it out and collapses it at 0.25 s, so the button never
                // catches clicks while invisible.
                ShowResetButton_BeginStoryboard.Storyboard.Begin();
            }
            else
            {
                HideResetButton_BeginStoryboard.Storyboard.Begin();
            }
        }
        private bool ReadColourFromMouse(UInt16 index, ref System.Windows.Media.Color readColour)
        {
            bool success = false;

            // Default the ref result value
            readColour = System.Windows.Media.Colors.Transparent;

            // Check a valid device is plugged in
            if (null == m_deviceDPI)
            {
                return success;
            }

            byte[] data = new byte[3];
            if (m_deviceDPI.VendorCommandIn(0x90, index, 0xB8, data))
            {
                success = true;
                // The three bytes come from the device in R, G, B order. Alpha is forced to fully
                // opaque.
                readColour = System.Windows.Media.Color.FromArgb(255, data[0], data[1], data[2]);
            }
            return success;
        }

        private void WriteColoursToMouse()
        {
            WriteColourToMouse(0, w_colourSpotRightNormal.Colour);
            WriteColourToMouse(1, w_colourSpotRightUnlatched.Colour);
            WriteColourToMouse(2, w_colourSpotRightLatched.Colour);
                                    
            WriteColourToMouse(3, w_colourSpotLeftNormal.Colour);
            WriteColourToMouse(4, w_colourSpotLeftUnlatched.Colour);
            WriteColourToMouse(5, w_colourSpotLeftLatched.Colour);

            // Save changes to Eeprom
            SendSaveToEeprom();
        }

        private bool WriteColourToMouse(UInt16 index, System.Windows.Media.Color newColour)
        {
            if (null == m_deviceDPI)
            {
                return false;
            }
            byte[] data = new byte[3];
            data[0] = newColour.R;
            data[1] = newColour.G;
            data[2] = newColour.B;

            // Write the colour
            return m_deviceDPI.VendorCommandOut(0x91, index, 0x00B8, data);
        }

        /// <summary>
        /// The sender comes from the XAML as one of the six ColourSpotButtons. A null cast still
        /// opens the picker, and OK then ignores the result.
        /// </summary>
        private void Event_ColourSpot_Click(object sender, EventArgs e)
        {
            ShowColourPicker(true, sender as ColourSpotButton);
        }
        private void Event_ColourPicker_Cancel(object sender, EventArgs e)
        {
            // Write mouse back to old known state
            WriteColoursToMouse();
            ShowColourPicker(false, null);
        }

        private void Event_ColourPicker_OK(object sender, EventArgs e)
        {
            if (m_editingColourButton != null)
            {
                // Only the edited spot takes the new colour. All six are written, so the other
                // slots undo any preview on them.
                m_editingColourButton.Colour = m_colourPicker.Colour;
                // This will update the mouse and save the values to Eeprom
                WriteColoursToMouse();
            }
            ShowColourPicker(false, null);

            // Check to see if reset button needs to be shown
            CheckForDeviationFromDefaultColoursAndSetResetButtonVisivility();
        }

        private void ShowColourPicker(bool show, ColourSpotButton colourButton)
        {
            // Show it
            if (show)
            {
                // Show PopUp background and let it take mouse clicks
                m_brandRoot.FadeBackground.IsHitTestVisible = true;
                m_brandRoot.FadeBackground.Opacity = 0.5;

                // If the value is real then load the original state.
                if (null != colourButton)
                {
                    m_colourPicker.Colour = colourButton.Colour;
                }

                // Remember where it was pressed
                m_editingColourButton = colourButton;

                m_colourPicker.Visibility = Visibility.Visible;
            }
            else
            {
                // Hide it
                m_brandRoot.FadeBackground.IsHitTestVisible = false;
                m_brandRoot.FadeBackground.Opacity = 0.0;
                m_colourPicker.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        private void Event_setActionLockOn_Click(object sender, RoutedEventArgs e)
        {
            // The property setter ignores the click when the state is unchanged or no device is
            // connected.
            m_actionLockOn = true;
        }

        private void Event_setActionLockOff_Click(object sender, RoutedEventArgs e)
        {
            m_actionLockOn = false;
        }
        #endregion
    }
}
