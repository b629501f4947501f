/*
 * A flat button that flips between an on and an off image set on each click, raising ToggleOn or
 * ToggleOff to match. It keeps the hid it was created with.
 */
using System;
using System.Drawing;

namespace RotationalView
{
	internal class FlatToggleButton : FlatButton
	{
		#region events
		public event EventHandler ToggleOn;
		public event EventHandler ToggleOff;
		#endregion events

		#region data members
		private bool m_isPressed = false;

		private Bitmap m_on;
		private Bitmap m_onOver;
		private Bitmap m_onPressed;

		private Bitmap m_off;
		private Bitmap m_offOver;
		private Bitmap m_offPressed;

		private uint m_hid;
		#endregion data members

		/// <summary>
		/// These setters only store the bitmaps; they reach the button's image slots when IsPressed
		/// is next assigned, so set them before the first IsPressed.
		/// </summary>
		public Bitmap On { set { m_on = value; } }
		public Bitmap OnOver { set { m_onOver = value; } }
		public Bitmap OnPressed { set { m_onPressed = value; } }
		public Bitmap Off { set { m_off = value; } }
		public Bitmap OffOver { set { m_offOver = value; } }
		public Bitmap OffPressed { set { m_offPressed = value; } }
		public uint Hid { get { return m_hid; } }

		public bool IsPressed
		{
			get { return m_isPressed; }
			set
			{
				m_isPressed = value;
				// Pressed copies the on set into the default, hover and pressed image slots; not
				// pressed copies the off set.
				if (m_isPressed == true)
				{
					if (imageDefault != m_on)
					{
						imageDefault = m_on;
					}
					if (imageOver != m_onOver)
					{
						imageOver = m_onOver;
					}
					if (imagePressed != m_onPressed)
					{
						imagePressed = m_onPressed;
					}
				}
				else
				{
					if (imageDefault != m_off)
					{
						imageDefault = m_off;
					}
					if (imageOver != m_offOver)
					{
						imageOver = m_offOver;
					}
					if (imagePressed != m_offPressed)
					{
						imagePressed = m_offPressed;
					}
				}
			}
		}

		public FlatToggleButton(uint hid)
		{
			m_hid = hid;
		}

		protected override void OnClick(EventArgs e)
		{
			// Only a click with the mouse over the button toggles. The event is raised after the
			// state flips, so handlers read the new IsPressed.
			if (m_mouseOver)
			{
				IsPressed = !IsPressed;
				if (IsPressed)
				{
					if (this.ToggleOn != null) { this.ToggleOn(this, new EventArgs()); }
				}
				else
				{
					if (this.ToggleOff != null) { this.ToggleOff(this, new EventArgs()); }
				}
			}
			base.OnClick(e);
		}
	}
}
