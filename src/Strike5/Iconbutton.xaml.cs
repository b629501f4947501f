/*
 * Draws a 72x72 button that shows an icon bitmap, or a reset background when no icon is set.
 * Event_Click and a right-button release both raise Click, and the release also opens a non-empty
 * context menu. Event_ResetButton_Click raises Reset_Click from a reset button that appears on
 * hover only when ShowReset and enabled are set and an icon is present. Buttons compare by tooltip
 * text so lists of them can be sorted, and the static Resize and GetFinishedIcon produce centred
 * 72x72 bitmaps on a transparent background.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System;
using System.Drawing;


using Microsoft.Win32;

using Zalvazo;
using Zalvazo.Branding;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.CustomArgs;

namespace Strike5
{
	public partial class IconButton : UserControl, IComparable
	{
		/// <summary>
		/// Target size shared by every button, by Resize, and by the blank background canvas.
		/// </summary>
		private static int ImageWidth = 72;
		private static int ImageHeight = 72;

		private bool m_enabled = true;
		private bool m_selected = false;
		
		/// <summary>
		/// One EventArgs instance is reused for every Click and Reset_Click invocation.
		/// </summary>
		private EventArgs m_eventArgs = new EventArgs();
		/// <summary>
		/// Backing delegates for the custom event accessors; they are null while nothing is
		/// subscribed and are checked before being invoked.
		/// </summary>
		private EventHandler m_handler = null;
		private EventHandler m_resetHandler = null;

		/// <summary>
		/// Created once in the constructor; GetFinishedIcon clones it, so the original is never
		/// drawn on.
		/// </summary>
		private Bitmap m_blankBackground = null;
		private Bitmap m_resetBackground = null;
		private Bitmap m_displayIcon = null;
		private bool m_showReset = false;

		public IconButton()
		{
			InitializeComponent();
			m_blankBackground = new Bitmap(ImageWidth, ImageHeight);
			Graphics g = System.Drawing.Graphics.FromImage(m_blankBackground);
			g.Clear(System.Drawing.Color.Transparent);
			g.Dispose();
			// The reset button starts hidden, and only Event_MouseEnter makes it visible.
			w_resetButton.Visibility = Visibility.Collapsed;
		}

		// Methods /////////////////////////////////////////////////////////////////

		public override string ToString()
		{
			// Non-string tooltips and missing tooltips both yield an empty string, so such buttons
			// sort equal to each other.
			string text = "";
			if (ToolTip != null && ToolTip is string)
			{
				text = ToolTip as string;
			}
			return text;
		}

		/// <summary>
		/// Orders buttons by the culture-sensitive String.Compare of their tooltip text; a null or
		/// non-IconButton argument compares as equal (0).
		/// </summary>
		public int	CompareTo(Object compareObject)
		{
			string thisStr = this.ToString();
			IconButton compareButton = compareObject as IconButton;
			if (compareButton == null)
				return 0;
			string compareStr = compareButton.ToString();

			return String.Compare(thisStr, compareStr);
		}

		// Add event handler for button click event
		public event EventHandler Click
		{
			add { m_handler += value; }
			remove { m_handler -= value; }
		}

		// Add event handler for reset click event
		public event EventHandler Reset_Click
		{
			add { m_resetHandler += value; }
			remove { m_resetHandler -= value; }
		}

		// Properties /////////////////////////////////////////////////////////////////

		public object ToolTip
		{
			get
			{
				return base.ToolTip;
			}
			// This property hides the base ToolTip; the setter turns an empty string into null so
			// that no blank tooltip is displayed.
			set
			{
				base.ToolTip = value;
				if (value is string)
				{
					string text = value as string;
					if (String.IsNullOrEmpty(text))
					{
						base.ToolTip = null;
					}
				}
			}
		}

		static public Bitmap Resize(Bitmap bitmap)
		{
			// Resize the programming icon image to target size 
			Bitmap resized = ImageHelpers.Resize(bitmap, ImageWidth, ImageHeight, ImageHelpers.ResizeFlags.ExpandToSize | ImageHelpers.ResizeFlags.PreserveAspectRatio);

			// Create new image centered in the middle of the background
			Bitmap centered = new Bitmap(ImageWidth, ImageHeight);
			// The spare width and height are halved with >>1 to centre the image; for a resized
			// 72x48 image, x = 0 and y = 24, giving a draw offset of (0, 12).
			int x = centered.Width - resized.Width;
			int y = centered.Height - resized.Height;
			Graphics g = System.Drawing.Graphics.FromImage(centered);
			g.Clear(System.Drawing.Color.Transparent);
			g.DrawImage(resized, x >> 1, y >> 1, resized.Width, resized.Height);
			g.Dispose();

			return centered;
		}

		/// <summary>
		/// Draws the icon centred on a copy of the transparent canvas; for a 60x60 icon the offset
		/// is (6, 6). With no icon set, the result is a blank 72x72 bitmap.
		/// </summary>
		public Bitmap GetFinishedIcon()
		{
			// Draw selected control unit image over blank background image
			Bitmap bitmap = (Bitmap)this.m_blankBackground.Clone();
			// Fixes the output bitmap's resolution metadata at 96 dpi.
			bitmap.SetResolution(96, 96);
			Graphics g = System.Drawing.Graphics.FromImage(bitmap);
			if (this.m_displayIcon != null)
			{
				int x = ImageWidth - m_displayIcon.Width;
				int y = ImageHeight - m_displayIcon.Height;
				g.DrawImage(m_displayIcon, x >> 1, y >> 1, m_displayIcon.Width, m_displayIcon.Height);
			}
			g.Dispose();
			return bitmap;
		}

		// Properties ///////////////////////////////////////////////////////////////////////////

		[System.ComponentModel.Category("Icon Button"), System.ComponentModel.Description("Shows the buttons selected state")]
		public bool IsSelected
		{
			// Hidden rather than Collapsed keeps the selection marker's layout space when it is
			// not shown.
			get
			{ return m_selected; }
			set
			{
				m_selected = value;
				if (m_selected)
					w_selected.Visibility = Visibility.Visible;
				else
					w_selected.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Hides the base IsEnabled and only changes opacity (full or 25%). Disabling also clears
		/// the tooltip, so re-enabling does not bring it back, and closes the reset button;
		/// Event_MouseEnter checks this flag before showing the reset button.
		/// </summary>
		public bool IsEnabled
		{
			get
			{ return m_enabled; }
			set
			{
				m_enabled = value;
				if (m_enabled)
				{
					Opacity = 1.0;
				}
				else
				{
					Opacity = 0.25;
					this.ToolTip = null;
					w_resetButton.Visibility = System.Windows.Visibility.Collapsed;
				}
			}
		}

		public Bitmap ResetBackground
		{
			get
			{
				return m_resetBackground;
			}

			// The reset background is displayed only while no icon is set; otherwise it is stored
			// and shown later when Icon is set to null.
			set
			{
				m_resetBackground = value;
				if (m_displayIcon == null && m_resetBackground != null)
				{
					w_iconImage.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(m_resetBackground);
					w_iconImage.Width = m_resetBackground.Width;
					w_iconImage.Height = m_resetBackground.Height;
				}
			}
		}

		[System.ComponentModel.Category("Icon Button"), System.ComponentModel.Description("Sets the icon in the button")]
		public Bitmap Icon
		{
			get
			{
				return m_displayIcon;
			}
			// There are three cases: an icon shows at its own size; no icon shows the reset
			// background if one exists; and with neither, the image is cleared and sized 0x0.
			set
			{
				m_displayIcon = value;
				if (m_displayIcon == null)
				{
					if (m_resetBackground != null)
					{
						w_iconImage.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(m_resetBackground);
						w_iconImage.Width = m_resetBackground.Width;
						w_iconImage.Height = m_resetBackground.Height;
					}
					else
					{
						w_iconImage.Source = null;
						w_iconImage.Width = 0;
						w_iconImage.Height = 0;
					}
				}
				else
				{
					w_iconImage.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(m_displayIcon);
					w_iconImage.Width = m_displayIcon.Width;
					w_iconImage.Height = m_displayIcon.Height;
				}
			}
		}

		[System.ComponentModel.Category("Icon Button"), System.ComponentModel.Description("When this is set to true the reset button appears in the top left of the IconButton. When the reset button is pressed the event Reset_Click is fired. It is up to the handler sat on the other end of the event to perform the reset operation.")]
		public bool ShowReset
		{
			get
			{
				return m_showReset;
			}
			// Read only in Event_MouseEnter, so a change made while the pointer is over the button
			// takes effect on the next enter.
			set
			{
				m_showReset = value;
			}
		}

		// Event handlers //////////////////////////////////////////////////////////////////

		void Event_Click(object sender, RoutedEventArgs e)
		{
			if (m_handler != null)
			{
				m_handler(this, m_eventArgs);
			}
		}

		void Event_ResetButton_Click(object sender, RoutedEventArgs e)
		{
			if (m_resetHandler != null)
			{
				m_resetHandler(this, m_eventArgs);
			}
		}

		/// <summary>
		/// The reset button appears only when reset is enabled, the button is enabled and an icon
		/// is set.
		/// </summary>
		void Event_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (m_showReset && m_enabled && m_displayIcon != null)
			{
				w_resetButton.Visibility = System.Windows.Visibility.Visible;
			}
		}

		void Event_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			w_resetButton.Visibility = System.Windows.Visibility.Collapsed;
		}

		/// <summary>
		/// A right-button release first raises Click, the same as a left click, and then opens the
		/// context menu only if it has at least one item.
		/// </summary>
		void Event_ButtonRightMouseButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (m_handler != null)
			{
				m_handler(this, m_eventArgs);
			}

			// Display the context menu if it exists
			if (this.ContextMenu != null && this.ContextMenu.Items.Count > 0)
			{
				this.ContextMenu.IsOpen = true;
			}
		}
	}
}
