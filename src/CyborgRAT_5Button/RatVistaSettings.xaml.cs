/*
 * Shows a localized DPI settings label and a localized information image. OnApplyTemplate
 * localizes the page and then registers profile event handlers, and Uninitialize removes them. Of
 * those handlers, only the language change handler does any work: it reapplies the localized text
 * and image.
 */
namespace CyborgRAT_5Button
{
    using System;
    using System.Drawing.Drawing2D;
    using System.Resources;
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
    /// Interaction logic for RatVistaSettings.xaml
    /// </summary>
    public partial class RatVistaSettings : UserControl, IWPFSettingsPage
    {
        /// <summary>
        /// Kept so that UnregisterEvents removes the handlers from the same object; stays null when
        /// no events source was available.
        /// </summary>
        private IProfileEvents  m_events;

        public RatVistaSettings()
        {
            this.InitializeComponent();
            this.ApplyLocalisationStrings();

            this.Loaded += new System.Windows.RoutedEventHandler(Settings_Loaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(Settings_Unloaded);
        }

        private void Settings_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Settings_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The label keeps its current text when the localized string is null and is upper-cased;
        /// the image and its width and height come from the same localized resource.
        /// </summary>
        public void ApplyLocalisationStrings()
        {
            label_DPISettings.Content = GetLocaleString((string)label_DPISettings.Content, Localize.DPISettings, true);
            w_info.Source = ImageHelpers.ConvertToBitmapSource(Localize.Image_SingleDpiSlider);
            w_info.Width = (double)Localize.Image_SingleDpiSlider.Width;
            w_info.Height = (double)Localize.Image_SingleDpiSlider.Height;
        }

        private string GetLocaleString(string defaultString, string newString)
        {
            return GetLocaleString(defaultString, newString, false);
        }

        /// <summary>
        /// Returns newString unless it is null, in which case it returns defaultString, and
        /// upper-cases the result on request.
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

        bool IWPFSettingsPage.IsEnabled
        {
            set { this.IsEnabled = value; }
        }

        /// <summary>
        /// Runs from OnApplyTemplate; Uninitialize removes the same four handlers.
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
            if (m_events == null)
                return;

            m_events.HidDeviceOpened.Unregister(Handler_HidDeviceOpened);
            m_events.HidDeviceClosed.Unregister(Handler_HidDeviceClosed);
            m_events.EditorGotFocus.Unregister(Handler_EditorGotFocus);
            m_events.LanguageChanged.Unregister(Handler_LanguageChanged);
        }

        /// <summary>
        /// Handler for the HidDeviceOpened event
        /// </summary>
        private void Handler_HidDeviceOpened(HidDeviceOpenedArgs args)
        {
        }

        /// <summary>
        /// Handler for the HidDeviceClosed event
        /// </summary>
        private void Handler_HidDeviceClosed(HidDeviceClosedArgs args)
        {
        }

        private void Handler_EditorGotFocus(EventArgs args)
        {
        }

        private void Handler_LanguageChanged(NoArgs args)
        {
            ApplyLocalisationStrings();
        }

        private void MouseModeChanged(object sender, MouseModeEventArgs e)
        {
        }

        /// <summary>
        /// Localization runs again here after the constructor's run, and event registration comes
        /// last.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplyLocalisationStrings();
            InitEvents();
        }
    }
}
