/*
 * Builds the editing views and the application view for a keyboard device with three skins, chosen
 * by skin id. Both Views and ApplicationView first pass the requested id through
 * Aliases.ResolveSkinId, together with DefaultSkinId and m_supportedDevices, and then switch on
 * the result to pick icons, colors, images and controls. Views returns the skin's bitmap view
 * followed by a grid view, leaving out either one that fails to load. ApplicationView fills in a
 * branded skin control and returns it, or returns null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Windows.Controls;
using System.Windows.Media;

using Zalvazo.Alias;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;

using Zalvazo.Branding;
using Zalvazo.Branding.BaseBrands.Cyborg;

namespace Cyborg_V1_Keyboard
{
    /// <summary>
    /// IProfileDevice implementation used as the device controller. 
    /// </summary>
    public class Controller : IProfileDevice
    {
      /// <summary>
      /// Used as the fallback given to the resolver, as the skin for the parameterless Views
      /// overload, and as a switch label in both methods. It is also listed in m_supportedDevices.
      /// </summary>
      const string DefaultSkinId = "49bea0ea-70c3-4dd7-972d-fe515858164b";
    
      
      [CLSCompliant(false)]
      public ReadOnlyCollection<IProfileView> Views()
      {
        // Delegates with the default skin, so the result is the same as calling
        // Views(DefaultSkinId).
        return(Views(DefaultSkinId));
      }

      [CLSCompliant(false)]
      public ReadOnlyCollection<IProfileView> Views(string skinId)
      {
        List<IProfileView> views = new List<IProfileView>();

        // The switch below compares against the resolved id. An id that matches no case adds no
        // bitmap view, which leaves only the grid view.
        skinId  = Aliases.ResolveSkinId(skinId, DefaultSkinId, m_supportedDevices);
        // Combines this class's namespace with the resolved skin id. The result serves as the
        // bitmap view's resource location and as the prefix of its icon resource name.
        string resourceLocation = Aliases.ResolveResourcePath(this.GetType().Namespace, skinId);
        
        switch (skinId)
        {
        case "a3acac5d-573c-412e-b7fe-42b1ee5437c2":

            // Load Profile Editors
            IProfileView bitmapView               = ViewHelpers.GetInitializedView("BmpView.dll", resourceLocation, null, resourceLocation + ".Cyborg_V1_Keyboard.ico");
            if (bitmapView == null) break; // a bitmap view that can't be loaded is left out
            bitmapView.BackColor                  = System.Drawing.Color.FromArgb(0, 41, 73);

            views.Add(bitmapView);
            break;

        // This skin and the default skin load the same icon and background color here; they differ
        // only in ApplicationView.
        case "bbfd3ded-f37c-4f35-b782-e532044f3129":  

            // Load Profile Editors
            bitmapView                            = ViewHelpers.GetInitializedView("BmpView.dll", resourceLocation, null, resourceLocation + ".Cyborg_V5_Keyboard.ico");
            if (bitmapView == null) break;
            bitmapView.BackColor                  = System.Drawing.Color.FromArgb(184, 186, 188);

            views.Add(bitmapView);
            break;

        case DefaultSkinId:
            
            // Load Profile Editors
            bitmapView                            = ViewHelpers.GetInitializedView("BmpView.dll", resourceLocation, null, resourceLocation + ".Cyborg_V5_Keyboard.ico");
            if (bitmapView == null) break;
            bitmapView.BackColor                  = System.Drawing.Color.FromArgb(184, 186, 188);

            views.Add(bitmapView);
            break;
        }
      

         // Load Profile Editors
        IProfileView gridView = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null);
        if (gridView != null)
        {
          views.Add(gridView);
        }

        // The list is empty if neither view could be loaded.
        return (new ReadOnlyCollection<IProfileView>(views));
      }


      public IApplicationView ApplicationView(string skinId)
      {
        UserControl            uiControl   = null;
        IBrand                 brand       = null;
        string                 productName = String.Empty;
        System.Drawing.Bitmap  deviceImage = null;

        UserControl            userControl = null;

        // Uses the same resolution as Views, so both methods take the same branch for a given
        // input.
        skinId = Aliases.ResolveSkinId(skinId, DefaultSkinId, m_supportedDevices);

        switch (skinId)
        {
        case "a3acac5d-573c-412e-b7fe-42b1ee5437c2":
            uiControl   = new Cyborg();
            productName = "Cyborg V.1 Keyboard";
            deviceImage = Properties.Resources.v1_Cyborg_Hero;
            break;
            
        case "bbfd3ded-f37c-4f35-b782-e532044f3129":

            CyborgSilver cyborgSilver  = new CyborgSilver();
            uiControl                  = cyborgSilver;
            // Left empty because the V5 logo set below takes the place of the title.
            productName                = "";
            deviceImage                = Properties.Resources.v5_Cyborg_Hero;

            // Do when skin size is ScaleTransform.
            cyborgSilver.SetPanelsForResizingWindow();

            // Add a logo for the v5.
            userControl                = new V5Logo();
            // A top margin of 100 moves the logo down within the ProductName slot.
            userControl.Margin         = new System.Windows.Thickness(0, 100, 0, 0);
            break;

        case DefaultSkinId:

            GalraZoSilver galraZoSilver = new GalraZoSilver();
            uiControl                   = galraZoSilver;
            productName                 = "";
            deviceImage                 = Properties.Resources.v5_GalraZo_Hero;

            // Do when skin size is ScaleTransform.
            galraZoSilver.SetPanelsForResizingWindow();

            // Add a logo for the v5.
            userControl                = new V5Logo();
            userControl.Margin         = new System.Windows.Thickness(0, 100, 0, 0);
            break;
        }


        // If the released device is part of the family, embed the required logo and override producName.
        brand         = uiControl as IBrand;

        // Reached when an unmatched skin id left uiControl null, or when the control does not
        // implement IBrand. In both cases no application view is returned.
        if (brand == null)
        {
          return null;
        }

        // The bitmap must be converted before the next line disposes it. Reversing the two lines
        // would hand a disposed bitmap to the converter.
        brand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(deviceImage);
        deviceImage.Dispose();
        brand.ProductTitle.Content = productName;

        // Only the two silver skins set userControl. For them, the logo replaces ProductName and
        // the title text assigned above is cleared.
        if (userControl != null)
        {
          brand.ProductName                     = userControl;
          brand.ProductName.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
          brand.ProductName.VerticalAlignment   = System.Windows.VerticalAlignment.Top;
          brand.ProductTitle.Content            = "";
        }

        // The result can still be null if the skin control does not implement IApplicationView.
        return(uiControl as IApplicationView);
      }

      /// <summary>
      /// Passed to Aliases.ResolveSkinId in both methods. Its three ids match the three switch
      /// cases.
      /// </summary>
      string[] m_supportedDevices =   
      {  
          "a3acac5d-573c-412e-b7fe-42b1ee5437c2",  
          "bbfd3ded-f37c-4f35-b782-e532044f3129",
          "49bea0ea-70c3-4dd7-972d-fe515858164b",
      };   
    }
}
