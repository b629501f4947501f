/*
 * A double-buffered label that draws an optional background bitmap and then its text inside a
 * rectangle given in parent coordinates. Upper or lower casing is applied to the text as it is
 * set.
 */
using System.Drawing;
using System.Windows.Forms;
using Zalvazo.CustomButton;

namespace RotationalView
{
	internal class GfxLabel : UserControl
	{
		public StringAlignment Alignment
		{
			set { m_alignment = value; }
		}

		private StringAlignment m_alignment = StringAlignment.Center;

		private Rectangle m_textRectangle;
		public Rectangle textRectangle
		{
			get { return m_textRectangle; }
			set { m_textRectangle = value; }
		}

		private Rectangle m_textRectangleControl;

		private Bitmap m_background;
		public Bitmap background
		{
			get { return m_background; }
			set { m_background = value; }
		}

		private string m_text;
		public override string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				// Repaint only when the label is visible and the new value differs from the
				// stored, already-cased text; casing of the new value is applied afterwards.
				if ((string.Compare(m_text, value) != 0)
					&& Visible)
				{
					//The text has changed and is visible, refresh painting
					Invalidate();
				}
				m_text = value;
				ApplyTextCasing();
			}
		}

		private CustomButton.TextCasing m_textCasing;
		public CustomButton.TextCasing buttonTextCasing
		{
			get
			{
				return m_textCasing;
			}
			set
			{
				m_textCasing = value;
				ApplyTextCasing();
			}
		}

		public GfxLabel()
		{
			this.DoubleBuffered = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (m_background != null) { e.Graphics.DrawImage(m_background, 0, 0); }
			// An empty text rectangle means no text is drawn, though the background still is.
			if (m_textRectangle != Rectangle.Empty)
			{
				DrawString(
					e.Graphics, 
					m_textRectangleControl, 
					Text, 
					Font, 
					m_alignment);
			}
		}
		void DrawString(Graphics graphics, Rectangle rectangle, string text, Font font, StringAlignment alignment)
		{
			using (StringFormat sf = new StringFormat())
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				sf.Trimming = StringTrimming.None;
				sf.LineAlignment = StringAlignment.Center;
				sf.Alignment = alignment;
				// Text stays on one line, is centered vertically and is drawn in ForeColor.
				sf.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoWrap;
				graphics.DrawString(text, font, brush, rectangle, sf);
			}
		}
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			// Converts the parent-space text rectangle to control space. For example,
			// (110,50,80,20) at Location (100,40) becomes (10,10,80,20). Because this runs only on
			// resize, textRectangle and Location must be set before the size.
			m_textRectangleControl = new Rectangle(
			m_textRectangle.X - Location.X,
			m_textRectangle.Y - Location.Y,
			m_textRectangle.Width,
			m_textRectangle.Height);
		}

		private void ApplyTextCasing()
		{
			if (m_text == null) return;

			// Casing values other than LOWER and UPPER leave the text as given.
			switch (m_textCasing)
			{
				case CustomButton.TextCasing.LOWER:
					m_text = m_text.ToLower();
					break;
				case CustomButton.TextCasing.UPPER:
					m_text = m_text.ToUpper();
					break;
			}
		}
	}
}
