using System.Windows.Controls;

namespace Cyborg_V1_Keyboard
{
    /// <summary>
    /// Interaction logic for V5Logo.xaml
    /// </summary>
    public partial class V5Logo : UserControl
    {
        /// <summary>
        /// Carries no content of its own; ApplicationView places it as the product name element of
        /// the branded panel.
        /// </summary>
        public V5Logo()
        {
            this.InitializeComponent();
        }
    }
}
