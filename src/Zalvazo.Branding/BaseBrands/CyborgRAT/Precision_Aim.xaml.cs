/*
 * Code-behind for a user control where a slider sets a 0–100 percentage, a crosshair wobbles in
 * proportion to it, and an apply button reports the chosen value. OnApplyTemplate builds a
 * three-step margin animation whose Completed handler restarts it, so the wobble loops and picks
 * up the current slider position on every pass. Moving the slider updates the percentage label and
 * reveals the apply button. Pressing the button hides it again and raises ValueChanged with the
 * truncated slider value. Type, ShowHelpHover and ShowHelp switch backgrounds and help visuals
 * defined in the XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zalvazo.Branding.BaseBrands.CyborgRAT
{
    public partial class PrecisionAim : UserControl
    {
        /// <summary>
        /// Selects which background image the control shows; any value other than GalraZo falls
        /// back to the Cyborg background.
        /// </summary>
        public enum TypeEnum
        {
            Cyborg = 0,
            GalraZo,
            // The mice's pages: the plain look of the Cyborg brand, the other of the GalraZo brand.
            Black = Cyborg, Simple = Cyborg, White = GalraZo, Complex = GalraZo
        }

        #region Public Events
        public event EventHandler<PrecisionAimEventArgs> ValueChanged;

        #endregion

        #region Properties  
        public TypeEnum Type
        {
            set
            {
                // Both backgrounds are hidden first, so exactly one ends up visible whatever the
                // previous Type was.
                w_galrazo_slider_background.Visibility = Visibility.Hidden;
                w_cyborg_slider_background.Visibility = Visibility.Hidden;
                switch (value)
                {
                    case TypeEnum.GalraZo:
                        w_galrazo_slider_background.Visibility = Visibility.Visible;
                        break;
                    case TypeEnum.Cyborg:
                    default:
                        w_cyborg_slider_background.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// Raw slider position, truncated to a whole number in 0..100: the percentage on the label.
        /// </summary>
        public Int32 Value
        {
            get
            {
                return (Int32)precisionSlider.Value;
            }
            set
            {
                precisionSlider.Value = value;
            }
        }

        public bool ShowHelpHover
        {
            get
            {
                bool result = false;
                // Only Visible counts as shown, so a Hidden icon reads as false. The setter uses
                // Collapsed, which takes no layout space.
                if (InformationPrecisionAimQuestion.Visibility == Visibility.Visible)
                    result = true;
                return result;
            }
            set
            {
                if (value)
                {
                    InformationPrecisionAimQuestion.Visibility = Visibility.Visible;
                }
                else
                {
                    InformationPrecisionAimQuestion.Visibility = Visibility.Collapsed;
                }
            }
        }

        public bool ShowHelp
        {
            set
            {
                if (value)
                {
                    // True begins the mouse-enter help storyboard and false begins the mouse-leave
                    // one; the property has no getter.
                    OnMouseEnterPrecisionAim_BeginStoryboard.Storyboard.Begin();
                }
                else
                {
                    OnMouseLeavePrecisionAim_BeginStoryboard.Storyboard.Begin();
                }
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// These are the three stops of the wobble. Step1 and Step2 get a new Left value on each
        /// run, while Step3 stays at zero, so every cycle ends at a zero margin.
        /// </summary>
        private Thickness m_crosshairThicknes_Step1 = new Thickness(0);
        private Thickness m_crosshairThicknes_Step2 = new Thickness(0);
        private Thickness m_crosshairThicknes_Step3 = new Thickness(0);

        private ThicknessAnimation m_animCrosshair_Step1 = null;
        private ThicknessAnimation m_animCrosshair_Step2 = null;
        private ThicknessAnimation m_animCrosshair_Step3 = null;
        private Storyboard m_animSBCrosshair = null;

        /// <summary>
        /// Holds the last whole-number slider value written to the label. Starting at -1 ensures
        /// the first ValueChanged always updates the label.
        /// </summary>
        private Int16 m_sliderValue = -1;

        #endregion

        #region Methods
        public PrecisionAim()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Init the animation.

            m_animCrosshair_Step1 = new ThicknessAnimation();
            m_animCrosshair_Step2 = new ThicknessAnimation();
            m_animCrosshair_Step3 = new ThicknessAnimation();
            m_animSBCrosshair = new Storyboard();

            // Set the gun "wobbling" animation.

            m_animCrosshair_Step1.Duration = new Duration(TimeSpan.FromMilliseconds(150));
            // With FillBehavior Stop, the animated margin is dropped when the storyboard ends, so
            // the crosshair returns to its base Margin. That base Margin becomes step 1's From on
            // the next run. Setting it again below changes nothing.
            m_animSBCrosshair.FillBehavior = FillBehavior.Stop;
            // The animations target the crosshair by name, and Begin(this) resolves that name in
            // this control's namescope.
            Storyboard.SetTargetName(m_animCrosshair_Step1, w_precisionCrosshair.Name);
            Storyboard.SetTargetProperty(m_animCrosshair_Step1, new PropertyPath(MarginProperty));

            m_animCrosshair_Step2.BeginTime = TimeSpan.FromMilliseconds(150);
            m_animCrosshair_Step2.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            m_animSBCrosshair.FillBehavior = FillBehavior.Stop;
            Storyboard.SetTargetName(m_animCrosshair_Step2, w_precisionCrosshair.Name);
            Storyboard.SetTargetProperty(m_animCrosshair_Step2, new PropertyPath(MarginProperty));

            m_animCrosshair_Step3.BeginTime = TimeSpan.FromMilliseconds(450);
            m_animCrosshair_Step3.Duration = new Duration(TimeSpan.FromMilliseconds(150));
            m_animSBCrosshair.FillBehavior = FillBehavior.Stop;
            Storyboard.SetTargetName(m_animCrosshair_Step3, w_precisionCrosshair.Name);
            Storyboard.SetTargetProperty(m_animCrosshair_Step3, new PropertyPath(MarginProperty));

            m_animSBCrosshair.Children.Add(m_animCrosshair_Step1);
            m_animSBCrosshair.Children.Add(m_animCrosshair_Step2);
            m_animSBCrosshair.Children.Add(m_animCrosshair_Step3);
            // Restarting on Completed makes the wobble loop for as long as the control runs.
            m_animSBCrosshair.Completed += new EventHandler(animSBCrosshair_Completed);

            // Start the crosshair animation.
            RunCrosshairAnimation();

            ApplyLocalisationStrings();

            // The apply button starts hidden until the slider is moved.
            HideApplyButton_BeginStoryboard.Storyboard.Begin();
        }

        private void animSBCrosshair_Completed(object sender, EventArgs e)
        {
            RunCrosshairAnimation();
        }

        private void RunCrosshairAnimation()
        {
            // The step animations exist only after OnApplyTemplate. Before then, the crosshair
            // margin is simply reset to zero.
            if (m_animCrosshair_Step1 != null)
            {
                // Get initial positions.

                double crosshairMaxPos = precisionPointerGrid.ActualWidth - w_precisionCrosshair.ActualWidth;
                // The amplitude scales with the slider. With a 200-wide grid and a 20-wide
                // crosshair, the travel is 180, and a slider at 50 gives 90, so the crosshair
                // swings to +90 and then -90. At 0, all three stops are zero.
                double crosshairStart = precisionSlider.Value * crosshairMaxPos / 100;

                // Create animation sequence.
                m_crosshairThicknes_Step1.Left = crosshairStart;
                // Thickness is a struct, so setting Left changes these fields in place, and each
                // To or From assignment below stores a copy.
                m_crosshairThicknes_Step2.Left = crosshairStart * -1;

                // Step 1 Animation

                m_animCrosshair_Step1.To = m_crosshairThicknes_Step1;
                // Step 1 starts from the crosshair's current base margin rather than from zero.
                m_animCrosshair_Step1.From = w_precisionCrosshair.Margin;

                // Step 2 Animation

                m_animCrosshair_Step2.From = m_crosshairThicknes_Step1;
                m_animCrosshair_Step2.To = m_crosshairThicknes_Step2;

                // Step 3 Animation

                m_animCrosshair_Step3.From = m_crosshairThicknes_Step2;
                m_animCrosshair_Step3.To = m_crosshairThicknes_Step3;

                m_animSBCrosshair.Begin(this);
            }
            else
            {
                w_precisionCrosshair.Margin = new Thickness(0);
            }
        }

        private void PrecisionSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // The label shows the value the slider reports: a slider at 30 is shown as 30%.
            Int16 value = (Int16)precisionSlider.Value;
            // Truncating to Int16 means moves within one whole number, such as 30.2 to 30.7,
            // change nothing here.
            if (value != m_sliderValue)
            {
                // The show storyboard starts only when the button isn't already visible, so
                // repeated slider moves don't restart it.
                if (!w_applyButton.IsVisible)
                {
                    ShowApplyButton_BeginStoryboard.Storyboard.Begin();
                }
                // The label follows the slider, but ValueChanged is raised only by the apply
                // button.
                w_precisionLabel.Content = value + "%";
                m_sliderValue = value;
            }
        }

        public void ApplyLocalisationStrings()
        {
            // The button text is uppercased, and the info image and its size come from the
            // localised resources.
            w_applyButton.Content = Pr0fileEditorForms.Localize.Apply.ToUpper();
            w_info.Source = Helpers.ImageHelpers.ConvertToBitmapSource(Pr0fileEditorForms.Localize.Image_PrecisionAim);
            w_info.Width = Pr0fileEditorForms.Localize.Image_PrecisionAim.Width;
            w_info.Height = Pr0fileEditorForms.Localize.Image_PrecisionAim.Height;
        }

        private string GetLocaleString(string defaultString, string newString)
        {
            return GetLocaleString(defaultString, newString, false);
        }

        private string GetLocaleString(string defaultString, string newString, bool uppercase)
        {
            // Returns newString when it is not null and defaultString otherwise, then uppercases
            // it if asked. For example, ("Apply", null, true) gives "APPLY".
            string label = defaultString;
            if (newString != null)
            {
                label = newString;
            }

            if (uppercase == true)
            {
                label = label.ToUpper();
            }

            return label;
        }

        /// <summary>
        /// Wired to PreviewMouseDown, so this fires on press rather than on click release. It hides
        /// the button and then reports the slider Value shown on the label.
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            HideApplyButton_BeginStoryboard.Storyboard.Begin();
            if (ValueChanged != null)
                ValueChanged(this, new PrecisionAimEventArgs(Value));
        }

        #endregion
    }

    /// <summary>
    /// Carries the applied percentage to PrecisionAim.ValueChanged handlers.
    /// </summary>
    public class PrecisionAimEventArgs : EventArgs
    {
        #region Members

        private int m_value;

        #endregion

        #region Constructors

        public PrecisionAimEventArgs(int value)
        {
            m_value = value;
        }

        #endregion

        #region Properties

        public int Value
        {
            get { return m_value; }
        }

        #endregion
    }
}
