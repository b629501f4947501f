namespace BIP 
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Just a bip :)
    /// </summary>
    public partial class PlugInBip : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the PlugInBip class
        /// </summary>
        public PlugInBip()
        {
            // Loading the control starts a spin animation that repeats forever.
            this.InitializeComponent();
        }
    }
}
