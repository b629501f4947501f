/*
 * Describes the backlit instrument panel as a profile device: a fixed name, an image from an
 * embedded resource, no views, and an application view. ApplicationView builds the branded view,
 * fills its image and title through GetImage and GetName, attaches a drag session to it and puts a
 * Programming control in its programming tab.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.IO;

using Zalvazo.Interfaces;
using Zalvazo.Branding;
using Zalvazo.Helpers;
using Zalvazo.Devices;

using Zalvazo.Dragging;

namespace BIP
{
    public class Controller : IProfileDevice
    {
        #region Constants
        private const string defaultSkinID = "BIP";
        private const string Namespace = "BIP";
        #endregion

        #region Members
        /// <summary>
        /// Replaced each time ApplicationView runs; the field keeps a reference to the latest
        /// session.
        /// </summary>
        DragingSession m_dragging;

        #endregion

        #region IProfileDevice
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(defaultSkinID);
        }
        [CLSCompliant(false)]
        public ReadOnlyCollection<IProfileView> Views(string skinID)
        {
            // Returns an empty read-only list whatever skin is asked for.
            return new ReadOnlyCollection<IProfileView>(new List<IProfileView>());
        }
        public string GetName(string skinID)
        {
            return "Backlit Instrument Panel (B.I.P.)";
        }
        public Bitmap GetImage(string skinID)
        {
            Bitmap img = null;
            string resFolder = Namespace + ".BIP";
            // The name resolves to "BIP.BIP.BIP.png"; when the stream is null, the method returns
            // null.
            System.IO.Stream st = Zalvazo.Helpers.Reflection.OpenAssemblyStream(resFolder + ".BIP.png", Assembly.GetExecutingAssembly());
            if (st != null)
            {
                img = new Bitmap(st);
            }
            return img;
        }
        public IApplicationView ApplicationView(string skinID)
        {
            Zalvazo.Branding.BaseBrands.ZalvazoBrand.ZalvazoView brdView = new Zalvazo.Branding.BaseBrands.ZalvazoBrand.ZalvazoView();
            IBrand brand = brdView;
            if (brand != null)
            {
                brdView.IsVisible_DownloadGameProfile = false;
                brdView.IsVisible_ReadProgrammingManual = false;
                brdView.IsVisible_ShowStartupTips = false;

                brand.ProductImage1.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(GetImage(skinID));
                brand.ProductTitle.Content = GetName(skinID);

                // The session hooks the view's mouse events; dragged items are hidden while they
                // move, and the drag cursor is centred on the pointer.
                m_dragging = new Zalvazo.Dragging.DragingSession(brdView);
                m_dragging.DragBehaviour = Zalvazo.Dragging.DragDropBehaviour.RemoveOnDrag;
                m_dragging.DragCursorHotSpot = Zalvazo.Dragging.CursorHotSpot.Center;

                brdView.ProgrammingTab.Content = new Programming();
            }
            return brdView;
        }
        #endregion
    }
}
