/*
 * Contracts used by the drag session: it checks CanDrag and toggles IsDragging on items, and moves
 * them with CanAdd, Remove and Add.
 */
using System;

namespace Zalvazo.Interfaces
{
    public interface IDraggable
    {
        IDroppable Container
        {
           get;
        }
        IDraggable Dragged
        {
            get;
        }
        bool IsDragging
        {
            get;
            set;
        }
        bool CanDrag
        {
            get;
        }
    }

    public interface IDroppable
    {
        bool Add(IDraggable item);
        IDraggable Remove(Object item);
        bool CanAdd(IDraggable item);
    }

}
