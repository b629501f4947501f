/*
 * Shows a colour as the fill of a single spot. Each overload swaps in a new SolidColorBrush, and
 * the three-channel form is completed with opaque alpha 255.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zalvazo.Branding
{
	/// <summary>
	/// Interaction logic for ColourSpot.xaml
	/// </summary>
	public partial class ColourSpot : UserControl
	{

		#region Members



		#endregion

		#region Properties



		#endregion

		#region Constructor/Destructor

		public ColourSpot()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Control Functions

		public void SetColour(Color colour)
		{
			this.w_colourSpot.Fill = new SolidColorBrush(colour);
		}

		public void SetColour(byte Red, byte Green, byte Blue)
		{
			SetColour(Red, Green, Blue, 255);
		}

		public void SetColour(byte Red, byte Green, byte Blue, byte Alpha)
		{
			this.w_colourSpot.Fill = new SolidColorBrush(new Color{ R = Red, G = Green, B = Blue, A = Alpha });
		}

		#endregion
	}
}
