using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using System.Reflection;

namespace CyborgMouse
{
    /// <summary>
    /// Without a skin id, Views uses the default skin.
    /// </summary>
    public class Controller : Zalvazo.Interfaces.IProfileDevice
    {
        /// <summary>
        /// Also the resource folder name under Namespace, so it must match the embedded resource
        /// path.
        /// </summary>
        private const string defaultSkinID = "_2E6CEC68_F3B2_4870_8E35_6AB2D817AF9A";

        // namespace where all our skin assembly resources are embedded
        private const string Namespace = "CyborgMouse";
        private static List<IProfileView> lViews = new List<IProfileView>();


        [System.CLSCompliant(false)]
        public ReadOnlyCollection<Zalvazo.Interfaces.IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        /// <summary>
        /// Wraps the shared static list, so every caller and every instance sees the same contents;
        /// each Views call refills it in place.
        /// </summary>
        readonly ReadOnlyCollection<IProfileView> readOnlyViews = new ReadOnlyCollection<IProfileView>(lViews);
        [System.CLSCompliant(false)]
        public ReadOnlyCollection<Zalvazo.Interfaces.IProfileView> Views(string skinId)
        {
            // Test that the resource exists and immediately revert back to the default one if not
            string res = string.IsNullOrEmpty(skinId) ? Namespace + "." + defaultSkinID : Namespace + "._" + skinId.Replace('-', '_');
            // Only probes whether the resource exists; this ViewInterface is not itself added to
            // the views.
            ViewInterface vi = new ViewInterface(Assembly.GetExecutingAssembly(), res);
            if (!vi.IsValidResource)
                res = Namespace + "." + defaultSkinID;

            // Cleared on every call so views from a previous skin are not kept; any collection
            // returned earlier changes too.
            lViews.Clear();

            // create the embedded PNG image based button view
            if (ViewHelpers.GetInitializedView("BmpView.dll", res, null, res + ".cyborg_mouse.ico") is IProfileView view)
            {
                // RGB 0, 41, 73.
                view.BackColor = System.Drawing.Color.FromArgb(0, 0x29, 0x49); // Backcolour is dark blue (used behind icons)
                lViews.Add(view);
            }

            // Create a view to configure the mouse buttons
            if (ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null) is IProfileView gridView)
                lViews.Add(gridView);

            return readOnlyViews;
        }

        public string GetName(string skinID)
        {
            return "Cyborg Mouse";
        }

        public System.Drawing.Bitmap GetImage(string skinID)
        {
            System.Drawing.Bitmap b = null;
            // Always loads from the default skin, whatever skinID is passed; returns null when the
            // PNG resource is absent.
            string skinNamespace = Namespace + "." + defaultSkinID;
            System.IO.Stream imgStream = Reflection.OpenAssemblyStream(skinNamespace + ".cyb_mouse.png", Assembly.GetExecutingAssembly());
            if (imgStream != null)
                b = new System.Drawing.Bitmap(imgStream);
            return b;
        }

        public IApplicationView ApplicationView(string skinID)
        {
            System.Windows.Controls.UserControl uc = new Zalvazo.Branding.BaseBrands.Cyborg.Cyborg();
            // Returns null when the brand control does not implement IBrand.
            if (!(uc is Zalvazo.Interfaces.IBrand iBrand))
                return null;
            // by casting ourselve to Zalvazo.Interfaces.IBrand we give default handling a chance to set the Image, and do nothing more
            iBrand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(GetImage(skinID));
            iBrand.ProductTitle.Content = GetName(skinID);
            return uc as Zalvazo.Interfaces.IApplicationView;
        }
    }
}
