/*
 * Code-behind that only loads the control's XAML layout on construction; Controller uses it as the
 * product name display.
 */
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Helpers;

namespace X65F
{
    /// <summary>
    /// Interaction logic for Name.xaml
    /// </summary>
    public partial class Name : UserControl
    {   
        #region "Public Members And Methods"
        public Name()
        {
            InitializeComponent();
        }
        #endregion
    }
}
