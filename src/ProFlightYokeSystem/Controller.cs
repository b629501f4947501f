/*
 * Supplies the yoke device's views, name and picture to the host from resources embedded in this
 * assembly. Views turns a skin id into a resource prefix, falls back to the default skin when that
 * prefix is not a valid resource, and builds a bitmap view and a grid view. ApplicationView puts
 * the GetImage picture and the GetName title onto a branding control.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.IO;
using System.Windows.Media;

using Zalvazo.Interfaces;
using Zalvazo.Helpers;

namespace ProFlightYokeSystem
{
    public class Controller : IProfileDevice
    {
        /// <summary>
        /// Skin used when none is given or when the requested one is not a valid resource.
        /// </summary>
        const string defaultSkinID = "_80937975_9440_4a57_b5ee_33e7aa6fb3b7";

        const string Namespace = "ProFlightYokeSystem";

        [System.CLSCompliant(false)]
        public System.Collections.ObjectModel.ReadOnlyCollection<Zalvazo.Interfaces.IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        [System.CLSCompliant(false)]
        public System.Collections.ObjectModel.ReadOnlyCollection<Zalvazo.Interfaces.IProfileView> Views(string skinId)
        {
            List<IProfileView> views = new List<IProfileView>();
            // The wrapper reflects later changes to views, so the views added below appear in the
            // returned collection.
            ReadOnlyCollection<IProfileView> readOnly = new ReadOnlyCollection<IProfileView>(views);

            string name;
            if (string.IsNullOrEmpty(skinId))
            {
                name = defaultSkinID;
            }
            else
            {
                // Ids become resource names with a leading underscore and dashes turned to
                // underscores: "ab-cd" becomes "_ab_cd".
                name = "_" + skinId.Replace('-', '_') ;
            }

            ViewInterface skin = new ViewInterface(Assembly.GetExecutingAssembly(), "ProFlightYokeSystem." + name);

            if (!skin.IsValidResource)
            {
                name = defaultSkinID;
            }

            // Clear the views list.
            views.Clear();
            IProfileView profileView;
            profileView = ViewHelpers.GetInitializedView("BmpView.dll", "ProFlightYokeSystem." + name, null, "ProFlightYokeSystem." + name + ".YokeFront.ico");
            // A view that fails to load is left out, so the result may hold two, one or no views.
            if (profileView != null)
            {
                profileView.BackColor = System.Drawing.Color.FromArgb(0, 0, 77);
                views.Add(profileView);
            }


            profileView = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (profileView != null)
            {
                views.Add(profileView);
            }

            return readOnly;
        }

        public string GetName(string skinID)
        {
            return "Yoke System";
        }

        public Bitmap GetImage(string skinID)
        {
            Bitmap image = null;
            string name = "ProFlightYokeSystem." + defaultSkinID;
            // skinID is unused: the picture always comes from the default skin, and null is
            // returned when the stream is missing.
            Stream stream = Reflection.OpenAssemblyStream(name+".pf_yoke.png", Assembly.GetExecutingAssembly());
            if (stream != null)
            {
                // The picture is copied off its stream, so the stream can be closed.
                using (stream)
                using (Bitmap resource = new Bitmap(stream))
                {
                    image = new Bitmap(resource);
                }
            }

            return image;
        }

        public IApplicationView ApplicationView(string skinID)
        {
            System.Windows.Controls.UserControl userControl = new Zalvazo.Branding.BaseBrands.ZalvazoBrand.ZalvazoView();
            IBrand brand = userControl as IBrand;
            // Returns null when the control lacks the IBrand members that are filled in below.
            if(brand == null)
            {
                return null;
            }
            // The bitmap is disposed once it has been converted for the image source.
            using (Bitmap image = GetImage(skinID))
            {
                brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(image);
            }
            brand.ProductTitle.Content = GetName(skinID);

            return userControl as IApplicationView;
        }
    }
}
