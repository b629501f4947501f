/*
 * Serves a device profile's background views, display name and reference image from resources
 * embedded in the executing assembly, found by a namespace path built from a skin ID. Views tries
 * the requested skin folder and falls back to the default folder when that one is missing.
 * ApplicationView fills a branded control with the same name and image.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;

namespace PP22_Pad
{
    using System.Drawing;
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Interop;

    using Zalvazo.Branding.BaseBrands.Galrazo;

    public class Controller : IProfileDevice
    {

        #region Variables
        private const string defaultSkinID = "_e035f32e_0437_4096_a26b_04fcc4a203a9";
        private const string Namespace = "PP22_Pad";

        #region Implementation of IProfileDevice

        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> viewList = new List<IProfileView>();
            // The read-only wrapper is made before any view is added, but it wraps viewList, so
            // views added below show up in the returned collection.
            ReadOnlyCollection<IProfileView> list = new ReadOnlyCollection<IProfileView>(viewList);
            // For example, skin ID "a-b" gives folder "_a_b"; a null or empty ID gives the default
            // folder.
            var folder = string.IsNullOrEmpty(skinID) ? defaultSkinID : "_" + skinID.Replace('-', '_');
            string ns = Namespace + "." + folder;
            ViewInterface vi = new ViewInterface(Assembly.GetExecutingAssembly(), ns);
            // Change ns to be the default folder if the specified folder does not exist.
            if (!vi.IsValidResource)
                ns = Namespace + "." + defaultSkinID;

            // Load the background views
            viewList.Clear();
            IProfileView bgView = ViewHelpers.GetInitializedView("BmpView.dll", ns, null, ns + ".default.ico");
            if (bgView != null)
            {
                bgView.BackColor = Color.Black;
                viewList.Add(bgView);
            }

            // Load the GridPlus view
            IProfileView gridPlusLayer = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (gridPlusLayer != null)
                viewList.Add(gridPlusLayer);

            return list;
        }

        public string GetName(string skinID)
        {
            return "Modern Warfare 2 Pad";
        }

        public Bitmap GetImage(string skinID)
        {
            Bitmap img = null;
            var folder = defaultSkinID;
            // skinID is not used here, so the image always comes from the default folder.
            Stream stream = Reflection.OpenAssemblyStream(Namespace + "." + folder + ".cod_pad_ref.png", Assembly.GetExecutingAssembly());
            // When no stream is found, img stays null and the method returns null.
            if (stream != null)
                img = new Bitmap(stream);
            return img;
        }

        #endregion

        public IApplicationView ApplicationView(string skinID)
        {
            UserControl control = new Quadanor();
            IBrand brand = control as IBrand;
            // A control without IBrand yields null; the cast on the last line also yields null if
            // the control lacks IApplicationView.
            if (brand == null)
                return null;

            brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(GetImage(skinID));
            brand.ProductTitle.Content = GetName(skinID);
            return control as IApplicationView;
        }
        #endregion
    }
}
