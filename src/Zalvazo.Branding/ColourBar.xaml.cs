/*
 * Displays one colour as the fill of a single shape. Every SetColour overload replaces Fill with a
 * new SolidColorBrush. The Colour property reads and writes that Fill directly, so it can hold any
 * Brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zalvazo.Branding
{
	/// <summary>
	/// Interaction logic for ColourBar.xaml
	/// </summary>
	public partial class ColourBar : UserControl
	{

		#region Members



		#endregion

		#region Properties

		public Brush Colour
		{
			get { return this.w_colour.Fill; }
			set { this.w_colour.Fill = value; }
		}

		#endregion

		#region Constructor/Destructor

		public ColourBar()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Control Functions

		public void SetColour(Color colour)
		{
			this.w_colour.Fill = new SolidColorBrush(colour);
		}

		public void SetColour(byte Red, byte Green, byte Blue)
		{
			// Alpha 255 makes the colour fully opaque.
			SetColour(Red, Green, Blue, 255);
		}

		public void SetColour(byte Red, byte Green, byte Blue, byte Alpha)
		{
			this.w_colour.Fill = new SolidColorBrush(new Color{ R = Red, G = Green, B = Blue, A = Alpha });
		}

		#endregion
	}
}
