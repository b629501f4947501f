/*
 * Shows the three axis force values of a ThreeAxisValues object as labels, refreshing them
 * whenever any axis raises its change event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

// Forms
using Pr0fileEditorForms;

namespace X65._cbe74543_4508_462f_85b3_6e55f23781ca.settings
{
    /// <summary>
    /// Interaction logic for AxisForceDisplay.xaml
    /// </summary>
    public partial class AxisForceDisplay : UserControl
    {
        #region "Member Variables"
        /// <summary>
        /// Created here and never replaced, so the event subscriptions made in the constructor stay
        /// valid for the control's life.
        /// </summary>
        private ThreeAxisValues m_values = new ThreeAxisValues();
		private ForceMode m_id;
		#endregion

		#region "Properties"
		public ForceMode ForceId { get { return m_id; } set { m_id = value; } }

        public ThreeAxisValues values { get { return m_values; } }

        public Button ForceButton
        {
            get { return m_forceButton; }
        }
		#endregion

		#region "Public Methods and Members"
		public AxisForceDisplay()
        {
            InitializeComponent();

            // The button's Tag carries the same values object, so a click handler can reach the
            // values from the button.
            ForceButton.Tag = values;

            values.OnXAxisChange += new System.EventHandler(UpdateLabels);
            values.OnYAxisChange += new System.EventHandler(UpdateLabels);
            values.OnZAxisChange += new System.EventHandler(UpdateLabels);
        }

        public void ApplyLocalisationStrings()
        {
            // When no localized axis word exists the XAML text is kept; otherwise a word such as
            // Axis becomes X-Axis.
            axisDisplayX.Content = ((Localize.Axis != null) ? "X-" + Localize.Axis : axisDisplayX.Content);
            axisDisplayY.Content = ((Localize.Axis != null) ? "Y-" + Localize.Axis : axisDisplayY.Content);
            axisDisplayZ.Content = ((Localize.Axis != null) ? "Z-" + Localize.Axis : axisDisplayZ.Content);
        }

        public void UpdateLabels(Object sender, EventArgs e)
        {
            m_forceXAxis.Content = m_values.stringX;
            m_forceYAxis.Content = m_values.stringY;
            m_forceZAxis.Content = m_values.stringZ;
        }

        override public void OnApplyTemplate()
        {
            base.OnApplyTemplate();
             
            // Writes the current values once the template is applied, since the change events only
            // cover later edits.
            m_forceXAxis.Content = m_values.stringX;
            m_forceYAxis.Content = m_values.stringY;
            m_forceZAxis.Content = m_values.stringZ;
        }
		#endregion
	}
}
