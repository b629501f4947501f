/*
 * Hosts the icon-programming tab for a device's TFT grid buttons. The user picks a grid button,
 * then gives its command an icon: a built-in or imported image plus a background colour. Profile
 * events refresh the shift-state radios, the grid and the shared command context menu. The setup
 * order matters: the constructor sets the balias before the shift radios are filled, and the
 * command menu is only populated when localisation strings are applied. The selected grid button's
 * ButtonInformation is the shared state that every icon, colour and menu action works on, and
 * nothing is programmed while it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.IO;
using System.Windows.Media.Animation;
using Zalvazo;
using Zalvazo.CustomArgs;
using Zalvazo.Helpers;
using Zalvazo.ProfileControl;
using Zalvazo.DeviceSeeds;
using Zalvazo.Interfaces;
using SD = SaiNode.Schema.SD;

namespace Strike7
{
    /// <summary>
    /// Interaction logic for TFTCommandIcons.xaml
    /// </summary>
    public partial class TftCommandIcons : System.Windows.Controls.UserControl
    {
        #region Members

        /// <summary>
        /// Write-only; the stored value is compared with Seeds.Instance.CurBalias in
        /// AssignShiftStatesToRadioButtons, which leaves the radios untouched when they differ.
        /// </summary>
        public Guid Balias 
        {
            set
            {
                m_balias = value; 
            }
        }

        /// <summary>
        /// One empty argument object, reused for every Save, Save As and Test broadcast.
        /// </summary>
        private NoArgs m_noArgs = new NoArgs();
        /// <summary>
        /// Marshals the shift-state selection handler onto the thread that owns the control.
        /// </summary>
        private Zalvazo.Helpers.Threading m_threadHelper = new Zalvazo.Helpers.Threading();
        private IProfileEvents m_profileEvents;
        private String m_importDirectory = Folders.Strike7ImageImportDirectory;
        /// <summary>
        /// Shift whose buttons the grid shows now; profile and control-data refreshes redraw the
        /// grid with it.
        /// </summary>
        private SD.Shift m_currentDisplayedShiftState;
        private ContextMenu m_commandMenu = new ContextMenu();
        /// <summary>
        /// Command menu item that carries the check mark now; cleared whenever the menu is rebuilt,
        /// because the old items are discarded.
        /// </summary>
        private MenuItem m_selectedMenuItem;
        private MenuItem m_contextMenuItemUnprogrammed;
        private MenuItem m_contextMenuItemFallback;
        /// <summary>
        /// Grid button chosen by Event_TftIconCommandSelected; every programming action targets it
        /// and returns early when it is null.
        /// </summary>
        private ButtonInformation m_selectedButtonInfo;
        private TabItem m_parentTabItem;
        /// <summary>
        /// Tab that was selected before this tab was shown; Event_EditCommands_Click switches back
        /// to it.
        /// </summary>
        private TabItem m_previousTabItem;
        private Guid m_balias;
        private List<SD.Command> m_commandList;
        
        #endregion


        #region Constructor & Destructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        public TftCommandIcons(Guid balias, TabItem header)
        {
            InitializeComponent();
            m_balias = balias;
            m_parentTabItem = header;

            // Each colour button carries its colour in Tag, which Event_BackgroundButton_Click
            // casts straight back, so any button wired to that handler needs a BackgroundColour
            // tag.
            w_blueButton.Tag = IconButton.BackgroundColour.Blue;
            w_greenButton.Tag = IconButton.BackgroundColour.Green;
            w_yellowButton.Tag = IconButton.BackgroundColour.Yellow;
            w_redButton.Tag = IconButton.BackgroundColour.Red;
            w_purpleButton.Tag = IconButton.BackgroundColour.Purple;
            w_silverButton.Tag = IconButton.BackgroundColour.Silver;
            w_blankButton.Tag = IconButton.BackgroundColour.None;
            m_profileEvents = Zalvazo.ProfileEvents.EventsInstance.Events;
            RegisterProfileEvents();
            // The command list is loaded here, but the menu items are only built later in
            // ApplyLocalizationStrings.
            m_commandList = ProfileOperations.GetAllCommands();
            m_commandMenu.FontFamily = this.FontFamily;
            // Must run after m_balias is set above, because it returns early unless the balias
            // matches the current one.
            AssignShiftStatesToRadioButtons();

            // The explicit IconButton type in foreach casts every grid child, so the grid must
            // hold only IconButtons or the cast throws.
            foreach (IconButton iconButton in w_tftIconGrid.Children)
            {
                if (iconButton != null)
                {
                    // All grid buttons share one ContextMenu instance, so rebuilding its items
                    // updates every button at once.
                    iconButton.ContextMenu = m_commandMenu;
                }
            }

            // A newly created directory is empty, so imported icons are only loaded when the
            // directory already exists.
            if (Directory.Exists(m_importDirectory))
            {
                LoadImportedIcons();
            }
            else
            {
                try
                {
                    Directory.CreateDirectory(m_importDirectory);
                }
                    
                catch (Exception)
                {
                    // Do not need to report the error to the user.
                    // We need to handle the case where we cannot create create the directory.
                }
            }

            // The tab stays hidden until Event_GenericViewButton receives the matching button tag
            // and reveals it.
            m_parentTabItem.Visibility = System.Windows.Visibility.Hidden;
        }


        /// <summary>
        /// Class Destructor
        /// </summary>
        ~TftCommandIcons()
        {
            // Runs only when the finaliser is called, detaching the six handlers registered in
            // RegisterProfileEvents.
            UnregisterProfileEvents();
        }

        #endregion


        #region Event Registration / Un-registration

        private void RegisterProfileEvents()
        {
            // Register for events that we must acknowledge
            m_profileEvents.NewProfileData.Register(Event_NewProfileData);
            // Each handler registered here has a matching Unregister call in
            // UnregisterProfileEvents, and both lists must stay in step.
            m_profileEvents.ControlDataChange.Register(Event_ControlDataChanged);
            m_profileEvents.ShiftStateSelectionChange.Register(Event_ShiftStateSelectionChanged);
            m_profileEvents.LanguageChanged.Register(Event_LanguageChanged);
            m_profileEvents.GenericViewButton.Register(Event_GenericViewButton);
            m_profileEvents.Command_SaveasProfile.Register(Event_ProfileSavedAs);
        }

        private void UnregisterProfileEvents()
        {
            // Unregister from events that we must acknowledge.
            m_profileEvents.NewProfileData.Unregister(Event_NewProfileData);
            m_profileEvents.ControlDataChange.Unregister(Event_ControlDataChanged);
            m_profileEvents.ShiftStateSelectionChange.Unregister(Event_ShiftStateSelectionChanged);
            m_profileEvents.LanguageChanged.Unregister(Event_LanguageChanged);
            m_profileEvents.GenericViewButton.Unregister(Event_GenericViewButton);
            m_profileEvents.Command_SaveasProfile.Unregister(Event_ProfileSavedAs);
        }
        #endregion

        #region Functions

        /// <summary>
        /// Gets called when the user control is displayed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Applying localisation here also rebuilds the command context menu for the first
            // time.
            ApplyLocalizationStrings();
        }
        
        #region Helper Functions

        /// <summary>
        /// Adds one button per file in the import directory; an exception, such as a file the
        /// Bitmap constructor cannot read, ends the loop, and buttons added before it stay.
        /// </summary>
        private void LoadImportedIcons()
        {
            try
            {
                string[] files = Directory.GetFiles(m_importDirectory);

                foreach (string file in files)
                {
                    // Imported icons go to the front of the icon list, ahead of the built-in ones.
                    AddIconButton(BuildImportedImageIconButon(file), true);
                }
            }

            catch(Exception)
            {
                // There is nothing we can fail with here since we can just continue without the imported icons.
            }
        }

        /// <summary>
        /// Builds an icon button with a reset control from an image file; the file path is kept in
        /// Tag so Event_RemoveImportedIcon can delete the same file.
        /// </summary>
        private IconButton BuildImportedImageIconButon(string file)
        {
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(file);

            // We need attached events for the sub icons.
            IconButton iconButton = new IconButton();
            iconButton.ShowReset = true;
            iconButton.Reset_Click += new System.EventHandler(Event_RemoveImportedIcon);
            iconButton.Icon = IconButton.Resize(image);
            // Disposed so the file is not kept locked, since the reset control deletes it.
            image.Dispose();
            iconButton.Tag = file;

            return iconButton;
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Used to apply localization strings to the user control.
        /// </summary>
        public void ApplyLocalizationStrings()
        {
            m_parentTabItem.Header = Pr0fileEditorForms.Localize.Programming.ToUpper();
            UpdateLoadedProfileText();
            // The command list is fetched again before the menu is rebuilt, so command names and
            // menu captions follow the new language.
            m_commandList = ProfileOperations.GetAllCommands();
            BuildCommandContextMenu();
            w_description.Content = Pr0fileEditorForms.Localize.Strike7CommandIconsTitle.ToUpper();
            w_selectMacroIconLabel.Content = Pr0fileEditorForms.Localize.SelectAnIcon.ToUpper();
            w_importImageButton.Content = Pr0fileEditorForms.Localize.ImportImage.ToUpper();
            w_saveButton.Content = Pr0fileEditorForms.Localize.Save.ToUpper();
            w_saveAsButton.Content = Pr0fileEditorForms.Localize.SaveAs.ToUpper();
            w_testButton.Content = Pr0fileEditorForms.Localize.Test.ToUpper();
            w_macrosLabel.Content = Pr0fileEditorForms.Localize.Macros.ToUpper();
            w_description.Content = Pr0fileEditorForms.Localize.Strike7CommandIconsTitle.ToUpper();
            w_editCommands.Content = Pr0fileEditorForms.Localize.EditCommands.ToUpper();

            // Help icon
            System.Drawing.Bitmap bm = Pr0fileEditorForms.Localize.Image_Strike7_TFTHelp;
            // The help image is shown at its bitmap's pixel width and height.
            w_help.Source = ImageHelpers.ConvertToBitmapSource(bm);
            w_help.Width = bm.Width;
            w_help.Height = bm.Height;
        }

        /// <summary>
        /// Used to add an icon button to the control.
        /// </summary>
        /// <param name="button"></param>
        public void AddIconButton(IconButton button)
        {
            // Adds the button at the end of the list.
            AddIconButton(button, false);
        }

        /// <summary>
        /// Used to add an icon button to the control.
        /// </summary>
        /// <param name="button"></param>
        /// <param name="addToFront"></param>
        public void AddIconButton(IconButton button, bool addToFront)
        {
            // Click is wired before the button is added, so every icon added through this method
            // programs the selected command when clicked.
            button.Click += new System.EventHandler(Event_IconButton_Click);
            w_iconList.AddIconButton(button, addToFront);
        }

        /// <summary>
        /// Used to remove an icon button from the user control.
        /// </summary>
        /// <param name="button"></param>
        public void RemoveIconButton(IconButton button)
        {
            w_iconList.RemoveIconButton(button);
        }
        #endregion

        #region Member Helper Functions

        private void UpdateLoadedProfileText()
        {
            // Shows the name of the profile that is loaded now.
            w_loadedProfile.Content = ProfileParts.Instance.Profile.Name;
        }

        /// <summary>
        /// Rebuilds the shared menu in a fixed layout: Unprogrammed, Fallback, a separator, then
        /// one item per command with the command in Tag. Trim removes ampersands and spaces from
        /// both ends only, so "&amp;Fallback " becomes "Fallback". Check marks are not restored
        /// here; they come back on the next grid selection.
        /// </summary>
        private void BuildCommandContextMenu()
        {
            m_commandMenu.Items.Clear();
            m_selectedMenuItem = null;
            m_contextMenuItemUnprogrammed = new MenuItem();
            m_contextMenuItemUnprogrammed.Header = Pr0fileEditorForms.Localize.Unprogrammed.Trim(new Char[] { '&', ' ' });
            m_contextMenuItemUnprogrammed.Click += new RoutedEventHandler(Event_ContextMenuItemUnprogrammed_Click);
            m_commandMenu.Items.Add(m_contextMenuItemUnprogrammed);

            m_contextMenuItemFallback = new MenuItem();
            m_contextMenuItemFallback.Header = Pr0fileEditorForms.Localize.Fallback.Trim(new Char[] { '&', ' ' });
            m_contextMenuItemFallback.Click += new RoutedEventHandler(Event_ContextMenuItemFallback_Click);
            m_commandMenu.Items.Add(m_contextMenuItemFallback);
            m_commandMenu.Items.Add(new Separator());

            MenuItem menu;
            Image icon;
            System.Drawing.Bitmap bmp;
            const int MenuItemHeight = 22;
            
            foreach (SD.Command command in m_commandList)
            {
                menu = new MenuItem();
                menu.Click += new RoutedEventHandler(Event_CommandConextMenu_Click);
                menu.Header = command.Name;
                menu.Tag = command;

                // Set the icon
                icon = new Image();
                bmp = ProfileOperations.GetBitmapAssociatedWithCommand(command.Guid);

                if (bmp != null)
                {
                    // The menu icon is scaled to a fixed 22-pixel height, keeping the bitmap's
                    // aspect ratio: a 64x32 bitmap gives 22 * 2.0 = 44 wide, and a 30x60 bitmap
                    // gives 11 wide.
                    int width = (int)(MenuItemHeight * ((double)bmp.Width / bmp.Height));

                    icon.Source = ImageHelpers.ConvertToBitmapSource(bmp);
                    icon.Width = width;
                    icon.Height = MenuItemHeight;
                    menu.Icon = icon;
                }

                m_commandMenu.Items.Add(menu);
            }
        }

        /// <summary>
        /// Fills at most three radios from the first three children of the shift list; any further
        /// shifts get no radio. It does nothing when the balias differs or there is no shift list.
        /// </summary>
        private void AssignShiftStatesToRadioButtons()
        {
            if (Seeds.Instance.CurBalias != m_balias)
            {
                return;
            }

            SD.ShiftList shiftList = ProfileParts.Instance.ShiftList;

            if (shiftList == null)
            {
                return;
            }

            // All three radios are hidden first, so a list with fewer shifts leaves the unused
            // radios hidden.
            w_shiftstate1Radio.Visibility = System.Windows.Visibility.Hidden;
            w_shiftstate2Radio.Visibility = System.Windows.Visibility.Hidden;
            w_shiftstate3Radio.Visibility = System.Windows.Visibility.Hidden;

            if (shiftList.NChildren > 0)
            {
                w_shiftstate1Radio.Content = new ShiftWithName(shiftList.GetChild(0) as SD.Shift);
                w_shiftstate1Radio.Visibility = System.Windows.Visibility.Visible;
            }

            if (shiftList.NChildren > 1)
            {
                w_shiftstate2Radio.Content = new ShiftWithName(shiftList.GetChild(1) as SD.Shift);
                w_shiftstate2Radio.Visibility = System.Windows.Visibility.Visible;
            }

            if (shiftList.NChildren > 2)
            {
                w_shiftstate3Radio.Content = new ShiftWithName(shiftList.GetChild(2) as SD.Shift);
                w_shiftstate3Radio.Visibility = System.Windows.Visibility.Visible;
            }

            // Setting false then true makes Checked fire even if the first radio was already
            // checked, so Event_ShiftstateRadio_Checked redraws the grid for that shift.
            w_shiftstate1Radio.IsChecked = false;
            w_shiftstate1Radio.IsChecked = true;
        }

        /// <summary>
        /// Highlights every grid button whose command Guid equals the selected button's command
        /// Guid, so several buttons sharing one command light up together. A missing tag, a missing
        /// command or no selection unhighlights the button.
        /// </summary>
        private void ShowSelectedCommands()
        {
            ButtonInformation buttonInfo;

            foreach (IconButton iconButton in w_tftIconGrid.Children)
            {
                if (iconButton != null)
                {
                    buttonInfo = iconButton.Tag as ButtonInformation;

                    if (buttonInfo == null)
                    {
                        iconButton.IsSelected = false;
                    }
                    else if (buttonInfo.Command == null)
                    {
                        iconButton.IsSelected = false;
                    }
                    else if (m_selectedButtonInfo == null)
                    {
                        iconButton.IsSelected = false;
                    }
                    else if (m_selectedButtonInfo.Command == null)
                    {
                        iconButton.IsSelected = false;
                    }
                    else if (buttonInfo.Command.Guid == m_selectedButtonInfo.Command.Guid)
                    {
                        iconButton.IsSelected = true;
                    }
                    else
                    {
                        iconButton.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// The target path is the import directory plus the picked file's name. Picking a file that
        /// already lies in the import directory gives the same path (compared case-insensitively)
        /// and only shows a message. File.Copy does not overwrite, so a same-named file already in
        /// the directory makes the copy throw and the catch shows the error.
        /// </summary>
        private void ImportFile(String filename)
        {
            String newFile = m_importDirectory + "\\" + Path.GetFileName(filename);

            if (String.IsNullOrEmpty(filename))
            {
                return;
            }

            try
            {
                if (String.Compare(filename, newFile, true) == 0)
                {
                    MessageBox.Show("The image has already been imported.", "Import", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    File.Copy(filename, newFile);
                    AddIconButton(BuildImportedImageIconButon(newFile), true);
                }
            }

            catch
            {
                MessageBox.Show("Cannot import <" + filename + ">. Please check that you are not trying to copy over another file.", "Import", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Returns the chosen file's full path, or null if the dialog is cancelled, which
        /// ImportFile treats as nothing to do.
        /// </summary>
        private String PickImportFile()
        {
            String retVal = null;
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.InitialDirectory = Folders.GetFolder(SafeNativeMethods.FolderID.Pictures);
            openFileDialog.DefaultExt = ".PNG";
            openFileDialog.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";

            Nullable<bool> result = openFileDialog.ShowDialog();

            if (result == true)
            {
                retVal = openFileDialog.FileName;
            }

            return retVal;
        }

        /// <summary>
        /// Should be called on the UI thread
        /// </summary>
        private void AssignSelectedIconToSelectedCommand()
        {
            if (m_selectedButtonInfo == null)
            {
                return;
            }

            if (m_selectedButtonInfo.Command != null)
            {
                // The old icon's Guid is read first, then the command is detached from it, and the
                // entry is then removed from the list by that Guid.
                Guid blastGuid = m_selectedButtonInfo.Command.Icon;
                ProfileOperations.RemoveBlastFromCommand(m_selectedButtonInfo.Command);
                ProfileOperations.TryRemoveBlastFromBlastList(blastGuid);
            }

            ProfileOperations.AssignImageToCommand(m_selectedButtonInfo.Command, w_selectedIcon.GetFinishedIcon());
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Gets called when the user clicks an icon.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_IconButton_Click(object sender, EventArgs e)
        {
            IconButton button = sender as IconButton;

            if (button == null)
            {
                return;
            }

            // Clicking an icon applies it at once; there is no separate confirm step when a grid
            // button is selected.
            w_selectedIcon.Icon = button.Icon;
            AssignSelectedIconToSelectedCommand();
        }

        /// <summary>
        /// Gets called when the user clicks reset on a subicon.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_RemoveImportedIcon(object sender, EventArgs e)
        {
            IconButton button = sender as IconButton;
            // Tag holds the file path set by BuildImportedImageIconButon; the file is deleted
            // before its button leaves the list.
            String file = (String)button.Tag;
            File.Delete(file);
            RemoveIconButton(button);
        }

        #region Profile Event Handlers

        private void Event_LanguageChanged(NoArgs args)
        {
            // Recomputes every caption and rebuilds the command menu in the new language.
            ApplyLocalizationStrings();
        }

        private void Event_GenericViewButton(GenericViewButtonEventArgs args)
        {
            if (args.Button == null)
            {
                return;
            }

            // The button is cast to a Windows Forms Control to read its string Tag; only the tag
            // checked below opens this tab.
            String buttonTagName = ((System.Windows.Forms.Control)args.Button).Tag as String;

            if (String.Compare(buttonTagName, "Strike7_IconProgramming") == 0)
            {
                TabControl tabControl = m_parentTabItem.Parent as TabControl;
                // The tab that was showing is remembered and hidden, and this tab is selected and
                // made visible; Event_EditCommands_Click does the reverse.
                m_previousTabItem = tabControl.SelectedItem as TabItem;
                tabControl.SelectedItem = m_parentTabItem;
                m_parentTabItem.Visibility = System.Windows.Visibility.Visible;
                m_previousTabItem.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        #endregion
        
        #region UI Event Handlers
        private void Event_BackgroundButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button == null)
            {
                return;
            }

            // The tag set in the constructor gives the colour; it is applied to the editor and
            // then programmed into the selected command right away.
            w_selectedIcon.Colour = (IconButton.BackgroundColour)button.Tag;
            AssignSelectedIconToSelectedCommand();
        }

        private void Event_Save_Clicked(object sender, RoutedEventArgs e)
        {
            // These three buttons only broadcast commands; other handlers of these events do the
            // saving and testing.
            m_profileEvents.Command_SaveProfile.Broadcast(m_noArgs);
        }

        private void Event_SaveAs_Clicked(object sender, RoutedEventArgs e)
        {
            m_profileEvents.Command_SaveasProfile.Broadcast(m_noArgs);
        }

        private void Event_Test_Clicked(object sender, RoutedEventArgs e)
        {
            m_profileEvents.Command_TestProfile.Broadcast(m_noArgs);
        }

        #endregion

        #region Delegated Event Handlers
        private void Event_NewProfileData(NewProfileDataArgs args)
        {
            // Shift radios are refilled first; this may fire Checked and redraw the grid. The grid
            // is then redrawn with the stored shift, and the command menu is rebuilt last from
            // fresh data.
            UpdateLoadedProfileText();
            AssignShiftStatesToRadioButtons();
            w_tftIconGrid.UpdateTftGridButtons(m_currentDisplayedShiftState);
            m_commandList = ProfileOperations.GetAllCommands();
            BuildCommandContextMenu();
        }
        
        private void Event_ControlDataChanged(ControlDataChangeArgs args)
        {
            // When a command changes, every grid button showing that command is reassigned, so its
            // name and icon refresh.
            if (args.Data is SD.Command)
            {
                SD.Command command = args.Data as SD.Command;

                ButtonInformation buttonInfo;
                
                foreach (IconButton iconButton in w_tftIconGrid.Children)
                {
                    buttonInfo = iconButton.Tag as ButtonInformation;

                    if(buttonInfo == null)
                    {
                        continue;
                    }

                    if(buttonInfo.Command == null)
                    {
                        continue;
                    }

                    if (buttonInfo.Command.Guid == command.Guid)
                    {
                        w_tftIconGrid.AssignCommandToIconButton(command, iconButton);
                    }
                }
            }

            if (args.Data is SD.ControlButton)
            {
                // A change to a control button may alter what the grid shows, so the grid is
                // redrawn and the highlights are recomputed.
                w_tftIconGrid.UpdateTftGridButtons(m_currentDisplayedShiftState);
                ShowSelectedCommands();
            }

            // The menu is rebuilt on every change, whatever the data type, so menu names and icons
            // stay current.
            m_commandList = ProfileOperations.GetAllCommands();
            BuildCommandContextMenu();
        }

        private void Event_ShiftStateSelectionChanged(ShiftStateSelectionChangeArgs args)
        {
            // The args are passed as an object array, and ThreadSafe_ShiftStateSelectionChanged
            // reads them from index 0.
            m_threadHelper.MakeThreadSafe(new Zalvazo.Helpers.Threading.ThreadSafeDelegate(ThreadSafe_ShiftStateSelectionChanged), args);
        }

        private void Event_ProfileSavedAs(NoArgs args)
        {
            UpdateLoadedProfileText();
        }
        #endregion

        #region TftCommandIcons Event Handlers
        /// <summary>
        /// Stores the checked radio's shift so later profile refreshes redraw the same shift, then
        /// redraws the grid and the highlights.
        /// </summary>
        private void Event_ShiftstateRadio_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;

            if (radioButton == null)
            {
                return;
            }

            ShiftWithName shiftWithName = radioButton.Content as ShiftWithName;

            if (shiftWithName == null)
            {
                return;
            }

            m_currentDisplayedShiftState = shiftWithName.Shift;
            w_tftIconGrid.UpdateTftGridButtons(shiftWithName.Shift);
            ShowSelectedCommands();
        }

        private void Event_CreateIcon_Click(object sender, RoutedEventArgs e)
        {
            AssignSelectedIconToSelectedCommand();
        }

        private void Event_ResetSelectedIcon_Click(object sender, EventArgs e)
        {
            // Only clears the editor; nothing is assigned to the command.
            w_selectedIcon.Icon = null;
            w_selectedIcon.Colour = IconButton.BackgroundColour.None;
        }

        /// <summary>
        /// Makes the chosen grid button the target and resets every check mark. It then checks
        /// Unprogrammed or Fallback by the button's role, or finds the menu item whose Tag equals
        /// the button's command. Last, it clears the editor so each selection starts from a blank
        /// icon.
        /// </summary>
        private void Event_TftIconCommandSelected(object sender, CommandSelectedEventArgs e)
        {
            m_selectedButtonInfo = e.ButtonInfo;

            if (m_selectedMenuItem != null)
            {
                m_selectedMenuItem.IsChecked = false;
            }

            m_contextMenuItemFallback.IsChecked = false;
            m_contextMenuItemUnprogrammed.IsChecked = false;

            if (m_selectedButtonInfo != null)
            {
                // HidButton is cast to SD.ControlProgrammable, so selected buttons must be of that
                // type or the cast throws.
                if (((SD.ControlProgrammable)m_selectedButtonInfo.HidButton).RoleType == SD.PersistRole.EnumRoleType.Unprogrammed)
                {
                    m_contextMenuItemUnprogrammed.IsChecked = true;
                }
                else
                {
                    if (((SD.ControlProgrammable)m_selectedButtonInfo.HidButton).RoleType == SD.PersistRole.EnumRoleType.Fallback)
                    {
                        m_contextMenuItemFallback.IsChecked = true;
                    }

                    if (m_selectedButtonInfo.Command != null)
                    {
                        MenuItem menuItem;

                        foreach (Object menu in m_commandMenu.Items)
                        {
                            menuItem = menu as MenuItem;

                            if (menuItem == null)
                            {
                                continue;
                            }

                            // Object.Equals on Tag matches the menu item built for this command;
                            // the loop stops at the first match.
                            if (Object.Equals(m_selectedButtonInfo.Command, menuItem.Tag))
                            {
                                m_selectedMenuItem = menuItem;
                                menuItem.IsChecked = true;
                                break;
                            }
                         }
                    }
                }
            }

            ShowSelectedCommands();
            w_selectedIcon.Colour = IconButton.BackgroundColour.None;
            w_selectedIcon.Icon = null;
        }
        
        private void Event_ImportImage_Click(object sender, RoutedEventArgs e)
        {
            ImportFile(PickImportFile());
        }

        private void Event_EditCommands_Click(object sender, RoutedEventArgs e)
        {
            // Reverses Event_GenericViewButton by reselecting and showing the tab remembered there
            // and hiding this one.
            TabControl tabControl = m_parentTabItem.Parent as TabControl;
            tabControl.SelectedItem = m_previousTabItem;
            m_parentTabItem.Visibility = System.Windows.Visibility.Hidden;
            m_previousTabItem.Visibility = System.Windows.Visibility.Visible;
        }
        #endregion

        #region Context Menu Item Event Handlers
        /// <summary>
        /// Assigns the clicked command to the selected grid button and moves the check mark to the
        /// clicked item.
        /// </summary>
        private void Event_CommandConextMenu_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;

            if (menuItem == null)
            {
                return;
            }

            SD.Command command = menuItem.Tag as SD.Command;

            // Nothing is programmed until a grid button has been selected.
            if (command == null || m_selectedButtonInfo == null)
            {
                return;
            }

            if (m_selectedMenuItem != null)
            {
                m_selectedMenuItem.IsChecked = false;
            }

            m_selectedMenuItem = menuItem;
            menuItem.IsChecked = true;
            ProfileOperations.AssignCommandToButton(m_selectedButtonInfo.HidButton, command);
            // UpdateCommand runs before ShowSelectedCommands, so the highlight compares against
            // the newly assigned command's Guid.
            m_selectedButtonInfo.UpdateCommand();
            ShowSelectedCommands();
        }

        /// <summary>
        /// Sets the selected control's role to unprogrammed; this handler leaves the check marks
        /// unchanged.
        /// </summary>
        private void Event_ContextMenuItemUnprogrammed_Click(object sender, RoutedEventArgs e)
        {
            if (m_selectedButtonInfo != null)
            {
                ProfileOperations.SetControlToUnprogrammed((SD.ControlProgrammable)m_selectedButtonInfo.HidButton);
            }
        }

        private void Event_ContextMenuItemFallback_Click(object sender, RoutedEventArgs e)
        {
            if (m_selectedButtonInfo != null)
            {
                // Sets the selected control's role to fallback; as with Unprogrammed, this handler
                // leaves the check marks unchanged.
                ProfileOperations.SetControlToFallback((SD.ControlProgrammable)m_selectedButtonInfo.HidButton);
            }
        }
        #endregion

        #region Threadsafe Event Handlers
        /// <summary>
        /// Runs on the UI thread and acts only when a plugged-in seed has the product id checked
        /// below. If the new shift matches a radio, checking that radio redraws the grid through
        /// its Checked handler. Otherwise the grid is redrawn for the shift directly, with no radio
        /// selected.
        /// </summary>
        private void ThreadSafe_ShiftStateSelectionChanged(object[] args)
        {
            if (Seeds.Instance.PluggedInSeed == null)
            {
                return;
            }

            // Only do this if we have a tft 
            if (Seeds.Instance.PluggedInSeed.Pid != 33033)
            {
                return;
            }

            ShiftStateSelectionChangeArgs shiftArgs = args[0] as ShiftStateSelectionChangeArgs;

            if (shiftArgs == null)
            {
                return;
            }

            ShiftWithName shiftRadio1 = w_shiftstate1Radio.Content as ShiftWithName;

            if (shiftArgs.ShiftState == shiftRadio1.Shift)
            {
                w_shiftstate1Radio.IsChecked = true;
                return;
            }

            ShiftWithName shiftRadio2 = w_shiftstate2Radio.Content as ShiftWithName;

            if (shiftRadio2 != null && shiftArgs.ShiftState == shiftRadio2.Shift)
            {
                w_shiftstate2Radio.IsChecked = true;
                return;
            }

            ShiftWithName shiftRadio3 = w_shiftstate3Radio.Content as ShiftWithName;

            if (shiftRadio3 != null && shiftArgs.ShiftState == shiftRadio3.Shift)
            {
                w_shiftstate3Radio.IsChecked = true;
                return;
            }

            // Reached only when no radio holds this shift; the shift is stored so later refreshes
            // keep showing it.
            m_currentDisplayedShiftState = shiftArgs.ShiftState;
            w_tftIconGrid.UpdateTftGridButtons(shiftArgs.ShiftState);
            ShowSelectedCommands();
        }
        #endregion
        #endregion
        #endregion
    }
}
