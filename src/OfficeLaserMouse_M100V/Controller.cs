/*
 * Supplies the views, display name, product picture and application control for one mouse device,
 * reading skins and images from resources embedded in this assembly. Views turns a skin ID into a
 * resource prefix and falls back to the default skin when needed. ApplicationView fills a
 * control's picture and title from GetImage and GetName.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Reflection;
using System.IO;

using System.Drawing;
using System.Windows;
using System.Windows.Interop;

using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Zalvazo.Branding;
using Zalvazo.Branding.BaseBrands.Galrazo;



namespace OfficeLaserMouse_M100V
{
    public class Controller : IProfileDevice
    {
        private const string defaultSkinID = "_7030f477_b915_4466_952d_a0b209e413ee";
        private const string Namespace = "OfficeLaserMouse_M100V";

        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> views = new List<IProfileView>();
            // The read-only wrapper is made before any view is added, but it shows the list's
            // later contents, so returning it at the end yields every added view.
            ReadOnlyCollection<IProfileView> Views = new ReadOnlyCollection<IProfileView>(views);

            string skin;
            if (skinID == string.Empty || skinID == null)
            {
                skin = Namespace + "." + defaultSkinID;
            }
            else
            {
                // A given ID such as "ab-cd" becomes "OfficeLaserMouse_M100V._ab_cd", which
                // matches the leading underscore and underscore-separated form of the default ID.
                skin = Namespace + "._" + skinID.Replace('-', '_');
            }

            ViewInterface viewInterface = new ViewInterface(Assembly.GetExecutingAssembly(), skin);
            // If no valid resource is found for the requested skin, the default skin is used
            // instead of failing.
            if (!viewInterface.IsValidResource)
            {
                skin = Namespace + "." + defaultSkinID;
            }

            views.Clear();
            IProfileView v;
            v = ViewHelpers.GetInitializedView("BmpView.dll", skin, null, skin + ".mouse.ico");
            // A view that could not be loaded is left out, so the collection can hold fewer than
            // two views.
            if (v != null)
            {
                v.BackColor = Color.Black;
                views.Add(v);
            }

            v = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (v != null)
            {
                views.Add(v);
            }

            return Views;
        }

        public string GetName(string skinID)
        {
            return "Laser Office Mouse";
        }

        public Bitmap GetImage(string skinID)
        {
            Bitmap retVal = null;
            // The skinID argument is not used here, so the picture always comes from the default
            // skin.
            string skin = Namespace + "." + defaultSkinID;
            Stream imageStream = Reflection.OpenAssemblyStream(skin + ".office_laser.png", Assembly.GetExecutingAssembly());
            if (imageStream != null)
            {
                // Returns null when the resource is absent; callers receive that null.
                // The picture is copied off its stream, so the stream can be closed.
                using (imageStream)
                using (Bitmap resource = new Bitmap(imageStream))
                {
                    retVal = new Bitmap(resource);
                }
            }
            return retVal;
        }

        public IApplicationView ApplicationView(string skinID)
        {
            // Intialize the application control.
            UserControl retVal = new Quadanor();
            // Initialize the title and image content.
            IBrand brand = retVal as IBrand;
            // Returns null when the control lacks the brand members needed below.
            if (brand == null)
            {
                return null;
            }
            using (Bitmap image = this.GetImage(skinID))
            {
                brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(image);
            }
            brand.ProductTitle.Content = this.GetName(skinID);
            return retVal as IApplicationView;
        }

    }
}
