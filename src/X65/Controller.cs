/*
 * Supplies a device's profile views and branded application view from resources embedded in this
 * assembly. Views maps a skin ID to a resource namespace, falls back to the default skin when that
 * namespace is invalid, and loads three bitmap views plus a grid view. ApplicationView fills a
 * branding control through GetImage, GetNameUserControl and GetWPFSettingsPage, which all ignore
 * their skin ID.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Controls;
using Zalvazo.Interfaces;

// DLLs required by the skin.
using Zalvazo.Helpers;
using Zalvazo.Branding.BaseBrands;

namespace X65
{
    public class Controller : IProfileDevice
    {
        #region "Private Data"
        /// <summary>
        /// Appended to Namespace to form the fallback resource namespace used by Views and
        /// GetImage.
        /// </summary>
        private const string defaultSkinID = "_cbe74543_4508_462f_85b3_6e55f23781ca";
        private const string Namespace = "X65";
        #endregion

        #region "Public Members"
        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }
        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> v = new List<IProfileView>();
            // The read-only wrapper is a view over v, so the views returned at the end shows
            // everything added below.
            ReadOnlyCollection<IProfileView> views = new ReadOnlyCollection<IProfileView>(v);

            // Get the filesystem namespace to use.
            string skinNamespace;
            if ((skinID != String.Empty) && (skinID != null))
            {
                // A non-empty ID is prefixed and has its hyphens turned into underscores, e.g.
                // ab-cd gives X65._ab_cd.
                skinNamespace = "X65._" + skinID.Replace('-', '_');
            }
            else
            {
                skinNamespace = Namespace + "." + defaultSkinID;
            }
            ViewInterface viewInterface = new ViewInterface(System.Reflection.Assembly.GetExecutingAssembly(), skinNamespace);
            // If the embedded resources don't include this namespace, the lookups below use the
            // default skin's resources instead.
            if (!viewInterface.IsValidResource)
            {
                skinNamespace = Namespace + "." + defaultSkinID;
            }

            v.Clear();
            // Image and icon come from the skin namespace, and the caption from the localized
            // string or an English fallback when that is null. A view that fails to load is
            // skipped, so the list may hold fewer than four entries.
            IProfileView view = ViewHelpers.GetInitializedView("BmpView.dll", skinNamespace + ".bmp_stick", Pr0fileEditorForms.Localize.FlightStick != null ? Pr0fileEditorForms.Localize.FlightStick : "Stick", skinNamespace+".X65F_Stick.ico", "bmp_stick");
            if (view != null)
            {
                // Dark blue, RGB 0,0,77, shared by all three bitmap views.
                view.BackColor = System.Drawing.Color.FromArgb(0,0,77);
                v.Add(view);
            }

            view = ViewHelpers.GetInitializedView("BmpView.dll", skinNamespace + ".bmp_throttle", Pr0fileEditorForms.Localize.Throttle != null ? Pr0fileEditorForms.Localize.Throttle : "Throttle", skinNamespace + ".X65F_Throttle.ico", "bmp_throttle");
            if (view != null)
            {
                view.BackColor = System.Drawing.Color.FromArgb(0, 0, 77);
                v.Add(view);
            }

            view = ViewHelpers.GetInitializedView("BmpView.dll", skinNamespace + ".bmp_panel", Pr0fileEditorForms.Localize.Panel != null ? Pr0fileEditorForms.Localize.Panel : "Panel", skinNamespace + ".X65F_Panel.ico", "bmp_panel");
            if (view != null)
            {
                view.BackColor = System.Drawing.Color.FromArgb(0, 0, 77);
                v.Add(view);
            }

            // The grid view needs no skin resources or caption.
            view = ViewHelpers.GetInitializedView("GridPlusView.dll");
            if (view != null)
            {
                v.Add(view);
            }

            return views;
        }

        /// <summary>
        /// Skin ID is ignored; each call builds a new control.
        /// </summary>
        public UserControl GetNameUserControl(string skinID)
        {
            return new X65F.Name();
        }

        public System.Drawing.Bitmap GetImage(string skinID)
        {
            System.Drawing.Bitmap image = null;

            // Reads the default skin's image whatever skinID is, and returns null when the png
            // stream can't be opened.
            string skinNamespace = Namespace + "." + defaultSkinID;
            System.IO.Stream bmpstream = Reflection.OpenAssemblyStream(skinNamespace + ".x65main.png", System.Reflection.Assembly.GetExecutingAssembly());
            if (bmpstream != null)
            {
                image = new System.Drawing.Bitmap(bmpstream);
            }
            return image;
        }

        public IWPFSettingsPage GetWPFSettingsPage(string skinId)
        {
            return new _cbe74543_4508_462f_85b3_6e55f23781ca.settings.Settings();
        }

        public IApplicationView ApplicationView(string skinID)
        {    
            UserControl brand = new Zalvazo.Branding.BaseBrands.ZalvazoBrand.ZalvazoView();
 
            // Only an IBrand can be filled in. Otherwise null is returned. The bitmap from
            // GetImage is disposed once converted, and may be null if the png is missing.
            if (!(brand is IBrand))
                return null;

            //Product Details Images
            using (System.Drawing.Bitmap image = this.GetImage(skinID))
            {
                (brand as IBrand).ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(image);
            }

            //Product Title Text
            (brand as IBrand).ProductTitle.Content = "X65F";

            //Product Description
            (brand as IBrand).ProductName = this.GetNameUserControl(skinID);

            //Product Settings Panel
            (brand as IBrand).SettingsPage = (this.GetWPFSettingsPage(skinID));


            // Null if the brand control does not also implement IApplicationView.
            return brand as IApplicationView;
        }

        #endregion
    }
}
