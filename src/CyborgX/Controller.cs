namespace CyborgX
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using CyborgX.Properties;
    using Zalvazo.Alias;
    using Zalvazo.Branding.BaseBrands.Cyborg;
    using Zalvazo.Helpers;
    using Zalvazo.Interfaces;

    /// <summary>
    /// Implementation of the IProfileDevice interface. This class
    /// is used to create product views, that will be displayed in the Profile
    /// Editor window. This class is used for the CyborgX.
    /// </summary>
    public class Controller : IProfileDevice
    {
        /// <summary>
        /// Default skin Id.
        /// </summary>
        private const string DefaultSkinId = "80205d18-dae9-432b-b8b8-4271294cefe2";
        
         /// <summary>
        /// A constant name-space string which is used to generate a fully qualified resource path.
        /// </summary>
        private const string Namespace = "CyborgX";
        
        /// <summary>
        /// Returns the list of views for default skin
        /// </summary>
        /// <returns>List of views</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Method not used as getter or setter")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> Views()
        {
            return this.Views(Controller.DefaultSkinId);
        }

        /// <summary>
        /// Returns the list of the views supported by this device and for the
        /// provided skin
        /// </summary>
        /// <param name="skinId">skin Id</param>
        /// <returns>list of views</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "method not used as getter or setter")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            // Get ready to recieve the view(s) that we want to display to the user. A device
            // can support multiple views, so you should add the ones you want
            // slot 0 should always be the view for the product image page and the buttons/axis page        
            List<IProfileView> viewList = new List<IProfileView>();
            // The read-only wrapper views viewList directly, so items added to the list below show
            // up in the returned collection without building it again.
            System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> viewCollection = new System.Collections.ObjectModel.ReadOnlyCollection<IProfileView>(viewList);

            // Just use the default skin.
            skinId = this.ResolveSkinId(skinId);

            // Convert the skin into a resource path.
            string resourceName = this.ResolveSkinIdToResourcePath(skinId);

            // Verify the skin image.  If the skin image fails then use the default image.
            ViewInterface viewInterface = new ViewInterface(System.Reflection.Assembly.GetExecutingAssembly(), resourceName);
            // A skin whose image resource cannot be loaded falls back to the default skin's
            // resource, so the product image page always has an image to show.
            if (!viewInterface.IsValidResource)
            {
                resourceName = Controller.Namespace + "." + Aliases.SkinIdToResourceName(Controller.DefaultSkinId);
            }

            // Clear the list and re-add the models.
            viewList.Clear();

            // create the product image view with the default skin image
            IProfileView layout = ViewHelpers.GetInitializedView("BmpView.dll", resourceName, null, resourceName + ".CyborgX.ico");
            // A view that fails to load is skipped rather than added as null, so the returned
            // collection may hold zero, one or two views.
            if (layout != null)
            {
                // Workaround to set proper background colors to match the mfd image.
                switch (skinId)
                {
                    case "48fa7494-a60b-4238-b32f-043129ba03c5": 
                        // The background is keyed on the resolved skin id, not on the resource
                        // that was finally used, so a fallback image keeps the requested skin's
                        // colour.
                        layout.BackColor = System.Drawing.Color.FromArgb(0, 41, 73);
                        break;
                    // GalraZo Silver is the default
                    case Controller.DefaultSkinId:
                        layout.BackColor = System.Drawing.Color.FromArgb(153, 154, 158);
                        break;
                }
                
                // add the layout to the view list
                viewList.Add(layout);
            }

            // create the list view and add it to the view list
            layout = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
            // Only when both views load does the list view sit at index 1 behind the product image
            // page.
            if (layout != null)
            {
                // add the layout to the view list
                viewList.Add(layout);
            }
            
            return viewCollection;
        }

        /// <summary>
        /// Converts a skin id to a resource path.
        /// </summary>
        /// <param name="skinId">A skin id.</param>
        /// <returns>A resource path.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        private string ResolveSkinIdToResourcePath(string skinId)
        {
            // The id is resolved here as well, so callers that pass a raw id still get a resource
            // path for a known skin.
            string resourcePath = Controller.Namespace + "." + Aliases.SkinIdToResourceName(this.ResolveSkinId(skinId));
            return resourcePath;
        }

        /// <summary>
        /// Resolves a skin id.
        /// </summary>
        /// <param name="skinId">A skin id.</param>
        /// <returns>A valid skin id.</returns>
        private string ResolveSkinId(string skinId)
        {
            // Any id not listed below, including null or empty, resolves to the default skin.
            string resolvedSkinId = Controller.DefaultSkinId;
            
            switch (skinId)
            {
                // GalraZo Silver
                case Controller.DefaultSkinId:
                    resolvedSkinId = Controller.DefaultSkinId;
                    break;
                
                // Cyborg
                case "48fa7494-a60b-4238-b32f-043129ba03c5":
                    resolvedSkinId = "48fa7494-a60b-4238-b32f-043129ba03c5";
                    break;
            }
            
            return resolvedSkinId;
        }
        
        /// <summary>
        /// Builds the Profile editors Device view for the control provided
        /// </summary>
        /// <param name="skinId">A skin id.</param>
        /// <returns>A device view for a control</returns>
        public IApplicationView ApplicationView(string skinId)
        {
            IBrand brand = null;
            UserControl userControl = null;

            // After resolution only the two known ids can reach the switch, so exactly one branch
            // always runs.
            skinId = this.ResolveSkinId(skinId);

            switch (skinId)
            {
                // Cyborg
                case "48fa7494-a60b-4238-b32f-043129ba03c5":
                    // If this control does not implement IBrand, no branding is applied and the
                    // control is still returned.
                    userControl = new Cyborg();
                    brand = userControl as IBrand;
                    if (brand != null)
                    {
                        brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(Resources.CyborgXHero);
                        brand.ProductTitle.Content = "F.L.Y. 5";
                    }

                    break;

                // GalraZo Silver
                case Controller.DefaultSkinId:
                    GalraZoSilver galraZo = new GalraZoSilver();
                    userControl = galraZo;
                    brand = galraZo;

                    // Panels that host Windows Forms content are skipped, so only pure WPF tabs
                    // get the fixed 700 by 600 centred size.
                    foreach (TabItem titem in galraZo.NavigationTab.Items)
                    {
                        Panel parent = titem.Content as Panel;
                        if (parent != null && !ContainsWindowsFormsHost(parent))
                        {
                            parent.Width = 700;
                            parent.Height = 600;
                            parent.HorizontalAlignment = HorizontalAlignment.Center;
                            parent.VerticalAlignment = VerticalAlignment.Center;
                        }
                    }

                    break;
            }

            // Only the default skin takes the text-free hero image and the separate name control,
            // and it clears the title label; the Cyborg skin keeps its title text instead.
            if (brand != null && skinId == Controller.DefaultSkinId)
            {
                // Reset the hero image to not include the device text.
                brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(Resources.Fly5Hero);

                // Clear out the secondary image.
                brand.ProductImage2.Source = null;

                // Render the product name.
                brand.ProductName = new Fly5Name();
                // ProductName is set just above, so these style calls change the new Fly5Name
                // control and not any earlier name element.
                brand.ProductName.Margin = new Thickness(0, 40, 0, 0);
                brand.ProductName.HorizontalAlignment = HorizontalAlignment.Center;
                brand.ProductName.VerticalAlignment = VerticalAlignment.Top;

                // Remove the existing text label.
                brand.ProductTitle.Content = string.Empty;
            }

            // Null is returned if the branded control does not implement IApplicationView.
            return userControl as IApplicationView;
        }

        /// <summary>
        /// Performs a breadth first search for WindowsFormsHost instances.
        /// </summary>
        /// <param name="parent">A parent panel.</param>
        /// <returns>True when the parent contains a WindowsFormHost; otherwise false.</returns>
        private bool ContainsWindowsFormsHost(Panel parent)
        {
            bool containsFormsHost = false;
            foreach (object child in parent.Children)
            {
                // Nested panels are searched before the WindowsFormsHost test, and the walk is
                // recursive and depth first, so a host at any depth counts.
                if (child is Panel && this.ContainsWindowsFormsHost(child as Panel))
                {
                    containsFormsHost = true;
                    break;
                }
                else if (child is System.Windows.Forms.Integration.WindowsFormsHost)
                {
                    // Only direct Panel children are walked, so a host placed inside a non-Panel
                    // container such as a Border is not found.
                    containsFormsHost = true;
                    break;
                }
            }

            return containsFormsHost;
        }
    }
}
