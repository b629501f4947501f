/*
 * Drives a settings page for a force-sensing stick with four force modes, each holding an X, Y and
 * Z force. The sliders edit the selected mode, and each change is sent to the device one axis at a
 * time. A per-mode cache of the last value sent skips writes that would repeat it. The save and
 * reload buttons commit or cancel on the device. A background thread checks the device's active
 * mode every 500 ms and hands any change to the UI thread. Profile events switch the page on and
 * off, relocalise it and feed the live axis display. The constructor registers those events.
 * OnApplyTemplate builds the sliders and animations and then activates the page. Loaded reads the
 * forces and starts the polling thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;


using Zalvazo.Interfaces;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;

using Pr0fileEditorForms;

namespace X65._cbe74543_4508_462f_85b3_6e55f23781ca.settings
{
    public partial class Settings : UserControl, IWPFSettingsPage
    {
        /// <summary>
        /// Slider step for an arrow key or small click, in the same units as
        /// ThreeAxisValues.MaxForceValue.
        /// </summary>
        private const double SliderSmallChange = 1;
        /// <summary>
        /// Slider step for a page click, three small steps.
        /// </summary>
        private const double SliderLargeChange = 3;
        /// <summary>
        /// Length of each slider glide when the page jumps to another mode's values.
        /// </summary>
        private const double AnimDuration = 150; // ms


        // Stick axis
        private const uint XAxisId = 0x10030; //X-Axis
        /// <summary>
        /// The IDs are compared with HidControlEventArgs.Id in ThreadSafe_ControlValueChanged to
        /// route a control update to the box or the bar.
        /// </summary>
        private const uint YAxisId = 0x10031; //Y-Axis
        private const uint ZAxisId = 0x10035; //Z-Axis


        // Various events
        private event EventHandler ForceUnitChanged;


        // Threading for ForceHardwareMode reading
        private System.Threading.Thread m_forceSettingThread = null;
        /// <summary>
        /// The polling loop runs while this is true; clearing it makes the current poller leave its
        /// loop after its next sleep.
        /// </summary>
        private bool m_forceSettingThreadRun = false;

        
        // Force display
        private AxisForceDisplay m_selectedForce = null;

        // Axis animation
        private DoubleAnimation m_animXSlider;
        /// <summary>
        /// Each axis has a DoubleAnimation inside its own Storyboard, so the three axes can glide
        /// independently.
        /// </summary>
        private Storyboard m_animSBXSlider;

        private DoubleAnimation m_animYSlider;
        private Storyboard m_animSBYSlider;

        private DoubleAnimation m_animZSlider;
        private Storyboard m_animSBZSlider;


        // Profile events
        private IProfileEvents m_profileEvents;

        // Force Feedback Device
        private ForceSensDevice m_forceSensDevice;


        // Threading module
        Zalvazo.Helpers.Threading m_threadHelper = new Zalvazo.Helpers.Threading();


        // Temporary values are kept while changing the values on the sliders, per force mode (1..4)
        int[] m_lastSentX = new int[5];
        /// <summary>
        /// The last-sent caches are indexed by the integer value of ForceMode, so each mode's value
        /// must fall in 0..4. ReadForcesFromStick seeds them and SetForceToStick compares against
        /// them.
        /// </summary>
        int[] m_lastSentY = new int[5];
        int[] m_lastSentZ = new int[5];


        // Various states
        bool m_xSet = false;
        /// <summary>
        /// Each flag makes the device's Min/Max range be copied to the display only on the first
        /// event for that axis; later range changes are ignored.
        /// </summary>
        bool m_ySet = false;
        bool m_zSet = false;


        /// <summary>
        /// While false, slider value changes only refresh the labels and send nothing to the stick;
        /// animations and their Completed handlers clear it around programmatic changes.
        /// </summary>
        bool m_updateValues = true;


        // Unit selectors
        private ForceUnit m_ForceUnit
        {
            // The unit lives in a static on ThreeAxisValues, so every ThreeAxisValues instance
            // formats its strings in the same unit.
            get { return ThreeAxisValues.Conversion; }
            set
            {
                // The unit is stored before the event is raised, so the handlers that redraw the
                // four displays and the slider labels read the new unit.
                ThreeAxisValues.Conversion = value;

                // No handlers are attached until OnApplyTemplate runs, so a unit change before
                // then raises nothing.
                if (ForceUnitChanged != null)
                {
                    ForceUnitChanged(this, new EventArgs());
                }
            }
        }


        // Dead band around the current axis position
        double m_deadBand = 0;


        /// <summary>
        /// Captured from the first control event in ThreadSafe_ControlValueChanged; until then the
        /// anti-jitter property cannot reach the reader.
        /// </summary>
        Zalvazo.Devices.HidDeviceReader m_hidReader = null;
        /// <summary>
        /// Holds the reader's anti-jitter state from before the page was shown, so
        /// Settings_Unloaded can put it back.
        /// </summary>
        bool m_oldJittlerValue = true;

        /// <summary>
        /// The live display dead band is 1% of the current position: an update moves the pointer
        /// only when it leaves that band.
        /// </summary>
        double m_jitterValue = 0.01;


        // temp working data
        ThreeAxisValues m_tempAxis = new ThreeAxisValues();


        // C# Constructor
        public Settings()
        {
            // The named controls must exist before InitEvents, because the profile event handlers
            // touch them.
            InitializeComponent();

            // Handlers are registered here and stay registered until Uninitialize is called;
            // unloading the page does not remove them.
            InitEvents();

            // Loaded and Unloaded bracket the visible lifetime. They switch anti-jitter off while
            // the page is shown and start and stop the polling thread.
            this.Loaded += new System.Windows.RoutedEventHandler(Settings_Loaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(Settings_Unloaded);

            // delegates
            SetPageForceMode_Call = ThreadSafe_SetPageForceMode;
        }


        /// <summary>
        /// Restores the saved anti-jitter state and signals the poller to stop; the thread ends
        /// after its current sleep.
        /// </summary>
        void Settings_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // With no reader yet the setter does nothing, so this is harmless before any control
            // event has arrived.
            this.m_antiJitterActivated = m_oldJittlerValue;

            m_forceSettingThreadRun = false;
        }


        /// <summary>
        /// The page is only refreshed and polled while visible, because an invisible page would
        /// just animate sliders nobody sees.
        /// </summary>
        void Settings_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.IsVisible)
            {
                // The current state is saved before it is cleared, so Unloaded restores the user's
                // setting rather than false.
                m_oldJittlerValue = this.m_antiJitterActivated;
                m_antiJitterActivated = false;

                // Reading before the poller starts means the poller first compares against the
                // mode the page has just selected.
                ReadAndSetForcesToPage();

                StartForceSettingReadThread();
            }
        }


        /// <summary>
        /// A thread is started when none runs or the last was stopped, even while it still sleeps;
        /// that one then ends, so repeated activations never run two pollers at once.
        /// </summary>
        private void StartForceSettingReadThread()
        {
            // A new thread is needed when none was ever made or the last one was told to stop.
            bool startThread = false;

            if (m_forceSettingThread == null)
            {
                startThread = true;
            }
            else if (!m_forceSettingThreadRun)
            {
                startThread = true;
            }


            if (startThread)
            {
                System.Threading.ThreadStart ts = new System.Threading.ThreadStart(ForceSettingReadThread);
                m_forceSettingThread = new System.Threading.Thread(ts);

                m_forceSettingThread.IsBackground = true;

                // The flag is set before Start, so the new thread's first loop check already sees
                // it as true.
                m_forceSettingThreadRun = true;

                m_forceSettingThread.Start();
            }
        }

        /// <summary>
        /// Polls the device's active mode twice a second and moves the page to it when the stick
        /// switched modes by itself.
        /// </summary>
        void ForceSettingReadThread()
        {
            // Checking the thread identity makes an older poller exit once a newer one has
            // replaced m_forceSettingThread, even if the flag is true again.
            while (m_forceSettingThreadRun && (m_forceSettingThread == System.Threading.Thread.CurrentThread))
            {
                // The sleep comes first, so a freshly started poller waits 500 ms before its first
                // read.
                System.Threading.Thread.Sleep(500);

                if (m_forceSensDevice != null)
                {
                    // The device reports an int that is cast straight to ForceMode;
                    // SetPageForceMode maps any value other than modes 2 to 4 onto the first
                    // display.
                    ForceMode currentMode = (ForceMode)m_forceSensDevice.GetCurrent();

                    // Nothing happens until a display is selected, and nothing happens while the
                    // page already shows the active mode.
                    if ((m_selectedForce != null) && (currentMode != m_selectedForce.ForceId))
                    {
                        ThreadSafe_SetPageForceMode(currentMode);
                    }
                }
                else
                {
                    // Without a device there is nothing to poll, so the thread stops itself;
                    // ActivatePage starts a new one later.
                    m_forceSettingThreadRun = false;
                }
            }
        }


        // Other initialiser for Settings page
        public override void OnApplyTemplate()
        {
            // Localisation runs first, so the labels hold their final text before the page is
            // activated and possibly read.
            base.OnApplyTemplate();

            ApplyLocalisationStrings();

            // setup sliders
            m_xAxisSlider.Minimum = 0;
            // All three sliders share the range 0..MaxForceValue, the same range
            // ReadForcesFromStick clamps device readings to.
            m_xAxisSlider.Maximum = ThreeAxisValues.MaxForceValue;
            m_xAxisSlider.SmallChange = SliderSmallChange;
            m_xAxisSlider.LargeChange = SliderLargeChange;

            m_yAxisSlider.Minimum = 0;
            m_yAxisSlider.Maximum = ThreeAxisValues.MaxForceValue;
            m_yAxisSlider.SmallChange = SliderSmallChange;
            m_yAxisSlider.LargeChange = SliderLargeChange;

            m_zAxisSlider.Minimum = 0;
            m_zAxisSlider.Maximum = ThreeAxisValues.MaxForceValue;
            m_zAxisSlider.SmallChange = SliderSmallChange;
            m_zAxisSlider.LargeChange = SliderLargeChange;


            // Each display is tied to its mode. The ID is used as the device mode number and as
            // the index into the last-sent caches.
            m_force1.ForceId = ForceMode.Mode1;
            m_force2.ForceId = ForceMode.Mode2;
            m_force3.ForceId = ForceMode.Mode3;
            m_force4.ForceId = ForceMode.Mode4;


            // These literal captions are not passed through localisation.
            m_force1.ForceButton.Content = "F1";
            m_force2.ForceButton.Content = "F2";
            m_force3.ForceButton.Content = "F3";
            m_force4.ForceButton.Content = "F4";


            // All four buttons share one handler, which finds the clicked display through the
            // button's Tag.
            m_force1.ForceButton.Click += new RoutedEventHandler(ForceButton_Click);
            m_force2.ForceButton.Click += new RoutedEventHandler(ForceButton_Click);
            m_force3.ForceButton.Click += new RoutedEventHandler(ForceButton_Click);
            m_force4.ForceButton.Click += new RoutedEventHandler(ForceButton_Click);

            // The Tag gives ForceButton_Click the display, and from it the mode, without comparing
            // buttons.
            m_force1.ForceButton.Tag = m_force1;
            m_force2.ForceButton.Tag = m_force2;
            m_force3.ForceButton.Tag = m_force3;
            m_force4.ForceButton.Tag = m_force4;


            // A unit change redraws every display's own labels as well as the slider value labels.
            ForceUnitChanged += new EventHandler(m_force1.UpdateLabels);
            ForceUnitChanged += new EventHandler(m_force2.UpdateLabels);
            ForceUnitChanged += new EventHandler(m_force3.UpdateLabels);
            ForceUnitChanged += new EventHandler(m_force4.UpdateLabels);


            // This handler reads m_selectedForce, so it relies on a display being selected
            // whenever the unit changes.
            ForceUnitChanged += new EventHandler(AxisSlider_UpdateLabels);


            // X Slider
            m_animXSlider = new DoubleAnimation();
            m_animSBXSlider = new Storyboard();

            // Each glide takes AnimDuration milliseconds whatever the distance.
            m_animXSlider.Duration = new Duration(TimeSpan.FromMilliseconds(AnimDuration));
            m_animSBXSlider.Children.Add(m_animXSlider);

            // With FillBehavior.Stop the slider falls back to its base value once the animation
            // ends, so the Completed handler must write the target value itself.
            m_animSBXSlider.FillBehavior = FillBehavior.Stop;

            // The target is found by element name in this control's name scope; that is why
            // RunSliderAnimationTo begins the storyboard with this as the containing object.
            Storyboard.SetTargetName(m_animXSlider, m_xAxisSlider.Name);
            Storyboard.SetTargetProperty(m_animXSlider, new PropertyPath(RangeBase.ValueProperty));

            // The Completed handlers turn the animated end value into the real slider and model
            // value.
            m_animSBXSlider.Completed += new EventHandler(m_animSBXSlider_Completed);


            // Y Slider
            m_animYSlider = new DoubleAnimation();
            m_animSBYSlider = new Storyboard();

            m_animYSlider.Duration = new Duration(TimeSpan.FromMilliseconds(AnimDuration));
            m_animSBYSlider.Children.Add(m_animYSlider);

            m_animSBYSlider.FillBehavior = FillBehavior.Stop;

            Storyboard.SetTargetName(m_animYSlider, m_yAxisSlider.Name);
            Storyboard.SetTargetProperty(m_animYSlider, new PropertyPath(RangeBase.ValueProperty));

            m_animSBYSlider.Completed += new EventHandler(m_animSBYSlider_Completed);


            // Z Slider
            m_animZSlider = new DoubleAnimation();
            m_animSBZSlider = new Storyboard();

            m_animZSlider.Duration = new Duration(TimeSpan.FromMilliseconds(AnimDuration));
            m_animSBZSlider.Children.Add(m_animZSlider);

            m_animSBZSlider.FillBehavior = FillBehavior.Stop;

            Storyboard.SetTargetName(m_animZSlider, m_zAxisSlider.Name);
            Storyboard.SetTargetProperty(m_animZSlider, new PropertyPath(RangeBase.ValueProperty));

            m_animSBZSlider.Completed += new EventHandler(m_animSBZSlider_Completed);


            // Activation runs only after the animations exist, so any read it triggers can animate
            // instead of setting values directly.
            ActivatePage();


            this.FontFamily = new FontFamily(new Uri("pack://application:,,,/Fonts/boston.ttf"), "Boston Traffic");
        }


        /// <summary>
        /// Loads the page from the device when one is present and selects the display matching the
        /// device's active mode. Without a device the defaults are used once. It then glides the
        /// sliders to the selected values.
        /// </summary>
        private void ReadAndSetForcesToPage()
        {
            // With no device, the defaults are applied only on the first call; later calls keep
            // the current values and only re-animate.
            if (m_forceSensDevice == null) // no device
            {
                // SetForceToStick does nothing without a device, so resetting here only changes
                // the page model.
                if (m_selectedForce == null)
                {
                    ResetToDefaultForces();

                    m_selectedForce = m_force1;
                    m_force1.ForceButton.IsEnabled = false;
                }
            }
            else               
            {
                // Has forces selected, enable button
                if (m_selectedForce != null)
                {
                    // The previous selection is re-enabled first, because the switch below may
                    // pick a different display.
                    m_selectedForce.ForceButton.IsEnabled = true;
                }


                // Read/Set forces to the stick
                ReadForcesFromStick();


                // Get the current hardware force setting
                int currentHardWareForce = m_forceSensDevice.GetCurrent();


                // The device's mode number picks the display; any value outside the four modes
                // falls back to the first display.
                switch (currentHardWareForce)
                {
                    case (int)ForceMode.Mode1:
                        m_selectedForce = m_force1;
                        break;

                    case (int)ForceMode.Mode2:
                        m_selectedForce = m_force2;
                        break;

                    case (int)ForceMode.Mode3:
                        m_selectedForce = m_force3;
                        break;

                    case (int)ForceMode.Mode4:
                        m_selectedForce = m_force4;
                        break;

                    // For example, a device reporting 0 or 7 selects the first display and
                    // disables its button.
                    default:
                        m_selectedForce = m_force1;
                        break;
                }


                // The current force is same as in the stick
                m_selectedForce.ForceButton.IsEnabled = false;
            }


            // Animate selected display to the values
            RunSliderAnimationTo(m_selectedForce.values);
        }


        /// <summary>
        /// Restores all four modes to their built-in defaults, pushes them to the device where one
        /// exists, and shows the selected mode.
        /// </summary>
        private void ResetToDefaultForces()
        {
            m_force1.values.SetToDefaultForceMode(ForceMode.Mode1);
            m_force2.values.SetToDefaultForceMode(ForceMode.Mode2);
            m_force3.values.SetToDefaultForceMode(ForceMode.Mode3);
            m_force4.values.SetToDefaultForceMode(ForceMode.Mode4);


            // The last-sent caches mean only axes whose default differs from what was last sent or
            // read produce device writes.
            SetForceToStick(m_force1);
            SetForceToStick(m_force2);
            SetForceToStick(m_force3);
            SetForceToStick(m_force4);


            // A reset before any selection picks the first display, so the lines below always have
            // values to show.
            if (m_selectedForce == null)
            {
                m_selectedForce = m_force1;
            }

            // Before OnApplyTemplate the animation objects are null, so the sliders are set
            // directly. That fires ValueChanged with updates enabled and sends the selected axes
            // again, but the cache drops unchanged ones.
            if (m_animXSlider == null || m_animSBXSlider == null)
            {
                m_xAxisSlider.Value = m_selectedForce.values.X;
                m_yAxisSlider.Value = m_selectedForce.values.Y;
                m_zAxisSlider.Value = m_selectedForce.values.Z;
            }
            else
            {
                RunSliderAnimationTo(m_selectedForce.values);
            }

        }


        #region Slider animations
        /// <summary>
        /// Sets the X value in the model and on the slider once the glide ends. Updates are
        /// switched off meanwhile, so the ValueChanged this fires does not write to the stick.
        /// </summary>
        private void m_animSBXSlider_Completed(Object sender, EventArgs e)
        {
            // The handler runs about 150 ms after the glide started. By then SetPageForceMode has
            // already made the new display the selected one, so the value lands on it.
            m_updateValues = false;
            // To is a nullable double set by RunSliderAnimationTo before Begin, so the cast always
            // has a value here.
            m_selectedForce.values.X = (double)m_animXSlider.To;
            m_xAxisSlider.Value = (double)m_animXSlider.To;
            m_updateValues = true;
        }

        private void m_animSBYSlider_Completed(Object sender, EventArgs e)
        {
            m_updateValues = false;
            m_selectedForce.values.Y = (double)m_animYSlider.To;
            m_yAxisSlider.Value = (double)m_animYSlider.To;
            m_updateValues = true;
        }

        private void m_animSBZSlider_Completed(Object sender, EventArgs e)
        {
            m_updateValues = false;
            m_selectedForce.values.Z = (double)m_animZSlider.To;
            m_zAxisSlider.Value = (double)m_animZSlider.To;
            m_updateValues = true;
        }
        #endregion


        #region Localisation

        #region ApplyLocalisationStrings
        /// <summary>
        /// Replaces each label's text with its localised string. A label keeps its current content
        /// only when the localised string is null.
        /// </summary>
        public void ApplyLocalisationStrings()
        {
            m_force1.ApplyLocalisationStrings();
            m_force2.ApplyLocalisationStrings();
            m_force3.ApplyLocalisationStrings();
            m_force4.ApplyLocalisationStrings();


            // The current content is passed as the fallback, so calling this again after a
            // language change keeps any label that has no new translation.
            labelTest.Content = GetLocaleString((string)labelTest.Content, Localize.Test);
            labelSetForces.Content = GetLocaleString((string)labelSetForces.Content, Localize.SetForces);
            labelSelectedForce.Content = GetLocaleString((string)labelSelectedForce.Content, Localize.SelectedForce);
            labelForceUnit.Content = GetLocaleString((string)labelForceUnit.Content, Localize.ForceUnit);


            // Concatenation never yields null, so these axis labels always take the new text; if
            // Localize.Axis is null they become just the letter and a space.
            labelAxisBoxX.Content = GetLocaleString((string)labelAxisBoxX.Content, "X " + Localize.Axis);
            labelAxisBoxY.Content = GetLocaleString((string)labelAxisBoxY.Content, "Y " + Localize.Axis);
            labelAxisBarZ.Content = GetLocaleString((string)labelAxisBarZ.Content, "Z " + Localize.Axis);

            labelSelectedForceX.Content = GetLocaleString((string)labelSelectedForceX.Content, "X " + Localize.Axis);
            labelSelectedForceY.Content = GetLocaleString((string)labelSelectedForceY.Content, "Y " + Localize.Axis);
            labelSelectedForceZ.Content = GetLocaleString((string)labelSelectedForceZ.Content, "Z " + Localize.Axis);

            labelSelectedForceXForce.Content = GetLocaleString((string)labelSelectedForceXForce.Content, Localize.Force);
            labelSelectedForceYForce.Content = GetLocaleString((string)labelSelectedForceYForce.Content, Localize.Force);
            labelSelectedForceZForce.Content = GetLocaleString((string)labelSelectedForceZForce.Content, Localize.Force);


            m_commit.Content = GetLocaleString((string)m_commit.Content, Localize.SaveForces);
            m_cancel.Content = GetLocaleString((string)m_cancel.Content, Localize.ReloadLastSavedForces);
            m_resetToDefaults.Content = GetLocaleString((string)m_resetToDefaults.Content, Localize.ResetToDefaultForces);

            m_rb_Kilos.Content = GetLocaleString((string)m_rb_Kilos.Content, Localize.KilogramsForce);
            m_rb_NewtonMeters.Content = GetLocaleString((string)m_rb_NewtonMeters.Content, Localize.NewtonMeters);
            m_rb_FootPounds.Content = GetLocaleString((string)m_rb_FootPounds.Content, Localize.PoundsForceFoot);

        }
        #endregion

        #region GetLocaleString
        /// <summary>
        /// Returns the new string when it is not null, otherwise the fallback, without changing
        /// case.
        /// </summary>
        private string GetLocaleString(string defaultString, string newString)
        {
            return GetLocaleString(defaultString, newString, false);
        }

        /// <summary>
        /// For example, ("Save", null, true) returns "SAVE" and ("Save", "Store", false) returns
        /// "Store". An empty new string is not null, so it replaces the fallback.
        /// </summary>
        private string GetLocaleString(string defaultString, string newString, bool uppercase)
        {
            string returnString = defaultString;

            // Only null falls back; any other value, even an empty string, wins.
            if (newString != null)
                returnString = newString;

            if (uppercase)
                returnString = returnString.ToUpper();

            return returnString;
        }
        #endregion

        #endregion


        #region Events


        #region InitEvents
        /// <summary>
        /// Subscribes to the shared profile events. The same handler references must be passed to
        /// Uninitialize for unregistering to match.
        /// </summary>
        private void InitEvents()
        {
            // The events come from a shared instance, so this page stays referenced by it until
            // Uninitialize runs.
            m_profileEvents = Zalvazo.ProfileEvents.EventsInstance.Events;
            m_profileEvents.ControlValueChanged.Register(Event_ControlValueChanged);
            m_profileEvents.EditorGotFocus.Register(Event_EditorGotFocus);
            m_profileEvents.EditorLostFocus.Register(Event_EditorLostFocus);
            m_profileEvents.LanguageChanged.Register(Event_LanguageChanged);
            m_profileEvents.DeviceChanged.Register(Event_DeviceChanged);
        }

        /// <summary>
        /// Unregisters the handlers InitEvents registered. It is safe to call if InitEvents never ran.
        /// </summary>
        public void Uninitialize()
        {
            // m_profileEvents is only set by InitEvents, so null means there is nothing to remove.
            if (m_profileEvents == null)
            {
                return;
            }

            m_profileEvents.ControlValueChanged.Unregister(Event_ControlValueChanged);
            m_profileEvents.EditorGotFocus.Unregister(Event_EditorGotFocus);
            m_profileEvents.EditorLostFocus.Unregister(Event_EditorLostFocus);
            m_profileEvents.LanguageChanged.Unregister(Event_LanguageChanged);
            m_profileEvents.DeviceChanged.Unregister(Event_DeviceChanged);
        }
        #endregion

        #region ActivatePage/DeActivatePage
        /// <summary>
        /// Enables the page only when the current device is plugged in. It then builds a new device
        /// object from that device's link name, starts polling and refreshes the values if the page
        /// is visible.
        /// </summary>
        private void ActivatePage()
        {
            // Either the plugged-in flag or a null device disables the page, and the old
            // m_forceSensDevice is left in place.
            if (Zalvazo.DeviceSeeds.Seeds.Instance.CurSeedPluggedIn == false)
            {
                DeActivatePage();
                return;
            }

            Device device = Zalvazo.DeviceSeeds.Seeds.Instance.PluggedInSeed;
            if (device == null)
            {
                DeActivatePage();
                return;
            }

            // A fresh device object is made on every activation, so focus or device events replace
            // the previous one each time.
            m_forceSensDevice = new ForceSensDevice(device.LinkName);

            // This may start the poller while the page is hidden; the poller does not check
            // visibility and keeps comparing modes.
            StartForceSettingReadThread();

            m_axisBar.BarVisible = true;
            m_axisBox.PointerVisible = true;
            this.IsEnabled = true;

            // A hidden page skips the read; Settings_Loaded does it when the page appears.
            if (this.IsVisible)
            {
                ReadAndSetForcesToPage();
            }
        }


        /// <summary>
        /// Forwards to the HID reader's anti-jitter switch once a reader has been captured.
        /// </summary>
        bool m_antiJitterActivated
        {
            get 
            {
                if (m_hidReader != null)
                {
                    return m_hidReader.AntiJitterActivated;
                }

                // No reader yet: keep the state saved before, so Settings_Unloaded does not switch it off
                return m_oldJittlerValue;
            }

            set
            {
                if (m_hidReader != null)
                {
                    m_hidReader.AntiJitterActivated = value;
                }
            }
        }


        /// <summary>
        /// Stops the poller and greys out the page; the device object and the displayed values are
        /// kept.
        /// </summary>
        private void DeActivatePage()
        {
            // Only the flag is cleared; the thread finishes its current sleep and then exits.
            m_forceSettingThreadRun = false;

            m_axisBar.BarVisible = false;
            m_axisBox.PointerVisible = false;
            this.IsEnabled = false;
        }
        #endregion


        #region Event_DeviceChanged
        /// <summary>
        /// A null device in the event disables the page. Any other device goes through
        /// ActivatePage, which checks the plugged-in state itself.
        /// </summary>
        private void Event_DeviceChanged(DeviceChangedArgs args)
        {
            if (args.Device == null)
            {
                DeActivatePage();
                return;
            }

            ActivatePage();
        }
        #endregion

        #region Event_ControlValueChanged
        /// <summary>
        /// Control events may come from another thread, so the arguments are boxed into an object
        /// array and handed to the threading helper with the UI-side handler.
        /// </summary>
        private void Event_ControlValueChanged(Zalvazo.Devices.HidControlEventArgs args)
        {
            // The array holds exactly one element, the event arguments, which
            // ThreadSafe_ControlValueChanged reads back.
            m_threadHelper.MakeThreadSafe(new Zalvazo.Helpers.Threading.ThreadSafeDelegate(ThreadSafe_ControlValueChanged), new object[] { args });
        }


        /// <summary>
        /// Moves the live axis display to the incoming control value, ignoring changes within the
        /// dead band.
        /// </summary>
        private void ThreadSafe_ControlValueChanged(Object[] arguments)
        {
            // An argument of another type yields null here, and the member access below would then
            // throw.
            Zalvazo.Devices.HidControlEventArgs e = arguments[0] as Zalvazo.Devices.HidControlEventArgs;


            // get hid reader object
            if (m_hidReader == null)
            {
                // The reader is captured even while the page is hidden, so the anti-jitter
                // property works as soon as any control has reported.
                m_hidReader = e.Sender.ParentHidReader;
            }
            

            // Hidden pages skip the display update, but they still capture the reader above.
            if (this.IsVisible == false)
            {
                return;
            }


            // Only the three stick axis IDs are handled; other controls fall through with no
            // change.
            switch (e.Id)
            {
                case XAxisId:    // X-Axis

                    // The box range comes from the first X event's sender and is not updated
                    // afterwards.
                    if (m_xSet == false)
                    {
                        m_axisBox.X_Minimum = e.Sender.Min;
                        m_axisBox.X_Maximum = e.Sender.Max;
                        m_xSet = true;
                    }

                    // The band scales with the current position. For example, at X = 1000 the band
                    // is 10, so 1005 is ignored and 1011 moves the pointer. At X = 0 the band is 0
                    // and any change is shown.
                    m_deadBand = m_axisBox.X * m_jitterValue;
                    // A value moves the pointer when it lies below X minus the band or above X
                    // plus the band.
                    if ((m_axisBox.X - m_deadBand > e.Value) || (m_axisBox.X + m_deadBand < e.Value))
                    {
                        m_axisBox.X = e.Value;
                    }
                    break;

                case YAxisId:    // Y-Axis

                    if (m_ySet == false)
                    {
                        m_axisBox.Y_Minimum = e.Sender.Min;
                        m_axisBox.Y_Maximum = e.Sender.Max;
                        m_ySet = true;
                    }

                    m_deadBand = m_axisBox.Y * m_jitterValue;
                    if ((m_axisBox.Y - m_deadBand > e.Value) || (m_axisBox.Y + m_deadBand < e.Value))
                    {
                        m_axisBox.Y = e.Value;
                    }
                    break;

                case ZAxisId:    // Z-Axis

                    // The Z axis drives the bar rather than the box but follows the same
                    // first-event range and dead band rules.
                    if (m_zSet == false)
                    {
                        m_axisBar.Minimum = e.Sender.Min;
                        m_axisBar.Maximum = e.Sender.Max;
                        m_zSet = true;
                    }

                    m_deadBand = m_axisBar.Value * m_jitterValue;
                    if ((m_axisBar.Value - m_deadBand > e.Value) || (m_axisBar.Value + m_deadBand < e.Value))
                    {
                        m_axisBar.Value = e.Value;
                    }
                    break;

            }
        }

        #endregion


        #region Event_EditorLostFocus
        /// <summary>
        /// Losing focus disables the page and stops polling; the values stay on screen.
        /// </summary>
        private void Event_EditorLostFocus(EventArgs args)
        {
            DeActivatePage();
        }
        #endregion

        #region Event_EditorGotFocus
        /// <summary>
        /// Regaining focus creates a new device object and restarts polling.
        /// </summary>
        private void Event_EditorGotFocus(EventArgs args)
        {
            ActivatePage();
        }
        #endregion

        #region Event_LanguageChanged
        /// <summary>
        /// Relabels the page in the new language, keeping labels that have no translation.
        /// </summary>
        private void Event_LanguageChanged(NoArgs args)
        {
            ApplyLocalisationStrings();
        }

        #endregion

        #endregion


        #region Button/Slider/Unit Event handling

        #region ResetToDefaultsButton_Click
        /// <summary>
        /// Restores the defaults, which sends them to the stick where they differ from the
        /// last-sent cache.
        /// </summary>
        private void ResetToDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            ResetToDefaultForces();
        }
        #endregion

        #region ForceButton_Click
        /// <summary>
        /// Switches the page to the clicked mode and then tells the device to make that mode
        /// active.
        /// </summary>
        private void ForceButton_Click(object sender, RoutedEventArgs e)
        {
            Button clickedButton = sender as Button;

            if (clickedButton == null)
            {
                return;
            }


            // The Tag was set in OnApplyTemplate, so a button without a display in its Tag is
            // ignored.
            AxisForceDisplay forceDisplay = clickedButton.Tag as AxisForceDisplay;

            if (forceDisplay == null)
            {
                return;
            }


            // The page switches first, so when the device reports the new mode the poller already
            // finds it displayed and does nothing.
            SetPageForceMode(forceDisplay.ForceId);


            // After SetPageForceMode, m_selectedForce is the clicked display, so this sends the
            // clicked mode.
            m_forceSensDevice.SetCurrent((int)m_selectedForce.ForceId);
        }


        // For threadsafe force setting
        private delegate void SetPageForceModeDelegate(ForceMode mode);
        /// <summary>
        /// Set in the constructor to ThreadSafe_SetPageForceMode, so invoking it on the UI thread
        /// re-enters that method and takes the direct branch.
        /// </summary>
        private SetPageForceModeDelegate SetPageForceMode_Call = null;


        /// <summary>
        /// Lets the poller thread change the mode shown: off the UI thread it invokes itself
        /// synchronously through the dispatcher.
        /// </summary>
        private void ThreadSafe_SetPageForceMode(ForceMode mode)
        {
            // Dispatcher.Invoke blocks the poller until the switch is done, so it never reads a
            // half-updated selection.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(SetPageForceMode_Call, new object[] { mode });
            }
            else
            {
                SetPageForceMode(mode);
            }
        }

        /// <summary>
        /// Reads the chosen mode's values from the stick, glides the sliders to them and marks that
        /// display as selected.
        /// </summary>
        private void SetPageForceMode(ForceMode mode)
        {
            // Set old selected force button as enabled
            if (m_selectedForce != null)
            {
                // Re-enabling the old button first keeps exactly one button disabled, even when
                // the same mode is chosen again.
                m_selectedForce.ForceButton.IsEnabled = true;
            }


            // Select the display
            AxisForceDisplay selectedDisplay = m_force1;

            // The first display is the fallback, so any mode other than 2, 3 or 4 shows the first
            // one.
            switch (mode)
            {
                case ForceMode.Mode2:
                    selectedDisplay = m_force2;
                    break;

                case ForceMode.Mode3:
                    selectedDisplay = m_force3;
                    break;

                case ForceMode.Mode4:
                    selectedDisplay = m_force4;
                    break;
            }


            // Reading from the stick also resets this mode's last-sent cache, so only later edits
            // that differ are written back.
            ReadForcesFromStick(selectedDisplay);


            // Animating before the selection changes is fine, because the Completed handlers run
            // later and then write into the new selection.
            RunSliderAnimationTo(selectedDisplay.values);


            // Set new enabled/disabled combo
            m_selectedForce = selectedDisplay;
            // A disabled button marks the display that is currently selected and active.
            m_selectedForce.ForceButton.IsEnabled = false;
        }


        /// <summary>
        /// Starts a glide on each slider whose value differs from the target; matching axes are
        /// left alone.
        /// </summary>
        private void RunSliderAnimationTo(ThreeAxisValues newValues)
        {
            // Exact comparison: if an axis already holds the target, no glide starts and that axis
            // gets no Completed handler.
            if (newValues.X != m_xAxisSlider.Value)
            {
                // Updates stay off until a Completed handler turns them back on, so the animated
                // values are never sent to the stick.
                m_updateValues = false;
                m_animXSlider.To = newValues.X;
                m_animXSlider.From = m_xAxisSlider.Value;
                // Begin with this as the containing object resolves the slider by name in the
                // page. Passing true makes the storyboard controllable, and starting it again
                // restarts the glide from the current value.
                m_animSBXSlider.Begin(this, true);
            }

            if (newValues.Y != m_yAxisSlider.Value)
            {
                m_updateValues = false;
                m_animYSlider.To = newValues.Y;
                m_animYSlider.From = m_yAxisSlider.Value;
                m_animSBYSlider.Begin(this, true);
            }

            if (newValues.Z != m_zAxisSlider.Value)
            {
                m_updateValues = false;
                m_animZSlider.To = newValues.Z;
                m_animZSlider.From = m_zAxisSlider.Value;
                m_animSBZSlider.Begin(this, true);
            }
        }

        #endregion

        #region m_rb_Kilos_Checked
        /// <summary>
        /// Setting the unit raises ForceUnitChanged, which redraws every display and the slider
        /// labels.
        /// </summary>
        private void m_rb_Kilos_Checked(object sender, RoutedEventArgs e)
        {
            m_ForceUnit = ForceUnit.Kilograms;
        }
        #endregion

        #region m_rb_NewtonMeters_Checked
        private void m_rb_NewtonMeters_Checked(object sender, RoutedEventArgs e)
        {
            m_ForceUnit = ForceUnit.NewtonMeters;
        }
        #endregion

        #region m_rb_FootPounds_Checked
        private void m_rb_FootPounds_Checked(object sender, RoutedEventArgs e)
        {
            m_ForceUnit = ForceUnit.FootPounds;
        }
        #endregion


        #region AxisSlider_ValueChanged
        /// <summary>
        /// Writes a user-moved slider value into the selected mode and sends that axis. In every
        /// case it refreshes the three value labels.
        /// </summary>
        private void AxisSlider_ValueChanged(Object sender, RoutedEventArgs e)
        {
            if (m_selectedForce == null)
            {
                return;
            }


            // During glides and their completion, updates are off, so only the labels below
            // change.
            if (m_updateValues)
            {
                if (sender.Equals(m_xAxisSlider))
                {
                    m_selectedForce.values.X = m_xAxisSlider.Value;
                    SetForceToStick(m_selectedForce, ForceAxisID.X);
                }
                else if (sender.Equals(m_yAxisSlider))
                {
                    m_selectedForce.values.Y = m_yAxisSlider.Value;
                    SetForceToStick(m_selectedForce, ForceAxisID.Y);
                }
                else if (sender.Equals(m_zAxisSlider))
                {
                    m_selectedForce.values.Z = m_zAxisSlider.Value;
                    SetForceToStick(m_selectedForce, ForceAxisID.Z);
                }
            }


            // A scratch ThreeAxisValues formats the live slider positions, including values in
            // mid-glide, without touching the selected mode.
            m_tempAxis.X = m_xAxisSlider.Value;
            m_tempAxis.Y = m_yAxisSlider.Value;
            m_tempAxis.Z = m_zAxisSlider.Value;

            m_sliderXValueString.Content = m_tempAxis.stringX;
            m_sliderYValueString.Content = m_tempAxis.stringY;
            m_sliderZValueString.Content = m_tempAxis.stringZ;
        }
        #endregion


        #region AxisSlider_UpdateLabels
        /// <summary>
        /// Redraws the slider labels from the selected mode's stored values after a unit change.
        /// </summary>
        private void AxisSlider_UpdateLabels(Object sender, EventArgs e)
        {
            m_sliderXValueString.Content = m_selectedForce.values.stringX;
            m_sliderYValueString.Content = m_selectedForce.values.stringY;
            m_sliderZValueString.Content = m_selectedForce.values.stringZ;
        }
        #endregion

        #endregion


        #region Forces

        /// <summary>
        /// Pushes all three axes of one mode; each axis is skipped when its value matches the last
        /// sent.
        /// </summary>
        private void SetForceToStick(AxisForceDisplay mode)
        {
            SetForceToStick(mode, ForceAxisID.X);
            SetForceToStick(mode, ForceAxisID.Y);
            SetForceToStick(mode, ForceAxisID.Z);
        }


        /// <summary>
        /// Sends one axis of one mode to the device, but only when its index differs from the last
        /// value sent. The cache is kept per mode and set again whenever the mode is read from the
        /// stick.
        /// </summary>
        private void SetForceToStick(AxisForceDisplay mode, ForceAxisID axis)
        {
            // Without a device or a mode, nothing is sent and the caches stay as they are.
            if (mode != null && m_forceSensDevice != null)
            {
                switch (axis)
                {
                    case ForceAxisID.X:
                        // The index value of the axis is sent, not the slider value, and the cache
                        // stores that index for the next comparison.
                        if (m_lastSentX[(int)mode.ForceId] != mode.values.index_X)
                        {
                            m_forceSensDevice.SetSetting(ForceAxisID.X, (int)mode.ForceId, mode.values.index_X);

                            // The cache is updated only after SetSetting returns, so a throwing
                            // call leaves the old cached value.
                            m_lastSentX[(int)mode.ForceId] = mode.values.index_X;
                        }

                        break;


                    case ForceAxisID.Y:
                        if (m_lastSentY[(int)mode.ForceId] != mode.values.index_Y)
                        {
                            m_forceSensDevice.SetSetting(ForceAxisID.Y, (int)mode.ForceId, mode.values.index_Y);

                            m_lastSentY[(int)mode.ForceId] = mode.values.index_Y;
                        }

                        break;


                    case ForceAxisID.Z:
                        if (m_lastSentZ[(int)mode.ForceId] != mode.values.index_Z)
                        {
                            m_forceSensDevice.SetSetting(ForceAxisID.Z, (int)mode.ForceId, mode.values.index_Z);

                            m_lastSentZ[(int)mode.ForceId] = mode.values.index_Z;
                        }

                        break;
                }
            }
        }


        #region Force Reading

        // Overall method for reading a forceMode values
        private void ReadForcesFromStick()
        {
            ReadForcesFromStick(m_force1);
            ReadForcesFromStick(m_force2);
            ReadForcesFromStick(m_force3);
            ReadForcesFromStick(m_force4);
        }


        /// <summary>
        /// Reads one mode's three axis forces from the device, clamps them to the slider range,
        /// stores them in the display and seeds the last-sent caches.
        /// </summary>
        private void ReadForcesFromStick(AxisForceDisplay mode)
        {
            // For example, a reading of -3 becomes 0, and one above MaxForceValue becomes
            // MaxForceValue.
            int minimumValueSetForStick = 0;
            int maximumValueSetForStick = (int)ThreeAxisValues.MaxForceValue;


            if (mode != null && m_forceSensDevice != null)
            {
                // X
                int readValue = m_forceSensDevice.GetSetting(ForceAxisID.X, (int)mode.ForceId);

                // Clamping keeps the value inside the range the sliders accept.
                if (readValue < minimumValueSetForStick)
                {
                    readValue = minimumValueSetForStick;
                }

                if (readValue > maximumValueSetForStick)
                {
                    readValue = maximumValueSetForStick;
                }


                // The clamped value is stored in the model, not the raw reading.
                mode.values.X = readValue;
                // Seeding the cache means values just read are not written straight back to the
                // device.
                m_lastSentX[(int)mode.ForceId] = readValue;


                // Y
                readValue = m_forceSensDevice.GetSetting(ForceAxisID.Y, (int)mode.ForceId);

                if (readValue < minimumValueSetForStick)
                {
                    readValue = minimumValueSetForStick;
                }

                if (readValue > maximumValueSetForStick)
                {
                    readValue = maximumValueSetForStick;
                }


                mode.values.Y = readValue;
                m_lastSentY[(int)mode.ForceId] = readValue;


                // Z
                readValue = m_forceSensDevice.GetSetting(ForceAxisID.Z, (int)mode.ForceId);

                if (readValue < minimumValueSetForStick)
                {
                    readValue = minimumValueSetForStick;
                }

                if (readValue > maximumValueSetForStick)
                {
                    readValue = maximumValueSetForStick;
                }


                mode.values.Z = readValue;
                m_lastSentZ[(int)mode.ForceId] = readValue;

            }
        }
        #endregion

        #endregion


        #region Misc events

        #region AxisBar_UpdateBarColor
        /// <summary>
        /// Recolours the bar whenever it reports a change.
        /// </summary>
        private void AxisBar_UpdateBarColor(Object sender, EventArgs e)
        {
            UpdateAxisBarColor();
        }
        #endregion

        #region UpdateAxisBarColor
        /// <summary>
        /// The template colours are read once, together with the brush, and reused for every later
        /// recolour.
        /// </summary>
        Color col1;
        Color col2;
        LinearGradientBrush m_brush = null;

        /// <summary>
        /// Tints the bar by how far its value is from the middle of its range. The first gradient
        /// colour loses green as the value nears either end.
        /// </summary>
        private void UpdateAxisBarColor()
        {
            // The bar rectangle comes from the control template; before the template is applied it
            // is missing and nothing happens.
            Rectangle barRectangle = m_axisBar.Template.FindName("Bar", m_axisBar) as Rectangle;

            if (barRectangle == null)
            {
                return;
            }


            // The brush is built once from the template's two colours and assigned to the
            // rectangle; later calls only change its stops.
            if (m_brush == null)
            {
                col1 = (Color)m_axisBar.Template.Resources["ControlColour1"];
                col2 = (Color)m_axisBar.Template.Resources["ControlColour2"];

                m_brush = new LinearGradientBrush(col1, col2, 0.0);

                barRectangle.Stroke = m_brush;
                barRectangle.Fill = m_brush;
            }


            if (m_brush != null)
            {
                // The value is turned into a percentage of the range width without subtracting the
                // minimum. For example, with Minimum 0 and Maximum 1000, a Value of 200 gives 20.
                double brightnessValue = 100d / (m_axisBar.Maximum - m_axisBar.Minimum) * m_axisBar.Value;

                // Below the middle the stops keep their order and the distance becomes 50 minus
                // the percentage, so 20 becomes 30.
                if (brightnessValue < 50)
                {
                    m_brush.GradientStops[0].Offset = 0;
                    m_brush.GradientStops[1].Offset = 1;


                    brightnessValue -= 50;
                    brightnessValue *= -1;
                }
                else
                {
                    // At or above the middle the stops swap ends and the distance is the
                    // percentage minus 50, so 80 also becomes 30.
                    m_brush.GradientStops[0].Offset = 1;
                    m_brush.GradientStops[1].Offset = 0;


                    brightnessValue -= 50;
                }


                // The distance 0..50 is scaled by 5.1 to 0..255 and subtracted from the first
                // colour's green. Distance 30 removes 153, and the exact middle removes none.
                int greenValue = col1.G - (byte)(5.1 * brightnessValue);

                m_brush.GradientStops[0].Color = System.Windows.Media.Color.FromRgb(col1.R,
                                                                                    (byte)greenValue,
                                                                                    col1.B);
            }
        }
        #endregion

        #region AxisBox_SizeChanged
        /// <summary>
        /// Sizes the template's three rings to 75%, 50% and 25% of the box, so they stay concentric
        /// as the box resizes.
        /// </summary>
        private void AxisBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Zalvazo.WPF_ControlLib.AxisBox axisBox = sender as Zalvazo.WPF_ControlLib.AxisBox;

            if (axisBox == null)
            {
                return;
            }


            // Rings missing from the template are skipped one by one.
            Ellipse ellipse1 = axisBox.Template.FindName("ellipse1", axisBox) as Ellipse;
            Ellipse ellipse2 = axisBox.Template.FindName("ellipse2", axisBox) as Ellipse;
            Ellipse ellipse3 = axisBox.Template.FindName("ellipse3", axisBox) as Ellipse;


            if (ellipse1 != null)
            {
                ellipse1.Width = axisBox.ActualWidth * 0.75;
                ellipse1.Height = axisBox.ActualHeight * 0.75;
            }

            if (ellipse2 != null)
            {
                ellipse2.Width = axisBox.ActualWidth * 0.50;
                ellipse2.Height = axisBox.ActualHeight * 0.50;
            }

            if (ellipse3 != null)
            {
                ellipse3.Width = axisBox.ActualWidth * 0.25;
                ellipse3.Height = axisBox.ActualHeight * 0.25;
            }
        }
        #endregion

        #region Commit_Click
        /// <summary>
        /// Asks the device to keep the current settings; without a device the click does nothing.
        /// </summary>
        private void Commit_Click(object sender, RoutedEventArgs e)
        {
            if (m_forceSensDevice != null)
            {
                m_forceSensDevice.Commit();
            }
        }
        #endregion

        #region Cancel_Click
        /// <summary>
        /// Asks the device to discard unsaved changes, then reloads all four modes and the active
        /// mode into the page.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (m_forceSensDevice != null)
            {
                m_forceSensDevice.Cancel();

                // The page waits 10 ms before reading back from the device.
                System.Threading.Thread.Sleep(10);

                // Reading back resets the last-sent caches, so the page and cache match what the
                // device now holds.
                ReadAndSetForcesToPage();
            }
        }
        #endregion

        #endregion


        #region IWPFSettingsPage
        /// <summary>
        /// The interface exposes only a setter, which goes straight to the element's own IsEnabled.
        /// </summary>
        bool IWPFSettingsPage.IsEnabled
        {
            set { this.IsEnabled = value; }
        }
        #endregion
    }
}
