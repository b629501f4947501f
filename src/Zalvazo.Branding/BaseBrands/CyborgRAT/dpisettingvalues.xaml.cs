/*
 * A user control showing two DPI figures and a caption for one of four modes. Setting X_Value or
 * Y_Value stores the number and writes it to its label as a whole number. Setting Mode shows only
 * the matching caption element. Captions are refreshed when the mode is set, when the template is
 * applied, and on each language-change event. The control subscribes to that event while loaded
 * and unsubscribes on Unloaded and in its finalizer. The named elements exist only after
 * InitializeComponent, so both constructors call it before anything else touches them.
 */
using System.Windows.Controls;
using System.CodeDom.Compiler;
using System.Windows;

namespace Zalvazo.Branding.BaseBrands.CyborgRAT
{
    /// <summary>
    /// Interaction logic for DPISettingValues.xaml
    /// </summary>
    public partial class DPISettingValues : UserControl
    {
        private double m_xValue = 0;
        private double m_yValue = 0;
        private DPI_Mode m_mode = DPI_Mode.Mode1;

        public double X_Value
        {
            get
            {
                return m_xValue;
            }
            set
            {
                m_xValue =  value;
                // The label shows the value rounded to no decimals, for example 1234.6 shows
                // "1235", while the field keeps the fraction.
                X_Label.Content = m_xValue.ToString("0");
            }
        }
        public double Y_Value
        {
            get
            {
                return m_yValue;
            }
            set
            {
                m_yValue = value;
                Y_Label.Content = m_yValue.ToString("0");
            }
        }
        public DPI_Mode Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
                // Only the caption visibility changes, so this setter must not run before
                // InitializeComponent has created the w_mode elements.
                ApplyLocalizationStrings();
            }
        }

        private void ApplyLocalizationStrings()
        {
            // All four are collapsed first so that at most one is shown afterwards. A mode
            // matching none of the cases falls to default and leaves every caption collapsed.
            w_mode1.Visibility = Visibility.Collapsed;
            w_mode2.Visibility = Visibility.Collapsed;
            w_mode3.Visibility = Visibility.Collapsed;
            w_mode4.Visibility = Visibility.Collapsed;
            switch (m_mode)
            {
                case DPI_Mode.Mode1:
                    w_mode1.Visibility = Visibility.Visible;
                    break;
                case DPI_Mode.Mode2:
                    w_mode2.Visibility = Visibility.Visible;
                    break;
                case DPI_Mode.Mode3:
                    w_mode3.Visibility = Visibility.Visible;
                    break;
                case DPI_Mode.Mode4:
                    w_mode4.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
        public DPISettingValues()
        {
            this.InitializeComponent();
            Loaded += new RoutedEventHandler(DPISettingValues_Loaded);
            Unloaded += new RoutedEventHandler(DPISettingValues_Unloaded);
        }
        /// <summary>
        /// Destructor; Unloaded has unregistered already, as the shared event source would
        /// otherwise keep the control reachable and this would never run.
        /// </summary>
        ~DPISettingValues()
        {
            if (Zalvazo.ProfileEvents.EventsInstance.Events != null)
                Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Re-applies the current mode so the caption matches even if Mode was set before the
            // template was applied.
            ApplyLocalizationStrings();
        }

        /// <summary>
        /// Registered only while loaded, so a control removed from the UI can go. A null Events
        /// means language changes are never picked up.
        /// </summary>
        void DPISettingValues_Loaded(object sender, RoutedEventArgs e)
        {
            if (Zalvazo.ProfileEvents.EventsInstance.Events != null)
                Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
        }

        void DPISettingValues_Unloaded(object sender, RoutedEventArgs e)
        {
            // This mirrors the Loaded registration. A control that is loaded again re-registers,
            // so each load pairs with one unload.
            if (Zalvazo.ProfileEvents.EventsInstance.Events != null)
                Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
        }

        /// <summary>
        /// Mode is set after InitializeComponent because its setter touches the named caption
        /// elements. The parameterless constructor leaves m_mode at Mode1 and applies it only when
        /// the template is applied or the language changes.
        /// </summary>
        public DPISettingValues(DPI_Mode mode) : base()
        {
            this.InitializeComponent();
            Loaded += new RoutedEventHandler(DPISettingValues_Loaded);
            Unloaded += new RoutedEventHandler(DPISettingValues_Unloaded);
            Mode = mode;
        }

        /// <summary>
        /// Called when the language is changed so all the strings can be updated
        /// </summary>
        /// <param name="args"></param>
        void Event_LanguageChanged(Zalvazo.CustomArgs.NoArgs args)
        {
            // Only the caption visibility is refreshed; the X and Y labels keep their text.
            ApplyLocalizationStrings();
        }
    }
}
