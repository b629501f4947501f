/*
 * Supplies a mouse device's profile views, display name, product image and branded application
 * view, all chosen by skin ID. Views turns the skin ID into an embedded-resource namespace and
 * falls back to the default skin when the ID is empty or its resources are missing. GetName and
 * GetImage single out one exact skin ID and treat any other as the Cyborg brand, and
 * ApplicationView fills a brand control from both.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using Zalvazo.Interfaces;
using Zalvazo.Branding.BaseBrands.Galrazo;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Helpers;

namespace GM2400
{
	public class Controller : IProfileDevice
	{
		private const string defaultSkinID = "_34584b18_f56a_479c_bd9a_32fb25e84db3";
		private const string Namespace = "GM2400";

		#region <<< IProfileDevice >>>
		[ CLSCompliant( false ) ]
		public ReadOnlyCollection<IProfileView> Views()
		{
			//return the default skin view
			return Views( defaultSkinID );
		}

		[ CLSCompliant( false ) ]
		public ReadOnlyCollection<IProfileView> Views( string skinID )
		{
			List<IProfileView> views = new List<IProfileView>();
			// The read-only wrapper is created before the list is filled, but it wraps the list
			// itself, so views added below still show through it.
			ReadOnlyCollection<IProfileView> Views = new ReadOnlyCollection<IProfileView>( views );
			string viewNamespace;

			// A skin ID such as 601a4842-0fe2-4a66-a24f-a2acde70d011 becomes
			// GM2400._601a4842_0fe2_4a66_a24f_a2acde70d011, because hyphens are swapped for
			// underscores and a leading underscore is added.
			if ( skinID == string.Empty || skinID == null )
				viewNamespace = Namespace + "._34584b18_f56a_479c_bd9a_32fb25e84db3";
			else
				viewNamespace = Namespace + "._" + skinID.Replace( '-', '_' );

			ViewInterface viewInterface = new ViewInterface( Assembly.GetExecutingAssembly(), viewNamespace );

			// If no resource exists under the derived namespace, the default skin namespace is
			// used instead.
			if ( !viewInterface.IsValidResource )
				viewNamespace = Namespace + "._34584b18_f56a_479c_bd9a_32fb25e84db3";


			views.Clear();
			//top 
			IProfileView TopView = ViewHelpers.GetInitializedView( "BmpView.dll", viewNamespace, null, viewNamespace + ".mouse.ico" );
			// Each view is added only if it loaded, so the result can hold zero, one or two views.
			if ( TopView != null )
			{
				TopView.BackColor = System.Drawing.Color.Black;
				views.Add( TopView );
			}

			//middle
			IProfileView MiddleView = ViewHelpers.GetInitializedView( "GridPlusView.dll", null, null, null );
			if ( MiddleView != null )
			{
				views.Add( MiddleView );
			}
			return Views;
		}

		public string GetName( string skinID )
		{
			string name = string.Empty;
			//What skin ID to return the name for
			switch ( skinID )
			{
			// This case matches only this exact ID; any other skin,
			// null included, takes the Cyborg branch.
			case "601a4842-0fe2-4a66-a24f-a2acde70d011":
				name = Namespace;
				break;
			default:
				name = "Cyborg V.3 Mouse";
				break;
			}
			return name;
		}

		public Bitmap GetImage( string skinID )
		{
			Bitmap pBitMap = null;

			//get the profile image from the resource
			String skinNamespace = "GM2400._34584b18_f56a_479c_bd9a_32fb25e84db3";
			Stream imageStream;
			switch ( skinID )
			{
			case "601a4842-0fe2-4a66-a24f-a2acde70d011":
				// Only this ID gets its own namespace and image; every other ID reads the Cyborg
				// image from the default skin namespace.
				skinNamespace = "GM2400._" + skinID.Replace( '-', '_' );
				imageStream = Reflection.OpenAssemblyStream( skinNamespace + ".gm2400_main.png", Assembly.GetExecutingAssembly() );
				break;
			default:
				imageStream = Reflection.OpenAssemblyStream( skinNamespace + ".cyb_v3mouse.png", Assembly.GetExecutingAssembly() );
				break;
			}
			// If the resource stream is not found, the method returns null.
			if ( imageStream != null )
				pBitMap = new Bitmap( imageStream );

			return pBitMap;
		}



		public IApplicationView ApplicationView( string skinID )
		{
			UserControl Brand = new Quadanor();
			switch ( skinID )
			{
			case "601a4842-0fe2-4a66-a24f-a2acde70d011":
				Brand = new Quadanor();
				break;
			default:
				Brand = new Cyborg();
				break;

			}//switch

			IBrand iBrand = Brand as IBrand;
			// A control that does not implement IBrand yields null, and no image or title is set.
			if ( iBrand == null ) return null;

			iBrand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource( GetImage( skinID ) );
			iBrand.ProductTitle.Content = GetName( skinID );

			return Brand as IApplicationView;
		}
		#endregion
	}
}
