using System.Xml;
using System.Drawing;
using Zalvazo;
using Pr0fileEditorForms;
using SaiInplaceEdit;
using Zalvazo.ViewData;
using Zalvazo.Exceptions;
using System.Windows.Forms;

namespace RotationalView
{
	/// <summary>
	/// One clickable region of a page: a header image drawn at its 'to' point, a text rectangle for
	/// the command name, and an optional ViewCell shown below it.
	/// </summary>
	class ActiveSection
	{
		public enum Section
		{
			none = 0,
			header,
			cell,
		}
		public enum State
		{
			nostate = 0,
			active,
			inactive,
			disabled,
		}

		uint m_hid;
		public uint hid { get { return m_hid; } }

		int x;
		int y;
		int width;
		int height;
		Rectangle m_commandRect;
		public Rectangle commandRect
		{ 
			get { return m_commandRect; }
		}

		Font m_font;
		public Font font { 
			get { return m_font; } 
			set { m_font = value; }
		}

		SectionPiece m_staticSection;
		public SectionPiece staticSection { get { return m_staticSection; } }
		SectionPiece m_activeSection;
		public SectionPiece activeSection { get { return m_activeSection; } }

		Rectangle m_hitRectangle = Rectangle.Empty;
		//
		// The hitRectange can change depending upon the cell, so we need
		// to return the correct rectangle
		public Rectangle hitRectange
		{
			// Once the cell has been painted or made visible, the hit area grows downward to
			// include the cell body.
			get
			{ 
				if(m_cellData != null)
				{
					if(m_cellDataPainted == true || m_cellData.Visible == true)
					{ return m_hitRectangleWithCell; }
				}
				return m_hitRectangle;
			}
		}

		State m_drawState;
		public State drawState { 
			get { return m_drawState; } 
			set { m_drawState = value; }
		}
		Section m_lastSection;
		public Section lastSection { get { return m_lastSection; } }
		ViewCell m_cellData = null;
		public ViewCell cellData { get { return m_cellData; } }
		bool m_cellDataPainted;
		public bool cellDataVisible
		{
			get
			{
				if (m_cellData == null) { return false; }
				return m_cellData.Visible;
			}
			set
			{
				if (m_cellData == null) { return; }
				m_cellData.Visible = value;
				if (m_cellData.Visible == true)
				{
					// Showing the cell places it directly under the command rectangle, as wide as
					// that rectangle.
					m_cellData.Size = new Size(
						m_commandRect.Width,
						m_cellData.Grid.BodySize.Height);
					m_cellData.Location = new Point(m_commandRect.Left, m_commandRect.Bottom);
				}
			}
		}
		Rectangle m_cellDataRectange;
		Rectangle m_hitRectangleWithCell = Rectangle.Empty;
		bool m_forceRedraw = false;

		public ActiveSection(XmlNode activeSection)
		{
			XmlNodeList activeNodes = activeSection.ChildNodes;

			if (activeSection.Attributes.Count == 0) { throw new GeneralException("No attributes set on activesection. Expecting 'hid'"); }
			m_hid = XmlHelpers.GetHexUIntAttrib("hid", activeSection);
			// A hid of zero is treated as missing, so zero can never be used as a section id.
			if (m_hid == 0) { throw new GeneralException("No attribute 'hid' set on activesection."); }

			foreach (XmlNode node in activeNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					if (string.Compare(node.Name, "commandrect", true) == 0)
					{
						x = XmlHelpers.GetIntAttrib("x", node);
						y = XmlHelpers.GetIntAttrib("y", node);
						width = XmlHelpers.GetIntAttrib("width", node);
						height = XmlHelpers.GetIntAttrib("height", node);
						if (x == int.MinValue
							|| y == int.MinValue
							|| width == int.MinValue
							|| height == int.MinValue)
						{
							throw new GeneralException("One of the attributes for commandrect is wrong or missing for hid: " + m_hid);
						}
						m_commandRect = new Rectangle(x, y, width, height);
					}
					if (string.Compare(node.Name, "static", true) == 0)
					{
						m_staticSection = new SectionPiece(node);
					}
					if (string.Compare(node.Name, "active", true) == 0)
					{
						m_activeSection = new SectionPiece(node);
					}
				}
			}
			// The hit area follows the active image when present, otherwise the static one; with
			// neither it stays empty.
			if (m_activeSection != null)
			{
				m_hitRectangle = new Rectangle(m_activeSection.to, m_activeSection.size);
			}
			else if (m_staticSection != null)
			{
				m_hitRectangle = new Rectangle(m_staticSection.to, m_staticSection.size);
			}
			else
			{
				m_hitRectangle = Rectangle.Empty;
			}
		}
		/// <summary>
		/// Must be called after construction, since the extended rectangles are built from the hit
		/// and command rectangles already read.
		/// </summary>
		public void SetCellData(ViewCell cellData)
		{
			m_cellData = cellData;
			m_hitRectangleWithCell = new Rectangle(
			m_hitRectangle.Left,
			m_hitRectangle.Top,
			m_hitRectangle.Width,
			m_hitRectangle.Height + m_cellData.Grid.BodySize.Height);

			m_cellDataRectange = new Rectangle(
			m_commandRect.Left,
			m_commandRect.Bottom,
			m_commandRect.Width,
			m_cellData.Height);
		}
		public void Disabled(bool disable)
		{
			if (disable)
			{
				m_drawState = State.disabled;
				return;
			}
			m_drawState = State.nostate;
		}

		/// <summary>
		/// Also updates lastSection, the cell's MouseInCell flag and the pending forced redraw, so
		/// it has side effects on every call.
		/// </summary>
		public bool HitTest(Point testPoint)
		{
			bool result = true;
			m_lastSection = Section.none;
			m_forceRedraw = false;

			//
			// If the cell is disabled, then any kind of
			// hittesting should cause the code to ignore
			if (m_drawState == State.disabled) { return false; }

			//
			// See if the it's in the header part of the active
			// section. If it's not set it to cell and continue 
			// around
			int mousex = testPoint.X - m_hitRectangle.X;
			// Offsets are relative to the header's origin: the active piece, else the static one
			// (the hit rectangle is empty without either).
			int mousey = testPoint.Y - m_hitRectangle.Y;
			if ((mousex >= 0) && (mousey >= 0))
			{
				if (mousex < m_hitRectangle.Width)
				{
					if (mousey < m_hitRectangle.Height)
					{
						// Test for image pixel alpha to determine if it is a non-rectangular button
						// We assume that the button will be a rectangle with a transparent corner
						if ((m_activeSection ?? m_staticSection).image.GetPixel(mousex, mousey).A == 0)
						{
							result = false;
						}
						else { m_lastSection = Section.header; }
					}
					else { result = false; }
				}
				else { result = false; }
			}
			else { result = false; }

			//
			// See if the cell portion has been hit
			if (m_cellDataPainted == true)
			{
				// The cell is only tested if the previous Paint actually drew it.
				if (m_cellDataRectange.Contains(testPoint))
				{
					m_lastSection = Section.cell;
					if (m_cellData.MouseInCell == false)
					{
						m_cellData.MouseInCell = true;
						m_forceRedraw = true;
					}
					//
					// see if we need to redraw the control
					if (m_cellData.MouseMoveInCell(testPoint) == true)
					{
						m_forceRedraw = true;
					}
					result = true;
				}
				else if (m_cellData.MouseInCell == true)
				{
					m_cellData.MouseInCell = false;
					m_forceRedraw = true;
				}
			}
			//
			// If the cell can pud down, then we need to move the cell
			// data area to the bottom area for the slider.
			if (result == true && m_cellData != null)
			{
				// The cell is moved back when its X or Y differs from the spot under the command
				// rectangle.
				if (m_cellData.Location.X != m_commandRect.Left
					|| m_cellData.Location.Y != m_commandRect.Bottom)
				{
					m_cellData.Location = new Point(m_commandRect.Left, m_commandRect.Bottom);
					m_cellData.Size = new Size(m_commandRect.Width, m_cellData.Grid.BodySize.Height);
				}
			}

			return result;
		}
		/// <summary>
		/// Returns true when the state flips between active and inactive or when HitTest asked for
		/// a forced redraw; disabled sections never redraw.
		/// </summary>
		public bool HitTestRequiresRedraw(Point testPoint)
		{
			// If the cell is disabled, then any kind of
			// hittesting should cause the code to ignore
			if (m_drawState == State.disabled) { return false; }

			bool hit = HitTest(testPoint);
			State newState;
			bool hitTestRedraw = false;

			newState = hit ? State.active : State.inactive;
			if (newState != m_drawState)
			{
				m_drawState = newState;
				hitTestRedraw = true;
			}

			if (m_forceRedraw == true)
			{
				m_forceRedraw = false;
				return true;
			}
			return hitTestRedraw;
		}
		public void Paint(Graphics graphics, string commandName)
		{
			switch (m_drawState)
			{
				case State.active:
					{
						if (m_activeSection != null)
						{
							graphics.DrawImage(
							m_activeSection.image,
							m_activeSection.to);
						}
					}
					break;
				case State.inactive:
				case State.nostate:
					{
						if (m_staticSection != null)
						{
							graphics.DrawImage(
							m_staticSection.image,
							m_staticSection.to);
						}
						// Drawing the header as inactive hides the cell, so the cell only stays
						// open while the section is active.
						cellDataVisible = false;
					}
					break;
				case State.disabled:
					{
						// Disabled sections draw nothing, not even the label.
						return;
					}
				default:
					break;
			}

			StringFormat sf = new StringFormat();
			sf.Trimming = StringTrimming.None;
			sf.LineAlignment = StringAlignment.Center;
			sf.FormatFlags = StringFormatFlags.FitBlackBox | (StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoWrap);
			// Without cell data, or with any other cell type, the label is an empty string.
			string command = "";
			if (m_cellData != null)
			{
				switch (m_cellData.cellType)
				{
					case ViewCell.CellType.BUTTON:
						{
							command = commandName;
						}
						break;
					case ViewCell.CellType.POV:
						{
							command = Localize.Pov;
						}
						break;
					case ViewCell.CellType.MOUSE:
						{
							command = Localize.Sensitivity;
						}
						break;
				}
			}
			// Labels narrower than the rectangle are centred; wider ones stay left-aligned so
			// their start stays visible.
			if (TextRenderer.MeasureText(command, m_font).Width < m_commandRect.Width)
			{
				sf.Alignment = StringAlignment.Center;
			}
			graphics.DrawString(
					command,
					m_font, 
					Brushes.Black, 
					m_commandRect, 
					sf);
			sf.Dispose();

			// Reset on each paint so HitTest only reacts to a cell that was drawn this time.
			m_cellDataPainted = false;
			if (cellDataVisible && m_cellData != null)
			{
				m_cellData.PaintCell(graphics);
				m_cellDataPainted = true;
			}
		}
		public void Paint(Graphics graphics, string commandName, State drawState)
		{
			m_drawState = drawState;
			Paint(graphics, commandName);
		}
	}
}
