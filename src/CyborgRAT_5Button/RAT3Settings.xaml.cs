/*
 * Lets the user view and edit four DPI presets of a mouse and writes them back to the device.
 * SetRatEdition chooses a slider style, a controller alias and a product image.
 * OpenMouseAsDPIDevice opens a device only when its alias matches that controller alias and no
 * device is open yet, and ReadAndSetDpiFromMouse then loads the device's four presets into m_dpi1
 * to m_dpi4. The radio buttons, the mouse's own mode changes and SetPageDPIMode choose which
 * preset the slider edits through m_currentDPISetting; slider moves write into that preset, and
 * Apply sends all four back with one Commit. OnApplyTemplate has to run before device reads,
 * because it sets the starting preset, the slider range used for clamping and the storyboard used
 * for animating.
 */
namespace CyborgRAT_5Button
{
    using System;
    using System.Drawing.Drawing2D;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Pr0fileEditorForms;
    using Zalvazo.CustomArgs;
    using Zalvazo.DeviceSeeds;
    using Zalvazo.Devices;
    using Zalvazo.Events;
    using Zalvazo.Helpers;
    using Zalvazo.Interfaces;

	/// <summary>
	/// Interaction logic for RAT3Settings.xaml
	/// </summary>
	public partial class RAT3Settings : UserControl, IWPFSettingsPage
	{
        /// <summary>
        /// Editions the page can be set up for; SetRatEdition also stores the edition on
        /// DPISettingValues.RatEdition, which decides the slider range and how the value is
        /// displayed.
        /// </summary>
        public enum RatEdition
        {
            Rat3 = 0,
            Rat3_3500,
            Rat3_3500_GalraZo
        }

		/// <summary>
		/// Device used for DPI reads and writes; null means no matching mouse is open, and the
		/// device read and write methods then do nothing.
		/// </summary>
		private DpiDevice    m_deviceDPI = null;
		/// <summary>
		/// Reports mode changes from the open device; created with m_deviceDPI and stopped when
		/// that device closes or the page is uninitialized.
		/// </summary>
		private ReadMouseMode m_readMouseMode = null;
		/// <summary>
		/// Preset the slider edits; OnApplyTemplate sets it to m_dpi1, and afterwards
		/// SetPageDPIMode sets it to the preset held by a radio button.
		/// </summary>
		private DPISettingValues  m_currentDPISetting;
		/// <summary>
		/// Each preset is also the Content of one radio button, so SetPageDPIMode and
		/// DPIRadioButton_Checked can recover the preset from its button.
		/// </summary>
		private DPISettingValues  m_dpi1;
		private DPISettingValues  m_dpi2;
		private DPISettingValues  m_dpi3;
		private DPISettingValues  m_dpi4;
        private DoubleAnimation m_animDpi;
        private Storyboard      m_animSBDpi;
        /// <summary>
        /// True while the storyboard moves the slider, so the ValueChanged handler does not store
        /// in-between values or enable Apply.
        /// </summary>
        private bool            m_dpiAnimRunning;
		private IProfileEvents  m_events;

		/// <summary>
		/// Alias a device must report to be opened; starts with the same value the Rat3 case sets,
		/// SetRatEdition replaces it, and SetDefaults switches on its string form.
		/// </summary>
		private Guid       m_controllerAlias = new Guid("447d7623-0a5b-48ba-8bb1-f608ce4d4ca4");

        /// <summary>
        /// Single pair reused for every write; SetDpiToMouse overwrites both fields before each Dpi
        /// call.
        /// </summary>
        private DpiPair m_dpiPair;

        public RAT3Settings()
        {
            this.InitializeComponent();
            this.ApplyLocalisationStrings();

			dpiSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(dpiSlider_ValueChanged);

            // Each preset carries its mode, which DPIRadioButton_Checked reads back from the
            // button content.
            m_dpi1 = new DPISettingValues(DPI_Mode.Mode1);
            m_dpi2 = new DPISettingValues(DPI_Mode.Mode2);
            m_dpi3 = new DPISettingValues(DPI_Mode.Mode3);
            m_dpi4 = new DPISettingValues(DPI_Mode.Mode4);
            DPIRadioButton1.Content = m_dpi1;
            DPIRadioButton2.Content = m_dpi2;
            DPIRadioButton3.Content = m_dpi3;
            DPIRadioButton4.Content = m_dpi4;

            DPIRadioButton1.Checked += new RoutedEventHandler(DPIRadioButton_Checked);
            DPIRadioButton2.Checked += new RoutedEventHandler(DPIRadioButton_Checked);
            DPIRadioButton3.Checked += new RoutedEventHandler(DPIRadioButton_Checked);
            DPIRadioButton4.Checked += new RoutedEventHandler(DPIRadioButton_Checked);

            // The Mode 1 LED starts lit to match the first radio button, which OnApplyTemplate
            // checks.
            DPI_LED_1.Visibility = Visibility.Visible;
            DPI_LED_2.Visibility = Visibility.Hidden;
            DPI_LED_3.Visibility = Visibility.Hidden;
            DPI_LED_4.Visibility = Visibility.Hidden;

            m_dpiPair = new DpiPair();

            this.Loaded += new System.Windows.RoutedEventHandler(Settings_Loaded);
			this.Unloaded += new System.Windows.RoutedEventHandler(Settings_Unloaded);
        }

        public void SetRatEdition(RatEdition rat)
        {
			SetRatEdition(rat, 1);
        }

		/// <summary>
		/// For the GalraZo edition, type 2, 3 and 4 choose the gloss black, red and white images.
		/// Any other value, including the 1 passed by the one-argument overload, shows the plain
		/// image.
		/// </summary>
		public void SetRatEdition(RatEdition rat, ushort type)
		{
			// All five images are hidden first, so a previous edition's image does not stay
			// visible next to the new one.
			w_rat3Image.Visibility               = Visibility.Hidden;
			w_galraZoRat3Image.Visibility        = Visibility.Hidden;
			w_galraZoRat3GlossBlackImage.Visibility = Visibility.Hidden;
			w_galraZoRat3GlossRedImage.Visibility   = Visibility.Hidden;
			w_galraZoRat3GlossWhiteImage.Visibility = Visibility.Hidden;

			switch(rat)
			{
			case RatEdition.Rat3:
				dpiSlider.Style               = (Style)this.FindResource("3200DpiSliderStyle");
				m_controllerAlias             = new Guid("447d7623-0a5b-48ba-8bb1-f608ce4d4ca4");
				w_rat3Image.Visibility        = Visibility.Visible;
				// Set on the type, so the edition is shared by every DPISettingValues and later
				// read by OnApplyTemplate and dpiSlider_ValueChanged.
				DPISettingValues.RatEdition   = rat;
				break;

			case RatEdition.Rat3_3500:
				dpiSlider.Style               = (Style)this.FindResource("3500DpiSliderStyle");
				m_controllerAlias             = new Guid("7ef980a4-0727-47f8-857c-8d67979da1e2");
				w_rat3Image.Visibility        = Visibility.Visible;
				DPISettingValues.RatEdition   = rat;
				break;

			case RatEdition.Rat3_3500_GalraZo:
				dpiSlider.Style               = (Style)this.FindResource("3500DpiSliderStyle");
				m_controllerAlias             = new Guid("a8020a45-78a7-4a6f-9a6b-ab51793091dd");
				DPISettingValues.RatEdition   = rat;

				switch(type)
				{
				case (ushort)Controller.GalraZoRat3Types.GlossBlack:
					w_galraZoRat3GlossBlackImage.Visibility = Visibility.Visible;
					break;
				case (ushort)Controller.GalraZoRat3Types.GlossRed:
					w_galraZoRat3GlossRedImage.Visibility   = Visibility.Visible;
					break;
				case (ushort)Controller.GalraZoRat3Types.GlossWhite:
					w_galraZoRat3GlossWhiteImage.Visibility = Visibility.Visible;
					break;
				default:
					w_galraZoRat3Image.Visibility = Visibility.Visible;
					break;
				}
            
				break;
			}

			// With the new alias, try the mouse that is already plugged in; OpenMouseAsDPIDevice
			// returns false without reading if a device is already open.
			if(Seeds.Instance.PluggedInSeed != null)
			{
				if(OpenMouseAsDPIDevice(Seeds.Instance.PluggedInSeed.LinkName))
				{
					ReadAndSetDpiFromMouse();
				}
			}

			if(Seeds.Instance.CurSeedPluggedIn == true)
			{
				this.IsEnabled = true;
			}
		}

		private void Settings_Loaded(object sender, RoutedEventArgs e)
		{
			if (m_deviceDPI == null)
			{
				return;
			}

			// A hidden page skips the device read; the EditorGotFocus handler or a later load
			// refreshes the presets.
			if (this.Visibility != Visibility.Visible)
			{
				return;
			}

			ReadAndSetDpiFromMouse();
		}

		private void Settings_Unloaded(object sender, RoutedEventArgs e)
		{
		}

        /// <summary>
        /// The preset, and with it the mode, is taken from the checked button's Content.
        /// </summary>
        private void DPIRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            if (rb != null)
            {
                DPISettingValues dpiValues = rb.Content as DPISettingValues;
                this.SetPageDPIMode(dpiValues.Mode);
            }
        }

        /// <summary>
        /// Makes mode the edited preset: records it, checks its button, moves the slider to its
        /// value and lights only its LED. Example: Mode3 sets m_currentDPISetting to m_dpi3, checks
        /// DPIRadioButton3 and leaves DPI_LED_3 as the only visible LED.
        /// </summary>
        private void SetPageDPIMode(DPI_Mode mode)
        {
            switch (mode)
            {
                case DPI_Mode.Mode1:
                    m_currentDPISetting = DPIRadioButton1.Content as DPISettingValues;
                    DPIRadioButton1.IsChecked = true;
                    break;
                case DPI_Mode.Mode2:
                    m_currentDPISetting = DPIRadioButton2.Content as DPISettingValues;
                    DPIRadioButton2.IsChecked = true;
                    break;
                case DPI_Mode.Mode3:
                    m_currentDPISetting = DPIRadioButton3.Content as DPISettingValues;
                    DPIRadioButton3.IsChecked = true;
                    break;
                case DPI_Mode.Mode4:
                    m_currentDPISetting = DPIRadioButton4.Content as DPISettingValues;
                    DPIRadioButton4.IsChecked = true;
                    break;
            }

            AnimateToNewValues(m_currentDPISetting.Dpi_Value);

            // All LEDs are hidden first so that only the current mode's LED remains visible.
            DPI_LED_1.Visibility = Visibility.Hidden;
            DPI_LED_2.Visibility = Visibility.Hidden;
            DPI_LED_3.Visibility = Visibility.Hidden;
            DPI_LED_4.Visibility = Visibility.Hidden;

            switch (m_currentDPISetting.Mode)
            {
                case DPI_Mode.Mode1:
                    DPI_LED_1.Visibility = Visibility.Visible;
                    break;
                case DPI_Mode.Mode2:
                    DPI_LED_2.Visibility = Visibility.Visible;
                    break;
                case DPI_Mode.Mode3:
                    DPI_LED_3.Visibility = Visibility.Visible;
                    break;
                case DPI_Mode.Mode4:
                    DPI_LED_4.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Runs at construction, from OnApplyTemplate and on every language change; a label keeps
        /// its current text when the localized string is null.
        /// </summary>
        public void ApplyLocalisationStrings()
        {
            label_DPISettings.Content = GetLocaleString((string)label_DPISettings.Content, Localize.DPISettings, true);
            resetToDefaults.Content = GetLocaleString((string)resetToDefaults.Content, Localize.ResetToDefaults);
            applyButton.Content = GetLocaleString((string)applyButton.Content, Localize.Apply);
            w_info.Source = ImageHelpers.ConvertToBitmapSource(Localize.Image_SingleDpiSlider);
            w_info.Width    = (double)Localize.Image_SingleDpiSlider.Width;
            w_info.Height = (double)Localize.Image_SingleDpiSlider.Height;
        }

        private string GetLocaleString(string defaultString, string newString)
        {
            return GetLocaleString(defaultString, newString, false);
        }

        /// <summary>
        /// Returns newString when it is not null, otherwise defaultString, and upper-cases the
        /// result on request. Example: with newString null and uppercase true, a label text "Dpi"
        /// becomes "DPI".
        /// </summary>
        private string GetLocaleString(string defaultString, string newString, bool uppercase)
        {
            string locStr = defaultString;
            if (newString != null)
                locStr = newString;
            if (uppercase)
                locStr = locStr.ToUpper();
            return locStr;
        } 

		/// <summary>
		/// Explicit interface member that only allows setting; the value goes straight to the
		/// control's IsEnabled.
		/// </summary>
		bool IWPFSettingsPage.IsEnabled
		{
			set { this.IsEnabled = value; }
		}

        /// <summary>
        /// Called at the end of OnApplyTemplate and undone by Uninitialize; if the events source is
        /// null nothing is registered and UnregisterEvents returns early.
        /// </summary>
        public void InitEvents()
		{
            m_events = Zalvazo.ProfileEvents.EventsInstance.Events;
			if (m_events != null)
			{
                m_events.HidDeviceOpened.Register(Handler_HidDeviceOpened);
                m_events.HidDeviceClosed.Register(Handler_HidDeviceClosed);
                m_events.EditorGotFocus.Register(Handler_EditorGotFocus);
                m_events.LanguageChanged.Register(Handler_LanguageChanged);
            }
		}

		public void Uninitialize()
		{
			UnregisterEvents();
		}

		private void UnregisterEvents()
		{
			if(m_events == null)
				return;

            m_events.HidDeviceOpened.Unregister(Handler_HidDeviceOpened);
            m_events.HidDeviceClosed.Unregister(Handler_HidDeviceClosed);
            m_events.EditorGotFocus.Unregister(Handler_EditorGotFocus);
            m_events.LanguageChanged.Unregister(Handler_LanguageChanged);
            // The reader started by OpenMouseAsDPIDevice is stopped together with the event
            // handlers.
            if (m_readMouseMode != null)
                m_readMouseMode.Stop();
		}

        /// <summary>
        /// Handler for the HidDeviceOpened event
        /// </summary>
        private void Handler_HidDeviceOpened(HidDeviceOpenedArgs args)
        {
            // Opening succeeds only for a matching alias while no device is open, so another
            // matching mouse is ignored while one is in use.
            if (OpenMouseAsDPIDevice(args.HidDevice.LinkName))
            {
                ReadAndSetDpiFromMouse();
            }
        }

        /// <summary>
        /// Handler for the HidDeviceClosed event
        /// </summary>
        private void Handler_HidDeviceClosed(HidDeviceClosedArgs args)
        {
            if (m_deviceDPI == null)
            {
                return;
            }

            // Only the device this page opened matters; other devices closing are ignored.
            if (args.LinkName != m_deviceDPI.LinkName)
            {
                return;
            }

            // The device is cleared before reopening, because OpenMouseAsDPIDevice refuses while
            // m_deviceDPI is set.
            m_deviceDPI = null;
            m_readMouseMode.Stop();
            this.IsEnabled = false;

            // If the current seed is still plugged in, the page switches to it and reads its
            // presets.
            if (Seeds.Instance.CurSeedPluggedIn == true)
            {
                if (OpenMouseAsDPIDevice(Seeds.Instance.PluggedInSeed.LinkName))
                {
                    ReadAndSetDpiFromMouse();
                }
            }
        }

        /// <summary>
        /// Re-reads the presets whenever the editor regains focus, so the page shows the device's
        /// current values.
        /// </summary>
        private void Handler_EditorGotFocus(EventArgs args)
        {
            if (m_deviceDPI != null)
            {
                ReadAndSetDpiFromMouse();
            }
        }

        private void Handler_LanguageChanged(NoArgs args)
        {
            ApplyLocalisationStrings();
        }

        /// <summary>
        /// Opens LinkName as the page's DPI device. Fails when its alias differs from
        /// m_controllerAlias or when a device is already open; on success it starts the mode reader
        /// and enables the page.
        /// </summary>
        private bool OpenMouseAsDPIDevice(string LinkName)
        {
            Guid alias = TorontoDevice.GetAlias(LinkName);
            if (alias.CompareTo(m_controllerAlias) != 0)
            {
                return false;
            }

            if (m_deviceDPI != null)
            {
                return false;
            }

            Device device = new Device(LinkName);
            if (device == null)
            {
                return false;
            }

            m_deviceDPI = new DpiDevice(device);
            // The page follows the mode button on the mouse.
            m_readMouseMode = new ReadMouseMode(m_deviceDPI);
            m_readMouseMode.MouseModeChanged += new EventHandler<MouseModeEventArgs>(MouseModeChanged);
            m_readMouseMode.Start();
            this.IsEnabled = true;
            return true;
        }

        /// <summary>
        /// Maps the device's mode number 1 to 4 onto DPI_Mode; other numbers leave None and change
        /// nothing. Example: e.Mode 3 while Mode1 is current selects Mode3, while e.Mode 3 with
        /// Mode3 current returns early.
        /// </summary>
        private void MouseModeChanged(object sender, MouseModeEventArgs e)
        {
            DPI_Mode mode = DPI_Mode.None;

            switch (e.Mode)
            {
                case 1:
                    mode = DPI_Mode.Mode1;
                    break;

                case 2:
                    mode = DPI_Mode.Mode2;
                    break;

                case 3:
                    mode = DPI_Mode.Mode3;
                    break;

                case 4:
                    mode = DPI_Mode.Mode4;
                    break;
            }

            // Comparing with the numeric DPI_Mode works because Mode1 to Mode4 are numbered 1 to
            // 4.
            if (e.Mode == (int)m_currentDPISetting.Mode)
            {
                return;
            }

            if (mode != DPI_Mode.None)
            {
                SetPageDPIMode(mode);
            }
        }

		/// <summary>
		/// During animation the slider's in-between values are only displayed; they are not stored
		/// and do not enable Apply.
		/// </summary>
		private void dpiSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
            if (!m_dpiAnimRunning)
            {
			    applyButton.IsEnabled = true;

			    if (m_currentDPISetting != null)
			    {
                    m_currentDPISetting.Dpi_Value = dpiSlider.Value;
			    }
            }

            // The 3500 editions' slider runs from 1 to 4, so the preset's own text is shown; other
            // editions show the preset's numeric value.
            switch (DPISettingValues.RatEdition)
            {
                case RatEdition.Rat3_3500:
                case RatEdition.Rat3_3500_GalraZo:
                    dpiDisplay.Content = m_currentDPISetting.ToString();
                    break;

                default:
                    dpiDisplay.Content = m_currentDPISetting.Dpi_Value.ToString();
                    break;
            }
		}

		/// <summary>
		/// Writes all four presets and then commits once; with no device open nothing is written.
		/// </summary>
		private void SetDpiToMouse()
		{
			SetDpiToMouse (DPI_Mode.Mode1);
			SetDpiToMouse (DPI_Mode.Mode2);
			SetDpiToMouse (DPI_Mode.Mode3);
			SetDpiToMouse (DPI_Mode.Mode4);

			if (m_deviceDPI != null)
			{
				m_deviceDPI.Commit();
			}
		}

        /// <summary>
        /// Both axes get the same value, truncated to an int, and the slot index is the mode minus
        /// one. Example: Mode3 at 2400.0 sends (2400, 2400) to slot 2.
        /// </summary>
        private void SetDpiToMouse(DPI_Mode mode)
		{
            if (m_deviceDPI != null)
            {
                switch (mode)
                {
                    case DPI_Mode.Mode1:
                        m_dpiPair.X = (int)m_dpi1.Dpi_Value;
                        m_dpiPair.Y = (int)m_dpi1.Dpi_Value;
                        break;
                    case DPI_Mode.Mode2:
                        m_dpiPair.X = (int)m_dpi2.Dpi_Value;
                        m_dpiPair.Y = (int)m_dpi2.Dpi_Value;
                        break;
                    case DPI_Mode.Mode3:
                        m_dpiPair.X = (int)m_dpi3.Dpi_Value;
                        m_dpiPair.Y = (int)m_dpi3.Dpi_Value;
                        break;
                    case DPI_Mode.Mode4:
                        m_dpiPair.X = (int)m_dpi4.Dpi_Value;
                        m_dpiPair.Y = (int)m_dpi4.Dpi_Value;
                        break;
                }

                m_deviceDPI.Dpi((int)mode-1, m_dpiPair);
            }
		}

        /// <summary>
        /// Returns null when no device is open, and ReadAndSetDpiFromMouse then skips that preset.
        /// </summary>
        private DpiPair ReadDpiFromMouse(DPI_Mode mode)
		{
			if(m_deviceDPI == null)
				return null;

            return m_deviceDPI.Dpi((int)mode-1);
		}

        /// <summary>
        /// Order matters here: the current preset is set before the radio button and the device
        /// code use it, the slider range is set before readings are clamped to it, and the
        /// storyboard exists before AnimateToNewValues needs it.
        /// </summary>
        public override void OnApplyTemplate()
		{
            base.OnApplyTemplate();

            ApplyLocalisationStrings();

            m_currentDPISetting = m_dpi1;

            switch (DPISettingValues.RatEdition)
            {
                case RatEdition.Rat3_3500:
                case RatEdition.Rat3_3500_GalraZo:
                    // For the 3500 editions the slider picks one of four steps rather than a DPI
                    // number.
                    dpiSlider.Minimum = 1;
                    dpiSlider.Maximum = 4;
                    dpiSlider.SmallChange = 1;
                    dpiSlider.LargeChange = 1;
                    break;
                default:
                    dpiSlider.Minimum = DPISettingValues.Min;
                    dpiSlider.Maximum = DPISettingValues.Max;
                    dpiSlider.SmallChange = DPISettingValues.Step;
                    dpiSlider.LargeChange = DPISettingValues.Step;
                    break;
            }

            m_animDpi = new DoubleAnimation();
            m_animSBDpi = new Storyboard();
            m_animDpi.Duration = new Duration(TimeSpan.FromMilliseconds(150));
            m_animSBDpi.Children.Add(m_animDpi);
            // FillBehavior.Stop removes the animated value when the storyboard ends, so the
            // Completed handler sets the final value itself.
            m_animSBDpi.FillBehavior = FillBehavior.Stop;

            Storyboard.SetTargetName(m_animDpi, dpiSlider.Name);
            Storyboard.SetTargetProperty(m_animDpi, new PropertyPath(Slider.ValueProperty));
            m_animSBDpi.Completed += new EventHandler(animSBLeftDPI_Completed);

            DPIRadioButton1.ApplyTemplate();
            DPIRadioButton2.ApplyTemplate();
            DPIRadioButton3.ApplyTemplate();
            DPIRadioButton4.ApplyTemplate();
            // Raises Checked, which runs SetPageDPIMode for Mode1.
            DPIRadioButton1.IsChecked = true;

            if (Seeds.Instance.PluggedInSeed != null)
            {
                if (OpenMouseAsDPIDevice(Seeds.Instance.PluggedInSeed.LinkName))
                {
                    ReadAndSetDpiFromMouse();
                }
            }

            // Without a device the presets are filled by SetDefaults.
            if (m_deviceDPI == null)
            {
                SetDefaults();
            }

            if (Seeds.Instance.CurSeedPluggedIn == true)
            {
                this.IsEnabled = true;
            }

            InitEvents();
		}

        /// <summary>
        /// Gives the slider its target as its own value once the animated value is removed, and
        /// stores it in the preset. The flag is cleared last, so the ValueChanged raised here does
        /// not enable Apply.
        /// </summary>
        private void animSBLeftDPI_Completed(object sender, EventArgs e)
        {
            dpiSlider.Value = (double)m_animDpi.To;
            m_currentDPISetting.Dpi_Value = (double)m_animDpi.To;
            m_dpiAnimRunning = false;
        }

        /// <summary>
        /// Does nothing when the slider already holds the value. Before OnApplyTemplate builds the
        /// storyboard, the slider is set directly to the current preset's value, which is what
        /// every caller passes in.
        /// </summary>
        private void AnimateToNewValues(double newDpiValue)
        {
            if (dpiSlider.Value != newDpiValue)
            {
                if (m_animDpi != null && m_animSBDpi != null)
                {
                    m_animDpi.To = newDpiValue;
                    m_animDpi.From = dpiSlider.Value;
                    m_animSBDpi.Begin(this);
                    m_dpiAnimRunning = true;
                }
                else
                {
                    dpiSlider.Value = m_currentDPISetting.Dpi_Value;
                }
            }
            
        }
             
		/// <summary>
		/// Picks defaults by controller alias: the two 3500 aliases get steps 1 to 4, and any other
		/// alias gets 800, 1600, 2400 and 3200. With a device open, the defaults are written,
		/// committed and read back, so the page shows what the device holds.
		/// </summary>
		private void SetDefaults()
		{
            switch (m_controllerAlias.ToString())
            {
                case "7ef980a4-0727-47f8-857c-8d67979da1e2":
                case "a8020a45-78a7-4a6f-9a6b-ab51793091dd":
					m_dpi1.Dpi_Value = 1;
					m_dpi2.Dpi_Value = 2;
					m_dpi3.Dpi_Value = 3;
					m_dpi4.Dpi_Value = 4;
                    break;
                default:
					m_dpi1.Dpi_Value = 800;
					m_dpi2.Dpi_Value = 1600;
					m_dpi3.Dpi_Value = 2400;
					m_dpi4.Dpi_Value = 3200;
                    break;
            }

            AnimateToNewValues(m_currentDPISetting.Dpi_Value);

            if (m_deviceDPI != null)
            {
                SetDpiToMouse();
                ReadAndSetDpiFromMouse();
            }
		}

		private void ReadAndSetDpiFromMouse()
		{
            DpiPair dpiValues = null;

			dpiValues = ReadDpiFromMouse(DPI_Mode.Mode1);
			if(dpiValues != null)
			{
                // Each reading is clamped to the slider range before it is stored; only X is kept,
                // so the page holds one value per mode. Example: a reading of 5 on a 1 to 4 slider
                // becomes 4.
                dpiValues = CheckAndSetValues(dpiValues);
                m_dpi1.Dpi_Value = dpiValues.X;
			}

            dpiValues = ReadDpiFromMouse(DPI_Mode.Mode2);
            if (dpiValues != null)
            {
                dpiValues = CheckAndSetValues(dpiValues);
                m_dpi2.Dpi_Value = dpiValues.X;
            }

            dpiValues = ReadDpiFromMouse(DPI_Mode.Mode3);
            if (dpiValues != null)
            {
                dpiValues = CheckAndSetValues(dpiValues);
                m_dpi3.Dpi_Value = dpiValues.X;
            }

            dpiValues = ReadDpiFromMouse(DPI_Mode.Mode4);
            if (dpiValues != null)
            {
                dpiValues = CheckAndSetValues(dpiValues);
                m_dpi4.Dpi_Value = dpiValues.X;
            }

            // The page now matches the device, so Apply stays disabled until the slider moves.
            if (m_currentDPISetting != null)
            {
                AnimateToNewValues(m_currentDPISetting.Dpi_Value);
                resetToDefaults.IsEnabled = true;
                applyButton.IsEnabled = false;
            }
		}

        /// <summary>
        /// Clamps both axes to the slider's current Minimum and Maximum, changing the given object
        /// and returning it.
        /// </summary>
        private DpiPair CheckAndSetValues(DpiPair dpiValues)
        {
            if (dpiValues.X < (int)dpiSlider.Minimum)
            {
                dpiValues.X = (int)dpiSlider.Minimum;
            }

            if (dpiValues.X > (int)dpiSlider.Maximum)
            {
                dpiValues.X = (int)dpiSlider.Maximum;
            }

            if (dpiValues.Y < (int)dpiSlider.Minimum)
            {
                dpiValues.Y = (int)dpiSlider.Minimum;
            }

            if (dpiValues.Y > (int)dpiSlider.Maximum)
            {
                dpiValues.Y = (int)dpiSlider.Maximum;
            }

            return dpiValues;
        }

		/// <summary>
		/// SetDefaults can re-enable reset through ReadAndSetDpiFromMouse, so both buttons are
		/// disabled afterwards.
		/// </summary>
		private void ResetToDefaults_Click(object sender, RoutedEventArgs e)
		{
			SetDefaults();
			resetToDefaults.IsEnabled = false;
			applyButton.IsEnabled = false;
		}

		private void ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			SetDpiToMouse();
			applyButton.IsEnabled = false;
			resetToDefaults.IsEnabled = true;
		}
	}

    /// <summary>
    /// Mode numbers 1 to 4 match the mouse's reported mode and are one more than the device slot
    /// index; None marks a number that maps to no mode.
    /// </summary>
    public enum DPI_Mode
    {
        None = 0,
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
        Mode4 = 4
    }
}
