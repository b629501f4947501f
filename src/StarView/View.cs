using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Pr0fileEditorForms;
using SaiInplaceEdit;
using SaiNode;
using SaiNode.Schema.SD;
using Zalvazo.CustomArgs;
using Zalvazo.CustomButton;
using Zalvazo.DeviceSeeds;
using Zalvazo.Exceptions;
using Zalvazo.Helpers;
using ProfileParts = Zalvazo.ProfileControl.ProfileParts;
using ProfileOperations = Zalvazo.ProfileControl.ProfileOperations;
using RotationalView;

namespace StarView
{
    ///<summary>
    /// View representation of a StarView in the Profile Editor GUI.
    ///</summary>
    public class View : SaiProfileCommon.ViewBase, Zalvazo.Interfaces.IDeviceView, Zalvazo.Interfaces.IProfileView
    {
        #region Member Fields

        /// <summary>
        /// Delay in milliseconds that the pointer must rest on one active section before its cell
        /// data is shown.
        /// </summary>
        private const int HoverTimeout = 200;
        private const string ConfigFilename = "StarView.xml";
        private string m_Name = "StarView";
        private Profile m_profile;
        private Shift _shiftState;
        private Controller m_controller;
        private ControlList m_controlList;
        private ShiftList _shiftList;
        private Icon iNewIcon;
        private Zalvazo.Interfaces.IProfileEvents m_profileEvents;
        private AppLaunch[] m_settingsButtons = null;
        private FlatButtonView[] m_viewButtons = null;
        private FlatButtonWithString[] m_changeViewButtons = null;

        private List<FlatButtonShift> m_shiftButtons;
        private ComboBox m_shiftButtonOverflow;

        private Bitmap m_backgroundImage = null;
        private Point m_imgPoint;

        /// <summary>
        /// m_frame and m_currentAnimation at -1 mean the still first frame is shown instead of an
        /// animation frame.
        /// </summary>
        private int m_frame = -1;
        private int m_currentAnimation = -1;
        /// <summary>
        /// Target of the running animation; SetNextFrame steps m_currentAnimation and m_frame
        /// towards these values.
        /// </summary>
        private int m_destinationAnimation = -1;
        private int m_destinationFrame = -1;

        /// <summary>
        /// Frames per animation number, keyed by the "animation" attribute and indexed by the
        /// "frame" attribute of each image node.
        /// </summary>
        private Dictionary<int, List<Bitmap>> m_aminations = new Dictionary<int, List<Bitmap>>();

        private System.Timers.Timer m_timer;
        /// <summary>
        /// Milliseconds between animation steps; 20 ms gives about 50 frames a second.
        /// </summary>
        private double m_frameInterval = 20.0;

        private ActiveImage m_currentActiveImage = null;

        private ActiveSection m_currentActiveSection = null;

        private GfxLabel m_profileTextSection = null;

        private System.Timers.Timer m_hoverTimer;

        private FlatButton m_testButton;
        private FlatButton m_activateButton;
        private FlatButton m_viewsButton;
        private Bitmap m_firstFrame;
        private Dictionary<int, ActiveImage> m_activeImage;
        private Fonts m_fonts;
        private bool m_disableSelectedRotationButton;

        private HoverTimer_Callback HoverTimer_Invoke;
        private FlatToggleButton[] m_latchToggleButtons;
        #endregion

        #region Public Members

        /// <summary>
        /// Setting this also syncs the selection marks of the shift buttons and the overflow combo
        /// box. Buttons are matched by Guid, but combo items by reference.
        /// </summary>
        private Shift m_shiftstate
        {
            get
            {
                return _shiftState;
            }
            set
            {
                _shiftState = value;

                // Set the shiftstate buttons to reflect the new shiftstate
                if (m_shiftButtons != null)
                {
                    foreach (FlatButtonShift shiftButton in m_shiftButtons)
                    {
                        // A null shift state clears every button. A button with no shift state is
                        // left as it is.
                        if (_shiftState == null)
                        {
                            shiftButton.selected = false;
                        }
                        else if (shiftButton.shiftState != null)
                        {
                            if (shiftButton.shiftState.Guid == _shiftState.Guid)
                            {
                                shiftButton.selected = true;
                            }
                            else
                            {
                                shiftButton.selected = false;
                            }
                        }
                    }
                }

                // If an overflow applies then set the selected item in there too
                if (m_shiftButtonOverflow != null)
                {
                    foreach (var thisShiftState in m_shiftButtonOverflow.Items)
                    {
                        if (thisShiftState is Shift)
                        {
                            Shift shiftButtonShiftState = (Shift)thisShiftState;
                            if (shiftButtonShiftState == _shiftState)
                            {
                                m_shiftButtonOverflow.SelectedItem = shiftButtonShiftState;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting the list resets the selection, rebuilds the buttons, picks a default shift and
        /// then disables page sections. The buttons must exist before InitShiftState so the new
        /// selection is shown on them.
        /// </summary>
        private ShiftList m_shiftList
        {
            get
            {
                return _shiftList;
            }
            set
            {
                _shiftList = value;

                // User must select a shift state
                m_shiftstate = null;

                UpdateShiftstateButtons(_shiftList);

                InitShiftState();

                SetActivePageSectionState();
            }
        }

        private string m_profileName
        {
            get
            {
                if (m_profile == null)
                    return string.Empty;

                return m_profile.Name;
            }
        }

        public bool DisableSelectedView
        {
            get { return m_disableSelectedRotationButton; }
            set { m_disableSelectedRotationButton = value; }
        }


        #endregion

        #region Public Constructors

        /// <summary>
        /// Event handlers are registered here, so Close must run to unregister them before the view
        /// is dropped.
        /// </summary>
        public View()
        {
            InitializeComponent();

            m_fonts = new Fonts();
            InitEvents();

            DoubleBuffered = true;

            PR(ViewName + " created");

            // Shiftstate buttons and combo box control
            m_shiftButtons = new List<FlatButtonShift>();
            m_shiftButtonOverflow = new ComboBox();
            m_shiftButtonOverflow.SelectionChangeCommitted += ShiftButtonOverflow_SelectionChangeCommitted;

            MouseMove += View_MouseMove;
            MouseDown += View_MouseDown;

            // Elapsed is marshalled onto the UI thread, not raised on a worker thread.
            m_timer = new System.Timers.Timer();
            m_timer.Interval = m_frameInterval;
            m_timer.SynchronizingObject = this;
            m_timer.Elapsed += Event_TimerElapsed;

            m_hoverTimer = new System.Timers.Timer();
            m_hoverTimer.Interval = HoverTimeout;
            m_hoverTimer.Elapsed += HoverTimer_Elapsed;
            // The delegate points back at HoverTimer_Elapsed, so the call marshalled through
            // Invoke re-enters on the UI thread and takes the else branch.
            HoverTimer_Invoke += HoverTimer_Elapsed;

            BmpPanel.BackColor = Color.Transparent;
            BackColor = Color.Transparent;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            BmpPanel.BackColor = BackColor;
        }

        private delegate void HoverTimer_Callback(object sender, System.Timers.ElapsedEventArgs e);

        private void HoverTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Invoke throws when the window handle is gone; those exceptions are logged and
            // dropped.
            if (InvokeRequired && !Disposing)
            {
                try
                {
                    Invoke(HoverTimer_Invoke, new object[] { sender, e });
                }
                catch (ArgumentException ae)
                {
                    PR("Argument Exception: " + ae.Message);
                }
                catch (InvalidOperationException io)
                {
                    PR("Invalid Operation: " + io.Message);
                }
            }
            else
            {
                m_hoverTimer.Stop();
                if (m_currentActiveSection != null)
                {
                    // Cell data is shown only if the section is still active when the delay ends.
                    if (m_currentActiveSection.drawState == ActiveSection.State.active)
                    {
                        PR("Hover over active section 0x" + m_currentActiveSection.hid.ToString("x"));
                        m_currentActiveSection.cellDataVisible = true;
                        BmpPanel.Invalidate(m_currentActiveSection.hitRectange);
                    }
                }
            }
        }

        /// <summary>
        /// Manages clicks on views buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_ViewButton_Click(object sender, EventArgs e)
        {
            FlatButtonView b = sender as FlatButtonView;
            if (b == null)
                return;

            // Clicking the view already on screen does nothing.
            if (b.frame == m_frame && b.animation == m_currentAnimation)
                return;

            DisableSelectedViewButton(b);

            StartAnimationTo(b.animation, b.frame);
        }

        /// <summary>
        /// Manages clicks on view change buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewChange_Button_Click(object sender, EventArgs e)
        {
            FlatButtonWithString b = sender as FlatButtonWithString;
            if (b == null)
                return;
            if (m_profileEvents == null)
                return;
            m_profileEvents.SetViewById.Broadcast(new SetViewByIdArgs(b.Value));
        }

        /// <summary>
        /// Timer has elapsed. Setup the next frame to be drawn.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            SetNextFrame();
        }

        /// <summary>
        /// Start the animation going.
        /// </summary>
        /// <param name="animation">Animation number.</param>
        /// <param name="frame">Frame number.</param> 
        private void StartAnimationTo(int animation, int frame)
        {
            m_destinationAnimation = animation;
            m_destinationFrame = frame;
            if (m_currentAnimation == -1)
            {
                m_currentAnimation = m_destinationAnimation;
                m_frame = -1;
            }
            m_timer.Start();
        }

        /// <summary>
        /// Step to next frame and invalidate the area to be redrawn.
        /// 
        /// Called by timer when the timer goes off.
        /// </summary>
        private void SetNextFrame()
        {
            if (m_frame == -1 && m_currentAnimation == -1 && m_currentAnimation == -1)
            {
                m_timer.Stop();
                BmpPanel.Invalidate();
                return;
            }

            if (m_currentAnimation != m_destinationAnimation)
            {
                m_frame--;
                if (m_frame < 0)
                {
                    // m_frame stays at -1 here, so the next forward step lands on frame 0 of the
                    // new animation.
                    m_currentAnimation = m_destinationAnimation;
                }
            }
            else
            {
                int count = m_aminations[m_destinationAnimation].Count;
                // count becomes the last valid index. A target frame past the end is clamped there
                // and the timer stops.
                count--;	// Last one in list

                // Steps back towards an earlier target frame of the same animation, else forward.
                m_frame += m_frame > m_destinationFrame ? -1 : 1;

                if (m_frame >= count)
                {
                    m_frame = count;
                    m_timer.Stop();
                }
                // Only an exact hit on the target frame disables its view button. A clamped stop
                // leaves the buttons unchanged.
                if (m_frame == m_destinationFrame)
                {
                    m_timer.Stop();
                    DisableSelectedViewButton(m_currentAnimation, m_frame);
                }
            }
            BmpPanel.Invalidate();
        }

        private void DisableSelectedViewButton(FlatButtonView selectedButton)
        {
            DisableSelectedViewButton(selectedButton.animation, selectedButton.frame);
        }

        /// <summary>
        /// Exactly the button matching this animation and frame is disabled; all other buttons are
        /// enabled.
        /// </summary>
        private void DisableSelectedViewButton(int animation, int frame)
        {
            // This is null when the config has no viewicon nodes.
            if (m_viewButtons == null)
                return;

            // Enable all other buttons
            foreach (FlatButtonView button in m_viewButtons)
            {
                if (button.animation == animation && button.frame == frame)
                {
                    button.Enabled = false;
                }
                else
                {
                    button.Enabled = true;
                }
            }
        }

        #endregion

        #region Public Methods

        //////////////////////////////////////////////////////////////////////////////////////////////
        public void Initialize(Zalvazo.Interfaces.IGetStreamData resources)
        {
            // sort out the title bar
            Text = ViewName;

            try
            {
                Stream streamData = resources.OpenStream(ConfigFilename);
                // A null stream is turned into ViewConfigFileNotFoundException so that the catch
                // below reports it as a missing config.
                if (streamData == null) { throw new ViewConfigFileNotFoundException("Unable to get config stream from the controller dll"); }

                BmpPanel.Anchor = AnchorStyles.Bottom;
                Dock = DockStyle.Fill;

                // XML config
                PR("Opening: StarView.xml");
                XmlProcessConfig(streamData, resources);
                PR("Processed: StarView.xml");

                // Disable the correct button on the way in
                DisableSelectedViewButton(m_currentAnimation, m_frame);

                // Set the cool background
                BmpPanel.BackgroundImage = m_backgroundImage;

                // Add the animation model panel to the main view
                Controls.Add(BmpPanel);

            }
            catch (ViewConfigFileNotFoundException e)
            {
                // Each failure path calls Close to unregister the profile events before it
                // rethrows as ViewFailedException.
                PR(e.Message);
                Hide();
                Close();
                const string S_MESSAGE = "The config file for this device was not found. ";
                string s = S_MESSAGE + e.Message;

                throw new ViewFailedException(s);
            }
            catch (NullReferenceException e)
            {
                PR(e.Message);
                Hide();
                Close();

                const string S_MESSAGE = "The config file for this device has errors. ";
                string s = S_MESSAGE + e.Message;

                throw new ViewFailedException(s);
            }
            catch (FileNotFoundException e)
            {
                PR(e.Message);
                Hide();
                Close();

                const string S_MESSAGE = "No config file found for this device. ";
                string s = S_MESSAGE + e.Message;

                throw new ViewFailedException(s);
            }
            catch (ArgumentNullException e)
            {
                PR(e.Message);
                Hide();
                Close();
                const string S_MESSAGE = "The config file for this device has errors. ";
                string s = S_MESSAGE + e.Message;

                throw new ViewFailedException(s);
            }
            catch (Exception e)
            {
                // Any other exception is also rethrown as ViewFailedException, so callers only
                // need to handle that one type.
                Close();
                throw new ViewFailedException(e.Message);
            }
        }

        /// <summary>
        /// Basic setup for the various event handlers
        /// </summary>
        private void InitEvents()
        {
            // Every handler registered here has a matching Unregister in Close; keep the two lists
            // in step.
            m_profileEvents = Zalvazo.ProfileEvents.EventsInstance.Events;

            m_profileEvents.NewProfileData.Register(Event_NewProfileData);
            m_profileEvents.ShiftStateSelectionChange.Register(Event_ShiftstateSelectionChange);
            m_profileEvents.ControlDataChange.Register(Event_ControlDataChanged);
            m_profileEvents.ShiftStateDeleted.Register(Event_ShiftStateDeleted);
            m_profileEvents.ShiftStateAdded.Register(Event_ShiftStateAdded);
            m_profileEvents.EditorLostFocus.Register(Event_EditorLostFocus);
            m_profileEvents.ProfileButtonActivatedChanged.Register(Event_ProfileButtonActivatedChanged);
            m_profileEvents.Command_SaveasProfile.Register(Event_SaveAsProfile);
            m_profileEvents.Command_SaveProfile.Register(Event_SaveProfile);
            m_profileEvents.Command_ActivateProfile.Register(Event_ActivateProfile);
            m_profileEvents.ViewButtonActivatedChanged.Register(Event_ViewButtonState);
        }

        //////////////////////////////////////////////////////////////////////////////////////////////
        public void Close()
        {
            m_profileEvents.NewProfileData.Unregister(Event_NewProfileData);
            m_profileEvents.ShiftStateSelectionChange.Unregister(Event_ShiftstateSelectionChange);
            m_profileEvents.ControlDataChange.Unregister(Event_ControlDataChanged);
            m_profileEvents.ShiftStateDeleted.Unregister(Event_ShiftStateDeleted);
            m_profileEvents.ShiftStateAdded.Unregister(Event_ShiftStateAdded);
            m_profileEvents.EditorLostFocus.Unregister(Event_EditorLostFocus);
            m_profileEvents.ProfileButtonActivatedChanged.Unregister(Event_ProfileButtonActivatedChanged);
            m_profileEvents.Command_SaveasProfile.Unregister(Event_SaveAsProfile);
            m_profileEvents.Command_SaveProfile.Unregister(Event_SaveProfile);
            m_profileEvents.Command_ActivateProfile.Unregister(Event_ActivateProfile);
            m_profileEvents.ViewButtonActivatedChanged.Unregister(Event_ViewButtonState);

            if (m_activeImage != null)
                foreach (ActiveImage image in m_activeImage.Values)
                    image.CloseCells();

            if (m_timer != null)
                m_timer.Stop();

            PR(ViewName + ": Closed");
        }
        
        /// <summary>
        /// Loads the profile, then creates one ViewCell per control. The same cell is attached to
        /// every section, in every active image, whose hid matches, so all views of that control
        /// share one cell.
        /// </summary>
        public void InitData(Profile profile, Controller controller)
        {
            Event_NewProfileData(new NewProfileDataArgs(profile, controller));
            ViewCell viewCell;
            foreach(NodeControl node in m_controlList.Controls)
            {
                viewCell = new ViewCell(node.Hid);
                viewCell.InitEvents(m_profileEvents);
                viewCell.InitData(m_profile, m_controller);
                // itterate through the active image sections, attaching the cell data as it comes to hand
                foreach (KeyValuePair<int, ActiveImage> ai in m_activeImage)
                {
                    foreach (ActiveSection section in ai.Value.activeSection)
                    {
                        if (section.hid == node.Hid)
                        {
                            section.SetCellData(viewCell);
                            viewCell.parent = BmpPanel;
                        }
                    }
                }
                // A cell that no section shows is closed at once, since Close reaches only shown cells.
                if (viewCell.parent == null)
                    viewCell.Close();
            }
        }

        //////////////////////////////////////////////////////////////////////////////////////////////
        public string ViewName
        {
            get
            {
                return m_Name;
            }

            set
            {
                PR("<" + m_Name + "> now known as <" + value + ">");
                m_Name = value;
            }
        }

        //////////////////////////////////////////////////////////////////////////////////////////////
        public Icon ViewIcon
        {
            get
            {
                // When no icon has been set, a new Icon is built from the embedded resource on
                // every read.
                if (iNewIcon == null)
                {
                    var assembly = Assembly.GetExecutingAssembly();
                    return (new Icon(assembly.GetManifestResourceStream("StarView.rotational.ico")));
                }
                else
                {
                    return iNewIcon;
                }
            }

            set
            {
                iNewIcon = value;
            }
        }
        #endregion

        #region Private Methods

        // Gets the default shiftstate from the device control list.
        // If nodes do not exist, it does not get the shiftstate
        // This is called after setting the control list, because there must be a control list.
        private void InitShiftState()
        {
            if (m_shiftstate == null)
            {
                ShiftList list = ProfileParts.Instance.ShiftList;
                if (list != null)
                {
                    Base first = null;
                    if (list.NChildren > 0)
                    {
                        first = m_shiftList.GetChild(0);
                        if (first != null)
                        {
                            Type typ = first.GetType();
                            // The type is compared by name, so renaming NotSavedNode would stop
                            // this filter from working.
                            if (typ.Name != "NotSavedNode")
                            {				// ignore nodes not known to XML
                                m_shiftstate = first as Shift;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Test and Activate follow the same activated flag.
        /// </summary>
        private void Event_ProfileButtonActivatedChanged(ProfileButtonActivatedChanged args)
        {
            if (m_activateButton != null)
                m_activateButton.Enabled = args.Activated;
            if (m_testButton != null)
                m_testButton.Enabled = args.Activated;
        }

        private void Event_SaveAsProfile(NoArgs args)
        {
            if (m_profileTextSection == null)
                return;
            m_profileTextSection.Text = m_profileName;
            m_profileTextSection.Invalidate();
        }

        private void Event_SaveProfile(NoArgs args)
        {
            if (m_profileTextSection == null)
                return;
            m_profileTextSection.Text = m_profileName;
            m_profileTextSection.Invalidate();
        }

        private void Event_ActivateProfile(NoArgs args)
        {
            if (m_profileTextSection == null)
                return;
            m_profileTextSection.Text = m_profileName;
            m_profileTextSection.Invalidate();
        }

        private void Event_ViewButtonState(ViewButtonActivatedChanged args)
        {
            if (m_viewsButton != null)
                m_viewsButton.Enabled = args.Activated;
        }

        /// <summary>
        /// Event to manage latched toggle switch button down.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_ToggleButton_On(object sender, EventArgs e)
        {
            FlatToggleButton b = sender as FlatToggleButton;
            if (b == null)
            {
                PR("Event_ToggleButton_On: button == null");
                return;
            }
            SetLatchedButtonState(b.Hid, true);
        }

        /// <summary>
        /// Event to manage latched toggle switch button up.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_ToggleButton_Off(object sender, EventArgs e)
        {
            FlatToggleButton b = sender as FlatToggleButton;
            if (b == null)
            {
                PR("Event_ToggleButton_Off: button == null");
                return;
            }
            SetLatchedButtonState(b.Hid, false);
        }

        /// <summary>
        /// Event to manage 'general' button press.
        /// Broadcasts this view, its name and id in the notification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_GenericButton_Click(object sender, EventArgs e)
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.GenericViewButton.Broadcast(new GenericViewButtonEventArgs(sender as CustomButton));
        }

        private void UpdateLatchedToggleButtonStates()
        {
            // This is null when the config has no latchtoggle nodes.
            if (m_latchToggleButtons == null)
                return;

            ControlButton button;
            foreach (FlatToggleButton latchButton in m_latchToggleButtons)
            {
                // A latchtoggle node without a hid left its slot empty.
                if (latchButton == null)
                    continue;
                button = GetControlButton(latchButton.Hid);
                if (button != null)
                {
                    // Copies the stored latched flag onto the button's look.
                    latchButton.IsPressed = button.Latched;
                }
            }
        }

        /// <summary>
        /// Returns null when no control has this hid, or when the control found is not a
        /// ControlButton.
        /// </summary>
        private ControlButton GetControlButton(uint hid)
        {
            if (m_controlList == null)
                return null;

            ControlButton b = null;
            foreach (NodeControl n in m_controlList.Controls)
            {
                if (hid == n.Hid)
                {
                    b = n as ControlButton;
                    break;
                }
            }
            return b;
        }

        /// <summary>
        /// Returns false and changes nothing for unknown or non-latchable buttons. On success the
        /// broadcast reaches Event_ControlDataChanged, which resyncs every toggle button.
        /// </summary>
        private bool SetLatchedButtonState(uint hid, bool latched)
        {
            ControlButton b = GetControlButton(hid);
            if (b == null)
            {
                PR("SetLatchedButtonState: ControlButton == null");
                return false;
            }
            if (!b.Latchable)
                return false;

            b.Latched = latched;

            Zalvazo.ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(b));

            return true;
        }

        /// <summary>
        /// Sections whose hid is a shift-selection button are disabled so they cannot be edited as
        /// ordinary controls. The return is early when no such list exists.
        /// </summary>
        private void SetActivePageSectionState()
        {
            // Get the control list and the list of shift selection
            // buttons. This determines which page we are looking at.
            ShiftList shiftList = m_controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
            List<uint> shiftButtons = ProfileOperations.GetShiftSelectionButtonList(shiftList);
            if (shiftButtons == null)
            {
                return;
            }

            // Flip through all of our active images, looking
            // for active sections which match this list.
            foreach (var keyValuePair in m_activeImage)
            {
                foreach (ActiveSection section in keyValuePair.Value.activeSection)
                {
                    if (shiftButtons.Contains(section.hid))
                    {
                        // Section has a hid equal to a page button.
                        section.Disabled(true);
                    }
                    else
                    {
                        // Not a page button
                        section.Disabled(false);
                    }
                }
            }
        }

        /// <summary>
        /// i counts every Shift in the list, including those without a button. Buttons are shown
        /// only when there is more than one shift and all of them fit. For example, with 3 buttons
        /// and 5 shifts, i is 5, so the combo box is shown and the buttons stay hidden. A single
        /// shift shows neither.
        /// </summary>
        private void UpdateShiftstateButtons(ShiftList shifts)
        {
            int i = 0;
            FlatButtonShift button;
            Shift s;
            // Firstly, clear all buttons and hide them
            foreach (FlatButtonShift b in m_shiftButtons)
            {
                b.Visible = false;
                b.shiftState = null;
                b.Enabled = false;
            }

            // Then hide the overflow
            m_shiftButtonOverflow.Visible = false;

            // Then add items to the overflow
            m_shiftButtonOverflow.Items.Clear();

            foreach (Base thisNode in shifts)
            {
                s = thisNode as Shift;
                if (s != null)
                {
                    m_shiftButtonOverflow.Items.Add(s);
                    if (m_shiftButtons.Count <= i)
                    {
                        // We've run out of shift state buttons.
                        // Don't show it on the button panel
                        i++;
                        continue;
                    }

                    // Set the button from the list
                    button = m_shiftButtons[i++];
                    button.textOnButton = s.Name;
                    // The button is set up hidden and disabled here; the block after the loop
                    // decides whether to show it.
                    button.Visible = false;
                    button.shiftState = s;
                    button.Enabled = false;
                }
            }

            // And show all the buttons we just set, or show the overflow
            if (i > 1)
            {
                if (i > m_shiftButtons.Count)
                {
                    // Need an overflow combo box
                    m_shiftButtonOverflow.Visible = true;
                    m_shiftButtonOverflow.Enabled = true;
                }
                else
                {
                    foreach (FlatButtonShift b in m_shiftButtons)
                    {
                        if (b.shiftState != null)
                        {
                            b.Visible = true;
                            b.Enabled = true;	// Just in case
                        }
                    }
                }
            }
            // Assigning the property to itself re-runs its setter, which marks the selected shift
            // on the buttons and the combo box after they were rebuilt.
            m_shiftstate = m_shiftstate;
        }

        private void ShiftButton_Click(object sender, EventArgs e)
        {
            if (m_profileEvents == null)
                return;

            FlatButtonShift button = sender as FlatButtonShift;
            if (button == null)
                return;

            if (button.shiftState == null)
                return;

            // The selection is not changed here directly. It changes when the broadcast comes back
            // through Event_ShiftstateSelectionChange. With none selected, any button selects.
            if (m_shiftstate == null || button.shiftState.Guid != m_shiftstate.Guid)
            {
                m_profileEvents.ShiftStateSelectionChange.Broadcast(new ShiftStateSelectionChangeArgs(button.shiftState));
            }
        }

        private void ShiftButtonOverflow_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_profileEvents != null)
            {
                m_profileEvents.ShiftStateSelectionChange.Broadcast(new ShiftStateSelectionChangeArgs((Shift)m_shiftButtonOverflow.SelectedItem));
            }
        }

        /// <summary>
        /// The shiftstate has been deleted.
        /// Need to clear cache of recent shiftstate if it has this id.
        /// </summary>
        /// <param name="e">Contains the deleted shiftstate guid.</param>
        private void Event_ShiftStateDeleted(ShiftStateDeletedArgs e)
        {
            // A deleted shown shift state gives way to the first saved one left, as in the cells.
            if (m_shiftstate != null && m_shiftstate.Guid == e.ShiftState)
            {
                m_shiftstate = null;
                InitShiftState();
                BmpPanel.Invalidate();
            }
            SetActivePageSectionState();
            UpdateShiftstateButtons(m_shiftList);
        }

        /// <summary>
        /// Event is called when a shiftstate has been added
        /// </summary>
        /// <param name="args"></param>
        private void Event_ShiftStateAdded(ShiftStateAddedArgs args)
        {
            SetActivePageSectionState();
            UpdateShiftstateButtons(m_shiftList);
        }

        /// <summary>
        /// Event is called when there is new profile data
        /// </summary>
        /// <param name="args"></param>
        public void Event_NewProfileData(NewProfileDataArgs args)
        {
            m_controller = args.Controller;
            m_controlList = m_controller.FindChildRecursive(ControlList.StaticTag) as ControlList;
            m_profile = args.Profile;
            
            m_shiftList = m_controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;

            Event_ControlDataChanged(new ControlDataChangeArgs(args.Controller));
        }

        private void Event_ControlDataChanged(ControlDataChangeArgs args)
        {
            // The label is prefixed here, but the save and activate handlers set the bare profile
            // name.
            if (m_profileTextSection != null)
                m_profileTextSection.Text = Localize.Profile + ":" + m_profileName;
            // Hidden views skip the repaint; the latch toggles are resynced either way.
            if (this.Visible)
            {
                BmpPanel.Invalidate();
                Invalidate();
            }
            UpdateLatchedToggleButtonStates();
        }

        private void Event_EditorLostFocus(EventArgs args)
        {
        }

        private void Event_ShiftstateSelectionChange(ShiftStateSelectionChangeArgs args)
        {
            PR(ViewName + ": New shift state: " + args.ShiftState.Name);
            // The setter updates the button and combo selection marks.
            m_shiftstate = args.ShiftState;
            SetActivePageSectionState();
            BmpPanel.Invalidate();
        }

        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            if (InplaceEditManager.Instance.Active)
                return;

            // Only moves over the model panel are hit-tested; moves over the View itself are
            // ignored.
            if (m_currentActiveImage != null && sender as DoubleBufferedPanel == BmpPanel)
            {
                int count = 0;
                if (m_currentActiveImage != null)
                {
                    if (m_currentActiveSection != null)
                    {
                        // Test this section in its current state
                        if (m_currentActiveSection.HitTestRequiresRedraw(e.Location))
                        {
                            BmpPanel.Invalidate(m_currentActiveSection.hitRectange);
                            if (m_currentActiveSection.drawState != ActiveSection.State.active)
                            {
                                m_currentActiveSection = null;
                            }
                        }
                    }

                    if (m_currentActiveSection == null)
                    {
                        foreach (ActiveSection section in m_currentActiveImage.activeSection)
                        {
                            // Test to see if the section should 
                            // be dropped to hover or up to active.
                            if (section.HitTestRequiresRedraw(e.Location))
                            {
                                BmpPanel.Invalidate(section.hitRectange);
                                if (section.drawState == ActiveSection.State.active)
                                {
                                    m_currentActiveSection = section;
                                    count++;
                                }
                            }
                        }
                    }

                    // Start the hover timer if we only have one active hit.
                    if (count == 1)
                    {
                        m_hoverTimer.Start();
                    }

                    // Readback section to null if we've got more than one
                    // section which is active.
                    if (count > 1)
                    {
                        m_currentActiveSection = null;
                    }
                }
            }
        }

        private void View_MouseDown(object sender, MouseEventArgs e)
        {
            // An open in-place editor is closed first, even when the click is handled no further.
            if (InplaceEditManager.Instance.Active)
                InplaceEditManager.Instance.Close(true);

            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (m_currentActiveImage == null)
            {
                return;
            }
            if (m_currentActiveSection == null)
            {
                return;
            }
            if (m_currentActiveSection.drawState != ActiveSection.State.active)
            {
                return;
            }
            if (m_currentActiveSection.cellData == null)
            {
                return;
            }
            m_currentActiveSection.HitTest(e.Location);
            // Only header and cell clicks go to the cell; other parts of the section ignore the
            // click.
            switch (m_currentActiveSection.lastSection)
            {
                case ActiveSection.Section.header:
                case ActiveSection.Section.cell:
                    m_currentActiveSection.cellData.MouseClickInCell(e);
                    break;
                    
                default:
                    break;
            }
        }

        /// <summary>
        ///  Resets the image point when it is time to paint the model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pea"></param>
        private void BmpPanel_Paint(object sender, PaintEventArgs pea)
        {
            if (!Visible)
                return;
            Bitmap bm;
            // Frame -1 or animation -1 shows the still first frame read from an image node that
            // has no "animation" attribute.
            if (m_frame < 0 || m_currentAnimation < 0)
            {
                bm = m_firstFrame;
            }
            else
            {
                List<Bitmap> l = m_aminations[m_currentAnimation];
                bm = l[m_frame];
            }
            pea.Graphics.DrawImage(bm, m_imgPoint.X, m_imgPoint.Y, bm.Width, bm.Height);

            // Get the next active image structure
            m_currentActiveImage = GetActiveImage();
            if (m_currentActiveImage != null)
            {
                foreach (ActiveSection section in m_currentActiveImage.activeSection)
                {
                    // Draw in the 'not active' mode
                    Rectangle clipRectangle = pea.ClipRectangle;
                    if (clipRectangle.IntersectsWith(section.hitRectange))
                    {
                        if (section.drawState != ActiveSection.State.active)
                        {
                            section.Paint(pea.Graphics, GetCommandName(section.hid));
                        }
                    }
                }
                foreach (ActiveSection section in m_currentActiveImage.activeSection)
                {
                    // Draw in the 'active' mode
                    if (pea.ClipRectangle.IntersectsWith(section.hitRectange))
                    {
                        if (section.drawState == ActiveSection.State.active)
                        {
                            section.Paint(pea.Graphics, GetCommandName(section.hid));
                        }
                    }
                }
            }
        }

        private string GetCommandName(uint hid)
        {
            ControlProgrammable control;

            String commandName = string.Empty;

            // Looks up the control in the selected shift state; with none selected, no name.
            if (m_shiftstate == null)
                return (commandName);
            control = m_shiftstate.FindControl(hid) as ControlProgrammable;
            if (control == null)
            {
                return (commandName);
            }

            // An unprogrammed control shows its fallback endpoint's command if it has one.
            if ((control.Programmed == false) && (control.RoleFallbackEndPoint != null))
            {
                control = control.RoleFallbackEndPoint;
            }

            if (control.Programmed)
            {
                Command command = ProfileOperations.FindCommand(control.Command(1));
                if (command != null)
                {
                    commandName = command.Name;
                }
                else
                {
                    // When there is no command, the control's own name from the device control
                    // list is shown.
                    commandName = ProfileParts.Instance.ControlList.Controls[control.Index].Name;
                }
            }
            else
            {
                commandName = ProfileParts.Instance.ControlList.Controls[control.Index].Name;
            }

            return commandName;
        }


        /// <summary>
        /// Gets an active image based on current animation and frame
        /// </summary>
        /// <returns>If there is no active data for the currently shown image then null is returned, otherwise the image data is returned</returns>
        private ActiveImage GetActiveImage()
        {
            // The id is built from the current animation and frame, so each still view can have
            // its own active image.
            int id = ActiveImage.GenerateId(m_currentAnimation, m_frame);
            if (!m_timer.Enabled && m_activeImage.ContainsKey(id))
                return m_activeImage[id];
            return null;
        }

        /// <summary>
        /// The main form uses this to show/hide the view as it switches.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
            {
                m_timer.Stop();
                return;
            }

            if (m_profileEvents != null)
                m_profileEvents.ToolStripVisible.Broadcast(new ToolStripVisibleArgs(false));

            // Showing the view resumes a pending animation. Hiding the view stops the timer and
            // leaves the animation where it was.
            if (m_destinationAnimation != m_currentAnimation || m_destinationFrame != m_frame)
            {
                m_timer.Start();
            }
        }
        #endregion

        #region PR

        private void PR(string Msg)
        {
        }

        #endregion

        #region XML Parse

        /// <summary>
        ///  Reads the XmlDocument passed in for view data
        /// </summary>
        /// <param name="streamData">Stream containing the xmlDocument to read</param>
        /// <param name="resources">The interface used by the view to open streams</param>
        private void XmlProcessConfig(Stream streamData, Zalvazo.Interfaces.IGetStreamData resources)
        {
            // OK, load the configuration
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(streamData);
            if (!xmlDoc.HasChildNodes) { throw new ViewFailedException("Error in XML no child nodes found"); }

            // In the configuration file there is a fonts section 'localfonts' which tells us about the default fonts to use in the view
            m_fonts.XmlReadFonts(xmlDoc, resources);

            // Get the setup image position first
            if (!XmlReadImagePos(xmlDoc)) { throw new ViewFailedException("Error in XML no imagepos found"); }

            // Get the background image first
            m_backgroundImage = XmlReadImage(xmlDoc, resources, "background");
            if (m_backgroundImage == null) { throw new ViewFailedException("Error in XML no background tag found"); }
            // The view and the model panel take the size of the background image.
            Size = m_backgroundImage.Size;
            BmpPanel.Width = m_backgroundImage.Width;
            BmpPanel.Height = m_backgroundImage.Height;

            // Open gfx sheet if there is one
            Bitmap bmpGfxResourceSheet = XmlReadImage(xmlDoc, resources, "gfxresourceimage");
            // A missing sheet is only logged here. XmlReadGfxSection later returns false for it,
            // which fails the load.
            if (bmpGfxResourceSheet == null)
            {
                PR("Error in XML no gfxresourceimage tag found");
            }

            // Read static images
            XmlReadStaticImages(xmlDoc, resources);

            // Read the animation images to display
            if (!XmlReadAnimationImages(xmlDoc, resources)) { throw new ViewFailedException("Error in XML no images tag found"); }

            // Get the view buttons (icons)
            XmlReadViewIcons(xmlDoc, resources);

            // Get the latch toggle buttons
            XmlReadLatchToggleButtons(xmlDoc, resources);

            // Read the buttons that change the model view
            XmlReadChangeView(xmlDoc, resources);

            // Read the config to see if this view should support being able to
            // stop the user hitting the view button for the currently active
            // view
            XmlReadDisableSelectedView(xmlDoc);

            // Get the buttons that change the shiftstate
            XmlReadShiftstateConfig(xmlDoc, resources);

            // Get the active images
            if (!XmlReadActiveImages(xmlDoc, resources))
            {
                throw new ViewFailedException("Error in XML, could not read all of the active images");
            }

            // Get the settings buttons
            // populate the starview app list
            if (!XmlReadSettingsButtons(xmlDoc, resources))
            {
                throw new ViewFailedException("Error in XML, the settings node has errors");
            }

            // Get the save, open and new buttons to process
            XmlReadButton(xmlDoc, resources, "savebutton", Localize.Save, Localize.Save, Click_saveButton);
            XmlReadButton(xmlDoc, resources, "openbutton", Localize.ToolStrip_Open, Localize.ToolStrip_Open, Click_openButton);
            XmlReadButton(xmlDoc, resources, "newbutton", Localize.ToolStrip_New, Localize.ToolStrip_New, Click_newButton);
            XmlReadButton(xmlDoc, resources, "saveasbutton", Localize.ToolStrip_SaveAs, Localize.SaveAs, Click_saveasButton);
            m_testButton = XmlReadButton(xmlDoc, resources, "testbutton", Localize.ToolStrip_TestProfile, Localize.Test, Click_testButton);
            m_activateButton = XmlReadButton(xmlDoc, resources, "activatebutton", Localize.ActivateProfile, Localize.ActivateProfile, Click_activateButton);
            m_viewsButton = XmlReadButton(xmlDoc, resources, "viewsbutton", Localize.ToolStrip_Views, Localize.ToolStrip_Views, Click_viewButton);
            XmlReadGenericButtons(xmlDoc, resources, Event_GenericButton_Click);

            // Get gfx labels we may need to use
            XmlReadGfxLabels(xmlDoc, bmpGfxResourceSheet);
            m_profileTextSection = XmlReadGfxLabel(xmlDoc, bmpGfxResourceSheet, "profiletextarea");
            if (m_profileTextSection != null)
            {
                m_profileTextSection.Text = m_profileName;
            }

            // Get our graphic sections
            if (!XmlReadGfxSection(xmlDoc, bmpGfxResourceSheet))
            {
                throw new ViewFailedException("Error in XML, error in gfxsection");
            }
        }

        /// <summary>
        /// Reads and updates m_disableSelectedRotationButton if the xml node exists
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        private void XmlReadDisableSelectedView(XmlDocument xmlDoc)
        {
            // Defaults to off. Only a positive integer in the first disableselectedview node turns
            // it on.
            DisableSelectedView = false;

            // see if we have an item to read
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("disableselectedview");
            if (nodeList != null && nodeList.Count > 0)
            {
                string value = nodeList[0].InnerText;
                if (value.Length > 0)
                {
                    int valueAsInt;
                    if (int.TryParse(value, out valueAsInt) && valueAsInt > 0)
                    {
                        DisableSelectedView = true;
                    }
                }
            }
        }

        /// <summary>
        /// Read the graphics sections we are going to use
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="setupImage">The image that was read from the xml document</param>
        /// <returns>False if the section has no graphics section</returns>
        private bool XmlReadGfxSection(XmlDocument xmlDoc, Bitmap setupImage)
        {
            // A null sheet returns false even when there are no gfxsection nodes.
            if (setupImage == null)
                return false;

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("gfxsection");
            if (nodeList.Count == 0)
                return true;                   // its ok to not have graphics sections

            XmlNode node;
            string lcs;
            Rectangle gfxRect = Rectangle.Empty;
            Rectangle destRect = Rectangle.Empty;

            foreach (XmlNode n in nodeList)
            {
                GfxLabel label = new GfxLabel();
                label.BackColor = Color.Transparent;
                for (int i = 0; i < n.ChildNodes.Count; i++)
                {
                    node = n.ChildNodes[i];
                    lcs = node.Name.ToLower();
                    switch (lcs)
                    {
                        case "fromrectangle":
                            gfxRect = XmlHelpers.ReadRectangle(node);
                            break;
                        case "torectangle":
                            destRect = XmlHelpers.ReadRectangle(node);
                            break;
                        case "anchor":
                            label.Anchor = XmlHelpers.ReadAnchorNode(node);
                            break;
                        case "backcolor":
                        case "backcolour":
                            label.BackColor = XmlHelpers.ReadColorCode(node);
                            break;
                    }
                }

                // A section is added only when both rectangles were given. The source rectangle is
                // cut out of the sheet and used as the label's background.
                if ((gfxRect != Rectangle.Empty) && (destRect != Rectangle.Empty))
                {
                    label.Location = new Point(destRect.X, destRect.Y);
                    label.Size = new Size(destRect.Width, destRect.Height);
                    label.BackgroundImage = setupImage.Clone(gfxRect, setupImage.PixelFormat);
                    BmpPanel.Controls.Add(label);
                }
            }

            return true;
        }

        /// <summary>
        /// Read the image node ... its a bunch of Bitmaps set up as an animation
        /// When loading the animation note that we are likely to be dealing with a zero based list
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources">The interface used to open streams</param>
        /// <returns>True if animation images were found</returns>
        private bool XmlReadAnimationImages(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources)
        {
            string s;
            Stream streamImage;
            bool result = false;

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("image");
            if (nodeList != null && nodeList.Count > 0)
            {
                XmlAttribute animation;
                XmlAttribute frame;
                XmlAttribute start;
                int anim;
                int fram;
                Bitmap bm;

                foreach (XmlNode n in nodeList)
                {
                    // Grab the attributes (animation,frame,start)
                    animation = n.Attributes["animation"];
                    frame = n.Attributes["frame"];
                    start = n.Attributes["start"];
                    // An image with no "animation" attribute is the still first frame; if there
                    // are several, the last one wins. With the attribute, "frame" is also required
                    // by int.Parse.
                    if (animation == null)
                    {
                        // If there are no frames or animations, presume 
                        // this is a simple animation, set stuff to zero
                        anim = 0;
                        fram = -1;
                    }
                    else
                    {
                        anim = int.Parse(animation.Value);
                        fram = int.Parse(frame.Value);
                    }

                    // Set up the animation list
                    s = n.InnerText;
                    if (s.Length > 0)
                    {
                        streamImage = resources.OpenStream(s);
                        if (streamImage != null)
                        {
                            // Load up the next map in the image list
                            bm = new Bitmap(streamImage);
                            if (fram == -1)
                            {
                                // first frame
                                m_firstFrame = bm;
                            }
                            else
                            {
                                // needs to be an animation
                                if (!m_aminations.ContainsKey(anim))
                                {
                                    m_aminations[anim] = new List<Bitmap>();
                                }
                                // Insert requires frame indexes to arrive in order from 0 with no
                                // gaps. A frame larger than the list count throws
                                // ArgumentOutOfRangeException.
                                m_aminations[anim].Insert(fram, bm);
                                // The frame marked "start" becomes the initial view, and the
                                // destination, so that showing the view does not move it.
                                if (start != null)
                                {
                                    // This is the start frame
                                    m_frame = fram;
                                    m_currentAnimation = anim;
                                    m_destinationAnimation = m_currentAnimation;
                                    m_destinationFrame = m_frame;
                                }
                            }
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the imagepos node from the document and sets the m_imgPoint to it
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private bool XmlReadImagePos(XmlDocument xmlDoc)
        {
            bool result = false;

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("imagepos");
            if (nodeList != null && nodeList.Count > 0)
            {
                XmlNode node = nodeList[0];
                m_imgPoint = XmlHelpers.ReadPoint(node);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Uses only the first node with this tag. Returns null when there is none.
        /// </summary>
        private GfxLabel XmlReadGfxLabel(XmlDocument xmlDoc, Bitmap setupImage, string parentNodeName)
        {
            GfxLabel label = null;
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(parentNodeName);
            if (nodeList != null && nodeList.Count > 0)
            {
                label = new GfxLabel();
                XmlNode node = nodeList[0];
                label = XmlReadGfxLabelNode(node, setupImage);
            }
            return label;
        }

        private void XmlReadGfxLabels(XmlDocument xmlDoc, Bitmap setupImage)
        {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("gfxlabel");
            if (nodeList != null)
            {
                foreach (XmlNode n in nodeList)
                {
                    XmlReadGfxLabelNode(n, setupImage);
                }
            }
        }

        /// <summary>
        /// Children are applied in document order. A "style" changes the font already read, and a
        /// "font" after it uses that style. "gfxfrom" and "gfxto" set the bounds last, replacing
        /// any textrectangle position.
        /// </summary>
        private GfxLabel XmlReadGfxLabelNode(XmlNode node, Bitmap setupImage)
        {
            GfxLabel label = null;
            bool addToPanel = true;
            FontStyle fontStyle = FontStyle.Regular;
            label = new GfxLabel();
            XmlNode n;
            string lcs;
            Rectangle gfxRect = Rectangle.Empty;
            Rectangle destRect = Rectangle.Empty;
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                n = node.ChildNodes[i];
                lcs = n.Name.ToLower();
                switch (lcs)
                {
                    case "textrectangle":
                        label.textRectangle = XmlHelpers.ReadRectangle(n);
                        label.Location = new Point(label.textRectangle.X, label.textRectangle.Y);
                        label.Size = new Size(label.textRectangle.Width, label.textRectangle.Height);
                        break;
                    case "font":
                        label.Font = XmlHelpers.ReadFont(n, m_fonts, fontStyle);
                        break;
                    case "style":
                        fontStyle = XmlHelpers.ReadFontStyle(n);
                        if (label.Font != null)
                        {
                            fontStyle = GeneralHelpers.CheckAndSetSupportedFontStyle(label.Font, fontStyle);
                            label.Font = new Font(label.Font, fontStyle);
                        }
                        break;
                    case "stringalign":
                        label.Alignment = XmlHelpers.ReadStringAlignment(n);
                        break;
                    case "anchor":
                        label.Anchor = XmlHelpers.ReadAnchorNode(n);
                        break;
                    case "fontcolor":
                    case "fontcolour":
                        label.ForeColor = XmlHelpers.ReadColorCode(n);
                        break;
                    case "backcolor":
                    case "backcolour":
                        label.BackColor = XmlHelpers.ReadColorCode(n);
                        break;
                    case "gfxfrom":
                        gfxRect = XmlHelpers.ReadRectangle(n);
                        break;
                    case "gfxto":
                        destRect = XmlHelpers.ReadRectangle(n);
                        break;
                    case "toupper":
                        label.buttonTextCasing = FlatButton.TextCasing.UPPER;
                        break;
                    case "tolower":
                        label.buttonTextCasing = FlatButton.TextCasing.LOWER;
                        break;
                    case "attachto":
                        // attachto "window" puts the label on the View instead of the model panel.
                        if (node.ChildNodes[i].InnerText.ToLower().Equals("window", StringComparison.CurrentCultureIgnoreCase))
                            addToPanel = false;
                        break;
                    case "localize":
                        label.Text = Localize.ResourceManager.GetString(n.InnerText, CultureInfo.CurrentUICulture);
                        break;
                }
            }

            if ((gfxRect != Rectangle.Empty) && (destRect != Rectangle.Empty))
            {
                label.Location = new Point(destRect.X, destRect.Y);
                label.Size = new Size(destRect.Width, destRect.Height);
                if (setupImage != null)
                    label.background = setupImage.Clone(gfxRect, setupImage.PixelFormat);
            }

            if (addToPanel)
            {
                BmpPanel.Controls.Add(label);
            }
            else
            {
                Controls.Add(label);
            }
            return label;
        }

        /// <summary>
        /// Read nodes which contain raw images
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources">The interface used to open streams</param>
        /// <param name="tagName">The tag name of an image in the xml to read.</param>
        /// <returns>Null if there are no nodes with that name.</returns>
        private Bitmap XmlReadImage(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources, string tagName)
        {
            string s;
            Stream streamImage;
            Bitmap bm = null;

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(tagName);
            if (nodeList != null && nodeList.Count > 0)
            {
                s = nodeList[0].InnerText;
                if (s.Length > 0)
                {
                    streamImage = resources.OpenStream(s);
                    if (streamImage != null)
                    {
                        // Load up the background image
                        bm = new Bitmap(streamImage);
                    }
                }
            }
            return bm;
        }

        /// <summary>
        /// Reads around the static images and adds them to the background image
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources">The interface used to open streams</param>
        private void XmlReadStaticImages(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources)
        {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("staticimage");
            if (nodeList != null && nodeList.Count > 0)
            {
                XmlNode node;
                string s;
                Stream streamImage;
                Point pos;
                Bitmap bm = null;

                for (int i = 0; i < nodeList.Count; i++)
                {
                    node = nodeList[i];
                    bm = null;
                    s = node.InnerText;
                    if (s.Length > 0)
                    {
                        streamImage = resources.OpenStream(s);
                        if (streamImage != null)
                        {
                            // Load up the background image
                            bm = new Bitmap(streamImage);

                            // Read it's position and place it
                            pos = XmlHelpers.ReadPoint(node);
                            // An image at (0,0) equals Point.Empty, so it is never drawn onto the
                            // background.
                            if (pos != Point.Empty)
                            {
                                Graphics g = Graphics.FromImage(m_backgroundImage);
                                g.DrawImage(bm, pos.X, pos.Y, bm.Width, bm.Height);
                            }
                        }
                    }
                }
            }
        }

        private void XmlReadLatchToggleButtons(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources)
        {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("latchtoggle");
            if (nodeList != null && nodeList.Count > 0)
            {
                // A skipped node leaves its array slot null.
                m_latchToggleButtons = new FlatToggleButton[nodeList.Count];
                for (int i = 0; i < nodeList.Count; i++)
                {
                    XmlNode node = nodeList[i];
                    if (node.Attributes.Count == 0)
                    {
                        PR("XmlReadLatchToggleButton: No attributes set on latchtoggle. Expecting 'hid'");
                        continue;
                    }
                    // GetHexIntAttrib returns int.MinValue when the attribute is missing.
                    int hid = XmlHelpers.GetHexIntAttrib("hid", node);
                    if (hid == int.MinValue)
                    {
                        PR("XmlReadLatchToggleButton: No attribute 'hid' set on latchtoggle.");
                        continue;
                    }
                    FlatToggleButton btn = new FlatToggleButton((uint)hid);
                    FlatButton fb = btn;
                    m_latchToggleButtons[i] = btn;
                    XmlReadButtonSettings(ref fb, node, resources);
                    Stream streamImage;
                    for (int c = 0; c < node.ChildNodes.Count; c++)
                    {
                        string lcs = node.ChildNodes[c].Name.ToLower();
                        switch (lcs)
                        {
                            case "ondefault":
                                streamImage = resources.OpenStream(node.ChildNodes[c].InnerText);
                                if (streamImage != null)
                                {
                                    btn.On = new Bitmap(streamImage);
                                }
                                break;
                            case "onover":
                                streamImage = resources.OpenStream(node.ChildNodes[c].InnerText);
                                if (streamImage != null)
                                {
                                    btn.OnOver = new Bitmap(streamImage);
                                }
                                break;
                            case "onpressed":
                                streamImage = resources.OpenStream(node.ChildNodes[c].InnerText);
                                if (streamImage != null)
                                {
                                    btn.OnPressed = new Bitmap(streamImage);
                                }
                                break;
                            case "offdefault":
                                streamImage = resources.OpenStream(node.ChildNodes[c].InnerText);
                                if (streamImage != null)
                                {
                                    btn.Off = new Bitmap(streamImage);
                                }
                                break;
                            case "offover":
                                streamImage = resources.OpenStream(node.ChildNodes[c].InnerText);
                                if (streamImage != null)
                                {
                                    btn.OffOver = new Bitmap(streamImage);
                                }
                                break;
                            case "offpressed":
                                streamImage = resources.OpenStream(node.ChildNodes[c].InnerText);
                                if (streamImage != null)
                                {
                                    btn.OffPressed = new Bitmap(streamImage);
                                }
                                break;
                        }
                    }
                    m_latchToggleButtons[i].ToggleOn += new EventHandler(Event_ToggleButton_On);
                    m_latchToggleButtons[i].ToggleOff += new EventHandler(Event_ToggleButton_Off);
                    m_latchToggleButtons[i].IsPressed = false;
                }
            }
        }

        /// <summary>
        ///  Creates the rotation icons
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources">The interface used to open streams</param>
        /// <returns></returns>
        private bool XmlReadViewIcons(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources)
        {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("viewicon");
            if (nodeList != null && nodeList.Count > 0)
            {
                m_viewButtons = new FlatButtonView[nodeList.Count];
                XmlAttribute animation;
                for (int i = 0; i < nodeList.Count; i++)
                {
                    m_viewButtons[i] = new FlatButtonView();

                    XmlNode node = nodeList[i];

                    // See if we have an animation listed for this button or 
                    // if it's just there to display a frame of an animation
                    animation = node.Attributes["animation"];
                    // The "animation" attribute is required. A missing "frame" gives the first
                    // frame of that animation, or -1 (the still first frame) for animation -1.
                    m_viewButtons[i].animation = int.Parse(animation.Value);

                    animation = node.Attributes["frame"];
                    if (animation != null)
                    {
                        m_viewButtons[i].frame = int.Parse(animation.Value);
                    }
                    else
                    {
                        m_viewButtons[i].frame = m_viewButtons[i].animation < 0 ? -1 : 0;
                    }

                    // set up the rest of the button the way it should be
                    FlatButton btn = m_viewButtons[i]; // cast it to flatbtn
                    XmlReadButtonSettings(ref btn, node, resources);
                    m_viewButtons[i].Click += new EventHandler(Event_ViewButton_Click);
                }
            }
            return true;
        }

        /// <summary>
        ///  Creates the icons for changing the view you're in
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources">The interface used to open streams</param>
        /// <returns></returns>
        private bool XmlReadChangeView(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources)
        {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("changeview");
            if (nodeList != null && nodeList.Count > 0)
            {
                m_changeViewButtons = new FlatButtonWithString[nodeList.Count];
                XmlAttribute viewid;
                for (int i = 0; i < nodeList.Count; i++)
                {
                    m_changeViewButtons[i] = new FlatButtonWithString();

                    XmlNode node = nodeList[i];

                    // Set up the animation stuff
                    viewid = node.Attributes["viewid"];
                    // The "viewid" attribute is required; it is sent as the view id when the
                    // button is clicked.
                    m_changeViewButtons[i].Value = viewid.Value;

                    // Set up the new view button
                    FlatButton btn = m_changeViewButtons[i];    // Cast to FlatBtn first
                    XmlReadButtonSettings(ref btn, node, resources);
                    m_changeViewButtons[i].Click += new EventHandler(ViewChange_Button_Click);
                }
            }
            return true;
        }

        /// <summary>
        ///  Creates a control button
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources">The interface used to open streams</param>
        /// <param name="buttonNode"></param>
        /// <param name="toolTip"></param>
        /// <param name="buttonText"></param>
        /// <param name="clickHandler"></param>
        /// <returns></returns>
        private FlatButton XmlReadButton(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources, string buttonNode, string toolTip, string buttonText, EventHandler clickHandler)
        {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(buttonNode);
            FlatButton btn = null;
            if (nodeList != null && nodeList.Count > 0)
            {
                btn = new FlatButton();
                if (clickHandler != null)
                {
                    btn.Click += clickHandler;
                }

                XmlNode node = nodeList[0];
                XmlReadButtonSettings(ref btn, node, resources);

                // Now look for the button text
                if (!string.IsNullOrEmpty(buttonText))
                {
                    for (int j = 0; j < node.ChildNodes.Count; j++)
                    {
                        string childName = node.ChildNodes[j].Name.ToLower();
                        // The label text is used only if the node has a textbutton child; that
                        // child's own content is not read.
                        if (string.Equals(childName, "textbutton"))
                        {
                            // need to strip out the & symbol so that we don't end up with the ALT key preceeding text
                            string adjustedText = buttonText.Replace('&', ' ');
                            btn.textOnButton = adjustedText.Trim();
                        }
                    }
                }

                // Finally may need to show a tooltip
                if (!string.IsNullOrEmpty(toolTip))
                {
                    // need to strip out the & symbol so that we don't end up with the ALT key preceeding text
                    string adjustedTip = toolTip.Replace('&', ' ');
                    btn.ToolTipText(adjustedTip.Trim());
                }
            }
            return btn;
        }

        /// <summary>
        /// Read the xmldocument for all of the generic buttons for this view
        /// </summary>
        /// <param name="xmlDoc">The document to read</param>
        /// <param name="resources">The interface used to read streams</param>
        /// <param name="clickHandler">The event handler to call when a button is clicked</param>
        /// <returns>A list containing all of the buttons in the config</returns>
        private List<FlatButton> XmlReadGenericButtons(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources, EventHandler clickHandler)
        {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("genericbutton");
            FlatButton btn = null;
            XmlAttribute id;
            List<FlatButton> buttonList = new List<FlatButton>();
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    btn = new FlatButton();
                    id = node.Attributes["id"];
                    // A button without an id is skipped. Its id is kept in Tag for whoever handles
                    // GenericViewButton.
                    if (id == null)
                    {
                        PR("XmlReadGenericButtons: button did not have an id. All generic buttons must have an id. Please check your StarView.xml file for <genericbutton>. It should be <genericbutton id=\"blah\">");
                        continue;
                    }
                    // set the tag to the id only if the button has an id
                    btn.Tag = id.InnerText; 

                    if (clickHandler != null)
                    {
                        btn.Click += clickHandler;
                    }

                    XmlReadButtonSettings(ref btn, node, resources);
                    buttonList.Add(btn);
                }
            }
            return buttonList;
        }

        /// <summary>
        ///  Create the shift state buttons and overflow
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources"></param>
        private void XmlReadShiftstateConfig(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources)
        {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("shiftstates");
            if (nodeList.Count == 0)
                return;

            // Clears shift buttons from any earlier load before creating new ones. Buttons that
            // were added to the View itself are not removed here.
            foreach (FlatButtonShift button in m_shiftButtons)
            {
                if (BmpPanel.Controls.Contains(button))
                {
                    BmpPanel.Controls.Remove(button);
                }
            }
            m_shiftButtons.Clear();

            nodeList = xmlDoc.GetElementsByTagName("shiftstates");
            if (nodeList != null && nodeList.Count > 0)
            {
                nodeList = nodeList[0].ChildNodes;
            }

            if (nodeList != null && nodeList.Count > 0)
            {
                FlatButtonShift btn;
                FlatButton fb;
                XmlNode node;
                // Set once for the whole list and reset only by an overflow node; shift buttons
                // place themselves through XmlReadButtonSettings.
                bool addToPanel = true;
                for (int i = 0; i < nodeList.Count; i++)
                {
                    node = nodeList[i];
                    switch (node.Name.ToLower())
                    {
                        case "shiftbutton":
                            // Create the FlatButton
                            btn = new FlatButtonShift();

                            // Configure the button
                            fb = btn;
                            XmlReadButtonSettings(ref fb, node, resources);

                            // Add it to the generic stuff
                            btn.Click += new EventHandler(ShiftButton_Click);

                            // Make sure it's not visible yet
                            btn.Visible = false;
                            btn.Enabled = false;

                            // Add it to the available shift buttons
                            m_shiftButtons.Add(btn);
                            break;
                        case "overflow":
                            addToPanel = true;
                            // Setup the overflow widget
                            for (int inner = 0; inner < node.ChildNodes.Count; inner++)
                            {
                                switch (node.ChildNodes[inner].Name.ToLower())
                                {
                                    case "regionrectangle":
                                        Rectangle regionRect = XmlHelpers.ReadRectangle(node.ChildNodes[inner]);
                                        m_shiftButtonOverflow.Location = new Point(regionRect.X, regionRect.Y);
                                        m_shiftButtonOverflow.Size = new Size(regionRect.Width, regionRect.Height);
                                        break;
                                    case "anchor":
                                        m_shiftButtonOverflow.Anchor = XmlHelpers.ReadAnchorNode(node.ChildNodes[inner]);
                                        break;
                                    case "font":
                                        m_shiftButtonOverflow.Font = XmlHelpers.ReadFont(node.ChildNodes[inner], m_fonts, FontStyle.Regular);
                                        break;
                                    case "fontcolor":
                                    case "fontcolour":
                                        m_shiftButtonOverflow.ForeColor = XmlHelpers.ReadColorCode(node.ChildNodes[inner]);
                                        break;
                                    case "backcolor":
                                    case "backcolour":
                                        m_shiftButtonOverflow.BackColor = XmlHelpers.ReadColorCode(node.ChildNodes[inner]);
                                        break;
                                    case "attachto":
                                        if (node.ChildNodes[inner].InnerText.ToLower().Equals("window", StringComparison.CurrentCultureIgnoreCase))
                                            addToPanel = false;
                                        break;
                                }
                            }

                            // Make sure it's not visible yet
                            m_shiftButtonOverflow.Visible = false;
                            m_shiftButtonOverflow.Enabled = false;

                            // Set the mouse cursor to the nice delegating one
                            m_shiftButtonOverflow.Cursor = Cursors.Hand;
                            // Set the style to combo box
                            m_shiftButtonOverflow.DropDownStyle = ComboBoxStyle.DropDownList;

                            // Add it to the generic stuff
                            if (addToPanel)
                            {
                                BmpPanel.Controls.Add(m_shiftButtonOverflow);
                            }
                            else
                            {
                                Controls.Add(m_shiftButtonOverflow);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        ///  For the xml passed in, set a bunch of parameters for the button
        /// </summary>
        /// <param name="button">The button we are reading our settings from</param>
        /// <param name="node">The node that describes the button</param>
        /// <param name="resources">The interface used to open streams</param>
        private void XmlReadButtonSettings(ref FlatButton button, XmlNode node, Zalvazo.Interfaces.IGetStreamData resources)
        {
            XmlReadButtonSettings(ref button, node, resources, true);
        }

        /// <summary>
        ///  For the xml passed in, set a bunch of parameters for the button
        /// </summary>
        /// <param name="button">The button we are reading our settings from</param>
        /// <param name="node">The node that describes the button</param>
        /// <param name="resources">The interface used to open streams</param>
        /// <param name="addToDestination">true if we add the button to destination control, false if we attach to parent</param>
        private void XmlReadButtonSettings(ref FlatButton button, XmlNode node, Zalvazo.Interfaces.IGetStreamData resources, bool addToDestination)
        {
            string s;
            Stream streamImage;
            string lcs;
            string halign = "left";
            bool addToPanel = true;

            // Normal buttons are always images
            button.type = CustomButton.ButtonType.IMAGE;

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                s = node.ChildNodes[i].Name.ToLower();
                switch (s)
                {
                    case "pos":
                        button.Location = XmlHelpers.ReadPoint(node.ChildNodes[i]);
                        break;
                    case "icon":
                        streamImage = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (streamImage != null)
                        {
                            button.icon = new Icon(streamImage);
                        }
                        break;
                    case "default":
                        streamImage = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (streamImage != null)
                        {
                            button.imageDefault = new Bitmap(streamImage);
                        }
                        break;
                    case "over":
                        streamImage = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (streamImage != null)
                        {
                            button.imageOver = new Bitmap(streamImage);
                        }
                        break;
                    case "pressed":
                        streamImage = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (streamImage != null)
                        {
                            button.imagePressed = new Bitmap(streamImage);
                        }
                        break;
                    case "disabled":
                        streamImage = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (streamImage != null)
                        {
                            button.imageDisabled = new Bitmap(streamImage);
                        }
                        break;
                    case "halign":
                        halign = node.ChildNodes[i].InnerText.ToLower();
                        break;
                    case "padding":
                        button.Padding = XmlHelpers.ReadPadding(node.ChildNodes[i]);
                        break;
                    case "tooltip":
                        button.ToolTipText(Localize.ResourceManager.GetString(node.ChildNodes[i].InnerText, CultureInfo.CurrentUICulture));
                        break;
                    case "font":
                        button.textFont = XmlHelpers.ReadFont(node.ChildNodes[i], m_fonts, FontStyle.Regular);
                        break;
                    case "toupper":
                        button.buttonTextCasing = CustomButton.TextCasing.UPPER;
                        break;
                    case "tolower":
                        button.buttonTextCasing = CustomButton.TextCasing.LOWER;
                        break;
                    case "anchor":
                        button.Anchor = XmlHelpers.ReadAnchorNode(node.ChildNodes[i]);
                        break;
                    case "fontcolour":
                    case "fontcolor":
                        button.fontColor = XmlHelpers.ReadColorCode(node.ChildNodes[i]);
                        break;
                    case "style":
                        button.fontStyle = XmlHelpers.ReadFontStyle(node.ChildNodes[i]);
                        break;
                    case "backcolour":
                    case "backcolor":
                        button.BackColor = XmlHelpers.ReadColorCode(node.ChildNodes[i]);
                        break;
                    case "attachto":
                        if (addToDestination && (node.ChildNodes[i].InnerText.ToLower().Equals("window", StringComparison.CurrentCultureIgnoreCase)))
                            addToPanel = false;
                        break;

                    case "localize":
                        button.textOnButton = Localize.ResourceManager.GetString(node.ChildNodes[i].InnerText, CultureInfo.CurrentUICulture);
                        break;
                }
            }

            // Add our new stuff
            if ((addToDestination) && (addToPanel))
            {
                BmpPanel.Controls.Add(button);
            }
            else
            {
                Controls.Add(button);
            }

            // Horizontal alignment may need to be set
            switch (halign)
            {
                case "right":
                    // With halign "right", "pos" gives the right edge: a 40-pixel button at x 300
                    // ends up at x 260.
                    button.Location = new Point(button.Location.X - button.Width, button.Location.Y);
                    break;
            }

            // Set the mouse cursor to a nice clickable one
            button.Cursor = Cursors.Hand;
        }

        /// <summary>
        ///  Read the xml document and build active images
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources">The interface used to open streams</param>
        /// <returns>True if successful</returns>
        private bool XmlReadActiveImages(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources)
        {
            bool result = true;

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("activeimage");
            if (nodeList != null && nodeList.Count > 0)
            {
                // Any previous active images are dropped before the new ones are read.
                if (m_activeImage != null)
                    m_activeImage.Clear();
                m_activeImage = new Dictionary<int, ActiveImage>();
                try
                {
                    ActiveImage activeImage;
                    foreach (XmlNode imageNode in nodeList)
                    {
                        activeImage = new ActiveImage(imageNode, resources, m_fonts);
                        // Active image ids must be unique. A duplicate makes Dictionary.Add throw
                        // ArgumentException, which is not caught here and reaches Initialize's
                        // general catch.
                        m_activeImage.Add(activeImage.id, activeImage);
                    }
                }
                catch (GeneralException ge)
                {
                    // A GeneralException from one image stops reading the rest and fails the load.
                    PR(ge.Message);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        ///  Read the xml and create settings buttons
        /// </summary>
        /// <param name="xmlDoc">The xml document to read</param>
        /// <param name="resources">The interface used to open streams for reading icons</param>
        /// <returns></returns>
        private bool XmlReadSettingsButtons(XmlDocument xmlDoc, Zalvazo.Interfaces.IGetStreamData resources)
        {
            bool result = true;
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("settings");
            if (nodeList != null && nodeList.Count > 0)
            {
                m_settingsButtons = new AppLaunch[nodeList.Count];
                for (int i = 0; i < nodeList.Count; i++)
                {
                    m_settingsButtons[i] = new AppLaunch();

                    XmlNode node = nodeList[i];

                    // Configure the button
                    FlatButton btn = m_settingsButtons[i];
                    XmlReadButtonSettings(ref btn, node, resources);
                    
                    for (int j = 0; j < node.ChildNodes.Count; j++)
                    {
                        string lcs = node.ChildNodes[j].Name.ToLower();
                        switch (lcs)
                        {
                            case "app":
                                m_settingsButtons[i].application = node.ChildNodes[j].InnerText;
                                break;
                            case "args":
                                m_settingsButtons[i].arguments = node.ChildNodes[j].InnerText;
                                break;
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Broadcasts an activate message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_activateButton(object sender, EventArgs e)
        {
            if (m_profileEvents == null)
                return;

            m_profileEvents.Command_ActivateProfile.Broadcast(new NoArgs());
        }

        /// <summary>
        /// Broadcasts a new message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_newButton(object sender, EventArgs e)
        {
            if (m_profileEvents == null)
                return;

            m_profileEvents.Command_NewProfile.Broadcast(new NoArgs());
        }

        /// <summary>
        /// Broadcasts a test message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_testButton(object sender, EventArgs e)
        {
            if (m_profileEvents == null)
                return;
            
            m_profileEvents.Command_TestProfile.Broadcast(new NoArgs());
        }

        private void Click_openButton(object sender, EventArgs e)
        {
            if (m_profileEvents == null) 
                return;

            m_profileEvents.Command_OpenProfile.Broadcast(new NoArgs());            
        }

        private void Click_saveasButton(object sender, EventArgs e)
        {
            if (m_profileEvents == null) 
                return;

            m_profileEvents.Command_SaveasProfile.Broadcast(new NoArgs());
        }

        private void Click_saveButton(object sender, EventArgs e)
        {
            if (m_profileEvents == null) 
                return;

            m_profileEvents.Command_SaveProfile.Broadcast(new NoArgs());
        }

        private void Click_viewButton(object sender, EventArgs e)
        {
            if (m_profileEvents == null) 
                return;

            m_profileEvents.Command_ViewPressed.Broadcast(new NoArgs());
        }
  


        #region class AppLaunch

        /// <summary>
        /// This class holds the settings buttons and the 
        /// logic to launch applications from them.
        /// </summary>
        class AppLaunch : FlatButton
        {
            private string m_app;
            private string m_args;

            public string application
            {
                set { m_app = value; }
                get { return m_app; }
            }
            public string arguments
            {
                set { m_args = value; }
                get { return m_args; }
            }
            public AppLaunch()
            {

            }
            /// <summary>
            /// Returns false when no application is set. UseShellExecute false means "app" must
            /// name an executable, not a document.
            /// </summary>
            public bool LaunchApp()
            {
                if (string.IsNullOrEmpty(m_app))
                {
                    return false;
                }
                Seeds s = Seeds.Instance;
                _ = s.PluggedInSeed;
                var myProcess = new Process { EnableRaisingEvents = false };
                myProcess.StartInfo.FileName = m_app;
                myProcess.StartInfo.Arguments = m_args;
                myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.CreateNoWindow = false;
                myProcess.Start();
                // WaitForExit blocks the clicking thread, the UI thread, until the launched
                // program ends.
                myProcess.WaitForExit();
                return true;
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                // Runs after the base click handling.
                LaunchApp();
            }
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The background is disposed whether or not disposing is true.
            if (m_backgroundImage != null)
                m_backgroundImage.Dispose();

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DoubleBufferedPanel BmpPanel;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            BmpPanel = new DoubleBufferedPanel();
            SuspendLayout();
            // 
            // BmpPanel
            // 
            BmpPanel.AllowDrop = true;
            BmpPanel.Anchor = AnchorStyles.Left;
            BmpPanel.BackColor = Color.Transparent;
            BmpPanel.ImeMode = ImeMode.On;
            BmpPanel.Location = new Point(0, 0);
            BmpPanel.Name = "BmpPanel";
            BmpPanel.Size = new Size(50, 50);
            BmpPanel.TabIndex = 4;
            BmpPanel.Paint += BmpPanel_Paint;
            BmpPanel.MouseMove += View_MouseMove;
            BmpPanel.MouseDown += View_MouseDown;
            // 
            // View
            // 
            BackColor = SystemColors.Control;
            BackgroundImageLayout = ImageLayout.Center;
            DoubleBuffered = true;
            Name = "View";
            Size = new Size(562, 464);
            ResumeLayout(false);

        }

        #region Explicit View implementations.
        /// <summary>
        /// The interface members forward to the base control so that callers using the interface
        /// reach the same state as the class.
        /// </summary>
        void Zalvazo.Interfaces.IDeviceView.SetId(string id)
        {
            base.SetId(id);
        }
        void Zalvazo.Interfaces.IProfileView.Invalidate()
        {
            base.Invalidate();
        }
        Size Zalvazo.Interfaces.IProfileView.Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }
        bool Zalvazo.Interfaces.IProfileView.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }
        string Zalvazo.Interfaces.IProfileView.Id
        {
            get { return base.Id; }
        }
        #endregion
        #endregion
    }
}
