/*
 * A WPF colour picker that lets the user choose an RGB colour from a swatch, by clicking or
 * dragging, or with three sliders. The swatch and slider handlers and Reset all go through
 * SetColour, which updates the percentage labels and the colour bar, stores the current colour and
 * raises ColourPickPreview. Setting Colour also records it as the default that Reset restores. OK,
 * Cancel and double-click only raise events, and the host reads Colour itself. The swatch handlers
 * are attached in OnApplyTemplate, so swatch picks take effect only after that runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zalvazo.WPF_ControlLib;
using Pr0fileEditorForms;

namespace Zalvazo.Branding.BaseBrands.Cyborg
{
	/// <summary>
	/// Interaction logic for ColourPicker.xaml
	/// </summary>
	public partial class ColourPicker : UserControl
	{

		#region Events

		/// <summary>
		/// Raised by the OK button and by a double-click. The plain EventArgs carry no colour, so
		/// handlers read Colour.
		/// </summary>
		public event EventHandler OK;

        public event EventHandler Cancel;

		/// <summary>
		/// Raised at the end of each SetColour call that gets past its null checks, after m_colour
		/// is updated, so handlers can read Colour for a live preview.
		/// </summary>
		public event EventHandler ColourPickPreview;

		#endregion

		#region Properties

		/// <summary>
		/// The value set becomes the Reset default. The getter returns the last colour SetColour
		/// accepted, which stays unchanged if SetColour returned early.
		/// </summary>
		public Color Colour
		{
			set
			{
                m_defaultColour = value;
				SetColour(value);
				SetSliders(value);
			}
			get { return m_colour; }
		}
		#endregion

		#region Members

        /// <summary>
        /// Colour reads as opaque black until SetColour first completes.
        /// </summary>
        private Color m_colour = System.Windows.Media.Color.FromRgb(0, 0, 0);

        private Color m_defaultColour;
        #endregion

		#region Constructor/Destructor

		public ColourPicker()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Override Functions
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			ApplyLocalizationStrings();

			w_colourSwatch.MouseClickOverColour += new System.EventHandler<ColourEventArgs>(Event_ColourSwatch_MouseClickOverColour);

			// Drag uses the same handler as click, so dragging across the swatch updates the pick
			// continuously.
			w_colourSwatch.MouseDragOverColour += new System.EventHandler<ColourEventArgs>(Event_ColourSwatch_MouseClickOverColour);
			  
			

		}

		public void ApplyLocalizationStrings()
		{
			w_cancelButton.Content = Localize.Cancel.ToUpper();
			w_reset.Content = Localize.ResetToDefaults.ToUpper();
			w_okButton.Content = Localize.OK.ToUpper();

			w_swatchTabItem.Header = Localize.Swatch.ToUpper();
			w_rgbTabItem.Header	= Localize.RGB.ToUpper();
		}

		#endregion

		#region Event Functions



		private void Event_ColourSwatch_MouseClickOverColour(object sender, ColourEventArgs e)
		{
			SetColour(e.Colour);

            SetSliders(e.Colour);
		}

        #endregion

        #region Helper Functions

        /// <summary>
        /// Copies each 0–255 channel into its slider.
        /// </summary>
        private void SetSliders(Color colour)
        {
            w_redSlider.Value = colour.R;
            w_greenSlider.Value = colour.G;
            w_blueSlider.Value = colour.B;
        }

        private void SetColour(Color colour)
        {
            // If any of these named elements is still null, SetColour returns, and m_colour and
            // the preview stay unchanged.
            if (w_redSlider == null)
                return;
            if (w_greenSlider == null)
                return;
            if (w_blueSlider == null)
                return;
            if (w_redPercent == null)
                return;
            if (w_greenPercent == null)
                return;
            if (w_bluePercent == null)
                return;
            if (w_colourBar == null)
                return;

            // The labels come from the sliders' current values, not from the colour argument. For
            // example, 128 on a slider whose Maximum is 255 gives 128 / 2.55 ≈ 50.2, which shows
            // as "50%".
            double percentage = (w_redSlider.Value / (w_redSlider.Maximum / 100));
            w_redPercent.Content	= percentage.ToString("0") + "%";
                                
            percentage = (w_greenSlider.Value / (w_greenSlider.Maximum / 100));
            w_greenPercent.Content = percentage.ToString("0") + "%";
                                 
            percentage = (w_blueSlider.Value / (w_blueSlider.Maximum / 100));
            w_bluePercent.Content = percentage.ToString("0") + "%";                                

            w_colourBar.SetColour(colour);

            m_colour = colour;

            if(ColourPickPreview != null)
                ColourPickPreview(this, new EventArgs());
        }

		#endregion

		#region Control Functions

		private void Event_OkButton_Click(object sender, RoutedEventArgs e)
		{
			if (OK == null)
				return;			

			OK(this, new EventArgs());
		}

        private void Event_CancelButton_Click(object sender, RoutedEventArgs e)
        {
			if (Cancel == null)
				return;			

            Cancel(this, new EventArgs());
        }

		private void Event_ColourSlider_ValueChanged(object sender, RoutedEventArgs e)
		{
			// Casting to byte drops the fractional part, so 127.9 becomes 127.
			SetColour(System.Windows.Media.Color.FromRgb((byte)w_redSlider.Value, (byte)w_greenSlider.Value, (byte)w_blueSlider.Value));
		}

        /// <summary>
        /// Restores the colour last assigned through Colour. Before that assignment, the default is
        /// all-zero transparent black.
        /// </summary>
        private void Event_ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SetColour(m_defaultColour);

			SetSliders(m_defaultColour);
        }
        #endregion

        /// <summary>
        /// A double-click acts as OK.
        /// </summary>
        private void Event_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Event_OkButton_Click(sender, new RoutedEventArgs());
        }

	}
}
