/*
 * Code-behind that only loads the control's XAML layout and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
namespace Zalvazo.Branding
{
    public partial class ProFlightRssFeed : UserControl
    {
        public ProFlightRssFeed()
        {
            InitializeComponent();
        }
    }
}
