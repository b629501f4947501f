/*
 * Hosts twelve fixed icon buttons and maps them to indexes 0 to 11 and back. When the template is
 * applied, each button gets its own empty AppLaunchItem through an IconButtonAppLaunchStitch,
 * which the click and reset handlers recover from the button's Tag. A click on a stitched button
 * raises IconButtonSelected with the button as sender. A reset clears that button's programming
 * and raises IconButtonReset, with the grid as sender, only when something was actually cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Strike5.Components.Launcher;
using Zalvazo;

namespace Strike5
{
    /// <summary>
    /// Interaction logic for ProgramIconGrid.xaml
    /// </summary>
    public partial class ProgramIconGrid : UserControl
    {
        /// <summary>
        /// A single shared, empty EventArgs instance is passed with both events instead of a new
        /// one per raise.
        /// </summary>
        private EventArgs m_eventArgs = new EventArgs();

        public event EventHandler<EventArgs> IconButtonSelected;

        public event EventHandler<EventArgs> IconButtonReset;

        public ProgramIconGrid()
        {
            this.InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The stitches are not stored; each stays reachable through its button's Tag and its
            // item's event subscriptions. A repeat OnApplyTemplate replaces every button's stitch
            // and item with new empty ones.
            new IconButtonAppLaunchStitch(this.w_tftButton1, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton2, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton3, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton4, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton5, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton6, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton7, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton8, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton9, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton10, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton11, new AppLaunchItem());
            new IconButtonAppLaunchStitch(this.w_tftButton12, new AppLaunchItem());
        }

        public int GetIndex(IconButton button)
        {
            // Matching is by Name, not by reference: any IconButton whose Name equals
            // w_tftButton5's returns 4, and a button matching none returns -1.
            if (button.Name == this.w_tftButton1.Name)
            {
                return 0;
            }

            if (button.Name == this.w_tftButton2.Name)
            {
                return 1;
            }

            if (button.Name == this.w_tftButton3.Name)
            {
                return 2;
            }

            if (button.Name == this.w_tftButton4.Name)
            {
                return 3;
            }

            if (button.Name == this.w_tftButton5.Name)
            {
                return 4;
            }

            if (button.Name == this.w_tftButton6.Name)
            {
                return 5;
            }

            if (button.Name == this.w_tftButton7.Name)
            {
                return 6;
            }

            if (button.Name == this.w_tftButton8.Name)
            {
                return 7;
            }

            if (button.Name == this.w_tftButton9.Name)
            {
                return 8;
            }

            if (button.Name == this.w_tftButton10.Name)
            {
                return 9;
            }

            if( button.Name == this.w_tftButton11.Name )
            {
                return 10;
            }

            if( button.Name == this.w_tftButton12.Name )
            {
                return 11;
            }

            return -1;
        }

        public IconButton GetButton(int index)
        {
            // Inverse of GetIndex: 0 gives w_tftButton1 and 11 gives w_tftButton12; negative or
            // larger indexes give null.
            switch (index)
            {
                case 0:
                    return this.w_tftButton1;
                case 1:
                    return this.w_tftButton2;
                case 2:
                    return this.w_tftButton3;
                case 3:
                    return this.w_tftButton4;
                case 4:
                    return this.w_tftButton5;
                case 5:
                    return this.w_tftButton6;
                case 6:
                    return this.w_tftButton7;
                case 7:
                    return this.w_tftButton8;
                case 8:
                    return this.w_tftButton9;
                case 9:
                    return this.w_tftButton10;
                case 10:
                    return this.w_tftButton11;
                case 11:
                    return this.w_tftButton12;
            }

            return null;
        }

        public System.Drawing.Bitmap ResetBackground
        {
            // Write-only; the same bitmap instance is assigned to all twelve buttons.
            set
            {
                this.w_tftButton1.ResetBackground = value;
                this.w_tftButton2.ResetBackground = value;
                this.w_tftButton3.ResetBackground = value;
                this.w_tftButton4.ResetBackground = value;
                this.w_tftButton5.ResetBackground = value;
                this.w_tftButton6.ResetBackground = value;
                this.w_tftButton7.ResetBackground = value;
                this.w_tftButton8.ResetBackground = value;
                this.w_tftButton9.ResetBackground = value;
                this.w_tftButton10.ResetBackground = value;
                this.w_tftButton11.ResetBackground = value;
                this.w_tftButton12.ResetBackground = value;
            }
        }

        public UIElementCollection Children
        {
            get
            {
                // Exposes the panel's live child collection, so callers can add or remove elements
                // directly.
                return this.w_programIconGrid.Children;
            }
        }

        private void Event_IconButton_Click(object sender, EventArgs e)
        {
            IconButton button = (sender as IconButton);
            if (button == null)
            {
                return;
            }

            // Buttons without a stitch in Tag are ignored, so unstitched buttons raise nothing.
            IconButtonAppLaunchStitch stitch = button.Tag as IconButtonAppLaunchStitch;
            if (stitch == null)
            {
                return;
            }

            if (this.IconButtonSelected != null)
            {
                // The button is the sender, so a subscriber can pass it to GetIndex to learn the
                // slot.
                this.IconButtonSelected( button, m_eventArgs);
            }
        }

        private void Event_IconButton_Reset(object sender, EventArgs e)
        {
            bool programChanged = false;
            IconButton button = (sender as IconButton);
            if (button == null)
            {
                return;
            }

            IconButtonAppLaunchStitch stitch = button.Tag as IconButtonAppLaunchStitch;
            if (stitch == null)
            {
                return;
            }

            // Whether anything gets cleared must be recorded before SetProgramming(String.Empty)
            // overwrites the programming string.
            if (!String.IsNullOrEmpty(stitch.Programming))
            {
                programChanged = true;
            }
            stitch.SetProgramming(String.Empty);

            // Only propagate event when changes have been made, it may be that the selected
            // program was already set to empty and user did some fiddling and then decided to
            // leave it as empty.
            if ((programChanged) && (this.IconButtonReset != null))
            {
                // Unlike IconButtonSelected, this passes the grid rather than the button as
                // sender, so subscribers cannot tell from the arguments which slot was reset.
                this.IconButtonReset( this, m_eventArgs );
            }
        }
    }
}
