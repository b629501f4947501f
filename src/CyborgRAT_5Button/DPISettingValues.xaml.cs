using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.CustomArgs;
using Pr0fileEditorForms;
using Zalvazo.ProfileEvents;

namespace CyborgRAT_5Button
{
    public partial class DPISettingValues : UserControl
    {
        /// <summary>
        /// RAT edition
        /// </summary>
        private static RAT3Settings.RatEdition m_ratEdition = RAT3Settings.RatEdition.Rat3;

        /// <summary> Minimum value</summary>
        public static double Min = 400;

        /// <summary> Maximum value </summary>
        public static double Max = 3200;

        /// <summary> Step value </summary>
        public static double Step = 200;

        /// <summary>
        /// DPI (450  ... 3500)
        /// </summary>
        private double m_dpiValue;

        /// <summary>
        /// Mouse Mode
        /// </summary>
        private DPI_Mode m_mode;
		/// <summary>
		/// For the 3500 editions m_dpiValue is a 1-based index into this list, not a DPI.
		/// </summary>
		private List<int> m_rat3_3500Dpi = new List<int> { 450, 900, 1800, 3500 };

        /// <summary>
        /// Gets Rat3500 DisplayValues
        /// </summary>
        public List<int> Rat3500DisplayValues
        {
            get { return m_rat3_3500Dpi; }
        }

		/// <summary>
		/// RAT Version
		/// </summary>
		public static RAT3Settings.RatEdition RatEdition
		{
			// Static, so one edition is shared by every instance and changing it changes how all
			// of them read and show their value.
			get { return m_ratEdition; }
			set { m_ratEdition = value; }
		}

		/// <summary>
		/// DPI value
		/// </summary>
		public double Dpi_Value
		{
			get
			{
				double value = 0;
				switch (m_ratEdition)
				{
					case RAT3Settings.RatEdition.Rat3:
						// Rat3 rounds to the nearest Step, with ties going down. Example: 2650
						// gives lower 2600 and higher 2800; 50 is not more than 150, so 2600.
						double lower = Math.Floor(m_dpiValue / Step) * Step;
						double higher = Math.Ceiling(m_dpiValue / Step) * Step;
						value = lower;
						if ((m_dpiValue - lower) > (higher - m_dpiValue))
							value = higher;
						// 2600 and 3000 move down one step, so 2650 finally reads as 2400.
						if (value == 2600)
							value = 2400; 
						if (value == 3000)
							value = 2800; 
						break;
					case RAT3Settings.RatEdition.Rat3_3500:
					case RAT3Settings.RatEdition.Rat3_3500_GalraZo:
						value = m_dpiValue;
						break;
				}
				return value;
			}
			set
			{
				switch (m_ratEdition)
				{
					case RAT3Settings.RatEdition.Rat3:
						m_dpiValue = value;
						// The label shows the rounded value, not the stored one.
						Dpi_Label.Content = Dpi_Value.ToString("0");
						break;
					case RAT3Settings.RatEdition.Rat3_3500:
					case RAT3Settings.RatEdition.Rat3_3500_GalraZo:
						m_dpiValue = value;
						// Clamps the index to 1 to 4 so the lookup stays in range; a fraction such
						// as 2.7 is kept as is but labelled 900.
						if ((int)m_dpiValue > m_rat3_3500Dpi.Count) { m_dpiValue = m_rat3_3500Dpi.Count; }
						if (m_dpiValue < 1) { m_dpiValue = 1; }
						Dpi_Label.Content = m_rat3_3500Dpi[((int)m_dpiValue) - 1];
						break;
				}
			}
		}
		public override string ToString()
		{
			// What the label shows: the rounded DPI for Rat3, else the DPI at the clamped index.
			if (m_ratEdition == RAT3Settings.RatEdition.Rat3)
				return Dpi_Value.ToString("0");
			return (m_rat3_3500Dpi[Math.Max(1, Math.Min((int)m_dpiValue, m_rat3_3500Dpi.Count)) - 1].ToString());
		}

        /// <summary>
        /// Gets or sets the mode (from 1-4)
        /// </summary>
        public DPI_Mode Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;

                // Apply any localization strings
                ApplyLocalizationStrings();
            }
        }

        /// <summary>
        /// Sets the localizaiton strings
        /// </summary>
        private void ApplyLocalizationStrings()
        {
            // Falls back to "Mode" when no localized string is loaded.
            string modeString = (Localize.Mode != null) ? Localize.Mode : "Mode";
            switch (m_mode)
            {
                case DPI_Mode.Mode1:
                    Title.Content = modeString + " 1";
                    break;

                case DPI_Mode.Mode2:
                    Title.Content = modeString + " 2";
                    break;

                case DPI_Mode.Mode3:
                    Title.Content = modeString + " 3";
                    break;

                case DPI_Mode.Mode4:
                    Title.Content = modeString + " 4";
                    break;

                // A value that is not one of the four listed modes, such as None, leaves the
                // title empty.
                default:
                    Title.Content = string.Empty;
                    break;
            }
        }

        public DPISettingValues()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(DPISettingValues_Loaded);
            Unloaded += new RoutedEventHandler(DPISettingValues_Unloaded);
        }

		/// <summary>
		/// Unloaded has unregistered the language changed event already, as the shared event
		/// source would otherwise keep the control reachable and this would never run.
		/// </summary>
		~DPISettingValues()
		{
			if (EventsInstance.Events != null)
                EventsInstance.Events.LanguageChanged.Unregister(new Handler<NoArgs>(Event_LanguageChanged));
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Apply any localization strings
			ApplyLocalizationStrings();
		}

		/// <summary>
		/// Registered for language changed events only while loaded, so a control removed from
		/// the UI can go; a change missed meanwhile is applied here.
		/// </summary>
		private void DPISettingValues_Loaded(object sender, RoutedEventArgs e)
		{
			ApplyLocalizationStrings();
			if (EventsInstance.Events != null)
                EventsInstance.Events.LanguageChanged.Register(new Handler<NoArgs>(Event_LanguageChanged));
		}

		private void DPISettingValues_Unloaded(object sender, RoutedEventArgs e)
		{
			if (EventsInstance.Events != null)
                EventsInstance.Events.LanguageChanged.Unregister(new Handler<NoArgs>(Event_LanguageChanged));
		}

        /// <summary>
        /// Creates the control for the given mode
        /// </summary>
        /// <param name="mode">The mouse mode</param>
        public DPISettingValues(DPI_Mode mode)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(DPISettingValues_Loaded);
            Unloaded += new RoutedEventHandler(DPISettingValues_Unloaded);
            // Mode is set after InitializeComponent because its setter writes to Title.
            Mode = mode;
        }

		/// <summary>
		/// Handles a language change event
		/// </summary>
		/// <param name="args"></param>
		private void Event_LanguageChanged(NoArgs args)
		{
			// Apply any localization strings
			ApplyLocalizationStrings();
		}
    }
}
