/*
 * Builds the profile views and the branded application view for this keyboard, driven by a skin
 * id. Both public paths first resolve the requested id through Aliases.ResolveSkinId against
 * DefaultSkinId and m_supportedDevices, then switch on the result. Views pairs a bitmap view for a
 * recognised skin with a grid view that is always attempted. ApplicationView picks a GalraZoSilver
 * branding with a hero image and product-name control, then fills the IBrand parts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Alias;

namespace CyborgKeyboard
{
    public class Controller : IProfileDevice
    {
        /// <summary>
        /// Serves both as the fallback passed to skin resolution and as a case label, and is also
        /// listed in m_supportedDevices.
        /// </summary>
        private const string DefaultSkinId = "67d281e3-6a23-4aa5-8551-cc66e26db6ef";

        /// <summary>
        /// Insert all supported skin id's here.
        /// </summary>
        private string[] m_supportedDevices =
        {
	        "18d74164-8b1d-4ddd-b9ce-28239d1c8dc9", //Cyborg
            DefaultSkinId //V7
        };

        /// <summary>
        /// Delegates to the overload with DefaultSkinId.
        /// </summary>
        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(DefaultSkinId);
        }
        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            List<IProfileView> Views = new List<IProfileView>();

            // Resolution comes first because the resource path and the switch both depend on the
            // resolved id, not the caller's.
            skinId = Aliases.ResolveSkinId(skinId, DefaultSkinId, m_supportedDevices);

            // The icon resource name is built by appending ".cyborg_keyboard.ico" to this path.
            string resourcePath = Aliases.ResolveResourcePath(GetType().Namespace, skinId);

            IProfileView view;

            //default skinId == "67d281e3-6a23-4aa5-8551-cc66e26db6ef" (V7)

            switch (skinId)
            {
                case "18d74164-8b1d-4ddd-b9ce-28239d1c8dc9": //CyborgLightBlue2 (Cyborg_20)

                    view = ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, resourcePath + ".cyborg_keyboard.ico");
                    // A null view is skipped, but the grid view below is still tried.
                    if (view == null) break; // a bitmap view that can't be loaded is left out

                    // Both skins use the same grey background (153, 154, 158).
                    view.BackColor = Color.FromArgb(153, 154, 158);
                    
                    Views.Add(view);
                    break;
                case DefaultSkinId: // For default skinId == "67d281e3-6a23-4aa5-8551-cc66e26db6ef" (V7)

                    view = ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, resourcePath + ".cyborg_keyboard.ico");
                    if (view == null) break;

                    view.BackColor = Color.FromArgb(153, 154, 158);

                    Views.Add(view);
                    break;
                // An id matching neither case gets no bitmap view.
                default:
                    break;
            }

            // The grid view is added last, so for a recognised skin where both views load, the
            // result holds two views with the bitmap first; otherwise it holds at most one.
            view = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (view != null) Views.Add(view);

            return new ReadOnlyCollection<IProfileView>(Views);
        }

        public IApplicationView ApplicationView(string skinId)
        {
            UserControl branding = null;

            IBrand iBrand = null;

            String title = String.Empty;

            Bitmap image = null;

            UserControl productName = null;

            skinId = Aliases.ResolveSkinId(skinId, DefaultSkinId, m_supportedDevices);

            //default skinId == "67d281e3-6a23-4aa5-8551-cc66e26db6ef" (V7)

            switch (skinId)
            {
                case "18d74164-8b1d-4ddd-b9ce-28239d1c8dc9": //CyborgLightBlue2 (Cyborg_20)
                    GalraZoSilver galraZoSilver = new GalraZoSilver();
                    branding = galraZoSilver;
                    title = "";
                    image = Properties.Resources.CyborgV7KeyboardHero;
                    galraZoSilver.SetPanelsForResizingWindow();
                    productName = new CyborgV7Name();
                    // The Cyborg name sits 40 units from the top, while the V7 logo below uses
                    // 100.
                    productName.Margin = new Thickness(0, 40, 0, 0);
                    break;
                case DefaultSkinId: // For default skinId == "67d281e3-6a23-4aa5-8551-cc66e26db6ef" (V7)
                    GalraZoSilver galraZoSilver1 = new GalraZoSilver();
                    branding = galraZoSilver1;
                    title = "";
                    image = Properties.Resources.GalraZoV7KeyboardHero;
                    galraZoSilver1.SetPanelsForResizingWindow();
                    productName = new V7Logo();
                    productName.Margin = new Thickness(0, 100, 0, 0);
                    break;
                default:
                    break;
            }

            iBrand = branding as IBrand;
            // An unmatched skin leaves branding null, so the method returns null here before the
            // still-null image is touched.
            if (iBrand == null) return null;

            iBrand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(image);
            // The bitmap is disposed once converted; it is not used again in this method.
            image.Dispose();
            iBrand.ProductTitle.Content = title;

            if (productName != null)
            {
                iBrand.ProductName = productName;

                iBrand.ProductName.HorizontalAlignment = HorizontalAlignment.Center;
                iBrand.ProductName.VerticalAlignment = VerticalAlignment.Top;
                // When a product-name control is supplied, the title text is cleared.
                iBrand.ProductTitle.Content = "";
            }

            // This yields null if the branding control does not implement IApplicationView.
            return branding as IApplicationView;
        }
    }
}
