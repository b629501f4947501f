using System.Windows;
using System.Windows.Controls;

namespace Strike5._Strike5 {
	/// <summary>
	/// Interaction logic for Strike5Name.xaml
	/// </summary>
	public partial class Strike5Name : UserControl {
		#region Constructor

		public Strike5Name() {
			// Loads the markup from Strike5Name.xaml, which defines the banner's content.
			InitializeComponent();
		}

		#endregion
	}
}
