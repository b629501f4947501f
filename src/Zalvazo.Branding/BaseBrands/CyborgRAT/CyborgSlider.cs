/*
 * Shows each thumb value of a two-thumb slider in a label from its control template, rounded down
 * to a multiple of SmallChange. The labels are found once the template is applied. Value changes
 * before that, or with a template lacking the named parts, only run the base handling, and a named
 * part that is not a Label throws on the cast.
 */
using Zalvazo.WPF_ControlLib;
using System.Windows.Controls;
using System.Windows;
using System;

namespace Zalvazo.Branding.BaseBrands.CyborgRAT
{
    public class CyborgSlider : DoubleSlider
    {
        public CyborgSlider() : base()
        {
        }

        private Label m_leftValueDisplay;
        private Label m_rightValueDisplay;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_leftValueDisplay = (Label)this.Template.FindName("LeftValueDisplay", this);
            m_rightValueDisplay = (Label)this.Template.FindName("RightValueDisplay", this);
        }

        override protected void OnLeftValueChanged(double oldValue, double newValue)
        {
            base.OnLeftValueChanged(oldValue, newValue);
            if (null != m_leftValueDisplay)
            {
                m_leftValueDisplay.Content = steppedLeftValue();
            }
        }

        override protected void OnRightValueChanged(double oldValue, double newValue)
        {
            base.OnRightValueChanged(oldValue, newValue);
            if (null != m_rightValueDisplay)
            {
                m_rightValueDisplay.Content = steppedRightValue();
            }
        }

        public double steppedLeftValue()
        {
            // Floors to the step grid: LeftValue 7.3 with SmallChange 0.5 gives Floor(14.6) = 14,
            // times 0.5 = 7.0. Negative values move further down, so -7.3 becomes -7.5.
            return (Math.Floor(LeftValue / SmallChange) * SmallChange);
        }

        public double steppedRightValue()
        {
            return (Math.Floor(RightValue / SmallChange) * SmallChange);
        }
    }
}
