/*
 * Finds the nearest drag source or drop target for a UI object by walking up the WPF visual tree.
 * Each method returns the object itself when it already implements the interface. Otherwise it
 * recurses to the visual parent, and it returns null once it reaches something that is not a
 * FrameworkElement, including null.
 */
using System.Windows;
using System.Windows.Media;
using Zalvazo.Interfaces;

namespace Zalvazo.Dragging
{
    public static class Draggable
    {
        public static string DragIdentifyer = "Zalvazo.ProfileEditor.IDraggable";
        public static IDroppable GetDroppableParent(object item)
        {
            if (item is IDroppable)
                return item as IDroppable;

            IDroppable retVal = null;
            FrameworkElement fe = item as FrameworkElement;
            if (fe != null)
            {
                retVal = GetDroppableParent(VisualTreeHelper.GetParent(fe));
            }

            return retVal;
        }
        public static IDraggable GetDraggableParent(object item)
        {
            if (item is IDraggable)
                return item as IDraggable;

            IDraggable retVal = null;
            FrameworkElement fe = item as FrameworkElement;
            if (fe != null)
            {
                retVal = GetDraggableParent(VisualTreeHelper.GetParent(fe));
            }
            return retVal;
        }
    }
}
