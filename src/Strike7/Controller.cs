/*
 * Supplies the Strike7 device's display views and its branded application window. Views resolves a
 * skin ID to an embedded resource prefix, falling back to the default skin when the assembly has
 * no valid resource for it, and rebuilds m_views with one display view. ApplicationView builds the
 * branded control and adds a command-icons tab and a launcher tab to its navigation. It then fills
 * the command-icons panel from embedded icon resources through PopulateTftIconPanel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Media;
using System.Windows;
using Zalvazo;

using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.Branding;

using Strike7.Components;
using Strike7.Components.Launcher;
using System.IO;

namespace Strike7
{
    public class Controller : IProfileDevice
    {
        /// <summary>
        /// This skin ID is treated as the default: ResolveSkinId compares against it
        /// case-insensitively, and Views falls back to it.
        /// </summary>
        private const string defaultSkinID = "da3647e1-282e-443e-9c36-bdcf4f2d2424";
        private const string Namespace = "Strike7";

        /// <summary>
        /// Holds the views built by the latest call to Views(string); each call clears and refills
        /// it.
        /// </summary>
        private List<IProfileView> m_views = new List<IProfileView>();

        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }

        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            // ReadOnlyCollection wraps m_views rather than copying it, so the clearing and adding
            // below show through in the returned collection.
            ReadOnlyCollection<IProfileView> views = new ReadOnlyCollection<IProfileView>(m_views);

            // resolve
            string resourcePath = ResolveResourcePath(skinId);

            // Does skin have a resource we can load?
            ViewInterface viewInterface = new ViewInterface(System.Reflection.Assembly.GetExecutingAssembly(), resourcePath);
            if (viewInterface.IsValidResource == false)
            {
                // Just use the default skin.
                resourcePath = ResolveResourcePath(defaultSkinID);
            }

            // Clearing first keeps repeated calls from piling up views; if the view below fails to
            // load, the returned collection is empty.
            m_views.Clear();

            // create tft view
            IProfileView tftView = ViewHelpers.GetInitializedView("StarView.dll", resourcePath + ".StarView", null, null);
            if (tftView != null)
            {
                tftView.BackColor = System.Drawing.Color.Black;
                m_views.Add(tftView);
            }

            return views;
        }

        private string ResolveSkinId(string skinId)
        {
            // Both branches yield "_Strike7", so every skin ID maps to the same suffix.
            string Skin = "_Strike7";

            if (string.Compare(defaultSkinID, skinId, true) == 0)
            {
                Skin = "_Strike7";
            }
                
            return Skin;
        }

        private string ResolveResourcePath(string skinId)
        {            
            // Joins the namespace and the resolved suffix; for any skin ID the result is
            // "Strike7._Strike7".
            string resourcePath = Namespace + "." + ResolveSkinId(skinId);
                       
            return resourcePath;
        }

        public IApplicationView ApplicationView(string skinId)
        {
            UserControl appView = null;            
            // The page's WPF parts are made here rather than held in fields, so that the controller
            // loads where WPF can't.
            Zalvazo.Branding.BaseBrands.Cyborg.GalraZoSilver m_brand = new Zalvazo.Branding.BaseBrands.Cyborg.GalraZoSilver();
            TabItem m_launcher = new TabItem();
            TabItem m_tftCommandIcons = new TabItem();
            TftCommandIcons m_tftCommandIconsContent = null;

            skinId = ResolveSkinId(skinId);

            appView = m_brand;
            if (appView == null)
                return null;

            // Configure branding
            m_brand.SocialNetworking.FacebookUrl = "http://www.facebook.com/ExampleMaker";
            m_brand.SocialNetworking.TwitterUrl = "http://twitter.com/ExampleMaker";
            m_brand.ProductImage1.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(Strike7.Properties.Resources.Product);
            m_brand.ProductImage1.Margin = new Thickness(0, 100, 0, 0);
            m_brand.ProductImage1.VerticalAlignment = VerticalAlignment.Center;
            m_brand.ProductImage1.HorizontalAlignment = HorizontalAlignment.Right;
            m_brand.ProductName = new Name();
            m_brand.ProductName.Margin = new Thickness(-30, 40, 0, 0);
            m_brand.ProductTitle.Content = string.Empty;         
            m_brand.BackgroundImage.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(Strike7.Properties.Resources.Background);
            // Width and height are set to the embedded bitmap's pixel dimensions.
            m_brand.BackgroundImage.Width = Strike7.Properties.Resources.Background.Width;
            m_brand.BackgroundImage.Height = Strike7.Properties.Resources.Background.Height;
            m_brand.BackgroundImage.HorizontalAlignment = HorizontalAlignment.Left;
            m_brand.BackgroundImage.VerticalAlignment = VerticalAlignment.Top;
            m_brand.ProductImage2.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(Strike7.Properties.Resources.ScorpionLarge);
            m_brand.TitleHeaderImage.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(Strike7.Properties.Resources.StrikeNameSmall);
            m_brand.TitleHeaderImage.Width = Strike7.Properties.Resources.StrikeNameSmall.Width;
            m_brand.TitleHeaderImage.Height = Strike7.Properties.Resources.StrikeNameSmall.Height;

            // The first navigation item must exist and be a TabItem; its Style is copied onto both
            // new tabs so they match it.
            TabItem existingTab = m_brand.NavigationTab.Items[0] as TabItem;

            // setup window icon commands
            m_tftCommandIconsContent = new TftCommandIcons(Zalvazo.DeviceSeeds.Seeds.Instance.CurBalias, m_tftCommandIcons);
            m_tftCommandIcons.Style = existingTab.Style;
            m_tftCommandIcons.Content = m_tftCommandIconsContent;
            // Inserting at Count - 1 places the tab before the last existing one; with three tabs
            // it goes to index 2, and the old last tab moves to index 3.
            m_brand.NavigationTab.Items.Insert(m_brand.NavigationTab.Items.Count - 1, m_tftCommandIcons);

            // navigation menu item - launcher
            m_launcher.Style = existingTab.Style;
            m_launcher.Content = new Launcher(m_launcher);
            // Count now includes the command-icons tab, so the launcher lands after it and still
            // before the original last tab.
            m_brand.NavigationTab.Items.Insert(m_brand.NavigationTab.Items.Count - 1, m_launcher);

            // populate command icon panel
            PopulateTftIconPanel(m_tftCommandIconsContent);
            
            // branding wpf window properties
            m_brand.WindowResizeable = false;
            // The window gets a fixed 900 by 675 size, and resizing is turned off above.
            m_brand.WindowWidth = 900;
            m_brand.WindowHeight = 675;

            return appView as IApplicationView;
        }
        /// <summary>
        /// Adds one IconButton per embedded resource whose name starts with the icon prefix,
        /// matched ignoring case, in the order the assembly lists its resources; a resource that
        /// returns no stream is skipped.
        /// </summary>
        private void PopulateTftIconPanel(TftCommandIcons iconPanel)
        {            
            Assembly assembly = Assembly.GetExecutingAssembly();

            string fileScope = "Strike7.Components.TftCommandIcons.Icons";

            string[] resource = assembly.GetManifestResourceNames();
            foreach (string name in resource)
            {
                if (name.StartsWith(fileScope, StringComparison.OrdinalIgnoreCase))
                {
                    Stream iconResource = assembly.GetManifestResourceStream(name);

                    if (iconResource != null)
                    {
                        Bitmap icon = new Bitmap(iconResource);

                        Strike7.IconButton btn  = new Strike7.IconButton();
                        btn.Icon = icon;
                        
                        iconPanel.AddIconButton(btn);
                    }
                }
            }
        }
    }
}
