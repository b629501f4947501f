using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Controls;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.Alias;
using Zalvazo.Devices;
using Zalvazo.DeviceSeeds;

namespace CyborgRAT_5Button
{
    /// <summary>
    /// Picks the edition, branding and profile views for this mouse from the skin id and, for the
    /// default skin, from the colour type read from the device.
    /// </summary>
    public class Controller : IProfileDevice
    {
		/// <summary>
		/// The Namespace for the Cyborg RAT 5 Button based device
		/// </summary>
        private const string Namespace = "CyborgRAT_5Button";

        /// <summary>
        /// The UI skin id for RAT3
        /// </summary>
        private const string DefaultSkinId = "a8020a45-78a7-4a6f-9a6b-ab51793091dd";

        #region IProfileDevice Members


        public ReadOnlyCollection<IProfileView> Views()
        {
            // Passing the default skin id on purpose makes ResolveResourcePath add the device's
            // colour suffix to the path.
            return Views(DefaultSkinId);
        }

        /// <summary>
        /// Returns a collection of profile views based on a skinId
        /// </summary>
        /// <param name="skinId">The id of the skin</param>
        /// <returns>A collection of profile views</returns>
        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            var theList = new List<IProfileView>();
            // The read-only wrapper shows the list live, so views added below still appear in the
            // returned collection.
            var theReadOnly = new ReadOnlyCollection<IProfileView>(theList);

            // The skid id might very well be null
            skinId = ResolveSkinId(skinId, Controller.DefaultSkinId);

            // Both non-default skins share the resources of 447d7623-0a5b-48ba-8bb1-f608ce4d4ca4,
            // so 7ef980a4-0727-47f8-857c-8d67979da1e2 is mapped onto it before the path is built.
            switch (skinId)
            {
                case "447d7623-0a5b-48ba-8bb1-f608ce4d4ca4":
                case "7ef980a4-0727-47f8-857c-8d67979da1e2":
                    skinId = "447d7623-0a5b-48ba-8bb1-f608ce4d4ca4";
                    break;
                default:
                    break;
            }

            // The profile view assemblies are named based on the namespace.
            string resourcePath = ResolveResourcePath(Namespace, skinId, Controller.DefaultSkinId);

            var viewInterface = new ViewInterface(Assembly.GetExecutingAssembly(), resourcePath);

            // With no resource at the path, fall back to the default skin's resource name, without
            // any colour suffix.
            if (viewInterface.IsValidResource == false)
            {
                resourcePath = Namespace + "." + Aliases.SkinIdToResourceName(Controller.DefaultSkinId);
            }

            theList.Clear();
            // Only the rotational view is loaded; if it cannot be created the collection comes
            // back empty.
            IProfileView view = ViewHelpers.GetInitializedView("RotationalView.dll", resourcePath + ".Rotational", null, null);
            if (view != null)
            {
                view.BackColor = Color.FromArgb(0, 41, 73);
                theList.Add(view);
            }

            return theReadOnly;
        }
		#region devdim (2.0.0.1)
        /// <summary>
        /// Returns the application view based on a skinId
        /// </summary>
        /// <param name="skinId">The id of the skin</param>
        /// <returns>An appliccaiton view</returns>
        public IApplicationView ApplicationView(string skinId)
        {
			RAT3Settings theSettingsPage = new RAT3Settings();
			UserControl theControl = null;
			IBrand theBrand = null;
            Bitmap theImage = null;

            skinId = ResolveSkinId(skinId, Controller.DefaultSkinId);
            switch (skinId)
			{
				// Only the default skin reads the device, choosing the GalraZo edition and a hero
				// image per colour; an unknown type gets the plain GalraZo image.
				case Controller.DefaultSkinId:
					ushort theDeviceType = GetDeviceType();
					theSettingsPage.SetRatEdition(RAT3Settings.RatEdition.Rat3_3500_GalraZo, theDeviceType);
					switch (theDeviceType)
					{
						case (ushort)GalraZoRat3Types.GlossBlack:
							theImage = Properties.Resources.GalraZo_RAT3_GlossBlack_Hero;
							break;
						case (ushort)GalraZoRat3Types.GlossRed:
							theImage = Properties.Resources.GalraZo_RAT3_GlossRed_Hero;
							break;
						case (ushort)GalraZoRat3Types.GlossWhite:
							theImage = Properties.Resources.GalraZo_RAT3_GlossWhite_Hero;
							break;
						default:
							theImage = Properties.Resources.GalraZo_RAT3;
							break;
					}
					theControl = new GalraZoSilver();
					break;

				case ("7ef980a4-0727-47f8-857c-8d67979da1e2"):
					theSettingsPage.SetRatEdition(RAT3Settings.RatEdition.Rat3_3500);
					theControl = new Zalvazo.Branding.BaseBrands.Cyborg.CyborgSilver();
					theImage = Properties.Resources.RAT3;
					break;

				default:
					theSettingsPage.SetRatEdition(RAT3Settings.RatEdition.Rat3);
					theControl = new Zalvazo.Branding.BaseBrands.Cyborg.CyborgSilver();
					theImage = Properties.Resources.RAT3;
                    break;
            }
			// Returns null when the chosen control does not implement IBrand.
			theBrand = theControl as IBrand;

			if (theBrand == null)
				return null;

			if (theImage != null)
			{
                theBrand.ProductImage1.Source = ImageHelpers.ConvertToBitmapSource(theImage);
			}
			theBrand.ProductTitle.Content = "";
			theBrand.ProductName = new RAT3Name();
			theBrand.SettingsPage = theSettingsPage;

			// The window is fixed at 750 by 750.
			theBrand.WindowResizeable = false;
			theBrand.WindowHeight = 750;
			theBrand.WindowWidth = 750;

			return theControl as IApplicationView;
		}
		#endregion

		#endregion

        /// <summary>
        /// Resolves the correct resource path for the skin view
        /// </summary>
        /// <param name="theNameSpace">A string to prefix the path</param>
        /// <param name="skinId">The id of the skin</param>
        /// <returns>The resource path</returns>
        public static string ResolveResourcePath(string theNameSpace, string skinId)
        {
            return ResolveResourcePath(theNameSpace, skinId, null);
        }

        /// <summary>
        /// Resolves the correct resource path for the skin view
        /// </summary>
        /// <param name="theNameSpace">A string to prefix the path</param>
        /// <param name="skinId">The id of the skin</param>
        /// <returns>The resource path</returns>
        public static string ResolveResourcePath(string theNameSpace, string skinId, string defaultSkindId)
        {
            string id = ResolveSkinId(skinId, defaultSkindId);
             string thePath = theNameSpace + "." + Aliases.SkinIdToResourceName(id);

			// The colour suffix keys on the caller's skinId, not the resolved id, so a null or
			// empty id that resolves to the default gets the plain path. For the default skin on a
			// GlossRed device the path is the namespace, the resource name and ".RAT3_GlossRed".
			if (skinId == Controller.DefaultSkinId)
			{
				switch (Controller.GetDeviceType())
				{
					case (ushort)GalraZoRat3Types.GlossBlack:
                        thePath = theNameSpace + "." + Aliases.SkinIdToResourceName(id) + ".RAT3_GlossBlack";
						break;
					case (ushort)GalraZoRat3Types.GlossRed:
                        thePath = theNameSpace + "." + Aliases.SkinIdToResourceName(id) + ".RAT3_GlossRed";
						break;
					case (ushort)GalraZoRat3Types.GlossWhite:
                        thePath = theNameSpace + "." + Aliases.SkinIdToResourceName(id) + ".RAT3_GlossWhite";
						break;
					default:
                        thePath = theNameSpace + "." + Aliases.SkinIdToResourceName(id) + ".RAT3";
						break;
				}
			}

			// The id is null only for an unknown skin with no default given, as through the
			// two-argument overload.
			if (id == null)
				return null;

			return thePath;
		}

        /// <summary>
        /// Resolves the correct skinId
        /// </summary>
        /// <param name="skinId">The id of the skin</param>
        /// <returns>The resolved skind id</returns>
        public static string ResolveSkinId(string skinId, string defaultSkinId)
        {
            string id = skinId;

            // The null and empty tests come first; a string that is not a GUID also gets the default.
            if (skinId == string.Empty || skinId == null || !Guid.TryParse(skinId, out Guid parsed) || Guid.Empty == parsed)
            {
                id = defaultSkinId;
            }

            // Anything but the three known skins becomes the default.
            switch (id)
            {
                case "447d7623-0a5b-48ba-8bb1-f608ce4d4ca4":
                case "7ef980a4-0727-47f8-857c-8d67979da1e2":
                case DefaultSkinId:
                    break;

                default:
                    id = defaultSkinId;
                    break;
            }

            return id;
        }

        /// <summary>
        /// Safe version of GetDeviceType.
        /// </summary>
        public static ushort GetDeviceType()
        {
            // Rat3 is returned without touching the device when none is plugged in.
            ushort theType = (ushort)Controller.GalraZoRat3Types.Rat3;

            if (Zalvazo.DeviceSeeds.Seeds.Instance.PluggedInSeed == null)
                return theType;

            return GetDeviceType(Zalvazo.DeviceSeeds.Seeds.Instance.PluggedInSeed.LinkName);
        }

        /// <summary>
		/// Returns the device type read from the device memory, RAT3 if it can't be read.
        /// </summary>
        public static ushort GetDeviceType(string linkName)
        {
            ushort theDeviceType = (ushort)GalraZoRat3Types.Rat3;
            ushort deviceType = theDeviceType;

            var theDevice = new Zalvazo.Devices.ZalvazoDevice(linkName);
            // The out value is overwritten even when the read fails, so it is reset to Rat3.
            if (!theDevice.GetTypeFromDeviceMemory(out deviceType))
            {
                deviceType = theDeviceType;
            }

            return deviceType;
        }

        /// <summary>
        /// Values come from device memory; Rat3 is also the fallback when no type can be read.
        /// </summary>
        public enum GalraZoRat3Types : ushort
        {
            Rat3 = 1,
            GlossBlack = 2,
            GlossRed = 3,
            GlossWhite = 4,
        }
    }
}
