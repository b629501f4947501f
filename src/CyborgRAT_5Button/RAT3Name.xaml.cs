/*
 * Code-behind for a UserControl whose content comes from its XAML; the application view uses it as
 * the product name.
 */
using System.Windows.Controls;

namespace CyborgRAT_5Button
{
	public partial class RAT3Name : UserControl
	{
		public RAT3Name()
		{
			this.InitializeComponent();
		}
	}
}
