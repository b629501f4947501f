/*
 * Hosts twelve fixed icon buttons, each paired with an app-launch item when the template is
 * applied. Callers map between a button and its position 0 to 11 through GetIndex and GetButton.
 * Two events report on the buttons: one when a paired button is clicked, and one when a reset
 * clears a button that had programming. The private click and reset handlers do nothing for a
 * sender that is not an IconButton or whose Tag holds no launch stitch.
 */
namespace Strike7
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Icon List Control
    /// </summary>
    public partial class ProgramIconGrid : UserControl
    {
        /// <summary>
        /// Raised with the clicked button as sender; the shared m_eventArgs carries no data.
        /// </summary>
        public event EventHandler<EventArgs> IconButtonSelected;
        /// <summary>
        /// Raised with this grid as sender, and only when the reset button had non-empty
        /// programming before it was cleared.
        /// </summary>
        public event EventHandler<EventArgs> IconButtonReset;

        /// <summary>
        /// Exposes the inner grid's live child collection, so changes made through it act on the
        /// grid directly.
        /// </summary>
        public UIElementCollection Children
        {
            get
            {
                return w_programIconGrid.Children;
            }
        }

        public ProgramIconGrid()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each of the twelve buttons is paired with a new, empty launch item. The stitch
            // objects are not stored here; the handlers below look for a stitch only through each
            // button's Tag.
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton1, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton2, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton3, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton4, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton5, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton6, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton7, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton8, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton9, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton10, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton11, new Zalvazo.AppLaunchItem());
            new Components.Launcher.IconButtonAppLaunchStitch(w_tftButton12, new Zalvazo.AppLaunchItem());
        }

        public int GetIndex(IconButton button)
        {
            // Matches by the button's Name, not by reference, so any IconButton with the same Name
            // as the third button yields 2; results run 0 to 11 in button order.
            if (button.Name == w_tftButton1.Name)
                return 0;
            else if (button.Name == w_tftButton2.Name)
                return 1;
            else if (button.Name == w_tftButton3.Name)
                return 2;
            else if (button.Name == w_tftButton4.Name)
                return 3;
            else if (button.Name == w_tftButton5.Name)
                return 4;
            else if (button.Name == w_tftButton6.Name)
                return 5;
            else if (button.Name == w_tftButton7.Name)
                return 6;
            else if (button.Name == w_tftButton8.Name)
                return 7;
            else if (button.Name == w_tftButton9.Name)
                return 8;
            else if (button.Name == w_tftButton10.Name)
                return 9;
            else if (button.Name == w_tftButton11.Name)
                return 10;
            else if (button.Name == w_tftButton12.Name)
                return 11;
            // -1 means the name matched none of the twelve buttons.
            return -1;
        }

        public IconButton GetButton(int index)
        {
            if (index == 0)
                return w_tftButton1;
            else if (index == 1)
                return w_tftButton2;
            else if (index == 2)
                return w_tftButton3;
            else if (index == 3)
                return w_tftButton4;
            else if (index == 4)
                return w_tftButton5;
            else if (index == 5)
                return w_tftButton6;
            else if (index == 6)
                return w_tftButton7;
            else if (index == 7)
                return w_tftButton8;
            else if (index == 8)
                return w_tftButton9;
            else if (index == 9)
                return w_tftButton10;
            else if (index == 10)
                return w_tftButton11;
            else if (index == 11)
                return w_tftButton12;
            // Any index outside 0 to 11, negative ones included, gives null, so callers must check
            // the result before using it.
            return null;
        }

        private void Event_IconButton_Click(object sender, EventArgs e)
        {
            IconButton button = sender as IconButton;

            if (button == null)
                return;

            Components.Launcher.IconButtonAppLaunchStitch appLaunchStitch = button.Tag as Components.Launcher.IconButtonAppLaunchStitch;
            if (appLaunchStitch == null)
                return;

            if (IconButtonSelected != null)
            {
                IconButtonSelected(button, m_eventArgs);
            }
        }

        private void Event_IconButton_Reset(object sender, EventArgs e)
        {
            bool raiseEvent = false;

            IconButton button = sender as IconButton;

            if (button == null)
                return;

            Components.Launcher.IconButtonAppLaunchStitch appLaunchStitch = button.Tag as Components.Launcher.IconButtonAppLaunchStitch;
            if (appLaunchStitch == null)
                return;

            if (!string.IsNullOrEmpty(appLaunchStitch.Programming))
                raiseEvent = true;

            // Programming is cleared even when it was already empty. The event flag is taken
            // before this call so that it reflects the state before clearing.
            appLaunchStitch.SetProgramming(string.Empty);

            if (raiseEvent && IconButtonReset != null)
            {
                IconButtonReset(this, m_eventArgs);
            }
        }

        private EventArgs m_eventArgs = new EventArgs();
    }
}
