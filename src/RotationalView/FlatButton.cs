/*
 * A custom button that closes the shared in-place editor on every mouse press, after the base
 * handling has run.
 */
using System.Windows.Forms;
using SaiInplaceEdit;
using Button = Zalvazo.CustomButton.CustomButton;

namespace RotationalView
{
    internal class FlatButton : Button
    {
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            InplaceEditManager.Instance.Close(true);
        }
    }
}
