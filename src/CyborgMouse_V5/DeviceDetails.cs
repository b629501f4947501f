/*
 * Works out what to show for the connected mouse. The constructor first resolves the skin id
 * against a fixed list of thirteen ids and reads a device type number from device memory. It then
 * switches on the skin id to fill the name, brand control, name graphic, product image and
 * settings page. For the GalraZo models, an inner switch on the device type picks the image, and
 * for the R.A.T.7 the name as well. PrepareApplicationView then pushes these fields into the
 * brand, so every field has to be filled before it runs. The static helpers resolve skin ids,
 * resource paths and device types without an instance.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using CyborgMouse_V5;

using Zalvazo;
using Zalvazo.Alias;
using Zalvazo.Branding;
using Zalvazo.Devices;
using Zalvazo.DeviceSeeds;
using Zalvazo.Helpers;
using Zalvazo.Branding.OtherBrands;
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Interfaces;

namespace CyborgMouse_V5
{
    /// <summary>
    /// Picks the brand, product image, name graphic or title, and settings page for the connected
    /// mouse. The skin id selects the model, and the colour variant read from device memory selects
    /// the image and, for the GalraZo R.A.T. 7, the title.
    /// </summary>
    class DeviceDetails
    {
        /// <summary>
        /// Numbers read from device memory through GetDeviceType. Each model's enum gives its own
        /// meaning to the same number: 3 is GlossRed for the R.A.T. 5 and 9 but Contagion for the
        /// R.A.T. 7. Value 1 is the base model in all three enums, and it is also the fallback that
        /// GetDeviceType returns.
        /// </summary>
        public enum GalraZoRat5Types : ushort
        {
            Rat5 = 1,
            GlossBlack = 2,
            GlossRed = 3,
            GlossWhite = 4,
        }
        public enum GalraZoRat7Types : ushort
        {
            Rat7 = 1,
            Albino = 2,
            Contagion = 3,
            Infection = 4,
            GlossBlack = 5,
            GlossRed = 6,
        }
        public enum GalraZoRat9Types : ushort
        {
            Rat9 = 1,
            GlossBlack = 2,
            GlossRed = 3,
            GlossWhite = 4,
        }

        /// <summary>
        /// Becomes the text title only when no name graphic is set. For the GalraZo R.A.T.7 it
        /// depends on the device type.
        /// </summary>
        private string m_name;
        private IApplicationView m_applicationView;
        private IBrand m_brand;
        private IWPFSettingsPage m_settingsPage;

        // A BitmapSource and a UserControl, held as objects: no field of the class may need WPF, so that the views'
        // static helpers below also load where WPF can't.
        private object m_deviceImage;
        private object m_nameUserControl;

        /// <summary>
        /// Null when the chosen brand control does not implement IApplicationView, even though the
        /// brand itself was found.
        /// </summary>
        public IApplicationView ApplicationView
        {
            get { return m_applicationView; }
        }

        public IBrand Brand
        {
            get { return m_brand; }
        }

        /// <summary>
        /// Throws from PrepareApplicationView when the resolved id reaches the default branch. That
        /// happens only when skinId is unlisted and defaultSkinId is not one of the listed ids
        /// either.
        /// </summary>
        public DeviceDetails(String skinId, String defaultSkinId)
        {
            // From here on skinId is always either a listed id or defaultSkinId, and this resolved
            // value is what SetRatEdition receives.
            skinId = ResolveSkinId(skinId, defaultSkinId);
            // Stays null only in the default branch, which leaves m_brand null.
            UserControl theControl = null;
            RatSettingsPage ratSettingsPage = new RatSettingsPage();
            // Read once, before branching, for every model. The Cyborg and Stealth cases only pass
            // it on to SetRatEdition, while the GalraZo cases also choose their image from it.
            ushort deviceType = GetDeviceType();
            switch (skinId)
            {
                // This id and the next one get identical results: the same name, brand control,
                // name graphic and image.
                case "9089e681-30ab-4a7f-901b-20e9634ce580":
                    m_name = "Cyborg R.A.T. 5";
                    theControl = new CyborgSilver();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RatName();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT5_Hero);
                    break;

                case "7748f4b5-3f39-48b0-aaa0-cd862ac8a98f":
                    m_name = "Cyborg R.A.T. 5";
                    theControl = new CyborgSilver();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RatName();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT5_Hero);
                    break;

                case "02a0db55-b1eb-4b83-b5bd-3050fa2eca54":
                    m_name = "GalraZo R.A.T. 5";
                    theControl = new GalraZoSilver();
                    m_nameUserControl = new RatName();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    // Example: deviceType 2 gives the GlossBlack image. The value 1, which comes
                    // back when nothing is plugged in or the read fails, takes the default base
                    // image, as does any number outside 2 to 4.
                    switch (deviceType)
                    {
                        case (ushort)GalraZoRat5Types.GlossBlack:
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT5_GlossBlack_Hero);
                            break;
                        case (ushort)GalraZoRat5Types.GlossRed:
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT5_GlossRed_Hero);
                            break;
                        case (ushort)GalraZoRat5Types.GlossWhite:
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT5_GlossWhite_Hero);
                            break;
                        default:
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT5_Hero);
                            break;
                    }
                    break;

                // This id and the next one produce the same R.A.T. 7 setup.
                case "fa5bd368-039f-4360-882d-6aae5d56557e":  // Base Cyborg 7
                    m_name = "Cyborg R.A.T. 7";
                    theControl = new CyborgSilver();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RAT7Name();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT7_Hero);
                    break;

                case "ecf12411-4c28-47ce-9cc1-e3c29d0ed825":
                    m_name = "Cyborg R.A.T. 7";
                    theControl = new CyborgSilver();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RAT7Name();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT7_Hero);
                    break;

                // This is the only listed model without a name graphic, so PrepareApplicationView
                // shows m_name as the text title.
                case "cdafc361-948a-4973-989a-29affdef280f":  // Stealth Mouse
                    m_name = "Stealth Mouse";
                    theControl = new CallOfDuty_BlackOps();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = null;
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.StealthMouse_Hero);
                    break;

                // Wireless model: UseBattery is set on the brand control before it is handed over.
                // The next id gets the same setup.
                case "ad4560db-1749-405c-a571-b09790fd7fc4":  // Cyborg 9 wireless
                    m_name = "Cyborg R.A.T. 9";
                    CyborgSilver platformBrand = new CyborgSilver();
                    platformBrand.UseBattery = true;
                    theControl = platformBrand;
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RAT9Name();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT9_Hero);
                    break;

                case "81ccb64c-cf54-431c-886d-d101762fdc62":
                    m_name = "Cyborg R.A.T. 9";
                    // This reuses the platformBrand declared in the case above. Switch sections
                    // share one scope, and this assignment gives the variable its value before it
                    // is read.
                    platformBrand = new CyborgSilver();
                    platformBrand.UseBattery = true;
                    theControl = platformBrand;
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RAT9Name();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT9_Hero);
                    break;

                case "0839b3fa-e3ae-40b3-ba24-2df2e2c9c9f5":	// GalraZo 9 wireless
                    m_name = "GalraZo R.A.T. 9";
                    GalraZoSilver galraZoRat9PlatformBrand = new GalraZoSilver();
                    galraZoRat9PlatformBrand.UseBattery = true;
                    theControl = galraZoRat9PlatformBrand;
                    m_nameUserControl = new RAT9Name();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    // Same mapping as the GalraZo R.A.T. 5: 2, 3 and 4 select gloss images, and
                    // anything else selects the base image.
                    switch (deviceType)
                    {
                        case (ushort)GalraZoRat9Types.GlossBlack:
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT9_GlossBlack_Hero);
                            break;
                        case (ushort)GalraZoRat9Types.GlossRed:
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT9_GlossRed_Hero);
                            break;
                        case (ushort)GalraZoRat9Types.GlossWhite:
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT9_GlossWhite_Hero);
                            break;
                        default:
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT9_Hero);
                            break;
                    }
                    break;

                case "2f5bfa24-2ef9-4cb1-becb-3fbdc054962b":	// Contagion Cyborg 7
                    m_name = "Cyborg R.A.T.7 Contagion";
                    theControl = new CyborgSilver();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RAT7Name();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT7_Contagion_Hero);
                    break;

                case "ebd1eff2-e21c-4e06-b8ae-b1b96e38bbcb":	// Albino Cyborg 7
                    m_name = "Cyborg R.A.T.7 Albino";
                    theControl = new CyborgSilver();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RAT7Name();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT7_Albino_Hero);
                    break;

                case "59bea7db-4d7d-45a2-a64e-304307061e05":   // Infection
                    m_name = "Cyborg R.A.T.7 Infection";
                    theControl = new CyborgSilver();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RAT7Name();
                    m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.Cyborg_RAT7_Infection_Hero);
                    break;

                case "eb42c7f6-6dbf-4697-a334-ddd114ef50f5":
                    theControl = new GalraZoSilver();
                    ratSettingsPage.SetRatEdition(skinId, deviceType);
                    m_nameUserControl = new RAT7Name();
                    // The name depends on the device type as well as the image. Example: 4 gives
                    // "GalraZo R.A.T.7 Infection" with the Infection image. 5 and 6 keep the plain
                    // name but use gloss images, and 1 or any unlisted number gives the plain name
                    // and the base image.
                    switch (deviceType)
                    {
                        case (ushort)GalraZoRat7Types.Albino:
                            m_name = "GalraZo R.A.T.7 Albino";
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT7_Albino_Hero);
                            break;
                        case (ushort)GalraZoRat7Types.Contagion:
                            m_name = "GalraZo R.A.T.7 Contagion";
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT7_Contagion_Hero);
                            break;
                        case (ushort)GalraZoRat7Types.Infection:
                            m_name = "GalraZo R.A.T.7 Infection";
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT7_Infection_Hero);
                            break;
                        case (ushort)GalraZoRat7Types.GlossBlack:
                            m_name = "GalraZo R.A.T.7";
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT7_GlossBlack_Hero);
                            break;
                        case (ushort)GalraZoRat7Types.GlossRed:
                            m_name = "GalraZo R.A.T.7";
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT7_GlossRed_Hero);
                            break;
                        default:
                            m_name = "GalraZo R.A.T.7";
                            m_deviceImage = ImageHelpers.ConvertToBitmapSource(CyborgMouse_V5.Properties.Resources.GalraZo_RAT7_Hero);
                            break;
                    }
                    break;

                // Only m_name is set here, and theControl stays null, so PrepareApplicationView
                // throws "No branding set".
                default:
                m_name = "Cyborg R.A.T. 5";
                    break;
            }

            // The settings page is assigned in every branch, including the default one.
            m_settingsPage = ratSettingsPage;

            if (theControl != null)
            {
                // The as-casts yield null when the control lacks an interface. A missing IBrand
                // then stops construction in PrepareApplicationView.
                m_applicationView = theControl as IApplicationView;
                m_brand = theControl as IBrand;
            }

            // This has to come last, because it reads every field that the switch filled.
            PrepareApplicationView();
        }

        /// <summary>
        /// Casts the object fields back to their WPF types and hands them to the brand.
        /// </summary>
        private void PrepareApplicationView()
        {
            if (m_brand == null)
            {
                throw new Exception("DeviceDetails.PrepareApplicationView: No branding set");
            }

            if (m_deviceImage != null)
            {
                // The image cast assumes a BitmapSource. Every listed case sets one through
                // ImageHelpers.
                m_brand.ProductImage1.Source = (BitmapSource)m_deviceImage;
            }

            // The Stealth Mouse passes null here. In that case the text title carries the model
            // name; otherwise the title is cleared, so the name appears only as the graphic.
            m_brand.ProductName = (UserControl)m_nameUserControl;
            if (m_brand.ProductName == null)
            {
                m_brand.ProductTitle.Content = m_name;
            }
            else
            {
                m_brand.ProductTitle.Content = "";
            }

            m_brand.SettingsPage = m_settingsPage;
        }

        public static ushort GetDeviceType()
        {
            // With nothing plugged in this returns 1, the base value in every enum, so each
            // GalraZo case shows its base image.
            ushort retVal = (ushort)GalraZoRat9Types.Rat9;
            if (Seeds.Instance.PluggedInSeed == null)
            {
                return retVal;
            }

            // Reads the type from the plugged-in device, looked up by its link name.
            return GetDeviceType(Seeds.Instance.PluggedInSeed.LinkName);
        }

        public static ushort GetDeviceType(String linkName)
        {
            // The out argument overwrites this initial value whatever the call returns, so the
            // assignment on failure below is the fallback that actually takes effect.
            ushort deviceType = (ushort)GalraZoRat7Types.Rat7;
            // A new device object is built on each call, so the memory is read again every time.
            ZalvazoDevice device = new ZalvazoDevice(linkName);

            if (device.GetTypeFromDeviceMemory(out deviceType) == false)
            {
                deviceType = (ushort) GalraZoRat7Types.Rat7;
            }

            return deviceType;
        }

        public static string ResolveResourcePath(string theNameSpace, string skinId)
        {
            // With no default, an unlisted or malformed skinId resolves to null before the alias
            // lookup.
            return ResolveResourcePath(theNameSpace, skinId, null);
        }

        public static string ResolveResourcePath(string theNameSpace, string skinId, string defaultSkindId)
        {
            // Joins the namespace and the alias name with a dot. Example: "CyborgMouse_V5" and a
            // listed id give "CyborgMouse_V5." followed by that id's resource name.
            return theNameSpace + "." + Aliases.SkinIdToResourceName(ResolveSkinId(skinId, defaultSkindId));
        }

		/// <summary>
		/// Returns skinId only if it is one of the listed ids; otherwise it returns defaultSkinId.
		/// defaultSkinId itself is not checked against the list. A skinId that is not in Guid
		/// format gets the default too.
		/// </summary>
		public static string ResolveSkinId(string skinId, string defaultSkinId)
		{
			// Starts as the caller's id and is replaced by defaultSkinId if a check below fails.
			string resolveSkinId = skinId;
			// The string checks run before the Guid parse, so an empty or null id never reaches
			// it.
			if (skinId == string.Empty || skinId == null || !Guid.TryParse(skinId, out Guid parsed) || Guid.Empty == parsed)
			{
				resolveSkinId = defaultSkinId;
			}
			// This is an exact, case-sensitive string match. An id in uppercase or wrapped in
			// braces still parses as a Guid above, but it misses every case here and falls to the
			// default.
			switch (resolveSkinId)
			{
				case "cdafc361-948a-4973-989a-29affdef280f":
					break;
				case "9089e681-30ab-4a7f-901b-20e9634ce580":
					break;
				case "fa5bd368-039f-4360-882d-6aae5d56557e":
					break;
				case "ad4560db-1749-405c-a571-b09790fd7fc4":
					break;
				case "2f5bfa24-2ef9-4cb1-becb-3fbdc054962b":
					break;
				case "ebd1eff2-e21c-4e06-b8ae-b1b96e38bbcb":
					break;
				case "59bea7db-4d7d-45a2-a64e-304307061e05":
					break;
				case "7748f4b5-3f39-48b0-aaa0-cd862ac8a98f":
					break;
				case "ecf12411-4c28-47ce-9cc1-e3c29d0ed825":
					break;
				case "81ccb64c-cf54-431c-886d-d101762fdc62":
					break;
				case "02a0db55-b1eb-4b83-b5bd-3050fa2eca54":
					break;
				case "eb42c7f6-6dbf-4697-a334-ddd114ef50f5":
					break;
				case "0839b3fa-e3ae-40b3-ba24-2df2e2c9c9f5":
					break;
				default:
					// The default is returned unchecked, so it may itself be unlisted or null.
					resolveSkinId = defaultSkinId;
					break;
			}
			// The result is either one of the thirteen listed ids, each of which has a matching
			// case in the constructor, or defaultSkinId as given.
			return resolveSkinId;
		}
    }
}
