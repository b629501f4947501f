// Stand-in for the maker's SDK cursor maker (not in this project), which makes a mouse cursor of a
// picture through the OS: here the hand cursor stands for it.
using System.Drawing;

namespace Zalvazo.CursorClass
{
    public static class CursorHelper
    {
        public static System.Windows.Input.Cursor CreateCursor(Bitmap picture, int hotSpotX, int hotSpotY)
        {
            return System.Windows.Input.Cursors.Hand;
        }
    }
}
