/*
 * A trackbar with a centered sensitivity caption that serves several hids at once. Each hid added
 * through AddHid receives the slider's value via ValueUpdated when the mouse is released.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Zalvazo.Interfaces;
using Pr0fileEditorForms;

namespace RotationalView
{
	internal class SensivitySlider : TrackBar
	{

		public delegate void ValueUpdatedDelegate(int hid, int value);
		public event ValueUpdatedDelegate ValueUpdated;

		private List<int> m_hids;
		private Label label;
		
		public int hid
		{
			get
			{
				if (m_hids.Count > 0)
				{
					// The first hid added stands for the slider.
					return m_hids[0];
				}
				return 0;
			}
		}

		public SensivitySlider(IProfileEvents events)
		{
			this.TabStop = false;
			this.TickStyle = TickStyle.None;
			this.Minimum = 0;
			this.label = new Label();
			this.label.Text = Localize.Sensitivity;
			this.label.TextAlign = ContentAlignment.BottomCenter;
			this.Controls.Add(this.label);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if(ValueUpdated == null)
			{
				return;
			}
			// Makes one ValueUpdated call per registered hid, in the order they were added,
			// duplicates included.
			foreach (int hid in m_hids)
			{
				ValueUpdated.Invoke(hid, this.Value);
			}
		}

		public void AddHid(int hid)
		{
			if (null == m_hids)
			{
				m_hids = new List<int>();
			}

			m_hids.Add(hid);
		}

		public bool HasHid(int hid)
		{
			return m_hids.Contains(hid);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Focus is handed straight back to the parent, so the slider never keeps keyboard
			// focus.
			this.Parent.Focus();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Centers the caption horizontally, where >> 1 halves the spare width, and rests it on
			// the bottom edge.
			this.label.Location = new Point((this.Width - label.Width) >> 1, this.Height - label.Height);
		}
	}
}
