/*
 * Supplies a device profile for a family of controllers by picking embedded resources according to
 * a skin ID. Each method maps the skin ID to a resource namespace under the "CyborgEvo" root,
 * built either from the default skin constant or from the ID itself. Views loads two view plugins,
 * and GetName and GetImage pick a title and a PNG. ApplicationView puts that title and image into
 * a branded view.
 */
using Zalvazo;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace CyborgEvo
{
    public class Controller : IProfileDevice
    {
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> viewList = new List<IProfileView>();
            // The read-only wrapper is created over the still-empty list; views added below still
            // show through it because it wraps the list rather than copying it.
            ReadOnlyCollection<IProfileView> views = new ReadOnlyCollection<IProfileView>(viewList);
            string assemblyNamespace;
            if (skinID == string.Empty || skinID == null)
            {
                assemblyNamespace = Namespace + "." + defaultSkinID;
            }
            else
            {
                // Hyphens become underscores and a leading underscore is added, so "ab-cd" yields
                // "CyborgEvo._ab_cd", the same form as the default skin constant.
                assemblyNamespace = Namespace + "._" + skinID.Replace('-', '_');
            }
            ViewInterface testView = new ViewInterface(Assembly.GetExecutingAssembly(), assemblyNamespace);
            // If no valid resource exists under the namespace built from the ID, the default skin
            // is used instead.
            if (!testView.IsValidResource)
            {
                assemblyNamespace = Namespace + "." + defaultSkinID;
            }

            viewList.Clear();
            // Only the bitmap view gets the skin namespace and icon; a null result is skipped, so
            // the list may hold zero, one or two views.
            IProfileView bmpView = ViewHelpers.GetInitializedView("BmpView.dll", assemblyNamespace, null, assemblyNamespace + ".AV8R.ico");
            if (bmpView != null)
            {
                bmpView.BackColor = Color.Black;
                viewList.Add(bmpView);
            }

            IProfileView gridPlusView = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (gridPlusView != null)
            {
                viewList.Add(gridPlusView);
            }
            return views;
        }

        public string GetName(string skinID)
        {
            string name = string.Empty;

            // ToLower makes matching case-insensitive, so skinID must not be null; any
            // unrecognized ID gets the generic name.
            switch (skinID.ToLower())
            {
                case "c0793304-7a8c-47d1-8ee2-975fff656c2f":         //evo Force
                    name = "Cyborg Evo Force";
                    break;
                case "fdb18f33-adc1-4f25-bb3a-7469f0cf5536":         //evo Wireless
                    name = "Cyborg Evo Wireless";
                    break;
                default:
                    name = "Cyborg Evo";
                    break;
            }

            return name;
        }

        public Bitmap GetImage(string skinID)
        {
            Bitmap image = null;

            string assemblyNamespace = Namespace + "." + defaultSkinID;
            Stream bitmapStream;
            // Only the two known IDs read from their own namespace; every other ID loads the
            // default skin's image.
            switch (skinID.ToLower())
            {
                case "c0793304-7a8c-47d1-8ee2-975fff656c2f":         //evo Force
                    assemblyNamespace = Namespace + "._" + skinID.Replace('-', '_');
                    bitmapStream = Reflection.OpenAssemblyStream(assemblyNamespace + ".evo_Force_main" + ".png", Assembly.GetExecutingAssembly());
                    break;
                case "fdb18f33-adc1-4f25-bb3a-7469f0cf5536":         //evo Wireless
                    assemblyNamespace = Namespace + "._" + skinID.Replace('-', '_');
                    bitmapStream = Reflection.OpenAssemblyStream(assemblyNamespace + ".evo_Wireless_main" + ".png", Assembly.GetExecutingAssembly());
                    break;
                default:
                    bitmapStream = Reflection.OpenAssemblyStream(assemblyNamespace + ".evo" + ".png", Assembly.GetExecutingAssembly());
                    break;
            }

            // If the resource is missing, the stream is null and the method returns null instead
            // of a bitmap.
            if (bitmapStream != null)
            {
                image = new Bitmap(bitmapStream);
            }
            return image;
        }

        public Zalvazo.Interfaces.IApplicationView ApplicationView(string skinID)
        {
            Object view = new Zalvazo.Branding.BaseBrands.Galrazo.Quadanor();
            IBrand brandView = view as IBrand;
            if (brandView == null)
            {
                return null;
            }

            // The bitmap is disposed right after it is converted and assigned, so the brand holds
            // only the converted source.
            using (Bitmap image = this.GetImage(skinID))
            {
                brandView.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(image);
            }
            brandView.ProductTitle.Content = this.GetName(skinID);
            return view as IApplicationView;
        }
        /// <summary>
        /// Namespace segment used when a skin ID is empty or has no resources.
        /// </summary>
        const string defaultSkinID = "_7c516467_75ae_4d8e_b52f_18db72b8d751";
        const string Namespace = "CyborgEvo";
    }
}
