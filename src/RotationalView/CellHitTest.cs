/*
 * Records which rectangle the cursor falls in. The caller sets CursorPosition, then offers
 * candidate rectangles through HitTestRectangle. On a hit, that rectangle's cursor, token and cell
 * rectangle are stored for reading back.
 */
using System;
using System.Drawing;
using Zalvazo;
using Zalvazo.ViewData;
using System.Windows.Forms;

namespace RotationalView
{
	class CellHitTest : IHitTestCells
	{
		Point m_cursorLocation;
		public Point CursorPosition
		{
			set { m_cursorLocation = value; }
			get { return m_cursorLocation; }
		}
		Cursor m_cursor;
		public Cursor cursorType { get { return m_cursor; } }
		int m_token;
		public int token { get { return m_token; } }
		Rectangle m_hitRectangle;
		public Rectangle hitRectangle { get { return m_hitRectangle; } }
		Rectangle m_cellRectangle;
		public Rectangle cellRectangle { get { return m_cellRectangle; } }

		public bool HitTestRectangle(Rectangle hitRectangle, Zalvazo.ViewData.ICell cell, Rectangle cellRectangle, int token, Cursor cursor)
		{
			bool result = false;

			// A miss leaves the fields from the last hit unchanged, so after several calls they
			// describe the latest rectangle that contained the cursor.
			if (hitRectangle.Contains(m_cursorLocation))
			{
				m_cursor = cursor;
				m_token = token;
				m_hitRectangle = hitRectangle;
				m_cellRectangle = cellRectangle;
				result = true;
			}
			return result;
		}
	}
}
