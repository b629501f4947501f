/*
 * Drives mouse-based drag and drop inside a WPF element. A left press finds the IDraggable under
 * the pointer; if it sits inside an IDroppable and allows dragging, the session marks it as
 * dragging, replaces the application cursor with a picture of it and may hide it. Releasing the
 * button or leaving the owner ends the drag: the droppable under the pointer is asked to accept
 * the item, which moves from its old container, and visibility, cursor and state are restored.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Zalvazo.Interfaces;
using Zalvazo.CursorClass;
using System.Drawing;

using System.Drawing.Imaging;

using System.Windows.Media.Imaging;
using System.IO;

namespace Zalvazo.Dragging
{

    /// <summary>
    /// Sets where the pointer sits inside the drag-cursor image; TopLeft has no case in the switch
    /// below and keeps the hot spot at (0, 0).
    /// </summary>
    public enum CursorHotSpot
    {
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft,
        Center
    }
    /// <summary>
    /// Within this session only RemoveOnDrag has an effect, hiding the item when the drag starts
    /// and showing it again when it stops; the other two values leave visibility alone.
    /// </summary>
    public enum DragDropBehaviour
    {
        RemoveOnDrag,
        RemoveOnDrop,
        DoNotRemove
    }
    public class DragingSession
    {
        // The thing we are going to send drag events to
        private UIElement m_owner;

        private CursorHotSpot m_cursorHotSpot;
        public CursorHotSpot DragCursorHotSpot
        {
            set { m_cursorHotSpot = value; }
            get { return m_cursorHotSpot; }
        }

        /// <summary>
        /// Overwritten with Mouse.OverrideCursor as each drag starts; that value is null when no
        /// override is set, so restoring it later clears the drag cursor.
        /// </summary>
        private Cursor m_defaultCursor = Cursors.Arrow;

        /// <summary>
        /// When true, the press that starts a drag is marked handled, so it does not go on to act
        /// as a click on the element under the pointer.
        /// </summary>
        private bool m_suppressClick = true;
        public bool SuppressClick
        {
            get { return m_suppressClick; }
            set { m_suppressClick = value; }
        }
        private bool _dragging = false;

        public bool Dragging
        {
            get { return _dragging; }
        }

        private IDraggable m_dragObject;
        public IDraggable DragObject
        {
            get { return m_dragObject; }
        }

        private DragDropBehaviour m_dragBehaviour = DragDropBehaviour.RemoveOnDrop;
        public DragDropBehaviour DragBehaviour
        {
            set { m_dragBehaviour = value; }
            get { return m_dragBehaviour; }
        }
        /// <summary>
        /// Only mouse events that reach the owner are seen, so drags work only inside it.
        /// </summary>
        public DragingSession(UIElement owner)
        {
            m_owner = owner;
            DraggingInstanceSetup();
        }
        public DragingSession()
        {
            if (Application.Current == null || Application.Current.MainWindow == null)
                throw new Exception("Zalvazo.Dragging: DraggingInstance: Cannot create dragging instance because the application window has not been created");
            m_owner = Application.Current.MainWindow;
            DraggingInstanceSetup();
        }
        private void DraggingInstanceSetup()
        {
            m_owner.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(MouseButonDown);
            m_owner.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(MouseButonUp);
            m_owner.MouseMove += new System.Windows.Input.MouseEventHandler(MouseMove);
            m_owner.MouseLeave += new System.Windows.Input.MouseEventHandler(MouseLeave);
        }
        /// <summary>
        /// Detaches the four handlers; new delegates for the same method and target compare equal,
        /// so -= removes the ones added in setup.
        /// </summary>
        ~DragingSession()
        {
            m_owner.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(MouseButonDown);
            m_owner.PreviewMouseUp -= new System.Windows.Input.MouseButtonEventHandler(MouseButonUp);
            m_owner.MouseMove -= new System.Windows.Input.MouseEventHandler(MouseMove);
            m_owner.MouseLeave -= new System.Windows.Input.MouseEventHandler(MouseLeave);
        }

        /// <summary>
        /// Setting true stores the flag first and then builds the drag cursor; setting false only
        /// restores the saved cursor. Each early exit below leaves the flag set but the cursor
        /// unchanged.
        /// </summary>
        private bool m_draging
        {
            get { return _dragging; }
            set
            {
                _dragging = value;
                if (_dragging)
                {
                    m_defaultCursor = Mouse.OverrideCursor;
                    if (m_dragObject != null)
                    {
                        MemoryStream memstream;
                        FrameworkElement fe = m_dragObject as FrameworkElement;
                        if (fe != null)
                        {


                            int vc = VisualTreeHelper.GetChildrenCount(fe);
                            if (vc < 1)
                                return;

                            fe = VisualTreeHelper.GetChild(fe, 0) as FrameworkElement;



                            // TransformToDevice scales device-independent units to pixels: at 150%
                            // scaling M11 is 1.5, which gives 144 dpi, and an element 200 units
                            // wide renders 300 pixels wide.
                            Matrix m = PresentationSource.FromVisual(fe).CompositionTarget.TransformToDevice;
                            double dpiFactorX = m.M11 * 96; // 96 = desktop dpi
                            double dpiFactorY = m.M22 * 96; // 96 = desktop dpi 
                            int width = (int)(fe.ActualWidth * m.M11);
                            int height = (int)(fe.ActualHeight * m.M22);

                            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(width, height, dpiFactorX, dpiFactorY, PixelFormats.Pbgra32);
                            renderTargetBitmap.Render(fe);

                            // Save the data.
                            BitmapEncoder bmpEncoder = new BmpBitmapEncoder();
                            // Encoding to BMP in memory lets System.Drawing load the WPF
                            // rendering; the stream is rewound because Save leaves it at the end.
                            bmpEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                            memstream = new MemoryStream();
                            bmpEncoder.Save(memstream);
                            memstream.Position = 0;


                            if (memstream.CanRead)
                            {
                                // Display the data grabbed through the memory stream.     
                                Bitmap bm = new Bitmap(memstream);


                                Graphics gr = Graphics.FromImage(bm);

                                int hotSpotx = 0;
                                int hotSpoty = 0;

                                bm.MakeTransparent();

                                // For a 120 by 40 image, Center gives (60, 20) because >> 1 halves
                                // each size, BottomRight gives (120, 40), and TopRight gives (120,
                                // 0).
                                switch (m_cursorHotSpot)
                                {
                                    case CursorHotSpot.TopRight:
                                        hotSpotx = width;
                                        break;
                                    case CursorHotSpot.BottomRight:
                                        hotSpotx = width;
                                        hotSpoty = height;
                                        break;
                                    case CursorHotSpot.BottomLeft:
                                        hotSpoty = height;
                                        break;
                                    case CursorHotSpot.Center:
                                        hotSpotx = width >> 1;
                                        hotSpoty = height >> 1;
                                        break;
                                }

                                System.Windows.Input.Cursor dragCurs = CursorHelper.CreateCursor(bm, hotSpotx, hotSpoty);
                                // Mouse.OverrideCursor applies to the whole application until the
                                // drag ends and resets it.
                                Mouse.OverrideCursor = dragCurs;
                                gr.Dispose();
                                bm.Dispose();
                            }
                            memstream.Close();
                        }
                    }
                }
                else
                {
                    Mouse.OverrideCursor = m_defaultCursor;
                }
            }
        }

        private void MouseButonDown(object sender, MouseButtonEventArgs e)
        {
            // Ignores presses while a drag is active, and any press where the left button is not
            // down.
            if (!m_draging && e.LeftButton == MouseButtonState.Pressed)
            {
                // Get the item under the mouse, and looks for an IDraggable in that items lineage
                m_dragObject = Draggable.GetDraggableParent(this.GetObjectUnderMouse());
                StartDragging();
                // If StartDragging declined, the press stays unhandled and reaches the element as
                // usual.
                if (m_draging && m_suppressClick)
                {
                    e.Handled = true;
                }
            }
        }
        private void MouseButonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_draging)
                StopDragging();
        }
        private void MouseMove(object sender, MouseEventArgs e)
        {
            if (m_draging)
            {
            }
        }
        private void MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the owner ends the drag like a release, dropping on whatever is under the
            // pointer at that moment; with no drag active, StopDragging returns at once.
            StopDragging();
        }
        private void StartDragging()
        {
            if (m_dragObject == null)
                return;
            if (m_draging)
                StopDragging();
            // The item must sit inside an IDroppable, which gives it up on drop, and it must
            // report CanDrag.
            if (Draggable.GetDroppableParent(m_dragObject) != null && m_dragObject.CanDrag)
            {
                m_dragObject.IsDragging = true;
                // The cursor image is captured here, before the element is hidden below.
                m_draging = true;
                if (m_dragBehaviour == DragDropBehaviour.RemoveOnDrag)
                {
                    FrameworkElement fe = m_dragObject as FrameworkElement;
                    if (fe != null)
                    {
                        fe.Visibility = Visibility.Hidden;
                    }
                }
                Console.WriteLine("Dragging: " + m_draging.ToString());
            }
        }

        private void StopDragging()
        {
            StopDragging(false);
        }
        /// <summary>
        /// Passing true skips the drop and only restores visibility, cursor and state, for cases
        /// where the drop is already dealt with.
        /// </summary>
        public void StopDragging(bool handled)
        {
            if (!m_draging)
                return;

            // Drop logic
            if (!handled)
            {
                // droparea is the nearest IDroppable at or above the element under the pointer;
                // dragger is the container found by walking up from the dragged item.
                IDroppable droparea = Draggable.GetDroppableParent(this.GetObjectUnderMouse());
                IDroppable dragger = Draggable.GetDroppableParent(m_dragObject);

                if (droparea == null)
                {
                    // try and get a draggable then a parent droppable from under the mouse
                    IDraggable dragable = Draggable.GetDraggableParent(this.GetObjectUnderMouse());
                    if (dragable != null)
                        droparea = Draggable.GetDroppableParent(dragable);
                }
                else if (dragger != null && droparea != null)
                {
                    IDroppable newDropArea = droparea;
                    // The item moves only when both ends are found and the target accepts it; it
                    // is removed from its source before it is added, even when both are the same
                    // container.
                    if (newDropArea.CanAdd(m_dragObject))
                    {
                        dragger.Remove(m_dragObject);
                        newDropArea.Add(m_dragObject);
                    }
                }
            }

            if (m_dragBehaviour == DragDropBehaviour.RemoveOnDrag)
            {
                FrameworkElement fe = m_dragObject as FrameworkElement;
                if (fe != null)
                {
                    fe.Visibility = Visibility.Visible;
                }
            }
            // Clearing IsDragging, restoring the cursor and dropping the reference leaves the
            // session ready for the next press.
            m_dragObject.IsDragging = false;
            m_draging = false;
            m_dragObject = null;
        }

        /// <summary>
        /// Gets the object under the mouse 
        /// </summary>
        /// <returns></returns>
        private object GetObjectUnderMouse()
        {
            // Mouse.DirectlyOver may be null or not a FrameworkElement; the walks in Draggable
            // then return null unless that object implements the interface itself.
            return Mouse.DirectlyOver;
        }
    }
}
