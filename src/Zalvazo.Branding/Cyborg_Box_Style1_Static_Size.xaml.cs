/*
 * Fixed-size variant of the box control. Its code-behind only loads the markup, which defines all
 * of its content and appearance.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding
{
	/// <summary>
	/// Interaction logic for Cyborg_Box_Style1_Static_Size.xaml
	/// </summary>
	public partial class Cyborg_Box_Style1_Static_Size : UserControl
	{

		#region Members


		#endregion

		#region Constructor/Destructor
		public Cyborg_Box_Style1_Static_Size()
		{
			this.InitializeComponent();

		}
		#endregion



	}
}
