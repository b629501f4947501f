/*
 * Builds the branded window for this device profile from a skin id. The constructor normalises the
 * id with ResolveSkinId, then picks a brand control and product image by skin; for the matte black
 * skin it also uses the type code read from the plugged-in device. It then sets the name control,
 * settings page, background, logo and window size. PrepareApplicationView runs last and copies the
 * stored image, name and settings page onto the brand. Controller also calls the static helpers
 * GetDeviceType, ResolveSkinId and ResolveResourcePath to choose view resources without building a
 * brand.
 */
using System;
using System.Drawing;
using System.IO;
using System.Media;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Imaging; 
using Zalvazo.Branding.BaseBrands.Cyborg;
using Zalvazo.Branding.BaseBrands.Cyborg.Interfaces;
using Zalvazo.DeviceSeeds;
using Zalvazo.Devices;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.Alias;
using CyborgRAT_15Button._2f3358ae_43c4_4a02_9f10_c812f41d72e9;
using CyborgRAT_15Button.Properties;

namespace CyborgRAT_15Button
{
    /// <summary>
    /// Controller creates one instance per ApplicationView call and reads only its ApplicationView
    /// property, so all the work happens in the constructor.
    /// </summary>
    public class DeviceDetails
    {
        /// <summary>
        /// Silver
        /// </summary>
        public const string SilverSkinId = "2f3358ae-43c4-4a02-9f10-c812f41d72e9";

        /// <summary>
        /// Gloss Black
        /// </summary>
        public const string GlossBlackSkinId = "2490c186-24f0-4415-8386-3ce127668223";

        /// <summary>
        /// Matte Black
        /// </summary>
        public const string MatteBlackSkinId = "49ecc75b-2a50-4fd8-8e85-e724f454c3b1";
 
        #region Device Types
         /// <summary>
         /// The values match the ushort type code stored in device memory. GetDeviceType accepts a
         /// code only when Enum.IsDefined finds it here, so a code of 0 or 5 falls back to
         /// MattBlack.
         /// </summary>
         public enum GalraZoMMO7Types : ushort
        {
            /// <summary>
            /// Matt Black
            /// </summary>
            MattBlack = 1,

            /// <summary>
            /// White
            /// </summary>
            GlossWhite = 2,

            /// <summary>
            /// Gloss_Black
            /// </summary>
            GlossBlack = 3,

            /// <summary>
            /// Gloss_Red
            /// </summary>
            GlossRed = 4,
        }
        #endregion

        #region Members
        /// <summary>
        /// Set from the brand control by an as-cast, so it is null if that control does not
        /// implement IApplicationView.
        /// </summary>
        private IApplicationView m_applicationView;
        private IBrand m_brand;
        /// <summary>
        /// PrepareApplicationView writes this text into ProductTitle only when m_nameUserControl is
        /// null; otherwise the title is cleared.
        /// </summary>
        private string m_name;
        // A BitmapSource and a UserControl, held as objects: no field of the class may need WPF, so that the views'
        // static helpers below also load where WPF can't.
        private object m_deviceImage;
        /// <summary>
        /// Created as an MMO7_Name in the constructor and cast back to UserControl in
        /// PrepareApplicationView.
        /// </summary>
        private object m_nameUserControl;
        /// <summary>
        /// Kept so that PrepareApplicationView can assign the same settings page to the brand
        /// again.
        /// </summary>
        private IWPFSettingsPage m_settingsPage;
        #endregion

        #region Properties
        public IApplicationView ApplicationView
        {
            get
            {
                return m_applicationView;
            }
        }

        public IBrand Brand
        {
            get
            {
                return m_brand;
            }
        }
        #endregion

        /// <summary>
        /// Constructor has to now determine which OEM branded skin is going to be 
        /// using.
        /// </summary>
        /// 
        public DeviceDetails(string skinId, string defaultSkinId)
        {
            // Check if skin was valid or not
            skinId = ResolveSkinId(skinId, defaultSkinId);

            // Only the matte black skin overwrites this from the hardware. The value is passed to
            // SettingsPage, so the Silver and Gloss Black skins always hand it GlossBlack.
            GalraZoMMO7Types device = GalraZoMMO7Types.GlossBlack;

            string imagePath = null;

            // Every skin branch fills this. After the switch, its casts to IApplicationView and
            // IBrand set the two fields that Controller and PrepareApplicationView use.
            System.Windows.Controls.UserControl bsUserControl = null;

            // Support silver based brands
            IMMO7Settings myCyborg = null;

            // Find out which namespace we are in
            string theNameSpace = this.GetType().Namespace;

            #region BSpec
            // Only the three skin ids that ResolveSkinId can keep have cases. If the default id
            // passed in is none of them, no control is created, m_brand stays null and
            // PrepareApplicationView throws.
            switch (skinId)
            {
                #region Silver
                case SilverSkinId:
                    {
                        // This skin alone uses the CyborgSilver control; every other branch uses
                        // GalraZoSilver.
                        CyborgSilver myCyborgSilver = new CyborgSilver();

                        bsUserControl = myCyborgSilver;
                        myCyborg = myCyborgSilver;
                        m_brand = myCyborgSilver;

                        // Name
                        m_name = "GalraZo M.M.O.7";

                        if (m_brand != null)
                        {
                            m_brand.ProductImage1.Source = CyborgRAT_15Button.Properties.Resources.MMO_ProductImage.ConvertToBitmapSource();
                            // Thickness runs left, top, right, bottom. The top of 100 pushes the
                            // product image down. The Silver skin and the default hardware case
                            // use a bottom of 0, while the other cases use -100.
                            m_brand.ProductImage1.Margin = new System.Windows.Thickness(0, 100, 0, 0);
                            m_brand.ProductImage1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            m_brand.ProductImage1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        }

                        break;
                    }
                #endregion

                #region Gloss_Black
                // The Gloss Black skin uses the Contagion product image with a -100 bottom margin,
                // the same as the GlossWhite hardware case under the matte black skin.
                case GlossBlackSkinId:
                    {
                        GalraZoSilver myCyborgSilver = new GalraZoSilver();

                        bsUserControl = myCyborgSilver;
                        myCyborg = myCyborgSilver;
                        m_brand = myCyborgSilver;

                        // Name
                        m_name = "GalraZo M.M.O.7";

                        if (m_brand != null)
                        {
                        // The resource is a System.Drawing bitmap; it is converted to an image
                        // source before it goes to the WPF Image.
                        m_brand.ProductImage1.Source = CyborgRAT_15Button.Properties.Resources.MMO_Contagion_ProductImage.ConvertToBitmapSource();
                             m_brand.ProductImage1.Margin = new System.Windows.Thickness(0, 100, 0, -100);
                            m_brand.ProductImage1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            m_brand.ProductImage1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        }

                        break;
                    }
                #endregion

                #region MattBlack
                // This is the only skin that looks at the hardware. The type code chooses the
                // image: a device reporting 4 gets the Gloss Red image, and no plugged-in device
                // gives MattBlack and the default case.
                case MatteBlackSkinId:
                    {

                        // The same value is later passed to SettingsPage, so the settings page
                        // sees the detected hardware type.
                        device = GetDeviceType();

                        switch (device)
                        {
                            #region White
                            // GlossWhite hardware reuses the Gloss Black skin's look, in line with
                            // Controller, which maps GlossWhite to the Gloss Black resource name.
                            case GalraZoMMO7Types.GlossWhite:
                                {
                                    GalraZoSilver myCyborgSilver = new GalraZoSilver();

                                    // Assign
                                    bsUserControl = myCyborgSilver;
                                    myCyborg = myCyborgSilver;
                                    m_brand = myCyborgSilver;

                                    // Name
                                    m_name = "GalraZo M.M.O.7";

                                    if (m_brand != null)
                                    {
                                    m_brand.ProductImage1.Source = CyborgRAT_15Button.Properties.Resources.MMO_Contagion_ProductImage.ConvertToBitmapSource();
                                        m_brand.ProductImage1.Margin = new System.Windows.Thickness(0, 100, 0, -100);
                                        m_brand.ProductImage1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                        m_brand.ProductImage1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                    }


                                    break;
                                }
                            #endregion

                            #region Gloss_Black
                            case GalraZoMMO7Types.GlossBlack:
                                {
                                    GalraZoSilver myCyborgSilver = new GalraZoSilver();

                                    // Assign
                                    bsUserControl = myCyborgSilver;
                                    myCyborg = myCyborgSilver;
                                    m_brand = myCyborgSilver;

                                    // Name
                                    m_name = "GalraZo M.M.O.7";

                                    if (m_brand != null)
                                    {
                                        m_brand.ProductImage1.Source = CyborgRAT_15Button.Properties.Resources.GalraZo_GlossBlack_ProductImage.ConvertToBitmapSource();
                                        m_brand.ProductImage1.Margin = new System.Windows.Thickness(0, 100, 0, -100);
                                         m_brand.ProductImage1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                        m_brand.ProductImage1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                    }



                                    break;
                                }
                            #endregion

                            #region Gloss_Red
                            case GalraZoMMO7Types.GlossRed:
                                {
                                    GalraZoSilver myCyborgSilver = new GalraZoSilver();

                                    // Assign
                                    bsUserControl = myCyborgSilver;
                                    myCyborg = myCyborgSilver;
                                    m_brand = myCyborgSilver;

                                    // Name
                                    m_name = "GalraZo M.M.O.7";

                                    if (m_brand != null)
                                    {
                                        m_brand.ProductImage1.Source = CyborgRAT_15Button.Properties.Resources.GalraZo_GlossRed_ProductImage.ConvertToBitmapSource();
                                        m_brand.ProductImage1.Margin = new System.Windows.Thickness(0, 100, 0, -100);
                                         m_brand.ProductImage1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                        m_brand.ProductImage1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                    }


                                    break;
                                }
                        #endregion

     
                            #region Default
                        // Also handles MattBlack, which has no case of its own. It gets the
                        // GalraZo_MMO image and no bottom margin.
                        default:
                                {
                                    GalraZoSilver myCyborgSilver = new GalraZoSilver();

                                    bsUserControl = myCyborgSilver;
                                    myCyborg = myCyborgSilver;
                                    m_brand = myCyborgSilver;

                                    // Name
                                    m_name = "GalraZo M.M.O.7";

                                    if (m_brand != null)
                                    {
                                        m_brand.ProductImage1.Source = CyborgRAT_15Button.Properties.Resources.GalraZo_MMO_ProductImage.ConvertToBitmapSource();
                                        m_brand.ProductImage1.Margin = new System.Windows.Thickness(0, 100, 0, 0);
                                        m_brand.ProductImage1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                        m_brand.ProductImage1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                    }
                                    break;
                    }
                            #endregion
                        }


                        break;
                    }
                 #endregion

 

            }
            #endregion

            // Initialize the Application View
            // Create application view for our window
            if (bsUserControl != null)
            {
                // Assign to the interface
                m_applicationView = bsUserControl as IApplicationView;
                // Each branch already stored the same control in m_brand as an IBrand, so this
                // cast gives back that object.
                m_brand = bsUserControl as IBrand;
            }

            // Assign name
            // Prepare the device image and product type texts
            if ((m_brand != null) && (myCyborg != null))
            {
 
                // B-Spec Images and Text changes
                m_nameUserControl = new MMO7_Name();
                // The cast is needed because the field is held as object. PrepareApplicationView
                // assigns the same field again, so both places agree.
                m_brand.ProductName = (UserControl)m_nameUserControl;
                m_brand.ProductName.Margin = new System.Windows.Thickness(20, 40, 0, 0);
 
                // Remove the ProductName (non graphical) text
                m_brand.ProductTitle.Content = string.Empty;

                // Settings Page
                SettingsPage sp = new SettingsPage(myCyborg, skinId, device);
                // Stored so that PrepareApplicationView can set the page on the brand again.
                m_settingsPage = sp;

                // Get the first tab of the settings page
                object firstTab = sp.w_tabControl.Items[0];

                // Get the first navigation item
                object firstNavigationItem = myCyborg.NavigationTab.Items[0];

                m_brand.SettingsPage = sp;


                // Background image
                myCyborg.BackgroundImage.Source = CyborgRAT_15Button.Properties.Resources.Background.ConvertToBitmapSource();
                // Width and height are taken from the bitmap's pixel size rather than left to the
                // layout.
                myCyborg.BackgroundImage.Width = CyborgRAT_15Button.Properties.Resources.Background.Width;
                myCyborg.BackgroundImage.Height = CyborgRAT_15Button.Properties.Resources.Background.Height;
                myCyborg.BackgroundImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                myCyborg.BackgroundImage.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                // Title header image
                myCyborg.TitleHeaderImage.Source = CyborgRAT_15Button.Properties.Resources.MMO_Logo_Small.ConvertToBitmapSource();
                myCyborg.TitleHeaderImage.Width = CyborgRAT_15Button.Properties.Resources.MMO_Logo_Small.Width;
                myCyborg.TitleHeaderImage.Height = CyborgRAT_15Button.Properties.Resources.MMO_Logo_Small.Height;

                // Window sizes
                m_brand.WindowResizeable = false;
                // The window is fixed at 900 by 675 and cannot be resized, so the background and
                // product image keep their placed positions.
                m_brand.WindowWidth = 900;
                m_brand.WindowHeight = 675;
             }
            #region Application Image
            // Image processing
 
            if (!String.IsNullOrEmpty(imagePath))
            {
                // Any failure while opening or decoding the stream leaves m_deviceImage null, and
                // the product image chosen by the skin branch stays.
                try
                {
                    Stream aStream = Reflection.OpenAssemblyStream(imagePath, Assembly.GetExecutingAssembly());
                    if (aStream != null)
                    {
                        Bitmap myBitmap = new Bitmap(aStream);


                        // Assign only if it was valid
                        if (myBitmap != null)
                        {

                            // Save bitmap source object
                            m_deviceImage = myBitmap.ConvertToBitmapSource();
                        }
                    }
                }
                catch (Exception)
                {
                    // Error, just leave the image null
                }
            }
            #endregion

            // Always prepare the application view
            PrepareApplicationView();

        }
 
        #region PrepareApplicationView
        /// <summary>
        /// Reapplies the stored fields to m_brand, so it must run after the constructor has filled
        /// them. It throws when no brand was set, for example when the resolved skin id matched no
        /// case.
        /// </summary>
        private void PrepareApplicationView()
        {
            if (m_brand == null)
            {
                throw new Exception("DeviceDetails.PrepareApplicationView: No branding set");
            }

            // With no device image loaded, the image set in the skin branch is kept.
            if (m_deviceImage != null)
            {
                m_brand.ProductImage1.Source = (BitmapSource)m_deviceImage;
            }

            // A null name control makes the plain m_name text show in the title; otherwise the
            // title is emptied so that the name does not appear twice.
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
        #endregion

        #region public static GalraZoMMO7Types GetDeviceType() 
        /// <summary>
        /// Returns the device type as an enum GalraZoMMO7Types based on
        /// the seed
        /// </summary>
        /// <returns></returns>
        public static GalraZoMMO7Types GetDeviceType()
        {
            // Default
            GalraZoMMO7Types device = GalraZoMMO7Types.MattBlack;

            // With no plugged-in seed, the device is reported as MattBlack.
            if (Seeds.Instance.PluggedInSeed != null)
            {
                // Get the device type
                ushort type;
                type = DeviceDetails.GetDeviceType(Seeds.Instance.PluggedInSeed.LinkName);

                // The check runs on the raw ushort. For example, 2 becomes GlossWhite, while 7 is
                // not defined and leaves MattBlack.
                if (Enum.IsDefined(typeof(GalraZoMMO7Types), type))
                {
                    device = (GalraZoMMO7Types)type;
                }
            }

            return (device);
        }
        #endregion

        #region public static ushort GetDeviceType(string linkName)
        /// <summary>
        /// Returns the device type as a unsigned short given a link name
        /// </summary>
        /// <param name="linkName"></param>
        /// <returns></returns>
        public static ushort GetDeviceType(string linkName)
        {
            // Initial type
            ushort type = (ushort)GalraZoMMO7Types.MattBlack;

            // Use default query method
            ZalvazoDevice sd = new ZalvazoDevice(linkName);

            // As an out argument, type takes whatever the call assigns; GetDeviceType() filters
            // the result through Enum.IsDefined.
            sd.GetTypeFromDeviceMemory(out type);

            return (type);
        }
        #endregion

        #region Resolve Resource Path
        /// <summary>
        /// Passes a null default, so an invalid skinId resolves to null and this returns null; for
        /// example, an empty id gives null. Controller passes an id that is already resolved and so
        /// gets a full name.
        /// </summary>
        public static string ResolveResourcePath(string theNameSpace, string skinId)
        {
            return (ResolveResourcePath(theNameSpace, skinId, null));
        }

        public static string ResolveResourcePath(string theNameSpace, string skinId, string defaultSkindId)
        {
            string skinIdFound = ResolveSkinId(skinId, defaultSkindId);

            if (skinIdFound == null)
            {
                return null;
            }

            // The result is the namespace, a dot and the alias resource name for the skin.
            return (theNameSpace + "." + Zalvazo.Alias.Aliases.SkinIdToResourceName(skinIdFound));
        }
        #endregion

        #region public static string ResolveSkinId(string skinId, string defaultSkinId)
        /// <summary>
        /// Returns the skin id as a string. skinId is valid it returns that, if it is invalid it
        /// will return defaultSkinId instead.
        /// </summary>
        /// <param name="skinId"></param>
        /// <param name="defaultSkinId"></param>
        /// <returns></returns>
        public static string ResolveSkinId(string skinId, string defaultSkinId)
        {
            // An empty or null id, text that is not a GUID, and the empty GUID are all replaced by
            // defaultSkinId.
            string skinIdFound = skinId;

            // Can be blank
            if((skinId == string.Empty) || (skinId == null) || !Guid.TryParse(skinId, out Guid parsed) || (Guid.Empty == parsed))
            {
                skinIdFound = defaultSkinId; 
            }

            // This is an exact string comparison. Any GUID other than the three constants,
            // including one of them in upper case, gets defaultSkinId. defaultSkinId itself is not
            // checked and is returned as given.
            switch (skinIdFound)
            {
                case SilverSkinId:
                case GlossBlackSkinId:
                    case MatteBlackSkinId:
                    break;
                default:
                    skinIdFound = defaultSkinId;
                    break;
            }

            return (skinIdFound);
        }
        #endregion
    }
}
