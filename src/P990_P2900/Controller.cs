/*
 * Supplies device views, a display name and a product image for a skin ID, choosing embedded
 * resources by turning the ID into a resource namespace. Views builds the namespace, checks it
 * through ViewInterface and falls back to the default skin when it does not resolve. GetName and
 * GetImage each test for one specific skin ID and send every other value, null included, to the
 * default. ApplicationView combines their results into a branded user control.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.ObjectModel;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;

namespace P990_P2900
{
    public class Controller : IProfileDevice
    {
        const string defaultSkinID = "_5159d4ce_d926_4a60_8b1a_92ba10e1a045";
        const string Namespace = "P990_P2900";
        
        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            // Passes the default skin constant, so the caller gets the same result as a call with
            // the default ID.
            return Views(defaultSkinID);
        }

        [System.CLSCompliant(false)]
        // List all views.
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            List<IProfileView> views = new List<IProfileView>();

            // The read-only wrapper is made before anything is added; it reflects the list, so
            // views added below still show up in the returned collection.
            ReadOnlyCollection<IProfileView> ReadOnlyViews = new
                ReadOnlyCollection<IProfileView> (views); 
			
            // Check skin id.
            // Assigns default skin id to the resource name, if the input is not valid
            string resourceNamespace;
            if (skinID == string.Empty || skinID == null)
                resourceNamespace = Namespace + "." + defaultSkinID;
            else
                resourceNamespace = Namespace + "." + "_" + skinID.Replace('-', '_');
            ViewInterface viewInterface =
                new ViewInterface(Assembly.GetExecutingAssembly(), resourceNamespace);

            // A well-formed ID with no matching embedded resource still falls back to the default
            // skin namespace.
            if (!viewInterface.IsValidResource)
                resourceNamespace = Namespace + "." + defaultSkinID;

            views.Clear();
			
            // Create view with a valid resource.
            IProfileView v1 = ViewHelpers.GetInitializedView("BmpView.dll",
                resourceNamespace, null, resourceNamespace + ".pad.ico");
            // Views that fail to load are left out, so the result may hold zero, one or two views.
            if (v1 != null)
            {
                v1.BackColor = System.Drawing.Color.White;
                views.Add(v1);
            }
			
            // Create view without a resource.
            IProfileView v2 = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            if (v2 != null)
                views.Add(v2);
			
            return ReadOnlyViews;
        }

        public string GetName(string skinID)
        {
            string name = string.Empty;

            switch (skinID)
            {
                case "86c19909-59e2-4f34-8269-4cb11c955864":
                    name = "P900";
                    break;
                default:             
                    name = "P2900 Wireless";
                    break;
            }
            return name;
        }
     
        public System.Drawing.Bitmap GetImage(string skinID)
        {
            System.Drawing.Bitmap returnBmp = null;
            string resourceNamespace = Namespace + "." + defaultSkinID;
            System.IO.Stream assemblyStream;

            switch (skinID)
            {
                case "86c19909-59e2-4f34-8269-4cb11c955864":
                    // Only this ID gets its own namespace; every other ID, including null, reads
                    // its image from the default skin namespace.
                    resourceNamespace = Namespace + "." + "_" + skinID.Replace('-', '_');
                    assemblyStream = Reflection.OpenAssemblyStream(resourceNamespace + ".p990_main.png", Assembly.GetExecutingAssembly());
                    break;
                default:
                    assemblyStream = Reflection.OpenAssemblyStream(resourceNamespace + ".p2900_main.png", Assembly.GetExecutingAssembly());
                    break;
            }
            // When the resource is not found, the method returns null rather than throwing.
            if (assemblyStream != null)
            {
                returnBmp = new System.Drawing.Bitmap(assemblyStream);
            }
            return returnBmp;
        }

        public IApplicationView ApplicationView(string skinID)
        {
            System.Windows.Controls.UserControl userControl = new Zalvazo.Branding.BaseBrands.Galrazo.Quadanor();
            Zalvazo.Interfaces.IBrand brand = userControl as Zalvazo.Interfaces.IBrand;
            // Returns null when the control does not implement IBrand, so no image or title is
            // set.
            if (brand == null)
            {
                return null;
            }
            brand.ProductImage1.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(this.GetImage(skinID));
            brand.ProductTitle.Content = this.GetName(skinID);

            return userControl as IApplicationView;
        }
    }
}
