/*
 * Keeps a set of IconButtons in a grid whose row and column counts are exposed as properties. The
 * buttons are held both as grid children and in a private list. Sort orders that list by each
 * button's tooltip text and then rebuilds the grid's child order to match.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System;

using Microsoft.Win32;

using Zalvazo;
using Zalvazo.Branding;

namespace Strike5
{
	public partial class IconList : UserControl
	{
		/// <summary>
		/// Kept in the order buttons were added, which can differ from the grid's order when a
		/// button was inserted at the front; Sort works from this list, not from the grid.
		/// </summary>
		List<IconButton> m_buttons = new List<IconButton>();

		// Constructor
		public IconList()
		{
			InitializeComponent();
		}

		public void AddIconButton(IconButton button)
		{
			AddIconButton(button, false);
		}

		public void AddIconButton(IconButton button, bool addToFront)
		{
			if (addToFront)
			{
				w_iconGrid.Children.Insert(0, button);
			}
			else
			{
				w_iconGrid.Children.Add(button);
			}
			m_buttons.Add(button);
		}

		public void RemoveIconButton(IconButton button)
		{
			w_iconGrid.Children.Remove(button);
			m_buttons.Remove(button);
		}

		/// <summary>
		/// Each button in sorted order is removed and re-added at the end of the grid, so the
		/// children end up in sorted order; for example, children B, A become A, B after two moves.
		/// </summary>
		public void Sort()
		{
			// Sort the list
			m_buttons.Sort();

			// Display the sorted list
			foreach (IconButton b in m_buttons)
			{
				w_iconGrid.Children.Remove(b);
				w_iconGrid.Children.Add(b);
			}
		}

		// Properties ///////////////////////////////////////////////////////////////////////////

		[System.ComponentModel.Category("Common Properties"), System.ComponentModel.Description("Gets or sets the number of rows in the grid")]
		public int Rows
		{
			get { return w_iconGrid.Rows; }
			set { w_iconGrid.Rows = value; }
		}

		[System.ComponentModel.Category("Common Properties"), System.ComponentModel.Description("Gets or sets the number of columns in the grid")]
		public int Columns
		{
			get { return w_iconGrid.Columns; }
			set { w_iconGrid.Columns = value; }
		}
	}
}
