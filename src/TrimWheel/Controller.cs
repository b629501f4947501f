/*
 * Supplies the trim wheel device to the profile host as a product name, a preview bitmap, a
 * bitmap-backed view and a branded application view. Each lookup passes the skin id through
 * ResolveSkinId and turns it into an embedded-resource prefix under the TrimWheel namespace, so
 * the view, the image and the branding all read from the same resource folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using Zalvazo.Alias;
using Zalvazo.Branding.BaseBrands.ProFlightCessna;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;

namespace TrimWheel
{
	public class Controller : IProfileDevice
	{
		#region Private Variables
        private const string defaultSkinId = "5e0173f9-2a49-44ee-840e-9b238819695b";
        private const string Namespace = "TrimWheel";

		#endregion

		#region IProfileDevice Members
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinId);
        }

        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            List<IProfileView> views = new List<IProfileView>();
            // The read-only wrapper shares the list, so views added below appear in the returned
            // collection, and it comes back empty if no view is created.
            ReadOnlyCollection<IProfileView> viewCollection = new ReadOnlyCollection<IProfileView>(views);

            string theResourcePath = ResolveResourcePath(skinId);
            skinId = ResolveSkinId(skinId);

            ViewInterface viewInterface = new ViewInterface(Assembly.GetExecutingAssembly(), theResourcePath);

            // If the assembly holds no resource at the resolved path, fall back to the default
            // skin's resource name.
            if (!viewInterface.IsValidResource)
            {
                theResourcePath = Namespace + "." + Aliases.SkinIdToResourceName(defaultSkinId);
            }

            views.Clear();

            IProfileView view = ViewHelpers.GetInitializedView("BmpView.dll", theResourcePath, null, null);

            if (view != null)
            {
                view.BackColor = System.Drawing.Color.FromArgb(245, 237, 214);
                views.Add(view);
            }
            
            return viewCollection;
        }

        private string ResolveSkinId(string skinId)
        {
            string skinIdOut = skinId;

            // Empty and null are tested before the Guid parse, so they map to the default id
            // without reaching the constructor, and an all-zero Guid maps the same way.
            if (skinIdOut == string.Empty || skinIdOut == null || Guid.Empty == new Guid(skinIdOut))
            {
                skinIdOut = defaultSkinId;
            }

            // With only a default case, every id that gets here ends as defaultSkinId.
            switch (skinIdOut)
            {
                //Update the skinId for skin ID's that are no longer present in the XMLs 
                default:
                    skinIdOut = defaultSkinId;
                    break;
            }
            return skinIdOut;
        }

        private string ResolveResourcePath(string skinId)
        {
            string theResourcePath = Namespace + "." + Aliases.SkinIdToResourceName(ResolveSkinId(skinId));
            return theResourcePath;
        }

        public string GetName(string skinID)
		{
            return "Cessna Trim Wheel";
		}

		public System.Drawing.Bitmap GetImage(string skinID)
		{
            System.Drawing.Bitmap theImage = null;

            string resourcePath = ResolveResourcePath(skinID);
            Console.WriteLine("Resource Path " + resourcePath);

            // The image resource name is the resolved prefix plus .TrimWheel.png, and a missing
            // resource leaves the result null.
            Stream stream = Reflection.OpenAssemblyStream(resourcePath + ".TrimWheel.png", Assembly.GetExecutingAssembly());

            if (stream != null)
            {
                theImage = new System.Drawing.Bitmap(stream);
            }

            return theImage;
		}

        public IApplicationView ApplicationView(string skinID)
        {
            System.Windows.Controls.UserControl theApplicationView = new ProFlightCessnaView();

            IBrand brand = theApplicationView as IBrand;

            // The view must implement IBrand to receive the product image and title, otherwise no
            // application view is returned.
            if (brand == null)
            {
                return null;
            }

            brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(GetImage(skinID));

            brand.ProductTitle.Content = GetName(skinID);

            return theApplicationView as IApplicationView;
        }
		#endregion



	}
}
