/*
 * Builds the profile views and application window for a mouse device by turning a skin id into the
 * name of an embedded visual resource. Views resolves the id, remaps three alternate skins to
 * replacement ids, and for three base skins picks a resource variant from the hardware type that
 * DeviceDetails reports. If that resource can't be loaded, it falls back to the default skin's
 * resource and loads a rotational view from it. ApplicationView separately wraps DeviceDetails and
 * fixes the window size for most skins.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Reflection;
using Zalvazo.Interfaces;
using Zalvazo.Helpers;
using Microsoft.CSharp;
using System.CodeDom;

namespace CyborgMouse_V5
{
    /// <summary>
    /// Gives the profile host the device's views through IProfileDevice, and holds no state beyond
    /// the constant skin id.
    /// </summary>
    public class Controller : IProfileDevice
    {
        /// <summary>
        /// Used when no id is given, as the fallback for both DeviceDetails resolvers, and as the
        /// source of the last-resort resource name; it also selects the RAT9 branch of the variant
        /// switch below.
        /// </summary>
        private const string DefaultSkinId = "0839b3fa-e3ae-40b3-ba24-2df2e2c9c9f5";

        /// <summary>
        /// Overload that uses the default skin, so it follows the RAT9 variant path.
        /// </summary>
        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(DefaultSkinId);
        }

        /// <summary>
        /// Returns a read-only wrapper over a list that holds at most one view; the result is empty
        /// when the rotational view can't be initialized.
        /// </summary>
        [System.CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            List<IProfileView> lviews = new List<IProfileView>(0);

            // The wrapper is created before the list is filled, but it reads through to lviews, so
            // the view added at the end still appears in the returned collection.
            ReadOnlyCollection<IProfileView> rviews = new ReadOnlyCollection<IProfileView>(lviews);

            // Store the namespace in a variable to make it easier to read below;
            string nameSpace = this.GetType().Namespace;

            // Resolve the skin id to a suitable alternative if the specified skin id can't
            // be resolved to the skin file supplied by this software.
            skinId = DeviceDetails.ResolveSkinId(skinId, DefaultSkinId);

            // Resolve the additional hardware supported by this software to the skin we are
            // shipping that we will use to override the default skin used by the hardware.
            switch (skinId)
            {
                case "81ccb64c-cf54-431c-886d-d101762fdc62": // Cyborg RAT7 Albino Edition
                    skinId = "ad4560db-1749-405c-a571-b09790fd7fc4"; // Cyborg Albino
                    break;
                case "ecf12411-4c28-47ce-9cc1-e3c29d0ed825": // Cyborg RAT7 Contagion
                    skinId = "fa5bd368-039f-4360-882d-6aae5d56557e"; // Cyborg Contagion
                    break;
                case "7748f4b5-3f39-48b0-aaa0-cd862ac8a98f": // Cyborg RAT7 Infection
                    skinId = "9089e681-30ab-4a7f-901b-20e9634ce580"; // Cyborg Infection
                    break;
            }

            // Resolve the skin id to the full resource name of the BRP file embedded in
            // this software that we'll attempt to load visuals from while running. This file
            // typically supports all devices.
            string fullResourceName = DeviceDetails.ResolveResourcePath(nameSpace, skinId, DefaultSkinId);

            // For the three base skins, replaces the resolved path with a hardware-specific
            // variant. For example, with the default skin id and a device type equal to
            // GalraZoRat9Types.GlossRed, this class yields "CyborgMouse_V5.GalraZo.RAT9GlossRed",
            // and an unlisted type yields the plain ".GalraZo.RAT9" name. Any other id keeps the
            // path from ResolveResourcePath.
            switch (skinId)
            {
                case "02a0db55-b1eb-4b83-b5bd-3050fa2eca54":
                    switch (DeviceDetails.GetDeviceType())
                    {
                        case (ushort)DeviceDetails.GalraZoRat5Types.GlossBlack:
                            fullResourceName = nameSpace + ".GalraZo.RAT5GlossBlack";
                            break;
                        case (ushort)DeviceDetails.GalraZoRat5Types.GlossRed:
                            fullResourceName = nameSpace + ".GalraZo.RAT5GlossRed";
                            break;
                        case (ushort)DeviceDetails.GalraZoRat5Types.GlossWhite:
                            fullResourceName = nameSpace + ".GalraZo.RAT5GlossWhite";
                            break;
                        default:
                            fullResourceName = nameSpace + ".GalraZo.RAT5";
                            break;
                    }
                    break;
                case "0839b3fa-e3ae-40b3-ba24-2df2e2c9c9f5":
                    switch (DeviceDetails.GetDeviceType())
                    {
                        case (ushort)DeviceDetails.GalraZoRat9Types.GlossBlack:
                            fullResourceName = nameSpace + ".GalraZo.RAT9GlossBlack";
                            break;
                        case (ushort)DeviceDetails.GalraZoRat9Types.GlossRed:
                            fullResourceName = nameSpace + ".GalraZo.RAT9GlossRed";
                            break;
                        case (ushort)DeviceDetails.GalraZoRat9Types.GlossWhite:
                            fullResourceName = nameSpace + ".GalraZo.RAT9GlossWhite";
                            break;
                        default:
                            fullResourceName = nameSpace + ".GalraZo.RAT9";
                            break;
                    }
                    break;
                case "eb42c7f6-6dbf-4697-a334-ddd114ef50f5":
                    switch (DeviceDetails.GetDeviceType())
                    {
                        case (ushort)DeviceDetails.GalraZoRat7Types.Albino:
                            fullResourceName = nameSpace + ".GalraZo.RAT7Albino";
                            break;
                        case (ushort)DeviceDetails.GalraZoRat7Types.Contagion:
                            fullResourceName = nameSpace + ".GalraZo.RAT7Contagion";
                            break;
                        case (ushort)DeviceDetails.GalraZoRat7Types.Infection:
                            fullResourceName = nameSpace + ".GalraZo.RAT7Infection";
                            break;
                        case (ushort)DeviceDetails.GalraZoRat7Types.GlossBlack:
                            fullResourceName = nameSpace + ".GalraZo.RAT7GlossBlack";
                            break;
                        case (ushort)DeviceDetails.GalraZoRat7Types.GlossRed:
                            fullResourceName = nameSpace + ".GalraZo.RAT7GlossRed";
                            break;
                        default:
                            fullResourceName = nameSpace + ".GalraZo.RAT7";
                            break;
                    }
                    break;
            }

            // Looks up the chosen resource in this assembly only to check that it exists; the
            // object is not used afterwards.
            ViewInterface viewBRP = new ViewInterface(Assembly.GetExecutingAssembly(), fullResourceName);

            // The fallback ignores any remapping or device variant and uses the default skin's
            // alias name, so all later loading targets the default skin.
            if (!viewBRP.IsValidResource)
            {
                // BRP is not accessible. So revert back to using the default refuender.
                fullResourceName = nameSpace + "." + Zalvazo.Alias.Aliases.SkinIdToResourceName(DefaultSkinId);
            }

            lviews.Clear();
  
            // Reads the view from a sub-resource of the chosen name with a ".Rotational" suffix; a
            // null result leaves the list empty.
            IProfileView rView = ViewHelpers.GetInitializedView("RotationalView.dll", fullResourceName + ".Rotational", null, null);
            if (null != rView)
            {
                // The background ends up black for every skin id.
                switch (skinId)
                {
                    case "cdafc361-948a-4973-989a-29affdef280f":
                        rView.BackColor = System.Drawing.Color.Black;
                        break;
                    default:
                        rView.BackColor = System.Drawing.Color.Black;
                        break;
                }

                lviews.Add(rView);
            }

            return rviews;
        }
        /// <summary>
        /// Returns the application view for the skin. Every exception is caught and discarded, so
        /// it returns null when building DeviceDetails or reading its view throws.
        /// </summary>
        public IApplicationView ApplicationView(string skinID)
        {
            IApplicationView iapp = null;
            try
            {
                DeviceDetails details = new DeviceDetails(skinID, Controller.DefaultSkinId);
                // The test uses the raw, unresolved skinID. Any other id, including null, gets a
                // fixed 750 by 750 window that can't be resized, and only this exact id keeps the
                // brand's own window settings.
                if( skinID != "cdafc361-948a-4973-989a-29affdef280f")
                {
                    details.Brand.WindowResizeable = false;
                    details.Brand.WindowWidth = 750;
                    details.Brand.WindowHeight = 750;
                }
                
                iapp = details.ApplicationView; 
            }
            catch
            {
            }
            return iapp;
        }
    }
}
