/*
 * Builds the Cyborg V.1 Stick's skin-dependent profile views and application branding panel. Two
 * skin GUIDs are recognised, and every public entry point first normalises its skin ID through
 * ResolveSkinId, so any other ID falls back to a default. Views returns a bitmap view tinted for
 * the skin, followed by a grid view, while ApplicationView builds and fills in the branded user
 * control for the same skin.
 */
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using System.Drawing;

namespace Cyborg_V1_Stick
{
    public class Controller : IProfileDevice
    {
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views() { return Views(DefaultSkinId); }
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            List<IProfileView> theViews = new List<IProfileView>();
            // The read-only wrapper is created over the still-empty list, and the views added
            // below show through it because the wrapper does not copy the list.
            ReadOnlyCollection<IProfileView> theReadOnlyViews = new ReadOnlyCollection<IProfileView>(theViews);
            string resourcePath = ResolveResourcePath(Namespace, skinId, DefaultSkinId);
            skinId = ResolveSkinId(skinId, DefaultSkinId);

            ViewInterface interfaceView = new ViewInterface(System.Reflection.Assembly.GetExecutingAssembly(), resourcePath);
            // When the skin's embedded resource is missing, the bitmap view loads the default
            // skin's resources, but skinId keeps the resolved value, so the colour chosen below
            // still follows the requested skin.
            if (!interfaceView.IsValidResource) resourcePath = "Cyborg_V1_Stick." + Zalvazo.Alias.Aliases.SkinIdToResourceName(DefaultSkinId);

            IProfileView theView;
            // Each known skin gets the same bitmap view and icon but a different background
            // colour, and a null view is skipped.
            switch(skinId)
            {
                case "b2a6c52e-4e2b-41b7-b7a8-1af348a21993": theView = Zalvazo.Helpers.ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, resourcePath + ".Cyborg_V1_Stick.ico");
                    if (theView != null)
                    {
                        theView.BackColor = System.Drawing.Color.FromArgb(0, 41, 73);
                        theViews.Add(theView);
                    }
                    break;
                case DefaultSkinId: theView = Zalvazo.Helpers.ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, resourcePath + ".Cyborg_V1_Stick.ico");
                    if (theView != null)
                    {
                        theView.BackColor = System.Drawing.Color.FromArgb(153, 154, 158);
                        theViews.Add(theView);
                    }
                    break;
                default: break;
            }

            // The grid view does not depend on the skin and is added after any bitmap view, so it
            // comes last in the returned collection.
            theView = Zalvazo.Helpers.ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (theView != null) theViews.Add(theView);

            return theReadOnlyViews;
        }
        
        private const string DefaultSkinId = "4df4f6f5-d2ea-4ce6-a686-1c65e67fdf96";
        private const string Namespace = "Cyborg_V1_Stick";
        /// <summary>
        /// With no default skin, an unrecognised ID resolves to null and the path is null, so
        /// ResolveResourcePath("Cyborg_V1_Stick", "x") returns null.
        /// </summary>
        public static string ResolveResourcePath(string theNameSpace, string skinId) { return ResolveResourcePath(theNameSpace, skinId, null); }
        public static string ResolveResourcePath(string theNameSpace, string skinId, string defaultSkindId)
        {
            string ResolvedSkinID = ResolveSkinId(skinId, defaultSkindId);
            if (ResolvedSkinID == null) return null;
            return (theNameSpace + "." + Zalvazo.Alias.Aliases.SkinIdToResourceName(ResolvedSkinID));
        }
        public static string ResolveSkinId(string skinId, string defaultSkinId)
        {
            string ResolvedSkinID = skinId;
            // The empty and null checks come before the Guid constructor, which would reject both.
            // A non-GUID string throws FormatException there, and the all-zero GUID counts as no
            // skin.
            if (skinId == string.Empty ||
skinId == null || Guid.Empty == new Guid(skinId)) ResolvedSkinID = defaultSkinId;
            // Only the two known skins are kept, and any other ID becomes defaultSkinId, which may
            // itself be null.
            switch (ResolvedSkinID)
            {
                case "b2a6c52e-4e2b-41b7-b7a8-1af348a21993":
                case DefaultSkinId:
                    break;
                default: ResolvedSkinID = defaultSkinId; break;
            }
            return ResolvedSkinID;
        }
        #region IProfileDevice Members

        /// <summary>
        /// Returns null when the control created for the skin does not implement IBrand or
        /// IApplicationView.
        /// </summary>
        public IApplicationView ApplicationView(string skinId)
        {
            UserControl userControlAppView = null;
            IBrand cyb_v1Brand = null;
            skinId = ResolveSkinId(skinId, DefaultSkinId);
            switch (skinId)
            {
                case "b2a6c52e-4e2b-41b7-b7a8-1af348a21993":
                    userControlAppView = new Zalvazo.Branding.BaseBrands.Cyborg.Cyborg();
                    cyb_v1Brand = userControlAppView as IBrand;
                    if (cyb_v1Brand == null) return null;
                    cyb_v1Brand.ProductImage1.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(Properties.Resources.V1_Hero);
                    cyb_v1Brand.ProductTitle.Content = "Cyborg V.1 Stick";
                    break;
                case DefaultSkinId:
                    Zalvazo.Branding.BaseBrands.Cyborg.GalraZoSilver galraZoSilverAppView = new Zalvazo.Branding.BaseBrands.Cyborg.GalraZoSilver();
                    userControlAppView = galraZoSilverAppView;
                    cyb_v1Brand = galraZoSilverAppView;
                    // The resizing panels are set before the brand fields are filled in.
                    galraZoSilverAppView.SetPanelsForResizingWindow();
                    if (cyb_v1Brand != null)
                    {
                        cyb_v1Brand.ProductImage1.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(Properties.Resources.V1_Hero);
                        cyb_v1Brand.ProductImage2.Source = null;
                        // The default skin swaps the text title for the V1Name control, placed
                        // top-centre 40 units down, and blanks both the second image and the title
                        // text.
                        cyb_v1Brand.ProductName = new V1Name();
                        cyb_v1Brand.ProductName.Margin = new Thickness(0, 40, 0, 0);
                        cyb_v1Brand.ProductName.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        cyb_v1Brand.ProductName.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        cyb_v1Brand.ProductTitle.Content = "";
                    }
                    break;
                default:
                    break;
            }

            return userControlAppView as IApplicationView;
        }


        #endregion
    }
}
