/*
 * Supplies, for a skin identifier given as a GUID string, the views, display name, product image
 * and branding control of a pad. Views and ApplicationView pass the ID through ResolveSkinId
 * first, while GetName, GetImage and GetBranding use it as given and send unknown IDs to their
 * default cases. ApplicationView joins GetBranding, GetImage and GetName into one branded control.
 * Skin resources are embedded resources named by the namespace, an underscore, and the ID with
 * dashes turned into underscores.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows.Controls;

using System.Drawing;

using Zalvazo.Branding;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Branding.BaseBrands.Galrazo;
using Zalvazo.Branding.OtherBrands;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using System.Windows.Media;

namespace CyborgPad
{
  #region IController
  public class Controller : IProfileDevice
  {
    #region Member
    /// <summary>
    /// The default skin
    /// </summary>
    const string defaultSkinID = "14f77a73-1e44-4cd4-86f3-4aabd1db018a";
    const string Namespace = "CyborgPad";
    #endregion

    #region IController Members

    /// <summary>
    /// Gets a list of views for a controller 
    /// </summary>
    /// <returns>A enumerable list of views that are compatible with this controller</returns>
    [CLSCompliant(false)]
    public ReadOnlyCollection<IProfileView> Views()
    {
      return this.Views(Controller.defaultSkinID);
    }

    [CLSCompliant(false)]
    public ReadOnlyCollection<IProfileView> Views(string skinID)
    {
      List<IProfileView> views = new List<IProfileView>();
      // The read-only collection wraps the views list, so views added later are seen through it.
      ReadOnlyCollection<IProfileView> list = new ReadOnlyCollection<IProfileView>(views);

      // Null, empty or all-zero IDs become the default skin, and an ID that is not a GUID makes
      // the Guid constructor throw.
      skinID = ResolveSkinId(skinID);

      //if the requested skin does not exist then use the default 
      string skinLocation = Namespace + "._" + skinID.Replace('-', '_');

      // this is the main view
      ViewInterface skin = new ViewInterface(Assembly.GetExecutingAssembly(), skinLocation);

      // if the skin is not valid then we use the default 
      if (! skin.IsValidResource)
      {
        // Only the resource location falls back here, so the background colour below is still
        // chosen from the requested ID.
        skinLocation = Namespace + "._" + Controller.defaultSkinID.Replace('-', '_');
      }
      // clear the views
      views.Clear();

      IProfileView view = ViewHelpers.GetInitializedView(
          "BmpView.dll",
          skinLocation, null, skinLocation + ".cypad.ico");

      if (view != null)
      {
        switch (skinID)
        {

          case "7faf063c-ab2d-445c-90dd-e9a1588ace7f":
            view.BackColor = System.Drawing.Color.White;
            break;

          case "8efdcdf6-8466-440e-a349-9682d900bad6":
            view.BackColor = System.Drawing.Color.Black;
            break;

          default:
            view.BackColor = System.Drawing.Color.FromArgb(0, 41, 73);
            break;

        }
        // add as many views for this controller as required 
        views.Add(view);
      }

      // A second view with no skin is added when its library gives one, so the result holds zero,
      // one or two views.
      if ((view = ViewHelpers.GetInitializedView("GridPlusView.dll", null, null, null)) != null)
        views.Add(view);

      return list;
    }
    // check for valid skin
    private string ResolveSkinId(string skinID)
    {
      if (skinID == string.Empty || skinID == null)
        skinID = defaultSkinID;

      // A string that is not a GUID throws a FormatException here, and it is not caught in this
      // method.
      Guid g = new Guid(skinID);
      if (g == Guid.Empty)
      {
        skinID = defaultSkinID;
      }

      return skinID;
    }

    public string GetName(string skinID)
    {
      string controllerName = string.Empty;

      // The ID is not resolved here, so null, empty and unknown IDs, the default skin among them,
      // all give the default name.
      switch (skinID)
      {
        case "7faf063c-ab2d-445c-90dd-e9a1588ace7f":
          {
            controllerName = "P3200";
            break;
          }

        case "2e2bd570-b641-4be2-b24d-0292a6ecb68e":
          {
            controllerName = "Cyborg V.5 Pad";
            break;
          }

        case "8efdcdf6-8466-440e-a349-9682d900bad6":
          {
            controllerName = "Stealth Pad";
            break;
          }

        default:
          {
            controllerName = "Cyborg XBox Pad";
            break;
          }
      }
      return controllerName;
    }

    public Bitmap GetImage(string skinID)
    {
      Bitmap image = null;

      // For example the default ID gives "CyborgPad._14f77a73_1e44_4cd4_86f3_4aabd1db018a". A null
      // ID throws here, before the try block is entered.
      string skinLocation = Namespace + "._" + skinID.Replace('-', '_');

      try
      {
        //if the requested skin does not exist then use the default 

        Stream imageStream;
        switch (skinID)
        {

          case "7faf063c-ab2d-445c-90dd-e9a1588ace7f":
            imageStream = Reflection.OpenAssemblyStream(
                skinLocation + ".p3200_main.png", Assembly.GetExecutingAssembly());
            break;

          case "2e2bd570-b641-4be2-b24d-0292a6ecb68e":
            imageStream = Reflection.OpenAssemblyStream(
                skinLocation + ".cyb_v5Pad.png", Assembly.GetExecutingAssembly());
            break;

          case "8efdcdf6-8466-440e-a349-9682d900bad6":
            imageStream = Reflection.OpenAssemblyStream(
                skinLocation + ".stealthpad_main.png", Assembly.GetExecutingAssembly());
            break;

          default:
            // Any ID not matched above, including null-free unknown ones, loads the default skin's
            // image from the default skin's resource folder.
            skinLocation = Namespace + "._" + Controller.defaultSkinID.Replace('-', '_');
            imageStream = Reflection.OpenAssemblyStream(
                skinLocation + ".cyb_pad_PC_Xbox.png", Assembly.GetExecutingAssembly());
            break;


        }
        // A missing resource leaves the image null instead of raising an error.
        if (imageStream != null)
          image = new System.Drawing.Bitmap(imageStream);

      }
      catch (Exception ex)
      {
        // Failures while opening or decoding the image are written to the console, and the caller
        // gets null.
        PR("GetImage: " + ex.Message);
        image = null;
      }
      return image;

    }

    public UserControl GetBranding(string skinID)
    {
      UserControl branding = null;

      // IDs with no case of their own, such as the V.5 pad, get the default branding control.
      switch (skinID)
      {
        case "7faf063c-ab2d-445c-90dd-e9a1588ace7f":
          {
            branding = new Quadanor();
            break;
          }

        case "8efdcdf6-8466-440e-a349-9682d900bad6":
          {
            branding = new CallOfDuty_BlackOps();
            break;
          }

        default:
          branding = new Cyborg();
          break;
      }

      return branding;
    }

    public IApplicationView ApplicationView(string skinId)
    {

      // Resolved once here, so the branding, image and name below all use the same normalised ID.
      skinId = ResolveSkinId(skinId);


      // just get the generic Zalvazo Branding Control
      UserControl brand = GetBranding(skinId);

      // set the image and the text
      IBrand b = brand as IBrand;
      // The image and title can only be set through IBrand, so a control without it gives no view.
      if (b == null) return null;

      // A null image from GetImage is passed on to the conversion helper as it is.
      b.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(this.GetImage(skinId));
      b.ProductTitle.Content = this.GetName(skinId);

      // return the generic application view 
      return brand as IApplicationView;
    }


    #endregion

    /// <summary>
    /// Writes the message to the console with a fixed prefix.
    /// </summary>
    private void PR(string msg)
    {
      Console.WriteLine("CyborgRumblePadXBox360: " + msg);
    }
  }
  #endregion







}
