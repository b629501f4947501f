/*
 * Lets the user view and change the three mode colours of one device, the one whose alias equals
 * m_controllerAlias, and saves them on it. Assigning m_device is the hub: a device enables the
 * grid and reads the colours into the three colour spots, while null disables it. A colour spot
 * click opens a shared ColourPicker laid over the brand root panel; OK or Cancel writes all three
 * spot colours followed by a save command. Profile events reopen the device on device changes and
 * relocalise on language changes, until a seed change unregisters them.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Branding.BaseBrands.Cyborg.Interfaces;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo;
using Media = System.Windows.Media;

namespace Strike5.Components.Lighting
{
    public partial class Lighting : UserControl
    {
        /// <summary>
        /// OpenDevice compares against this alias; only a device reporting this exact GUID is
        /// opened.
        /// </summary>
        private Guid m_controllerAlias = new Guid("92dd6d76-858b-4408-a8ae-89376599e0b7");
        private ColourPicker m_colourPicker = new ColourPicker();
        private ColourSpotButton m_editingColourButton;
        private ILighting m_brandRoot;
        private TabItem m_parentTab;
        private IProfileEvents m_events;
        private ZalvazoDevice _device;
        /// <summary>
        /// The setter has side effects: assigning a device enables the page and immediately
        /// performs three reads, while assigning null only disables it. Event_DeviceChanged relies
        /// on this by setting null first.
        /// </summary>
        private ZalvazoDevice m_device
        {
            get
            {
                return this._device;
            }
            set
            {
                this._device = value;

                if (value != null)
                {
                    this.EnableLightingPage();
                    this.ReadColoursFromDevice();
                }
                else
                {
                    this.DisableLightingPage();
                }
            }
        }
        /// <summary>
        /// Opaque red, blue and magenta for modes 1 to 3, with index i serving mode i+1. Read-back
        /// colours get alpha 255 so they can equal these and hide the reset button.
        /// </summary>
        private Media.Color[] m_defaultColours =  { 
                                                    new Media.Color() { R = 255, G = 0, B = 0, A = 255 },
                                                    new Media.Color() { R = 0, G = 0, B = 255, A = 255 },
                                                    new Media.Color() { R = 255, G = 0, B = 255, A = 255 }
                                                  };
        public Lighting(ILighting brandRoot, TabItem parentTab)
        {

            this.InitializeComponent();

            this.m_brandRoot = brandRoot;
            this.m_parentTab = parentTab;
            this.m_events = Zalvazo.ProfileEvents.EventsInstance.Events;

            Panel rootControl = this.m_brandRoot.RootPanel;
            // The picker is added to the brand root panel, not to this control, and given ZIndex
            // 65535 so it draws above that panel's other children. It stays collapsed until a
            // colour spot is clicked.
            rootControl.Children.Add(this.m_colourPicker);
            Panel.SetZIndex(this.m_colourPicker, 65535);
            this.m_colourPicker.Visibility = Visibility.Collapsed;
            this.m_colourPicker.HorizontalAlignment = HorizontalAlignment.Left;
            this.m_colourPicker.VerticalAlignment = VerticalAlignment.Top;
            this.m_colourPicker.Margin = new Thickness(100, 75, 0, 0);
            this.m_colourPicker.OK += this.Event_ColourPicker_OK;
            this.m_colourPicker.Cancel += this.Event_ColourPicker_Cancel;

            // Defaults are shown until OnApplyTemplate or a device change opens a device and reads
            // the real values.
            this.SetDefaultColours();

            this.ApplyLocalizationStrings();
            this.InitEvents();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Disabled before the lookup so the page stays inert when no matching device is
            // plugged in.
            this.DisableLightingPage();
            Device foundDevice = Zalvazo.DeviceSeeds.Seeds.Instance.FindPluggedInDeviceWithAlias(this.m_controllerAlias);
            if (foundDevice != null)
            {
                this.OpenDevice(foundDevice.LinkName);
            }
        }

        private void ApplyLocalizationStrings()
        {
            this.m_parentTab.Header = Pr0fileEditorForms.Localize.Lighting.ToUpper();
            this.w_description.Content = Pr0fileEditorForms.Localize.Strike5LightingTitle.ToUpper();

            this.w_resetButton.Content = Pr0fileEditorForms.Localize.ResetToDefaults.ToUpper();

            this.w_mode1Label.Content = ( Pr0fileEditorForms.Localize.Mode + " 1" ).ToUpper();
            this.w_mode2Label.Content = ( Pr0fileEditorForms.Localize.Mode + " 2" ).ToUpper();
            this.w_mode3Label.Content = ( Pr0fileEditorForms.Localize.Mode + " 3" ).ToUpper();

            System.Drawing.Bitmap lightingAdj = Pr0fileEditorForms.Localize.Image_LightingAdjustment;
            this.w_lightingHelp.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource( lightingAdj );          
            this.w_lightingHelp.Width = lightingAdj.Width;
            this.w_lightingHelp.Height = lightingAdj.Height;
        }

        private void InitEvents()
        {
            if (this.m_events != null)
            {
                this.m_events.LanguageChanged.Register(new Handler<NoArgs>(this.Event_LanguageChanged));
                this.m_events.DeviceChanged.Register(new Handler<DeviceChangedArgs>(this.Event_DeviceChanged));
                this.m_events.SeedChanged.Register(new Handler<SeedChangedArgs>(this.Event_SeedChanged));
            }
        }

        private void UnregisterEvents()
        {
            if (this.m_events != null)
            {
                this.m_events.LanguageChanged.Unregister(new Handler<NoArgs>(this.Event_LanguageChanged));
                this.m_events.DeviceChanged.Unregister(new Handler<DeviceChangedArgs>(this.Event_DeviceChanged));
                this.m_events.SeedChanged.Unregister(new Handler<SeedChangedArgs>(this.Event_SeedChanged));
            }
        }

        private bool OpenDevice(string linkName)
        {
            // GetAlias yields a Guid compared with CompareTo. Any non-zero result means a
            // different controller, and m_device is left untouched, which is null after
            // Event_DeviceChanged.
            if (TorontoDevice.GetAlias(linkName).CompareTo(this.m_controllerAlias) != 0)
            {
                return false;
            }

            this.m_device = new ZalvazoDevice(linkName);
            return true;
        }

        private void EnableLightingPage()
        {
            this.w_lightingGrid.IsEnabled = true;
        }

        private void DisableLightingPage()
        {
            this.w_lightingGrid.IsEnabled = false;
        }

        private void ColourPicker(bool show, ColourSpotButton colourButton)
        {
            if (show)
            {
                // Making the fade layer hit-testable blocks clicks on controls behind the picker
                // while it is open.
                this.m_brandRoot.FadeBackground.IsHitTestVisible = true;
                this.m_brandRoot.FadeBackground.Opacity = 0.5;

                if (colourButton != null)
                {
                    // A null button, from a sender that was not a ColourSpotButton, leaves the
                    // picker on its previous colour and makes OK change no colour.
                    this.m_colourPicker.Colour = colourButton.Colour;
                }

                this.m_editingColourButton = colourButton;
                this.m_colourPicker.Visibility = Visibility.Visible;
            }
            else
            {
                this.m_brandRoot.FadeBackground.IsHitTestVisible = false;
                this.m_brandRoot.FadeBackground.Opacity = 0;
                // m_editingColourButton is not cleared on hide; the next show overwrites it.
                this.m_colourPicker.Visibility = Visibility.Collapsed;
            }
        }

        // Call to write down all mode's colours
        private void WriteColoursToDevice()
        {
            if (this.m_device == null)
            {
                return;
            }

            // The three write results are not checked; the save is sent even if one of them fails.
            this.WriteColourToDevice((ushort)1, this.w_mode1ColourSpot.Colour); 
            this.WriteColourToDevice((ushort)2, this.w_mode2ColourSpot.Colour); 
            this.WriteColourToDevice((ushort)3, this.w_mode3ColourSpot.Colour);

            this.SendSaveToEeprom();
        }
            
        // Writes down a particular mode colour
        // modes( index 1-3 )
        // only final values being sent (alpha is ignored)
        // if it fails it returns false (does not throw)
        private bool WriteColourToDevice(ushort index, Media.Color newColour)
        {
            if (this.m_device == null)
            {
                return false;
            }

            // Example: opaque magenta becomes {255, 0, 255}, sent with the same 184 value the
            // reads use.
            byte[] data = { newColour.R, newColour.G, newColour.B };
            return this.m_device.VendorCommandOut((byte)0x91, index, (ushort)184, data);
        }

        private void ReadColoursFromDevice()
        {
            // If the control is visible, it means it's hijacking colour buttons so we don't overwrite their state.
            if (this.m_colourPicker.Visibility == Visibility.Visible)
            {
                return;
            }

            // Defaults go in first, so any mode whose read fails keeps its default colour; each
            // mode is read independently. With no device it returns before the reset-button check.
            this.SetDefaultColours();
            if (this.m_device == null)
            {
                return;
            }

            Media.Color readColour;
            if (this.ReadColourFromDevice((ushort)1, out readColour))
            {
                this.w_mode1ColourSpot.Colour = readColour;
            }

            if (this.ReadColourFromDevice((ushort)2, out readColour))
            {
                this.w_mode2ColourSpot.Colour = readColour;
            }

            if (this.ReadColourFromDevice((ushort)3, out readColour))
            {
                this.w_mode3ColourSpot.Colour = readColour;
            }

            CheckForDeviationFromDefaultColoursAndSetResetButtonVisivility();
        }

        private bool ReadColourFromDevice(ushort index, out Media.Color readColour)
        {
            bool success = false;
            // On failure the out value is Transparent and false is returned. On success alpha is
            // forced to 255, so a device returning {255, 0, 0} yields a colour equal to
            // m_defaultColours[0].
            readColour = Colors.Transparent;
            if (this.m_device == null)
            {
                return success;
            }

            byte[] data = new byte[3];
            if (this.m_device.VendorCommandIn((byte)0x90, index, (ushort)184, data))
            {
                success = true;
                readColour = Media.Color.FromArgb(255, data[0], data[1], data[2]);
            }
            return success;
        }

        private void SetDefaultColours()
        {
            this.w_mode1ColourSpot.SetColour(this.m_defaultColours[0]);
            this.w_mode2ColourSpot.SetColour(this.m_defaultColours[1]);
            this.w_mode3ColourSpot.SetColour(this.m_defaultColours[2]);
        }

        private void CheckForDeviationFromDefaultColoursAndSetResetButtonVisivility()
        {
            // Check for deviation from the defaultColours.
            if( this.w_mode1ColourSpot.Colour != this.m_defaultColours[0] ||
                this.w_mode2ColourSpot.Colour != this.m_defaultColours[1] ||
                this.w_mode3ColourSpot.Colour != this.m_defaultColours[2])
            {
                // A single differing mode is enough to play the show storyboard; the hide
                // storyboard plays only when all three match. This animates the button only and
                // does not change IsEnabled.
                this.ShowResetButton_BeginStoryboard.Storyboard.Begin();
            }
            else
            {
                this.HideResetButton_BeginStoryboard.Storyboard.Begin();
            }


        }

        // Send the command to make colour current values to persist in eeprom.
        private void SendSaveToEeprom()
        {
            if (this.m_device == null)
            {
                return;
            }
            this.m_device.VendorCommandOut((byte)0x91, 81, (ushort)112);
        }

        // Send the command to reset the colour values currently in the ram of the led.
        private void SendResetToLedDefaultColours()
        {
            if (this.m_device == null)
            {
                return;
            }
            this.m_device.VendorCommandOut((byte)0x91, 0, (ushort)440);
        }

        // Events ----------------------------------------------------
        private void Event_LanguageChanged(NoArgs args)
        {
            this.ApplyLocalizationStrings();
        }

        private void Event_DeviceChanged(DeviceChangedArgs args)
        {
            // Cleared first, which disables the page, so a removed or non-matching device leaves
            // it disabled. OpenDevice then re-enables the page and re-reads only for the aliased
            // controller.
            this.m_device = null;

            if (args.Device == null)
            {
                return;
            }

            this.OpenDevice(args.Device.LinkName);
        }
        private void Event_SeedChanged(SeedChangedArgs args)
        {
            // After a seed change all three profile handlers are unregistered, so later language
            // and device changes no longer reach this control.
            this.UnregisterEvents();
        }

        private void Event_ColourSpot_Click(object sender, EventArgs e)
        {
            this.ColourPicker(true, sender as ColourSpotButton);
        }

        private void Event_ColourPicker_Cancel(object sender, EventArgs e)
        {
            // The m_colourPicker writes out the alpha colour to the LED when users are toying with it etc.
            // when they cancel this means that they probably hate what the change looks like.
            this.WriteColoursToDevice();
            this.ColourPicker(false, null);
        }

        private void Event_ColourPicker_OK(object sender, EventArgs e)
        {
            if (this.m_editingColourButton != null)
            {
                // Only the edited spot changes, but all three colours are written and saved.
                // w_resetButton is re-enabled because a previous reset leaves it disabled.
                this.m_editingColourButton.Colour = this.m_colourPicker.Colour;
                this.WriteColoursToDevice();
                this.w_resetButton.IsEnabled = true;
            }

            this.ColourPicker(false, null);
        }

        private void Event_ResetToDefaults_Click( object sender, RoutedEventArgs e )
        {
            // The spots return to their defaults even with no device attached; in that case
            // nothing is sent and the button stays disabled.
            this.w_resetButton.IsEnabled = false;
            this.SetDefaultColours();

            if (this.m_device == null)
            {
                return;
            }

            this.SendResetToLedDefaultColours();
            this.SendSaveToEeprom();
            
            // Blocks the UI thread for 25 ms between the save command and the read-back. The read
            // then replaces the defaults with the device's values and re-runs the reset-button
            // check.
            Thread.Sleep(25);
            this.ReadColoursFromDevice();     
       }

        private void Event_ResetToDefaults_IsEnabledChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            // Visibility follows IsEnabled: enabled plays the show storyboard and disabled plays
            // the hide one, the same storyboards the deviation check uses.
            if (this.w_resetButton.IsEnabled)
            {
                this.ShowResetButton_BeginStoryboard.Storyboard.Begin();
            }
            else
            {
                this.HideResetButton_BeginStoryboard.Storyboard.Begin();
            }
        }
    }
}
