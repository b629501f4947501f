/*
 * Code-behind for a box control whose content and look come from its markup. The constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding
{
	/// <summary>
	/// Interaction logic for Cyborg_Box_Style1.xaml
	/// </summary>
	public partial class Cyborg_Box_Style1 : UserControl
	{

		#region Members


		#endregion

		#region Constructor/Destructor
		public Cyborg_Box_Style1()
		{
			this.InitializeComponent();

		}
		#endregion



	}
}
