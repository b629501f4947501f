using System.Linq;
using System.Windows.Controls;
using SaiNode.Schema.SD;
using Zalvazo.Interfaces;

namespace Zalvazo.Branding.BaseBrands.Cyborg.Interfaces
{
    /// <summary>
    /// Interface used for adding Mouse Materix light animation.
    /// </summary>
    public interface ILighting
    {
        /// <summary>
        /// This is used to group alll UI elements animating to
        /// fit the MMO7 interface.
        /// </summary>
        Panel RootPanel { get; }
        /// <summary>
        /// This is what is tied to sweeping the UI screen from left to right.
        /// </summary>
        System.Windows.Shapes.Rectangle FadeBackground { get; }
    }
    /// <summary>
    /// Interface for mouse gaming applications.
    /// </summary>
    public interface IMMO7Settings: ILighting
    {
        /// <summary>
        /// Contains the controll used for Navigation the tabs on a UI.
        /// </summary>
        System.Windows.Controls.TabControl NavigationTab { get; }
        /// <summary>
        /// The Backgound Image for the UI
        /// </summary>
        System.Windows.Controls.Image BackgroundImage { get; }
        /// <summary>
        /// The header image of a UI screen.
        /// </summary>
        System.Windows.Controls.Image TitleHeaderImage { get; }
        /// <summary>
        /// Contains the "IWPFSettingsPage" object. 
        /// </summary>
        IWPFSettingsPage SettingsPage { get; }
    }

}
