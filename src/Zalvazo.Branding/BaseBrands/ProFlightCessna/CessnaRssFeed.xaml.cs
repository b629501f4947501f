/*
 * Code-behind for a user control whose only logic is loading its markup-defined content in the
 * constructor.
 */
#region Using Directives


using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

#endregion

namespace Zalvazo.Branding.BaseBrands.ProFlightCessna
{
    public partial class CessnaRssFeed : UserControl
    {
        public CessnaRssFeed()
        {
            InitializeComponent();
        }
    }    
}
