/*
 * Code-behind for a user control with no logic of its own; the constructor only loads its XAML
 * content.
 */
using System.Windows.Controls;
using System.CodeDom.Compiler;
using System.Windows;

namespace Zalvazo.Branding
{
    /// <summary>
    /// Interaction logic for CyborgRssFeed.xaml
    /// </summary>
    public partial class CyborgRssFeed : UserControl
    {
        public CyborgRssFeed()
        {
            this.InitializeComponent();
        }
    }
}
