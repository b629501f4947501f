using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Controls;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;

namespace CyborgRAT_15Button
{
    /// <summary>
    /// Profile entry point for the device. It supplies the rotational view and the application
    /// skin, defaulting to the Matte Black skin.
    /// </summary>
    public class Controller : IProfileDevice
    {
        // Default skin for device
        private const string DefaultSkinId = DeviceDetails.MatteBlackSkinId;

        #region Views
        /// <summary>
        /// Returns a collection of views that can be applied to the device 
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<IProfileView> Views()
        {
            // Uses the Matte Black skin, the only one that reads the plugged-in colour.
            return Views(DefaultSkinId);
        }

        /// <summary>
        /// Returns a collection of views that can be applied to the device with the skin Id
        /// </summary>
        /// <param name="skinId"></param>
        /// <returns></returns>
        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
           //Views
            string theNameSpace = this.GetType().Namespace;
            List<IProfileView> viewsList = new List<IProfileView>();
            // The read-only wrapper shares viewsList, so views added below appear in the returned
            // collection.
            ReadOnlyCollection<IProfileView> readOnlyViews = new ReadOnlyCollection<IProfileView>(viewsList);

              // Valid, or make it the default
            skinId = DeviceDetails.ResolveSkinId(skinId, DefaultSkinId);

            string resourceName = DeviceDetails.ResolveResourcePath(theNameSpace, skinId);

            // Only the default skin gets a colour-specific resource. For example, MattBlack gives
            // "<namespace>.<alias>.MMO7", while Gloss White uses the Gloss Black skin's resource
            // name instead.
            if (skinId == DefaultSkinId)
            {
                // Add in the specifics
                DeviceDetails.GalraZoMMO7Types type = DeviceDetails.GetDeviceType();

                switch (type)
                {
                    case DeviceDetails.GalraZoMMO7Types.MattBlack:
                        resourceName += ".MMO7";
                        break;
                    case DeviceDetails.GalraZoMMO7Types.GlossWhite:
                        resourceName = theNameSpace + "." + Zalvazo.Alias.Aliases.SkinIdToResourceName(DeviceDetails.GlossBlackSkinId);
                         break;
                    case DeviceDetails.GalraZoMMO7Types.GlossBlack:
                        resourceName += ".GlossBlack";
                        break;
                    case DeviceDetails.GalraZoMMO7Types.GlossRed:
                        resourceName += ".GlossRed";
                        break;
                }
            }
                            // Validate the resource name

            ViewInterface viewInterface = new ViewInterface(Assembly.GetExecutingAssembly(), resourceName);

            // A variant without embedded resources falls back to the default skin's plain resource
            // name.
            if (viewInterface.IsValidResource == false)
            {
                // Invalid, fall back on default
                resourceName = theNameSpace + "." + Zalvazo.Alias.Aliases.SkinIdToResourceName(DefaultSkinId);
            }
            
            // Clear default assignments
            viewsList.Clear();

            // Add my category
            IProfileView view = ViewHelpers.GetInitializedView("RotationalView.dll", resourceName + ".Rotational", null, null);
            // If the view cannot be created the returned collection is empty.
            if (view != null)
            {
                viewsList.Add(view);
            }
            
            // Return the views
            return (readOnlyViews);
        }
        #endregion

        #region ApplicationView Delegate Call
        /// <summary>
        /// Returns an application view for a given skin id for this profile
        /// </summary>
        /// <param name="skinId"></param>
        /// <returns>IApplicationView</returns>
        public IApplicationView ApplicationView(string skinId)
        {
            IApplicationView applicationView = null;

            // Wrap in a try/catch, never allow use to take down non zalvazo apps
            try
            {
                // Any exception, including the one for a missing brand, leaves the result null
                // instead of reaching the host application.
                DeviceDetails deviceDetails = new DeviceDetails(skinId, DefaultSkinId);

                // Setup the interface
                applicationView = deviceDetails.ApplicationView;
            }
            catch
            {
                // Do nothing, use is non breaking
            }

            return (applicationView);
        }
        #endregion
    }
}
