/*
 * Shows one panel button as an icon drawn over a coloured background bitmap, and reports left and
 * right clicks plus clicks on a small reset control through its own events. The Icon and Colour
 * setters write straight into the XAML image elements. GetFinishedIcon composes the same two
 * bitmaps into one 97x72 image. Tooltip text also acts as the sort key, so a collection of buttons
 * can be ordered by name. The reset control only appears while the pointer is over an enabled
 * button whose ShowReset is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing;
using System.ComponentModel;

using Zalvazo.Helpers;

namespace Strike7
{
    // Provide CompareTo so that the collection can be sorted
    public partial class IconButton : System.IComparable
    {
        /// <summary>
        /// None has no case in the Colour setter, so it falls to the default branch and uses the
        /// transparent blank background.
        /// </summary>
        public enum BackgroundColour
        {
            None,
            Blue,
            Green,
            Yellow,
            Red,
            Purple,
            Silver,
        }

        private bool m_enabled = true;
        private bool m_selected = false;
        /// <summary>
        /// One EventArgs instance is shared by every raise of Click and Reset_Click.
        /// </summary>
        private EventArgs m_eventArgs   = new EventArgs();

        /// <summary>
        /// 97x72 is the canvas size used by Resize, the blank background and GetFinishedIcon.
        /// </summary>
        private static int ImageWidth = 97;
        private static int ImageHeight = 72;

        private event EventHandler m_ClickEvent;
        private event EventHandler m_ResetButtonClickEvent;

        /// <summary>
        /// Transparent bitmap made in the constructor; it serves as the None background and is
        /// cloned as the base of every finished icon.
        /// </summary>
        private Bitmap m_blankBackground;
        private Bitmap m_displayIcon;
        private Bitmap m_backgroundBitmap;
        private BackgroundColour m_colour;
        private bool m_showReset;

        public bool CanDrag
        {
            get
            {
                // Returns false while the pointer is over the reset control, so a press there can
                // be told apart from the start of a drag.
                return w_resetButton.IsMouseOver == false;
            }
        }

        public bool IsEnabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;

                if (m_enabled)
                {
                    Opacity = 1.0;
                }
                else
                {
                    // Disabling dims the button and clears its tooltip and reset control; enabling
                    // again only restores opacity, so the tooltip must be set again by the caller.
                    Opacity = 0.25;
                    ToolTip = null;
                    w_resetButton.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        [Description("Shows the buttons selected state")]
        [Category("Icon Button")]
        public bool IsSelected
        {
            get { return m_selected; }
            set
            {
                m_selected = value;

                if (m_selected)
                {
                    w_selected.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden keeps the marker's layout space, whereas Collapsed would remove it.
                    w_selected.Visibility = Visibility.Hidden;
                }
            }
        }
        public event EventHandler Click
        {
            add { m_ClickEvent += value; }
            remove { m_ClickEvent -= value; }
        }
        public event EventHandler Reset_Click
        {
            add { m_ResetButtonClickEvent += value; }
            remove { m_ResetButtonClickEvent -= value; }
        }

        [Description("Sets the icon in the button")]
        [Category("Icon Button")]
        public Bitmap Icon
        {
            get { return m_displayIcon; }
            set
            {
                m_displayIcon = value;

                if (m_displayIcon == null)
                {
                    // A null icon shrinks the image element to 0x0; otherwise the element takes
                    // the bitmap's pixel size.
                    w_iconImage.Source = null;
                    w_iconImage.Width = 0;
                    w_iconImage.Height = 0;
                }
                else
                {
                    w_iconImage.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(m_displayIcon);
                    w_iconImage.Width = m_displayIcon.Width;
                    w_iconImage.Height = m_displayIcon.Height;
                }
            }

        }

        [Category("Icon Button")]
        [Description("Sets the background colour of the button")]
        public BackgroundColour Colour
        {
            get { return m_colour; }
            set
            {
                m_colour = value;
                System.Windows.Media.ImageSource backgroundImage = null;

                switch (m_colour)
                {
                    case BackgroundColour.Blue:
                        m_backgroundBitmap = Strike7.Components.IconButton.Resources.Blue;
                        break;
                    case BackgroundColour.Green:
                        m_backgroundBitmap = Strike7.Components.IconButton.Resources.Green;
                        break;
                    case BackgroundColour.Red:
                        m_backgroundBitmap = Strike7.Components.IconButton.Resources.Red;
                        break;
                    case BackgroundColour.Yellow:
                        m_backgroundBitmap = Strike7.Components.IconButton.Resources.Yellow;
                        break;
                    case BackgroundColour.Purple:
                        m_backgroundBitmap = Strike7.Components.IconButton.Resources.Purple;
                        break;
                    case BackgroundColour.Silver:
                        m_backgroundBitmap = Strike7.Components.IconButton.Resources.Silver;
                        break;
                    default:
                        m_backgroundBitmap = m_blankBackground;
                        break;
                }

                // The template is looked up and reapplied on every colour change; FindResource
                // throws if the key is not found.
                w_button.Template = ((System.Windows.Controls.ControlTemplate)(this.FindResource("ButtonControlTemplate2_FullHitTest")));

                backgroundImage = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(m_backgroundBitmap);

                w_background.Source = backgroundImage;
                // The element's size comes from the converted source, not from the bitmap's pixel
                // size.
                w_background.Width = backgroundImage.Width;
                w_background.Height = backgroundImage.Height;
            }
        }

        [Category("Icon Button")]
        [Description("When this is set to true the reset button appears in the top left of the IconButton. When the reset button is pressed the event Reset_Click is fired. It is up to the handler sat on the other end of the event to perform the reset operation.")]
        public bool ShowReset
        {
            get { return m_showReset; }
            set
            {
                // Only stored here; it is read in Event_MouseEnter when the pointer enters.
                m_showReset = value;
            }
        }

        public IconButton()
        {
            InitializeComponent();
            m_blankBackground = new Bitmap(ImageWidth, ImageHeight);

            Graphics backgroundGraphics = Graphics.FromImage(m_blankBackground);
            backgroundGraphics.Clear(System.Drawing.Color.Transparent);
            backgroundGraphics.Dispose();

            m_backgroundBitmap = m_blankBackground;
            // The reset control starts collapsed and appears only on mouse enter.
            this.w_resetButton.Visibility = System.Windows.Visibility.Collapsed;
        }

        public override string ToString()
        {
            // Format the tooltip name 
            string s = "";

            // A tooltip that is not a string, such as a UI element, yields an empty string here.
            if (ToolTip != null)
            {
                if (ToolTip is string)
                {
                    s = ToolTip as string;
                }
            }

            return s;
        }

        public int CompareTo(Object compareObject)
        {
            // Sort be tooltip
            string s = ToString();

            IconButton compareButton = compareObject as IconButton;

            if (compareButton == null)
            {
                // Any other object compares as equal, so mixed collections still sort without
                // throwing.
                return 0;
            }

            string c = compareButton.ToString();

            // Culture-aware comparison of tooltip text, e.g. "Alpha" against "Beta" gives a
            // negative result.
            return string.Compare(s, c);
        }

        public new object ToolTip
        {
            get
            {
                return base.ToolTip;
            }
            set
            {
                base.ToolTip = value;

                // An empty string is stored as null, so an empty tooltip and a null tooltip both
                // read back as null.
                if (value is string)
                {
                    string s = value as string;
                    if (string.IsNullOrEmpty(s))
                    {
                        base.ToolTip = null;
                    }
                }
            }
        }

        public static Bitmap Resize(Bitmap bitmap)
        {
            // The helper scales the source with the Aspect and Shrinkage flags, and the result is
            // then centred on a transparent 97x72 canvas.
            Bitmap resized = Zalvazo.Helpers.ImageHelpers.Resize(bitmap, ImageWidth, ImageHeight, Zalvazo.Helpers.ImageHelpers.ResizeFlags.Aspect | Zalvazo.Helpers.ImageHelpers.ResizeFlags.Shrinkage);

            Bitmap background = new Bitmap(ImageWidth, ImageHeight);
            int x = (background.Width) - (resized.Width);
            int y = (background.Height) - (resized.Height);

            Graphics backgroundGraphics = Graphics.FromImage(background);
            backgroundGraphics.Clear(System.Drawing.Color.Transparent);
            // If Resolution is removed from bitmap when saved then the unscaled
            // image would be squished. We need to keep track of the resolution
            // and render the image at the proper resolution.
            backgroundGraphics.DrawImage(resized, (x >> 1), (y >> 1), resized.Width, resized.Height);
            backgroundGraphics.Dispose();

            return background;
        }

        public Bitmap GetFinishedIcon()
        {
            // The clone keeps the blank canvas at 97x72, and the caller owns the returned bitmap.
            Bitmap finishedBitmap = (Bitmap)m_blankBackground.Clone();

            // Need to match this!
            // Force all to the same resolution
            finishedBitmap.SetResolution(96, 96);

            Graphics graphics = Graphics.FromImage(finishedBitmap);

            if (m_backgroundBitmap != null)
            {
                // The background is centred the same way as in Resize, and the icon is drawn after
                // it so it lands on top.
                int x = (ImageWidth - m_backgroundBitmap.Width) >> 1;
                int y = (ImageHeight - m_backgroundBitmap.Height) >> 1;
                graphics.DrawImage(m_backgroundBitmap, x, y, m_backgroundBitmap.Width, m_backgroundBitmap.Height);
            }

            if (m_displayIcon != null)
            {
                int x = (ImageWidth - m_displayIcon.Width) >> 1;
                int y = (ImageHeight - m_displayIcon.Height) >> 1;
                graphics.DrawImage(m_displayIcon, x, y, m_displayIcon.Width, m_displayIcon.Height);
            }
            graphics.Dispose();

            return finishedBitmap;
        }

        private void Event_Click(object sender, RoutedEventArgs e)
        {
            if (m_ClickEvent != null)
            {
                // The control itself is the sender, so handlers can find the button, for example
                // through its Tag.
                m_ClickEvent(this, m_eventArgs);
            }
        }

        private void Event_ResetButton_Click(object sender, RoutedEventArgs e)
        {

            if (m_ResetButtonClickEvent != null)
            {
                m_ResetButtonClickEvent(this, m_eventArgs);
            }
        }

        private void Event_MouseEnter(object sender, MouseEventArgs e)
        {
            // Both conditions are checked on every enter, so turning ShowReset on takes effect at
            // the next hover.
            if (m_showReset && m_enabled)
            {
                this.w_resetButton.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void Event_MouseLeave(object sender, MouseEventArgs e)
        {
            // Always collapses the control, whatever ShowReset is.
            this.w_resetButton.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void Event_ButtonRightMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right-button release raises Click too, so handlers run before the context menu
            // opens. The menu opens only when it exists and has at least one item.
            if (m_ClickEvent != null)
            {
                m_ClickEvent(this, m_eventArgs);
            }

            if (ContextMenu != null && ContextMenu.Items.Count > 0)
            {
                ContextMenu.IsOpen = true;
            }
        }
    }
}
