/*
 * Supplies the keyboard device's profile views and its application view. Views turns a skin ID
 * into a skin resource name, falling back to the default name when the ID is empty or names no
 * valid resource. It then builds a bitmap view with that skin and a grid view. ApplicationView
 * sets the product title on a Quadanor control.
 */
using System;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Zalvazo.Branding;
using Zalvazo.Branding.BaseBrands.Galrazo;

namespace GamersKeyboard
{
	public class Controller : IProfileDevice
	{
		private const string defaultSkinID = "_9a81c564_ed3f_41e0_b03e_5af8a9eb1148";
		private const string Namespace = "GamersKeyboard";
		

	#region IProfileDevice interface
		[CLSCompliant(false)]
		public ReadOnlyCollection<IProfileView> Views()
		{
			return Views(defaultSkinID);
		}

		[CLSCompliant(false)]
		public ReadOnlyCollection<IProfileView> Views(string skinID)
		{
			
			List<IProfileView> views = new List<IProfileView>();
			// The read-only wrapper is a live view over the list, so views added below still
			// appear in the returned collection.
			ReadOnlyCollection<IProfileView> viewsReadOnly = new ReadOnlyCollection<IProfileView>(views);
			
			// set skinID to default if it's invalid
			string bitmapViewSkinName;
			if (string.IsNullOrEmpty(skinID))
			{
				bitmapViewSkinName = Namespace + "." + defaultSkinID;
			}
			else
			{
				// Hyphens become underscores and an underscore is prefixed, so "ab-cd" yields
				// "GamersKeyboard._ab_cd".
				bitmapViewSkinName = Namespace + "._" + skinID.Replace('-', '_');
			}
			
			ViewInterface bitmapViewSkin = new ViewInterface(Assembly.GetExecutingAssembly(), bitmapViewSkinName);
			// An ID that names no valid skin resource falls back to the default name instead of
			// failing.
			if (!bitmapViewSkin.IsValidResource)
			{
				bitmapViewSkinName = Namespace + "." + defaultSkinID;
			}
			
			// clear out the views list
			views.Clear();
			
			
			// create a Bitmap view
			IProfileView bmpView = ViewHelpers.GetInitializedView("BmpView.dll", bitmapViewSkinName, null, bitmapViewSkinName + ".keyboard.ico");
			// A null view is left out, so the collection may hold zero, one or two views.
			if (bmpView != null)
			{
				bmpView.BackColor = System.Drawing.Color.Black;
				views.Add(bmpView);
			}
			
			// create a "Grid Plus" view
			IProfileView gridPlusView = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
			if (gridPlusView != null)
			{
				views.Add(gridPlusView);
			}
			
			
			return viewsReadOnly;
		}

		/// A ApplicationView is a UserControl that represents a
		/// user interface targeted a multiple applications
		public IApplicationView ApplicationView(string skinID)
		{
            Quadanor userControl = new Quadanor();

            IBrand brandInterface = userControl as IBrand;

            // Without the branding interface the title can't be set, so no view is returned.
            if (brandInterface == null)
				return null;

            brandInterface.ProductTitle.Content = "Gamers Keyboard";
            return userControl as IApplicationView;
		}
	#endregion
	}
}
