using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using Zalvazo.Branding;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;

namespace AV8R
{
    public class Controller : IProfileDevice
    {
        #region Constants

        /// <summary>
        /// Namespace for this plugin.
        /// </summary>
        private const string Namespace = "AV8R";

        /// <summary>
        /// Default Skin ID
        /// </summary>
        private static readonly string defaultSkinID = "c47931ce-e58a-4c54-aadb-ba2f3e5659a5";

        #endregion

        #region Profile Device Interface

        /// <summary>
        /// This method provides a list of renderers/views that the device uses, be it 
        /// skinned or otherwise. It returns the BmpView.dll view for the skin
        /// as well as the GridPlusView.dll to represent the default
        /// functionality representing buttons with no skin selected.
        /// </summary>
        /// <remarks>This method only returns the default views.
        /// See <see cref="AV8R.Controller.Views(System.String)"/></remarks>
        /// <returns>Read only collection of views.</returns>
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            // With no skin chosen, this gives the same views as passing the default skin ID.
            return Views(defaultSkinID);
        }

        /// <summary>
        /// This method provides a list of renderers/views that the device uses, be it 
        /// skinned or otherwise. It returns the BmpView.dll view for the skin
        /// as well as the GridPlusView.dll to represent the default
        /// functionality representing buttons with no skin selected.
        /// </summary>
        /// <returns>Read only collection of views.</returns>
        /// <param name="skinID">ID of the skin selected by the user.</param>
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> viewList = new List<IProfileView>();
            // The read-only wrapper is built over viewList itself, so views added below still show
            // up in the collection returned at the end.
            ReadOnlyCollection<IProfileView> viewReadList = new ReadOnlyCollection<IProfileView>(viewList);
            // Get resource path based on the skinId.
            string resourcePath = GetResourcePath(skinID);

            // Just in case a null or empty string is passed in
            // we will load the default skin for this device

            if (resourcePath == AssembleResourcePath(defaultSkinID))
            {
                // After this, null, empty, all-zero and unknown IDs take the same path as the default
                // skin in the switch below, whose files the resource path holds.
                skinID = defaultSkinID;
            }

            viewList.Clear(); // empty our list so we can reuse it.

            switch (skinID)
            {
                // Generic AV8R skin.
                case "c47931ce-e58a-4c54-aadb-ba2f3e5659a5":
                    IProfileView profileViewOfAv8r = ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, String.Format("{0}.pacific_AV8R.ico", resourcePath));
                    if (profileViewOfAv8r != null)
                    {
                        profileViewOfAv8r.BackColor = Color.FromArgb(255, 0, 0, 77);
                        viewList.Add(profileViewOfAv8r); // add it to our list of views
                    }
                    break;
                // Everything else gets the following representation.
                case "1f1967c3-2852-4312-9ee7-2b2144b14457":
                // The second known skin has no case of its own; it uses the plain AV8R icon and a
                // black background.
                default:
                    IProfileView profileView = ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, String.Format("{0}.AV8R.ico", resourcePath));
                    if (profileView != null)
                    {
                        profileView.BackColor = Color.Black;
                        viewList.Add(profileView); // add it to our list of views
                    }
                    break;
            }
            // The grid view is always added after the skin view, so the skin view comes first in
            // the list and the grid view last.
            IProfileView gridView = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (gridView != null)
            {
                viewList.Add(gridView); // add it to our list of views
            }
            // This may hold just the grid view, or nothing at all, if the helper returned null for
            // a view.
            return viewReadList;
        }

        /// <summary>
        /// Helper method to assemble / validate the resource path.
        /// </summary>
        /// <returns>The resource path for the skin ID given.</returns>
        /// <param name="skinId">Images and bitmaps resource path for this runtime plugin.</param>
        private string GetResourcePath(string skinId)
        {
            //Assemble resource path.
            string resourcePath = AssembleResourcePath(skinId);
            // Create and instance of the view interface
            ViewInterface v = new ViewInterface(Assembly.GetExecutingAssembly(), resourcePath);
            // Do a check to see if the resource exist
            if (!v.IsValidResource)
            {
                // if it does not, just use the default Skin id to access the required resource path.
                resourcePath = GetResourcePath(defaultSkinID);
            }
            // return the resource
            return resourcePath;
        }

        /// <summary>
        /// Helper method to construct the resource path.
        /// </summary>
        /// <remarks>Not exception safe</remarks>
        private string AssembleResourcePath(string skinId)
        {
            // The empty and null tests must come before new Guid, because the || stops early and
            // new Guid throws on null. A string that is not a GUID still throws here.
            if (skinId == string.Empty || skinId == null || Guid.Empty == new Guid(skinId))
            {
                // For example, the default skin gives
                // "AV8R._c47931ce_e58a_4c54_aadb_ba2f3e5659a5": the namespace, a dot, an
                // underscore, then the ID with dashes turned into underscores.
                return String.Format("{0}._{1}", Namespace, defaultSkinID.Replace('-', '_'));
            }
            return String.Format("{0}._{1}", Namespace, skinId.Replace('-', '_'));
        }

        /// <summary>
        /// Loads the product image for the given skin.
        /// </summary>
        /// <returns>The default image for this plugin. Null if not valid.</returns>
        public Bitmap GetImage(string skinID)
        {
            //Declare our Bitmap.
            Bitmap DeviceImage = null;

            //Assemble resource path.
            string resourcePath = GetResourcePath(skinID);
            // An ID whose files are missing picks the default skin's, as the resource path does.
            if (resourcePath == AssembleResourcePath(defaultSkinID))
                skinID = defaultSkinID;
            Stream DesiredImage;


            // The skinID selects different images
            // for the different skins available for this device.

            switch (skinID)
            {
                case "c47931ce-e58a-4c54-aadb-ba2f3e5659a5":
                    {
                        DesiredImage = Reflection.OpenAssemblyStream
                            (resourcePath + ".pacific_av8r.png",
                            Assembly.GetExecutingAssembly());
                        break;
                    }
                case "1f1967c3-2852-4312-9ee7-2b2144b14457":
                default:
                    {
                        DesiredImage = Reflection.OpenAssemblyStream
                            (resourcePath + ".av8r.png",
                            Assembly.GetExecutingAssembly());
                        break;
                    }
            }

            // A stream that could not be opened yields a null bitmap, and callers must allow for
            // that.
            if (DesiredImage != null)
                DeviceImage = new Bitmap(DesiredImage);

            return DeviceImage;
        }

        public IApplicationView ApplicationView(string skinID)
        {

            if (skinID == string.Empty || skinID == null || Guid.Empty == new Guid(skinID))
            {
                skinID = defaultSkinID;
            }

            UserControl control = null;
            // Any skin other than the first GUID keeps the namespace as its product title.
            string product = Namespace;

            // Branding: the skinID selects the brand control
            // and the product title shown for the device.
            switch (skinID)
            {
                // Use the standard brand.
                case "c47931ce-e58a-4c54-aadb-ba2f3e5659a5":
                    // The first skin pairs the standard brand with its own product title. Every
                    // other skin gets the other brand control.
                    control = new Zalvazo.Branding.BaseBrands.ZalvazoBrand.ZalvazoView();
                    // Product naming convention
                    product = "Pacific AV8R";
                    break;
                case "1f1967c3-2852-4312-9ee7-2b2144b14457":

                default:
                    control = new Zalvazo.Branding.BaseBrands.Galrazo.Quadanor();
                    break;
            }

            // The "as" cast gives null when the control does not implement IBrand, and then no
            // view is returned.
            IBrand branding = control as IBrand;

            if (branding == null)
            {
                return null;
            }

            // The image is loaded with the already normalised skinID, so a missing ID picks the
            // default skin's picture.
            using (Bitmap image = GetImage(skinID))
            {
                branding.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(image);
            }
            branding.ProductTitle.Content = product; // product naming convention

            // This is null if the brand control does not implement IApplicationView.
            return control as IApplicationView;
        }

        #endregion
    }
}
