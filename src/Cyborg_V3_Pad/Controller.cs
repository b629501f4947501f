#pragma warning disable 1591
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Controls;
using System.Drawing;

using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Zalvazo.Alias;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Branding.BaseBrands.Galrazo;

namespace Cyborg_V3_Pad
{
    /// <summary>
    /// Describes one pad family to the profile editor: its magnified views per skin and its branded
    /// application view.
    /// </summary>
    public class Controller : IProfileDevice
    {
        #region Member Variables
        const string defaultSkinID      = "58cf827b-13d4-42aa-aab9-9130d438aeca";	// This pad's default skin.
        const string Namespace          = "Cyborg_V3_Pad";								// This must match the root namespace/file folder
        #endregion
        #region Instance Interface
        /// <summary>
        /// This function is called when the CPL need to know about all the external views that can be displayed in the magnified view
        /// The order in which the interfaces are added to the lit, will determine the order in the UI
        /// </summary>
        /// <returns>Returns a ReadOnlyCollection of IProfileView objects</returns>
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        /// <summary>
        /// This function is called when the CPL need to know about all the external views that can be displayed in the magnified view
        /// The order in which the interfaces are added to the lit, will determine the order in the UI
        /// </summary>
        /// <returns>Returns a ReadOnlyCollection of IProfileView objects</returns>
        [CLSCompliant(false)]
		public ReadOnlyCollection<IProfileView> Views(string skinID)
		{
			List<IProfileView> viewList			    = new List<IProfileView>();
			// The read-only wrapper is a live view over viewList, so views added below still
			// appear in the returned collection.
			ReadOnlyCollection<IProfileView> result = new ReadOnlyCollection<IProfileView>(viewList);

			// Set the default skin
			if (!string.IsNullOrEmpty(skinID) && new Guid(skinID) == Guid.Empty)
			{
				skinID = defaultSkinID;
			}
			if (skinID == string.Empty || skinID == null)
			{
				skinID = defaultSkinID;
			}

			string BmpNamespace = Namespace + "." + Aliases.SkinIdToResourceName(skinID);

            // If no embedded resources exist under the requested skin's namespace, the default
            // skin's resources are used instead, so an unknown skin ID still yields a pad picture.
            ViewInterface viewInterface = new ViewInterface(Assembly.GetExecutingAssembly(), BmpNamespace);
			if (!viewInterface.IsValidResource)
			{
				BmpNamespace = Namespace + "." + Aliases.SkinIdToResourceName(defaultSkinID);
			}

			// Now load the basic skin BMP (always first) and any available GridPlus views
			viewList.Clear();

			//Add all the views in the correct order, this will determine the order they appear on the UI
			string iconFile = BmpNamespace + ".pad.ico";
			// The pad bitmap view is added first so it is always the first entry in the UI.
			IProfileView view = ViewHelpers.GetInitializedView("BmpView.dll", BmpNamespace, null, iconFile);

			if (view != null)
			{
			    // The back colour is chosen from the requested skinID, not from the resource
			    // namespace actually used, so a fallback to the default skin keeps the dark blue
			    // background.
			    view.BackColor = string.Compare(skinID, "a14f7a98-e8c4-42e9-9a94-8a21eff2aaf1") == 0 
                         ? Color.White 
                         : Color.FromArgb(0, 41, 73);
			    viewList.Add(view);
			}

            // Grid Plus view
            view = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);

			// Either view may fail to load; the list then holds only the views that did, possibly
			// none.
			if (view != null)
            {
                viewList.Add(view);
            }
            return result;
        }

        /// <summary>
        /// This method is called when ProfileEditor needs to know about all the controls to display in it's application view it passes the current magnified view bitmap (the same one from the IProfileDevice.Views.ProfileViewBmp) and it needs an IApplication view with bitmap data background filled with the bitmap and maps the ImageButtonBase objects to the controls on the underlying pad
        /// <remarks>DO NOT Cache this control this will be called each time the applicationView needs updating</remarks>
        /// </summary>
        public IApplicationView ApplicationView(string skinId)
        {
            UserControl uiControl = null;
            IBrand branding = null;
            Bitmap bmp = null;
            Stream stream = null;
            var title = string.Empty;

            // An all-zero GUID is compared case-insensitively and treated like a missing ID,
            // matching the fallback in Views.
            if (string.IsNullOrEmpty(skinId) || string.Compare(Guid.Empty.ToString(), skinId, true) == 0)
            {
                skinId = defaultSkinID;
            }
            
            // Skin IDs are matched exactly, so an ID in upper case or with braces matches no case,
            // leaves uiControl null and returns null below.
            switch (skinId)
            {
                case "0f98c1cc-9561-4968-96d3-93188ed5a0c9":
                    uiControl = new Cyborg();
                    title = "Cyborg V.3 Pad";
                    stream = Reflection.OpenAssemblyStream(Namespace + "." + Aliases.SkinIdToResourceName(skinId) + "." + "cyb_v3Pad.png", Assembly.GetExecutingAssembly());
                    break;
                case defaultSkinID:
                    uiControl = new Cyborg();
                    title = "Cyborg V.1 Pad";
                    stream = Reflection.OpenAssemblyStream(Namespace + "." + Aliases.SkinIdToResourceName(skinId) + "." + "cyb_v1Pad.png", Assembly.GetExecutingAssembly());
                    break;
                case "a14f7a98-e8c4-42e9-9a94-8a21eff2aaf1":
                    uiControl = new Quadanor();
                    title = "PS2700 Rumble Pad";
                    stream = Reflection.OpenAssemblyStream(Namespace + "." + Aliases.SkinIdToResourceName(skinId) + "." + "ps2700_main.png", Assembly.GetExecutingAssembly());
                    break;
            }

            // The chosen control must implement IBrand; otherwise no application view is produced.
            branding = uiControl as IBrand;

            if (branding == null)
            {
                return null;
            }

            // A missing PNG resource leaves the product image unset but still returns the view
            // with its title.
            if (stream != null)
            {
                bmp = new Bitmap(stream);
                branding.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(bmp);
                bmp.Dispose();
                stream.Dispose();
            }

            branding.ProductTitle.Content = title;

            return uiControl as IApplicationView;
        }
        #endregion
    }
} 
