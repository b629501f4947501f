/*
 * Shows the commands assigned to twelve fixed buttons for one shift of a profile.
 * UpdateTftGridButtons first blanks and disables every button, then walks the shift's assignment
 * list and passes each entry, by its Hid, to the matching button. That button stores a
 * ButtonInformation in its Tag and shows the command's icon or a blue background. A click raises
 * CommandSelected with that Tag, and a reset clears the icon and detaches the image stored for the
 * button's command.
 */
namespace Strike7
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;

    using System.Windows;
    using System.Windows.Controls.Primitives;

    using Zalvazo;
    using SaiNode;
    using SaiNode.Schema.SD;

    using Zalvazo.ProfileControl;

    /// <summary>
    /// Interaction logic for TftIconGrid.xaml
    /// </summary>
    public partial class TftIconGrid : UserControl
    {
        public event EventHandler<CommandSelectedEventArgs> CommandSelected;

        public UIElementCollection Children
        {
            get
            {
                return w_tftIconGrid.Children;
            }
        }

        public TftIconGrid()
        {
            InitializeComponent();
        }

        public void UpdateTftGridButtons(Shift shift)
        {
            // Looks up the assignment list anywhere beneath the shift by its tag; the loop below
            // reads its entries as ControlButton.
            AssignmentList shiftAssignmentList = shift.FindChildRecursive(AssignmentList.StaticTag) as AssignmentList;

            // Reset all buttons first
            ResetIconButton(w_tftButton1, false);
            // These calls pass false, so every button ends up disabled and blank unless an
            // assignment below enables it; a button whose Hid is absent from the list stays that
            // way.
            ResetIconButton(w_tftButton2, false);
            ResetIconButton(w_tftButton3, false);
            ResetIconButton(w_tftButton4, false);
            ResetIconButton(w_tftButton5, false);
            ResetIconButton(w_tftButton6, false);
            ResetIconButton(w_tftButton7, false);
            ResetIconButton(w_tftButton8, false);
            ResetIconButton(w_tftButton9, false);
            ResetIconButton(w_tftButton10, false);
            ResetIconButton(w_tftButton11, false);
            ResetIconButton(w_tftButton12, false);

            // Now, for each button in the shift, assign it to the correct button
            foreach (ControlButton hidButton in shiftAssignmentList)
            {
                if (hidButton == null)
                    continue;

                // The twelve Hid values map in order to buttons 1 to 12 and any other Hid is
                // ignored; if two entries share a Hid, the later one overwrites the earlier
                // assignment.
                switch (hidButton.Hid)
                {
                    case 0xFF000001:
                        AssignHidButtonToIconButton(hidButton, w_tftButton1);
                        break;

                    case 0xFF000002:
                        AssignHidButtonToIconButton(hidButton, w_tftButton2);
                        break;

                    case 0xFF000003:
                        AssignHidButtonToIconButton(hidButton, w_tftButton3);
                        break;

                    case 0xFF000004:
                        AssignHidButtonToIconButton(hidButton, w_tftButton4);
                        break;

                    case 0xFF000005:
                        AssignHidButtonToIconButton(hidButton, w_tftButton5);
                        break;

                    case 0xFF000006:
                        AssignHidButtonToIconButton(hidButton, w_tftButton6);
                        break;

                    case 0xFF000007:
                        AssignHidButtonToIconButton(hidButton, w_tftButton7);
                        break;

                    case 0xFF000008:
                        AssignHidButtonToIconButton(hidButton, w_tftButton8);
                        break;

                    case 0xFF000009:
                        AssignHidButtonToIconButton(hidButton, w_tftButton9);
                        break;

                    case 0xFF00000A:
                        AssignHidButtonToIconButton(hidButton, w_tftButton10);
                        break;

                    case 0xFF00000B:
                        AssignHidButtonToIconButton(hidButton, w_tftButton11);
                        break;

                    case 0xFF00000C:
                        AssignHidButtonToIconButton(hidButton, w_tftButton12);
                        break;
                }
            }
        }

        /// <summary>
        /// Clears selection, Tag and icon and restores the blue background; enabled decides whether
        /// the blank button can still be clicked.
        /// </summary>
        private void ResetIconButton(IconButton button, bool enabled)
        {
            button.IsSelected = false;
            button.Tag = null;
            button.Colour = IconButton.BackgroundColour.Blue;
            button.Icon = null;
            button.IsEnabled = enabled;
        }

        /// <summary>
        /// The button is enabled only when ButtonInformation yields a command directly and the role
        /// is not Auto. A command found through the fallback endpoint still gets its tooltip and
        /// icon, but the button stays disabled. With no command at all, or with an Auto role, the
        /// button is disabled, keeps its earlier look, and its Tag still holds the
        /// ButtonInformation.
        /// </summary>
        private void AssignHidButtonToIconButton(ControlButton hidButton, IconButton iconButton)
        {
            iconButton.Tag = null;
            ButtonInformation buttonInformation = new ButtonInformation(hidButton, iconButton);
            Command command = buttonInformation.Command;
            iconButton.Tag = buttonInformation;
            iconButton.IsEnabled = true;
            if (command == null)
            {
                ControlProgrammable endpoint = hidButton.RoleFallbackEndPoint;
                if (endpoint != null)
                    command = ProfileOperations.FindCommand(endpoint.Command(1));

                iconButton.IsEnabled = false;
            }

            if (command == null)
            {
                iconButton.IsEnabled = false;
                return;
            }

            else if (hidButton.RoleType == PersistRole.EnumRoleType.Auto)
            {
                iconButton.IsEnabled = false;
                return;
            }

            AssignCommandToIconButton(command, iconButton);
        }

        public void AssignCommandToIconButton(Command command, IconButton button)
        {
            // Set the icon itself. If there's no icon, set the button to blue
            button.ToolTip = command.Name;
            // Turns the command's Icon id into a bitmap; a null result selects the plain blue
            // background instead of an image.
            System.Drawing.Bitmap icon = ProfileOperations.GetBitmapFromBlast(command.Icon);
            if (icon != null)
            {
                button.Colour = IconButton.BackgroundColour.None;
                button.Icon = icon;
            }
            else
            {
                button.Colour = IconButton.BackgroundColour.Blue;
                button.Icon = null;
            }
        }

        private void Event_TftIcon_Click(object sender, EventArgs e)
        {
            IconButton button = sender as IconButton;

            // Ensure we don't crash
            if (button == null)
                return;

            // The Tag may be null or not a ButtonInformation, in which case listeners receive args
            // whose ButtonInfo is null.
            if (CommandSelected != null)
                CommandSelected(this, new CommandSelectedEventArgs(button.Tag as ButtonInformation));
        }

        private void Event_TftIcon_Reset(object sender, EventArgs e)
        {
            IconButton button = sender as IconButton;

            if (button == null)
                return;

            // The look is reset before any profile change, so the button turns blue even when its
            // Tag holds no ButtonInformation or no command.
            button.Colour = IconButton.BackgroundColour.Blue;
            button.Icon = null;

            ButtonInformation buttonInfo = button.Tag as ButtonInformation;
            if (buttonInfo != null)
            {
                Command command = buttonInfo.Command;
                if (command != null)
                {
                    // The icon id is read before RemoveBlastFromCommand so that the list removal
                    // gets the id the command held before that call.
                    Guid oldBlastGuid = command.Icon;

                    ProfileOperations.RemoveBlastFromCommand(command);

                    ProfileOperations.TryRemoveBlastFromBlastList(oldBlastGuid);
                }
            }
        }
    }

    /// <summary>
    /// Carries the clicked button's ButtonInformation, possibly null, which cannot change after
    /// construction.
    /// </summary>
    public class CommandSelectedEventArgs : EventArgs
    {
        public ButtonInformation ButtonInfo
        {
            get
            {
                return m_buttonInfo;
            }
        }

        public CommandSelectedEventArgs(ButtonInformation buttonInformation)
        {
            m_buttonInfo = buttonInformation;
        }

        private ButtonInformation m_buttonInfo;
    }
}
