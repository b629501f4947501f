/*
 * Supplies the profile views and the branded application view for one device family, picking
 * resources by skin ID. Views turns a skin ID into a resource namespace, falls back to the default
 * skin when the ID is null or empty or that namespace has no valid resource, then adds a bitmap
 * view and a grid view. ApplicationView normalizes the skin ID the same way to choose a product
 * title.
 */
using System;
using System.Collections.Generic;
using Zalvazo;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using System.Windows.Controls;

namespace P880_P2500_P3000
{
	public class Controller : Zalvazo.Interfaces.IProfileDevice
	{
		private const string defaultSkinID = "_f84c2a5b_8bd7_417d_851e_6eadf24aeb00";
        private const string Namespace = "P880_P2500_P3000";

		[CLSCompliant(false)]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> Views()
		{
			return Views(defaultSkinID);
		}

		[CLSCompliant(false)]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> Views(string skinID)
		{
			List<IProfileView> profileViews = new List<IProfileView>();
		    // The read-only wrapper is made over the list before any views are added, so it shows
		    // every later addition.
		    System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> views = new System.Collections.ObjectModel.ReadOnlyCollection<IProfileView>(profileViews);
			    
			string viewNamespace;
			// view resources are kept in a namespace.
			// if skinID is provided, we use that.
			if (skinID == string.Empty || skinID == null)
			{
				viewNamespace = Namespace + "." + defaultSkinID;
			}
			else
			{
				// For example, skin ID "a-b" becomes "P880_P2500_P3000._a_b", matching the
				// underscored form of defaultSkinID.
				viewNamespace = Namespace + "." + "_" + skinID.Replace('-', '_');
			}

			Zalvazo.Interfaces.ViewInterface resource = new Zalvazo.Interfaces.ViewInterface(System.Reflection.Assembly.GetExecutingAssembly(), viewNamespace);
			// Without this fallback, an unknown skin would leave the bitmap view without
			// resources.
			if (!resource.IsValidResource)
			{
				viewNamespace = Namespace + "." + defaultSkinID;
			}

			profileViews.Clear();

			IProfileView bitmapView;
			// The icon name uses the chosen namespace, so it follows the fallback; a null view is
			// skipped, and the collection may end up empty.
			bitmapView = ViewHelpers.GetInitializedView("BmpView.dll", viewNamespace, null, viewNamespace + ".pad" + ".ico");
			if (bitmapView != null)
			{
			    bitmapView.BackColor = System.Drawing.Color.White;
			    profileViews.Add(bitmapView);
			}
		    
            IProfileView gridView;
            // Loaded with no namespace or icon, so this view does not depend on the skin.
            gridView = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);

            if (gridView != null)
			{
				profileViews.Add(gridView);
			}

			return views;			
		}

		public IApplicationView ApplicationView(string skinID)
		{
			Zalvazo.Branding.BaseBrands.Galrazo.Quadanor brand = new Zalvazo.Branding.BaseBrands.Galrazo.Quadanor();

			IBrand ib = brand as IBrand;
			if (ib == null) 
				return null; 

			// IDs are matched in the underscored form Views uses, null or empty being the default
			// skin; any other skin is titled P3000.
			switch(string.IsNullOrEmpty(skinID) ? defaultSkinID : "_" + skinID.Replace('-', '_')) 
			{ 
				case defaultSkinID: 
					ib.ProductTitle.Content = "P880"; 
					break; 
				case "_77335984_f52c_43f9_87f9_04a2965102f8": 
					ib.ProductTitle.Content = "P2500";  
					break; 
				default: 
					ib.ProductTitle.Content = "P3000"; 
					break; 
			} 

			// The as cast yields null if the brand is not an IApplicationView.
			return brand as IApplicationView; 
		}
	}
}
