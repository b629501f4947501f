/*
 * Supplies the views, display name, product image and branded application view for a rudder-pedal
 * device, keyed by one of three skin IDs. ResolveSkinId maps an empty, null, empty-GUID or
 * unrecognised ID to the default skin, and ResolveResourcePath, Views and ApplicationView all go
 * through it. GetName and GetImage do not resolve the ID themselves, so they produce a name or
 * image only for one of the three known IDs. ApplicationView combines GetImage and GetName to fill
 * in the product image and title of the chosen control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Reflection;

using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;

using Zalvazo.Interfaces;

using Zalvazo.Alias;
using Zalvazo.Helpers;
using Zalvazo.Branding.BaseBrands.ZalvazoBrand;
using Zalvazo.Branding.BaseBrands.ProFlightCessna;

namespace RudderPedals
{
	public class Controller : IProfileDevice
	{
        private const string defaultSkinID = "7df6f720-ce98-436d-a73d-b2777d9b3a82";
        private const string Namespace = "RudderPedals";
        [CLSCompliant(false)]
		public ReadOnlyCollection<IProfileView> Views()
		{
            return Views(defaultSkinID);
        }
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> viewList = new List<IProfileView>();
            // The read-only collection wraps viewList rather than copying it, so views added below
            // still show up in the returned result.
            ReadOnlyCollection<IProfileView> res = new ReadOnlyCollection<IProfileView>(viewList);

            string resourcePath = ResolveResourcePath(skinID);
            skinID = ResolveSkinId(skinID);

            // If the skin's resources are not found in this assembly, the default skin's resource
            // path is used instead, while skinID still picks the icon file name appended below.
            ViewInterface skinIDchecker = new ViewInterface(Assembly.GetExecutingAssembly(), resourcePath);
            if (!skinIDchecker.IsValidResource)
            {
                resourcePath = Namespace + "." + Aliases.SkinIdToResourceName(defaultSkinID);
            }

            viewList.Clear();

            IProfileView view = null;
            // Dark blue is the default background; only the Cessna skin overrides it.
            Color backColor = Color.FromArgb(0, 0, 77);
            switch (skinID)
            {
                case defaultSkinID:			// Rudder Pedals
                    view = ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, resourcePath + ".rudderpedals.ico");
                    break;

                case "37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d":			// Combat Rudder Pedals
                    view = ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, resourcePath + ".combatpedals.ico");
                    break;

                case "7d2b9a04-6165-4347-81f4-14c122c1560b":		 	// PROFlight Cessna Rudder Control System
                    backColor = Color.FromArgb(245, 237, 214);
                    view = ViewHelpers.GetInitializedView("BmpView.dll", resourcePath, null, resourcePath + ".ProFlightCessnaPedals.ico");
                    break;
            }

            // A bitmap view is added only if one was created, so the list can hold zero, one or
            // two views.
            if (view != null)
            {
                view.BackColor = backColor;
                viewList.Add(view);
            }

            // The grid view needs no resources and is appended after the bitmap view whenever it
            // can be created.
            view = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (view != null)
            {
                viewList.Add(view);
            }

            return res;
        }

        private string ResolveSkinId(string skinId)
        {
            string res = skinId;

            // The null test is reached only after the empty-string test, but it still runs before
            // the Guid constructor. A string that is not in GUID format makes that constructor
            // throw before any fallback happens.
            if (skinId == string.Empty || skinId == null || Guid.Empty == new Guid(skinId))
            {
                res = defaultSkinID;
            }

            // The switch tests the original argument, not res. An unknown but well-formed GUID
            // therefore also falls back to the default, while each of the three known IDs is kept
            // as is.
            switch (skinId)
            {
                case "37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d":			// Combat Rudder Pedals
                case defaultSkinID:			// Rudder Pedals
                case "7d2b9a04-6165-4347-81f4-14c122c1560b":		// ProFlight Cessna Rudder Control System
                    break;
                default:
                    // fail over
                    res = defaultSkinID;
                    break;
            }

            return res;
        }

        private string ResolveResourcePath(string skinId)
        {
            // Gives "RudderPedals." followed by the alias resource name of the resolved skin, so
            // an unknown ID yields the default skin's path.
            string res = Namespace + "." + Aliases.SkinIdToResourceName(ResolveSkinId(skinId));
            return res;
        }

        public string GetName(string skinID)
        {
            string name = string.Empty;
            // An unresolved or unknown ID returns an empty string.
            switch (skinID)
            {
                case defaultSkinID:			// Rudder Pedals
                    name = "Rudder Pedals";
                    break;

                case "37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d":			// Combat Rudder Pedals
                    name = "Combat Rudder Pedals";
                    break;

                case "7d2b9a04-6165-4347-81f4-14c122c1560b":		// PROFlight Cessna Rudder Control System
                    name = "Cessna Rudder Pedals";
                    break;
            }

            return name;
        }

        /// <summary>
		/// This method looks for the product image of the given skin
		/// </summary>
		public Bitmap GetImage(string skinID)
		{
			Bitmap image = null;

            string imageResourceName = null;
			// For an ID other than these three, imageResourceName stays null and is passed on
			// unchanged.
			switch (skinID)
			{
				case defaultSkinID:
                    imageResourceName = ResolveResourcePath(skinID) + ".pf_rudder_pedals.png";
					break;

				case "37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d":
                    imageResourceName = ResolveResourcePath(skinID) + ".combatpedals_productImage.png";
					break;

                case "7d2b9a04-6165-4347-81f4-14c122c1560b":		 	// PROFlight Cessna Rudder Control System
                    imageResourceName = ResolveResourcePath(skinID) + ".ProFlightCessnaPedals.png";
					break;
			}

            try
            {
                Stream stream = Reflection.OpenAssemblyStream(imageResourceName, Assembly.GetExecutingAssembly());
                if (stream != null)
                {
                    image = new System.Drawing.Bitmap(stream);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("GetImage: (" + Namespace + ") failed to get image for skinId: " + skinID + " : Exception: " + e.Message);
            }

            return image;
		}

        public IApplicationView ApplicationView(string skinID)
        {
            skinID = ResolveSkinId(skinID);
            UserControl applicationView;
            // Only the Cessna skin gets its own branded control; every other resolved ID uses the
            // generic one.
            if (skinID == "7d2b9a04-6165-4347-81f4-14c122c1560b")
            {
                applicationView = new ProFlightCessnaView();
            }
            else
            {
                applicationView = new ZalvazoView();
            }


            IBrand brand = applicationView as IBrand;
            // A control that does not implement IBrand gives no application view at all.
            if (brand == null)
            {
                return null;
            }

            System.Windows.Media.Imaging.BitmapSource bitmapSource = ImageHelpers.ConvertToBitmapSource(GetImage(skinID));
            // The image is set only when conversion yields a source, so the control keeps its
            // existing image otherwise.
            if (bitmapSource != null)
            {
                brand.ProductImage1.Source = bitmapSource;
            }
            brand.ProductTitle.Content = GetName(skinID);

            return applicationView as IApplicationView;
        }
	}
}
