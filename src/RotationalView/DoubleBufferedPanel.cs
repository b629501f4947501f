/*
 * A user control that paints double-buffered over a transparent background.
 */
using System.Windows.Forms;
using System.Drawing;

namespace RotationalView
{
	internal class DoubleBufferedPanel : UserControl
	{
		public DoubleBufferedPanel()
		{
			this.DoubleBuffered = true;
			this.BackColor = Color.Transparent;
		}
	}
}
