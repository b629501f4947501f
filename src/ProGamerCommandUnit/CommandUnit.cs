/*
 * Supplies the skin-dependent parts of a device profile: the list of views, a display name, a
 * product image and a branding control, all chosen from a skin ID. One specific skin ID selects
 * the Pro Gamer assets; any other ID, including null, falls back to the Cyborg assets and the
 * default skin namespace. ApplicationView combines the other methods by filling the branding
 * control with the image and name before returning it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Microsoft.Win32;


using System.Reflection;
using System.Drawing;



using System.IO;


using System.Windows.Threading;
using System.Windows;

using Zalvazo;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Zalvazo.Branding;
using Zalvazo.Branding.BaseBrands;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Branding.BaseBrands.Galrazo;


namespace ProGamerCommandUnit
{
    public class CommandUnit : IProfileDevice
    {

        /// <summary>
        /// Already in namespace-segment form (leading underscore, no hyphens), so it is appended to
        /// Namespace without further conversion.
        /// </summary>
        private const string defaultSkinID = "_1f3f8912_adaa_459e_9d68_a7b5292fd109";
        private const string Namespace = "ProGamerCommandUnit";
        
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            List<IProfileView> list = new List<IProfileView>();
            // The read-only wrapper is created over the same list, so views added below still show
            // up in the returned collection.
            ReadOnlyCollection<IProfileView> readOnlyCollection = new ReadOnlyCollection<IProfileView>(list);
            string skinNamespace;
            if (string.IsNullOrEmpty(skinId))
            {
                skinNamespace = Namespace + "." + defaultSkinID;
            }
            else
            {
                // Turns a skin ID into an embedded-resource namespace, e.g. "ab-cd" becomes
                // "ProGamerCommandUnit._ab_cd".
                skinNamespace = Namespace + "._" + skinId.Replace('-', '_');
            }
            ViewInterface viewInterface = new ViewInterface(Assembly.GetExecutingAssembly(), skinNamespace);
            // Skins with no resources in this assembly fall back to the default skin's namespace,
            // so the icon lookup below still has a namespace to use.
            if (!viewInterface.IsValidResource)
            {
                skinNamespace = Namespace + "." + defaultSkinID;
            }
            list.Clear();
            IProfileView view = ViewHelpers.GetInitializedView("BmpView.dll", skinNamespace, null, skinNamespace + ".BmpView.ico");
            if (view != null)
            {
                // Switches on the caller's skinId rather than the resolved namespace, so the
                // colour follows the requested skin even after a fallback.
                switch (skinId)
                {
                    case "33ed8ffe-ba2b-4ae0-ae6f-9801eabb395b":
                        view.BackColor = Color.Black;
                        break;
                    default:
                        view.BackColor = Color.FromArgb(0, 41, 73);
                        break;
                }
            }
            if (view != null)
            {
                list.Add(view);
            }
            // The grid view is loaded with no skin namespace or icon, so it is the same for every
            // skin.
            view = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (view != null)
            {
                list.Add(view);
            }
            return readOnlyCollection;
        }

        public string GetName(string skinID)
        {
            string name = string.Empty;
            switch (skinID)
            {
                case "33ed8ffe-ba2b-4ae0-ae6f-9801eabb395b":
                    name = "Pro Gamer Command Unit";
                    break;
                default:
                    name = "Cyborg Command Unit";
                    break;
            }
            return name;
        }

        public System.Drawing.Bitmap GetImage(string skinID)
        {          
            System.Drawing.Bitmap image = null;
            string deviceSkinName = Namespace + "." + defaultSkinID;
            System.IO.Stream stream;

            switch (skinID)
            {
                case "33ed8ffe-ba2b-4ae0-ae6f-9801eabb395b":
                    deviceSkinName = Namespace + "._" + skinID.Replace('-', '_');
                    // The Pro Gamer image lives under this skin's own converted namespace; every
                    // other ID reads the Cyborg image from the default namespace set above.
                    stream = Reflection.OpenAssemblyStream(deviceSkinName + ".pro_gamer_commandpad.png", Assembly.GetExecutingAssembly());
                    break;
                default:
                    stream = Reflection.OpenAssemblyStream(deviceSkinName + ".cyb_commandpad.png", Assembly.GetExecutingAssembly());
                    break;
            }
            // A missing resource leaves image null, and callers receive null instead of an
            // exception.
            if(stream != null)
            {
                image = new Bitmap(stream);
            }
            return image;
        }

        public System.Windows.Controls.UserControl GetBranding(string skinID)
        {
            UserControl userControl = null;
            switch (skinID)
            {
                case "33ed8ffe-ba2b-4ae0-ae6f-9801eabb395b":
                    userControl = new Quadanor();
                    break;
                default:
                    userControl = new Cyborg();
                    break;
            }
            return userControl;
        }

        public IApplicationView ApplicationView(string skinID)
        {
            UserControl userControl = GetBranding(skinID);
            IBrand brand = userControl as IBrand;
            if(brand == null)
            {
                // Controls that do not expose the brand members cannot be filled in, so no
                // application view is returned.
                return null;
            }
            brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(GetImage(skinID));
            brand.ProductTitle.Content = this.GetName(skinID);
            // The result is null if the branding control is not also an IApplicationView.
            return userControl as IApplicationView;
        }
    }
}
