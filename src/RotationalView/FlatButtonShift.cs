/*
 * A flat button that shows its shift state's name as its text and can be held visually pressed
 * while selected.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SaiNode.Schema.SD;

namespace RotationalView
{
    internal class FlatButtonShift : FlatButton
    {
        private bool m_selected;

        public Shift shiftState { get; set; }

        public bool selected
        {
            get { return m_selected; }
            set
            {
				// While selected, the normal, default and hot states all draw as pressed; clearing
				// the selection restores each of them.
				drawStateNormal = value ? PushButtonState.Pressed : PushButtonState.Normal;
				drawStateDefault = value ? PushButtonState.Pressed : PushButtonState.Default;
				drawStateHot = value ? PushButtonState.Pressed : PushButtonState.Hot;

                // Repaint only when the selection actually changes.
                if (m_selected != value) Invalidate();
                m_selected = value;
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (shiftState != null) textOnButton = shiftState.Name;

            base.OnPaint(pe);
        }
    }
}
