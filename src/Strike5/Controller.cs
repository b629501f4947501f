#region Using Directives

using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Drawing;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Win32;

using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Zalvazo.Devices;

#endregion

namespace Strike5 {
	/// <summary>
	/// Zalvazo.Strike5 implementation of the IProfileDevice API
	/// </summary>
	public class Controller : IProfileDevice {
		#region Constants

		/// <summary>
		/// Prefix of every embedded resource path built by ResolveResourcePath.
		/// </summary>
		private const string Namespace = "Strike5";
		/// <summary>
		/// Skin id used by the parameterless Views(); matched without regard to case.
		/// </summary>
		private const string DefaultSkinId = "92dd6d76-858b-4408-a8ae-89376599e0b7";

		#endregion

		#region Initialize

		/// <summary>
		/// Create Application View
		/// </summary>
		/// <param name="skinId"></param>
		/// <returns></returns>
		public IApplicationView ApplicationView(string skinId) {
			skinId = ResolveSkinId(skinId);

			// The page's WPF parts are made here rather than held in fields, so that the controller
			// loads where WPF can't.
			TabItem m_launcher = new TabItem();
			TabItem m_lighting = new TabItem();
			
			Components.Lighting.Lighting m_lightingContent = null;

			Zalvazo.Branding.BaseBrands.Cyborg.GalraZoSilver m_brand = new Zalvazo.Branding.BaseBrands.Cyborg.GalraZoSilver();

			#region Branding
			UserControl brand = m_brand;
			if (brand == null)
				return null;

			//set facebook url
			m_brand.SocialNetworking.FacebookUrl = "http://www.facebook.com/ExampleVendor";

			//set twitter url
			m_brand.SocialNetworking.TwitterUrl = "http://twitter.com/ExampleVendor";

			//set product image.
			m_brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(Strike5.Properties.Resources.Product);

			m_brand.ProductImage1.Margin = new System.Windows.Thickness(0, 100, 0, 0);
			m_brand.ProductImage1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			m_brand.ProductImage1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

			//set product name
			m_brand.ProductName = new _Strike5.Strike5Name();
			// The negative left margin pulls the name banner 30 units left of its slot.
			m_brand.ProductName.Margin = new System.Windows.Thickness(-30, 40, 0, 0);

			//remove the product title, and use the image
			m_brand.ProductTitle.Content = string.Empty;

			//set the faded out background image.
			m_brand.BackgroundImage.Source = ImageHelpers.ConvertToBitmapSource(Strike5.Properties.Resources.Background);
			// Sizing to the bitmap's pixel size shows it unscaled at 96 DPI, where one WPF unit is
			// one pixel.
			m_brand.BackgroundImage.Width = (double)Strike5.Properties.Resources.Background.Width;
			m_brand.BackgroundImage.Height = (double)Strike5.Properties.Resources.Background.Height;
			m_brand.BackgroundImage.HorizontalAlignment = HorizontalAlignment.Left;
			m_brand.BackgroundImage.VerticalAlignment = VerticalAlignment.Top;

			//set 'more' image on products landing page.
			m_brand.ProductImage2.Source = ImageHelpers.ConvertToBitmapSource(Strike5.Properties.Resources.ScorpionLarge);

			//set the product slogan
			m_brand.TitleHeaderImage.Source = ImageHelpers.ConvertToBitmapSource(Strike5.Properties.Resources.StrikeNameSmall);
			m_brand.TitleHeaderImage.Width = (double)Strike5.Properties.Resources.StrikeNameSmall.Width;
			m_brand.TitleHeaderImage.Height = (double)Strike5.Properties.Resources.StrikeNameSmall.Height;

			//retrieve existing tab item style
			TabItem item = m_brand.NavigationTab.Items[0] as TabItem;

			//initialize lighting view
			m_lighting.Style = item.Style;
			m_lightingContent = new Components.Lighting.Lighting(m_brand, m_lighting);
			m_lighting.Content = m_lightingContent;
			// Index 1 puts lighting right after the first tab, which must exist because it
			// supplies the style copied above.
			m_brand.NavigationTab.Items.Insert(1, m_lighting);

			//initialize launcher view
			m_launcher.Style = item.Style;
			m_launcher.Content = new Launcher(m_launcher);
			// Counted after the lighting tab is added, so the launcher goes just before the last
			// tab; with three tabs at start it goes in at index 3.
			m_brand.NavigationTab.Items.Insert(m_brand.NavigationTab.Items.Count - 1, m_launcher);

			//turn window flags off.
			m_brand.WindowResizeable = false;
			// Fixed at 900 by 675, a 4:3 window.
			m_brand.WindowWidth = 900;
			m_brand.WindowHeight = 675;
			#endregion

			// Since there is no Strike5 brand for these skins yet, we want to return
			// the always supplied host brand 92dd6d76-858b-4408-a8ae-89376599e0b7

			return brand as IApplicationView;
		}

		#endregion

		#region Views

		/// <summary>
		/// Get the profile view objects
		/// </summary>
		/// <returns>A readonly list of target's profile views</returns>
		public ReadOnlyCollection<IProfileView> Views() {
			return Views(DefaultSkinId);
		}

		List<IProfileView> m_views = new List<IProfileView>();

		public ReadOnlyCollection<IProfileView> Views(string skinId) {

			// Since we are a host brand let us initialize our profile component

			IProfileView view = null;

			// The wrapper reads m_views live, so it still shows the view added below despite the
			// Clear.
			ReadOnlyCollection<IProfileView> viewCollection = new ReadOnlyCollection<IProfileView>(m_views);
			string resource = ResolveResourcePath(skinId);

			// clear, going to overwrite it now
			m_views.Clear();
			// check for a resource

			ViewInterface viewer = new ViewInterface(Assembly.GetExecutingAssembly(), resource);
			if (!viewer.IsValidResource)
				resource = ResolveResourcePath(DefaultSkinId);

			// also revalidate resource availablity, we don't want a complete failure

			view = ViewHelpers.GetInitializedView("StarView.dll", resource + ".StarView", null, null);

			// With no view loaded, the returned list is empty.
			if (view != null) {
				view.BackColor = Color.Black;

				m_views.Add(view);
			}

			return viewCollection;
		}

		/// <summary>
		/// Perform SkinId resolution
		/// </summary>
		/// <param name="skinId">skin to be resolved</param>
		/// <returns></returns>
		string ResolveSkinId(string skinId) {
			// Every id, null or unknown included, resolves to "_Strike5".
			string path = "_Strike5";	// default to Strike5

			if (string.Compare(DefaultSkinId, skinId, true) == 0)
				path = "_Strike5";

			return path;
		}

		/// <summary>
		/// Perform ResourcePath resolution
		/// </summary>
		/// <param name="skinId"></param>
		/// <returns></returns>
		string ResolveResourcePath(string skinId) {
			// Gives "Strike5._Strike5"; Views appends ".StarView" to this.
			string path = Namespace + "." + ResolveSkinId(skinId);
			return path;
		}

		#endregion
	}
}
