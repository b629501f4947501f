/*
 * Code-behind for a user control that loads its XAML layout.
 */
namespace Cyborg_V1_Stick {
    
    public partial class V1Name : System.Windows.Controls.UserControl {

        public V1Name() {
            InitializeComponent();
        }
    }
}
