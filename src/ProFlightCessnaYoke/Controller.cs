/*
 * Implements a profile device for the yoke: it returns its views, display name, product image and
 * a branded application view. Every skin id resolves to the single default skin, whose id becomes
 * an embedded-resource path under the assembly namespace. Views, GetImage and ApplicationView all
 * read resources from that path. Views loads a bitmap background view and a grid view from
 * separately named DLLs. ApplicationView fills a branded control using GetImage and GetName.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Reflection;

namespace ProFlightCessnaYoke
{
    public class Controller : Zalvazo.Interfaces.IProfileDevice
    {
        /// <summary>
        /// The only skin id that ResolveSkinId ever returns, and the fallback used when the
        /// resolved resource is not valid.
        /// </summary>
        private const string defaultSkinId = "8bcb5851-4de6-4631-9eaa-c5e9c4b12fed";
        /// <summary>
        /// Prefix for embedded resource names, giving paths of the form Namespace plus "." plus the
        /// skin's resource name.
        /// </summary>
        private const string Namespace = "ProFlightCessnaYoke";

        [CLSCompliant(false)]
        public ReadOnlyCollection<Zalvazo.Interfaces.IProfileView> Views() 
        {
            return Views(defaultSkinId);
        }

        [CLSCompliant(false)]
        public ReadOnlyCollection<Zalvazo.Interfaces.IProfileView> Views(string skinId)
        {

            List<Zalvazo.Interfaces.IProfileView> views = new List<Zalvazo.Interfaces.IProfileView>();
            // The read-only collection wraps the list rather than copying it, so the views added
            // further down still appear in the returned value.
            System.Collections.ObjectModel.ReadOnlyCollection<Zalvazo.Interfaces.IProfileView> view = new System.Collections.ObjectModel.ReadOnlyCollection<Zalvazo.Interfaces.IProfileView>(views);
            // The resource path is resolved from the caller's id before skinId is reassigned; both
            // calls map to the default skin anyway.
            string resourcePath = ResolveResourcePath(skinId);
            skinId = ResolveSkinId(skinId);

            Zalvazo.Interfaces.ViewInterface viewer = new Zalvazo.Interfaces.ViewInterface(System.Reflection.Assembly.GetExecutingAssembly(),resourcePath);

            // If the assembly holds no valid resource at the resolved path, the path is rebuilt
            // from the default skin id.
            if ( !viewer.IsValidResource)
            {
                resourcePath = Namespace + "." + Zalvazo.Alias.Aliases.SkinIdToResourceName(defaultSkinId);
            }
            
            // We need to clear the content of our views list, so that the controller class 
            // does not continue to grow when the view's method is called repeatedly by the
            // manager... not good!
            views.Clear();

            // A null return means that view could not be loaded; it is then left out, so the
            // result may hold zero, one or two views.
            Zalvazo.Interfaces.IProfileView bgView = Zalvazo.Helpers.ViewHelpers.GetInitializedView("BmpView.dll",  // dllName
                                                  resourcePath,                                        // skinNamespace
                                                  null,                                                // viewName
                                                  resourcePath + ".pfCessnaYoke.ico");              // iconResource
            if (null != bgView)
            {
                bgView.BackColor = System.Drawing.Color.FromArgb(245, 237, 214);
                views.Add(bgView);
            }

            // The grid view gets no skin namespace, view name or icon, unlike the background view.
            Zalvazo.Interfaces.IProfileView pfView = Zalvazo.Helpers.ViewHelpers.GetInitializedView("GridPlusView.dll", // dllName
                                                  null,                                               // skinNamespace
                                                  null,                                               // viewName
                                                  null);                                              // iconResource
            if (null != pfView)
            {
                views.Add(pfView);
            }

            return view;
        }

        /// <summary>
        /// Null, empty and all-zero GUIDs fall back to the default. Any other text that is not a
        /// GUID makes the Guid constructor throw a FormatException. A valid GUID other than the
        /// default is replaced by the default in the switch, so every call that returns gives
        /// defaultSkinId.
        /// </summary>
        private string ResolveSkinId(string skinId)
        {
            string skinIdOut = skinId;
            if (skinId == string.Empty || skinId == null || Guid.Empty == new Guid(skinId))
            {
                skinIdOut = defaultSkinId;
            }
            // compare switch
            switch (skinIdOut)
            {
                // case 1
                case defaultSkinId:
                    // do nothing...
                    break;
                // unknown, default.
                default:
                    skinIdOut = defaultSkinId;
                    break;
            }
            return skinIdOut;
        }

        private string ResolveResourcePath(string skinId)
        {
            string resourcePath = Namespace + "." + Zalvazo.Alias.Aliases.SkinIdToResourceName(ResolveSkinId(skinId));
            return resourcePath;
        }

        /// <summary>
        /// The skin id is ignored; the name is the same for every skin.
        /// </summary>
        public string GetName(string skinID)
        {
            string name = "Cessna Yoke System";
            return (name);
        }

        /// <summary>
        /// Returns null when the image resource stream cannot be opened.
        /// </summary>
        public System.Drawing.Bitmap GetImage(string skinID)
        {
            System.Drawing.Bitmap rtn = null;
            string resourcePath = ResolveResourcePath(skinID);
            Console.WriteLine("Resource Path " + resourcePath);            
            System.IO.Stream stream = Zalvazo.Helpers.Reflection.OpenAssemblyStream(resourcePath + ".pfCessnaYoke.png", System.Reflection.Assembly.GetExecutingAssembly() );
            if (null != stream)
            {
                rtn = new System.Drawing.Bitmap(stream);
            }
            return rtn;
        }

        public Zalvazo.Interfaces.IApplicationView ApplicationView(string skinID)
        {
            System.Windows.Controls.UserControl applicationView = new Zalvazo.Branding.BaseBrands.ProFlightCessna.ProFlightCessnaView();
            Zalvazo.Interfaces.IBrand brand = applicationView as Zalvazo.Interfaces.IBrand;
            // Returns null when the control does not implement IBrand, before any image or title
            // is set.
            if ( brand == null )
            {
                return null;
            }
            brand.ProductImage1.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(GetImage(skinID));
            brand.ProductTitle.Content = GetName(skinID);
            // The as-cast returns null if the control does not implement IApplicationView.
            return applicationView as Zalvazo.Interfaces.IApplicationView;
        }
        
    }
}
