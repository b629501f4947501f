/*
 * Supplies this device's views, display name, product image and branded application view, all
 * backed by resources embedded in the executing assembly. Views builds a skin namespace from the
 * skin ID, falls back to the default skin when that namespace has no valid resource, then loads up
 * to two view plugins. ApplicationView fills a brand control using GetImage and GetName.
 */
using System;
using System.Collections.Generic;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using System.Collections.ObjectModel;

namespace ST290Pro
{
	public class Controller : IProfileDevice
	{

        /// <summary>
        /// Namespace suffix used when the skin ID is empty or null, or has no matching resource.
        /// </summary>
        private const string defaultSkinID = "_b822f88b_0cac_40c6_8d2f_4c99a5ea30ca";
        private const string Namespace = "ST290Pro";

        #region IProfileDevice Members

        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> lstViews = new List<IProfileView>();
            // rv wraps lstViews, so views added below still appear in the returned collection.
            ReadOnlyCollection<IProfileView> rv = new ReadOnlyCollection<IProfileView>(lstViews);

            //get our main bmp view dll, load it and Initialize it
            string SkinNS;
            if (skinID == string.Empty || skinID == null)
                SkinNS = Namespace + "." + defaultSkinID;
            else
                SkinNS = Namespace + "._" + skinID.Replace('-', '_');

            Zalvazo.Interfaces.ViewInterface vi = new ViewInterface(System.Reflection.Assembly.GetExecutingAssembly(), SkinNS);
            // An unknown skin quietly falls back to the default skin's resources.
            if (!vi.IsValidResource)
                SkinNS = Namespace + "." + defaultSkinID;

            lstViews.Clear();

            IProfileView view;
            //form the resource name like this, "ST290Pro._b822f88b_0cac_40c6_8d2f_4c99a5ea30ca.ST290Pro.ico"
            view = Zalvazo.Helpers.ViewHelpers.GetInitializedView("BmpView.dll", SkinNS, null, SkinNS + "." + Namespace + ".ico");
            // Views that fail to load are skipped, so the result may hold zero, one or two views.
            if (view != null)
            {
                view.BackColor = System.Drawing.Color.Black;
                lstViews.Add(view);
            }

            view = Zalvazo.Helpers.ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (view != null)
                lstViews.Add(view);

            return rv;
        }

        public string GetName(string skinID)
        {
            return "ST290 Pro";
        }

        public System.Drawing.Bitmap GetImage(string skinID)
        {
            System.Drawing.Bitmap rv = null;

            // The image comes from the default skin's resources whatever skinID is passed.
            string SkinNS = Namespace + "." + defaultSkinID;

            System.IO.Stream stream = Reflection.OpenAssemblyStream(SkinNS + ".st290pro_main.png", System.Reflection.Assembly.GetExecutingAssembly());

            // A missing resource leaves rv null.
            if(stream != null)
            {
                rv = new System.Drawing.Bitmap(stream);
            }

            return rv;
        }

        public Zalvazo.Interfaces.IApplicationView ApplicationView(string skinID)
        {
            System.Windows.Controls.UserControl uiBrands = new Zalvazo.Branding.BaseBrands.Galrazo.Quadanor();
            IBrand bp = uiBrands as IBrand;
            // Returns null when the control does not implement IBrand.
            if (bp == null)
                return null;

            bp.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(this.GetImage(skinID));
            bp.ProductTitle.Content = this.GetName(skinID);

            return uiBrands as IApplicationView;
        }

        #endregion
    }

}
