using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Controls;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Zalvazo.Branding;
using Zalvazo.Branding.BaseBrands.Galrazo;

namespace P2600 {
    public class Controller : IProfileDevice {
        private const string defaultSkinID = "_7b27b621_5a6d_4a99_8e59_096fa6439d58";
        private const string Namespace = "P2600";

        #region Implementation of IProfileDevice
        /// <summary>
        /// ReadOnlyCollection of IProfileView interface implementations for the default skin.
        /// </summary>
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views() {
            return Views(defaultSkinID);
        }

        /// <summary>
        /// ReadOnlyCollection of IProfileView interface implementations for the given skin.
        /// </summary>
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID) {
            List<IProfileView> views = new List<IProfileView>();
            // rViews wraps the same list that is filled below, so the views added later show
            // through it; the list must not be replaced after this line.
            ReadOnlyCollection<IProfileView> rViews = new ReadOnlyCollection<IProfileView>(views);
            string skinNamespace;

            // skinID may be null or empty; the default skin is used then.
            if (skinID == string.Empty || skinID == null ) {
                skinNamespace = Namespace + "." + defaultSkinID;
            } else {
                // Skin IDs are turned into resource names: a leading underscore is added and
                // hyphens become underscores, so "ab-cd" looks up "P2600._ab_cd".
                skinNamespace = Namespace + "." + "_" + skinID.Replace('-', '_'); 
            }

            ViewInterface viewInterface = new ViewInterface(Assembly.GetExecutingAssembly(), skinNamespace);
            
            // An unknown skin falls back to the default skin's resources rather than failing.
            if (!viewInterface.IsValidResource) {
                skinNamespace = Namespace + "." + defaultSkinID;
            }

            views.Clear();
            // Device prop view first so it appears at top.
            IProfileView pv = ViewHelpers.GetInitializedView("BmpView.dll", skinNamespace, null, skinNamespace + ".pad.ico");
            if (pv != null) {
                pv.BackColor = Color.White;
                views.Add(pv);
            }
            // A view that fails to load is left out, so the collection may hold one view or none.
            pv = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (pv != null) {
                views.Add(pv);
            }
            return rViews;
        }

        /// <summary>
        /// Returns the name of this profile device.
        /// </summary>
        /// <param name="skinID"></param>
        /// <returns></returns>
        public string GetName(string skinID) {
            return "P2600 Rumble";
        }

        /// <summary>
        /// Returns a Bitmap representation of this device.
        /// </summary>
        /// <param name="skinID"></param>
        /// <returns></returns>
        public Bitmap GetImage(string skinID) {
            Bitmap image = null;

            // The product picture always comes from the default skin, whatever skinID is passed.
            string skinNamespace = Namespace + "." + defaultSkinID;

            System.IO.Stream img = Reflection.OpenAssemblyStream(skinNamespace + ".p2600_main.png", Assembly.GetExecutingAssembly());

            if (img != null) {
                image = new Bitmap(img);
            }

            return image;
        }

        public IApplicationView ApplicationView(string skinID) {
            UserControl userControl = new Quadanor();
            IBrand brand = userControl as IBrand;

            // Returns null when the branded control does not implement IBrand.
            if (null == brand) return null;

            brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(this.GetImage(skinID));
            brand.ProductTitle.Content = this.GetName(skinID);

            // Also null when the control does not implement IApplicationView.
            return userControl as IApplicationView;
        }

        #endregion Implementation of IProfileDevice

    }
}
