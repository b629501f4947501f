/*
 * Wraps a grid of icon buttons, passing the row and column counts straight through to the inner
 * grid, and keeps its own list of the buttons added through it. Adding, removing and sorting each
 * change both the grid's children and that list. Buttons should therefore go through these
 * methods, not the grid directly, so the two stay in step.
 */
namespace Strike7
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Effects;

    /// <summary>
    /// Icon List Control
    /// </summary>
    public partial class IconList : UserControl
    {
        public IconList()
        {
            this.InitializeComponent();
        }

        [Category("Common Properties")]
        [Description("Gets or sets the number of rows in the grid")]
        public int Rows
        {
            set
            {
                w_iconGrid.Rows = value;
            }

            get
            {
                return w_iconGrid.Rows;
            }
        }

        [Category("Common Properties")]
        [Description("Gets or sets the number of columns in the grid")]
        public int Columns
        {
            set
            {
                w_iconGrid.Columns = value;
            }

            get
            {
                return w_iconGrid.Columns;
            }
        }

        public void AddIconButton(IconButton button)
        {
            this.AddIconButton(button, false);
        }

        /// <summary>
        /// With addToFront the button goes to position 0 in the grid, but the list always gets it
        /// at the end; a later Sort reorders the grid from the list.
        /// </summary>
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

        public void Sort()
        {
            // Sort the local list
            m_buttons.Sort();

            // Now, re-add all buttons to the grid, in order
            foreach (IconButton button in m_buttons)
            {
                // Removing and then appending each button in sorted order leaves them in list
                // order: a grid of B, A with the list sorted to A, B becomes B, A after moving A,
                // then A, B after moving B. Other grid children stay ahead of them.
                w_iconGrid.Children.Remove(button);
                w_iconGrid.Children.Add(button);
            }
        }

        /// <summary>
        /// Sort orders this list, not the grid, using the default comparer for IconButton.
        /// </summary>
        private List<IconButton> m_buttons = new List<IconButton>();
    }
}
