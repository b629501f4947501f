/*
 * Code-behind for the MMO7_Name control that DeviceDetails sets as the brand's product name; it
 * only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyborgRAT_15Button._2f3358ae_43c4_4a02_9f10_c812f41d72e9
{
    /// <summary>
    /// Interaction logic for MMO7_Name.xaml
    /// </summary>
    public partial class MMO7_Name : UserControl
    {
        public MMO7_Name()
        {
            this.InitializeComponent();
        }
    }
}
