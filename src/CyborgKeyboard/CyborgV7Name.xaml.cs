using System.Windows;
using System.Windows.Controls;

namespace CyborgKeyboard
{
    /// <summary>
    /// Interaction logic for CyborgV7Name.xaml
    /// </summary>
    public partial class CyborgV7Name : UserControl
    {
        /// <summary>
        /// Name graphic used as the product name in the main window for the Cyborg skin.
        /// </summary>
        public CyborgV7Name()
        {
            InitializeComponent();
        }
    }
}
