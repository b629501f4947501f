using System.Windows;
using System.Windows.Controls;

namespace CyborgKeyboard
{
    /// <summary>
    /// Interaction logic for V7Logo.xaml
    /// </summary>
    public partial class V7Logo : UserControl
    {
        /// <summary>
        /// Name graphic used as the product name in the main window for the V7 skin.
        /// </summary>
        public V7Logo()
        {
            InitializeComponent();
        }
    }
}
