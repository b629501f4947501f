/*
 * Name graphic control that builds its XAML-defined content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyborgMouse_V5
{
    public partial class StealthMouseName : UserControl
    {
        public StealthMouseName()
        {
            InitializeComponent();
        }
    }
}
