/*
 * Builds what a host needs to show this device: its list of views, display name, product image and
 * branded application view. Each skin ID passed in is first resolved by ResolveSkinId, and
 * ResolveResourcePath turns the result into the embedded-resource prefix of this assembly. Views
 * and ApplicationView go through that resolution, while GetName and GetImage only answer for the
 * exact default ID. ApplicationView passes an already-resolved ID on to both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zalvazo.Interfaces;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ThrottlePitchMixture
{
    public class Controller : IProfileDevice
    {
        #region IProfileDevice Members
        private const string defaultSkinID = "1c7f1ec4-4d7a-48aa-945a-8595191ca60a";

        private const string Namespace = "ThrottlePitchMixture";

        /// <summary>
        /// Get a list of views made available by the device for the default skin.
        /// </summary>
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        /// <summary>
        /// Get a list of views made available by the device for the given skin.
        /// </summary>
        /// <param name="skinID">Current skin ID</param>
        /// <returns>List of IProfileView implementations that are valid for use with skinID</returns>
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> views = new List<IProfileView>();
            // The read-only wrapper is made over the live list, so views added below still appear
            // in the returned collection.
            ReadOnlyCollection<IProfileView> readOnly = new ReadOnlyCollection<IProfileView>(views);
            string resourcePath = ResolveResourcePath(skinID);
            skinID = ResolveSkinId(skinID);
            ViewInterface viewInterface = new ViewInterface(System.Reflection.Assembly.GetExecutingAssembly(), resourcePath);
            // If the assembly has no valid resource under the resolved path, the prefix built from
            // the default skin is used instead.
            if (!viewInterface.IsValidResource)
            {
                resourcePath = Namespace + '.' + Zalvazo.Alias.Aliases.SkinIdToResourceName(defaultSkinID);
            }
            views.Clear();

            IProfileView view = null;

            // The bitmap view uses the resource prefix for its images and the prefix plus
            // ".TPM.ico" as its icon; a null result just leaves this view out.
            view = Zalvazo.Helpers.ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, resourcePath + ".TPM.ico");
            if (view != null)
            {
                view.BackColor = System.Drawing.Color.FromArgb(0, 0, 77);
                views.Add(view);
            }

            // The grid view takes no resources, and like the bitmap view it is skipped when null.
            view = Zalvazo.Helpers.ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (view != null)
            {
                views.Add(view);
            }
            return readOnly;
        }

        /// <summary>
        /// Returns the default ID for null, empty or all-zero GUID input, and also for every other
        /// parsable GUID, since both switch branches assign it. A non-empty string that is not a
        /// GUID makes the Guid constructor throw.
        /// </summary>
        private string ResolveSkinId(string skinId)
        {
            string id = skinId;
            // Null is tested before the Guid constructor runs, so null never reaches it.
            if ((skinId == String.Empty) || (skinId == null) || (System.Guid.Empty == new System.Guid(skinId)))
            {
                id = Controller.defaultSkinID; return id;
            }

            switch (skinId)
            {
                case Controller.defaultSkinID:
                    id = Controller.defaultSkinID;
                    break;

                default:
                    id = Controller.defaultSkinID;
                    break;
            }

            return id;
        }
        #endregion
        #region IDevice Implementation
        /// <summary>
        /// Prefixes the namespace to the resource name of the resolved ID, for example
        /// "ThrottlePitchMixture." followed by that name.
        /// </summary>
        private string ResolveResourcePath(string skinId)
        {
            string resourcePath = Namespace + '.' + Zalvazo.Alias.Aliases.SkinIdToResourceName(ResolveSkinId(skinId));
            return resourcePath;
        }

        /// <summary>
        /// Any ID other than the exact default, including null, gives an empty name.
        /// </summary>
        public string GetName(string skinID)
        {
            string name = System.String.Empty;

            switch (skinID)
            {
                case Controller.defaultSkinID:
                    name = "Throttle, Pitch and Mixture System";
                    break;
            }
            return name;
        }

        public System.Drawing.Bitmap GetImage(string skinID)
        {
            System.Drawing.Bitmap image = null;
            string imageName = null;
            // For any other ID, imageName stays null.
            switch (skinID)
            {
                case Controller.defaultSkinID:
                    imageName = ResolveResourcePath(skinID) + ".tpm_productimage.png";
                    break;
            }
            // Errors from opening or decoding the stream are written to the console, and the
            // method then returns null.
            try
            {
                Stream stream = Zalvazo.Helpers.Reflection.OpenAssemblyStream(imageName, System.Reflection.Assembly.GetExecutingAssembly());
                if (stream != null)
                {
                    image = new System.Drawing.Bitmap(stream);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("GetImage: (TPM) failed to get image for skinId: " + skinID + " : Exception: " + ex.Message);
            }

            return image;
        }

        public IApplicationView ApplicationView(string skinID)
        {
            // Resolving first means GetImage and GetName below always receive the default ID.
            skinID = ResolveSkinId(skinID);

            System.Windows.Controls.UserControl userControl = new Zalvazo.Branding.BaseBrands.ZalvazoBrand.ZalvazoView();
            IBrand brand = userControl as IBrand;
            if (brand == null)
            {
                // A control that is not an IBrand gives no application view.
                return null;
            }

            System.Windows.Media.Imaging.BitmapSource bitmapSource = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(GetImage(skinID));
            if (bitmapSource != null)
            {
                brand.ProductImage1.Source = bitmapSource;
            }

            brand.ProductTitle.Content = GetName(skinID);

            // May still return null if the control does not implement IApplicationView.
            return userControl as IApplicationView;
        }

        #endregion
    }
}
