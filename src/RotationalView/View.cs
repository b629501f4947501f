/*
 * Shows a device as a turntable of picture frames that the user can spin, with clickable regions
 * on some frames that open cells for the device's controls. Everything is built from the
 * RotationalView.xml resource. XmlProcessConfig loads the background, the frame bitmaps, the
 * fonts, the buttons, the labels, the shift-state selectors and the active images, and sizes the
 * view to the background. Frames change either through a 20 ms timer that steps toward a target
 * page, or through right or middle mouse dragging that snaps to the nearest page on release. Hover
 * and click handling work only while the current frame has an ActiveImage and nothing is rotating.
 * The view listens to the shared profile events to keep its shift selection, labels, section
 * states and latch toggles in step with the profile, and its toolbar buttons broadcast commands on
 * those same events. The call order is the constructor, then Initialize, then InitData, and Close
 * ends the view.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Timers;
using System.ComponentModel;
using IWshRuntimeLibrary;
using System.Diagnostics;

using Zalvazo.Interfaces;
using Zalvazo.CustomArgs;
using Zalvazo.Exceptions;
using Zalvazo.ProfileEvents;
using Zalvazo.ProfileControl;
using Zalvazo.CustomButton;
using Zalvazo.DeviceSeeds;

using Pr0fileEditorForms;
using SaiInplaceEdit;

namespace RotationalView
{

    /// <summary>
    /// Besides the profile-view base class, the view exposes IDeviceView and IProfileView. The
    /// members at the end of the class implement those interfaces explicitly and pass each call
    /// straight to the base class.
    /// </summary>
    public class View : SaiProfileCommon.ViewBase, IDeviceView, IProfileView
    {
        /// <summary>
        /// The display name starts as the localized default. The ViewName setter can replace it,
        /// and Initialize copies it into Text.
        /// </summary>
        private string m_Name = Localize.RotationalView;
        /// <summary>
        /// The delay in milliseconds between settling on a single active section and showing its
        /// cell data. It is applied to m_hoverTimer in the constructor.
        /// </summary>
        private const int HoverTimeout = 200;

        #region Rotation vars
        /// <summary>
        /// Each animation tick moves the frame index by this amount, +1 or -1.
        /// RotateToViewButtonPage sets it from the shorter route, and step buttons flip its sign.
        /// </summary>
        private int m_rotationDirection = 1;
        /// <summary>
        /// The tick interval in milliseconds. 20 ms is 50 frames a second. It is copied into
        /// m_timer only once, in the constructor.
        /// </summary>
        private double m_rotationInterval = 20;
        /// <summary>
        /// When false, right and middle button drags do not rotate. The allowfreerotate node in the
        /// config can change it.
        /// </summary>
        private bool m_allowFreeRotate = true;
        /// <summary>
        /// The number of pixels of horizontal drag that equal one frame of rotation in
        /// View_MouseMove.
        /// </summary>
        private int mouseDistToRotation = 10;
        #endregion

        #region Member vars
        private IProfileEvents m_profileEvents;
        /// <summary>
        /// One AppLaunch button per settings node. Clicking any of them starts its configured
        /// program.
        /// </summary>
        private AppLaunch[] m_settingsButtons;
        /// <summary>
        /// The page buttons from the viewicon nodes. A page of 0 or more is a target frame, and a
        /// negative page is a step button. Initialize and RotateToNearestPage both index into this
        /// array.
        /// </summary>
        private FlatButtonView[] m_viewButtons;
        private FlatButtonWithString[] m_changeViewButtons;
        private List<FlatButtonShift> m_shiftButtons;
        private ComboBox m_shiftButtonOverflow;
        private Bitmap m_backgroundImage;
        /// <summary>
        /// Frame bitmaps indexed by their XML sequence number. Its Length is the modulus for all
        /// rotation arithmetic, and sequence numbers that are not listed leave null slots.
        /// </summary>
        private Bitmap[] m_rotationImage;
        /// <summary>
        /// The index of the frame currently drawn. Rotate keeps it within 0 to
        /// m_rotationImage.Length - 1.
        /// </summary>
        private int m_rotation;
        /// <summary>
        /// The frame the animation timer is heading for. timer_Elapsed stops the timer when
        /// m_rotation reaches it.
        /// </summary>
        private int m_rotationToPage;
        /// <summary>
        /// The top-left point in panel coordinates where each frame is drawn, read from imagepos.
        /// </summary>
        private Point m_imgPoint;
        private bool m_dragging;
        /// <summary>
        /// The ActiveImage for the current frame, refreshed on every panel paint. It is null while
        /// rotating or dragging, and on frames without one.
        /// </summary>
        private ActiveImage m_currentActiveImage;
        /// <summary>
        /// The section the mouse is over, kept while that section stays active. Hover, click and
        /// drag handling all read and reset it.
        /// </summary>
        private ActiveSection m_currentActiveSection;
        private GfxLabel m_profileTextSection;
        private GfxLabel m_profileText;
        private GfxLabel m_activateText;
        private GfxLabel m_loadedProfileText;
        /// <summary>
        /// Drives the rotation animation. Whether it is Enabled doubles as the test for whether an
        /// animation is running.
        /// </summary>
        private System.Timers.Timer m_timer;
        /// <summary>
        /// A one-shot delay before cell data is shown. It has no synchronizing object, so its
        /// Elapsed handler starts off the UI thread.
        /// </summary>
        private System.Timers.Timer m_hoverTimer;
        private FlatButton m_testButton;
        private FlatButton m_activateButton;
        private FlatButton m_viewsButton;
        /// <summary>
        /// Active images keyed by pageId, which is looked up against the current frame index.
        /// </summary>
        private Dictionary<int, ActiveImage> m_activeImage;
        private Fonts m_fonts;
        private bool m_disableSelectedRotationButton;
        /// <summary>
        /// Points back at HoverTimer_Elapsed so that method can Invoke itself on the UI thread.
        /// </summary>
        private HoverTimer_Callback HoverTimer_Invoke;
        /// <summary>
        /// The drag distance not yet turned into rotation. It keeps its sign across mouse-move
        /// events.
        /// </summary>
        private int mouseMoveDiff;
        private int mouseLastX;
        /// <summary>
        /// One slot per latchtoggle node. A slot stays null when its node had no hid.
        /// </summary>
        private FlatToggleButton[] m_latchToggleButtons;
        private System.ComponentModel.IContainer components;
        private DoubleBufferedPanel BmpPanel;
        #endregion

        #region Shiftstate vars
        /// <summary>
        /// The resource name that Initialize asks the controller's stream provider for.
        /// </summary>
        private const string ConfigFilename = "RotationalView.xml";
        #endregion

        #region Shiftstate properties
        /// <summary>
        /// These profile nodes are all replaced together in Event_NewProfileData. Until that runs
        /// they are null.
        /// </summary>
        private SaiNode.Schema.SD.Profile m_profile = null;
        private SaiNode.Schema.SD.Shift sShiftState = null;
        private SaiNode.Schema.SD.Controller m_controller = null;
        private SaiNode.Schema.SD.ControlList m_controlList = null;
        private SaiNode.Schema.SD.ShiftList sShiftList = null;
        private SaiNode.Schema.SD.CommandList m_commandList = null;

        /// <summary>
        /// Setting this value updates the highlight on every shift button and on the overflow combo
        /// box. Buttons match on Guid, but the combo box matches on reference. Null clears all
        /// button highlights.
        /// </summary>
        private SaiNode.Schema.SD.Shift m_shiftstate
        {
            get { return sShiftState; }
            set
            {
                sShiftState = value;
                if (m_shiftButtons != null)
                {
                    foreach (FlatButtonShift btn in m_shiftButtons)
                    {
                        if (sShiftState == null)
                        {
                            btn.selected = false;
                            continue;
                        }

                        if (btn.shiftState != null)
                        {
                            if (btn.shiftState.Guid == sShiftState.Guid)
                            {
                                btn.selected = true;
                            }
                            else
                            {
                                btn.selected = false;
                            }
                        }
                    }
                }

                if (m_shiftButtonOverflow != null)
                {
                    foreach (object o in m_shiftButtonOverflow.Items)
                    {
                        SaiNode.Schema.SD.Shift s = o as SaiNode.Schema.SD.Shift;
                        if (s != null)
                        {
                            if (s == sShiftState)
                            {
                                m_shiftButtonOverflow.SelectedItem = s;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The current shift list. Assigning it triggers the rebuild sequence in its setter.
        /// </summary>
        private SaiNode.Schema.SD.ShiftList m_shiftList
        {
            get { return sShiftList; }
            // Setting the list resets the current shift state, rebuilds the buttons, picks the
            // first saved shift state, and then updates which sections are disabled. The order of
            // these steps matters.
            set
            {
                sShiftList = value;

                // Set the shiftstate to NULL so that it will find a valid shiftstate
                // automatically on the next property set
                m_shiftstate = null;
                UpdateShiftstateButtons(sShiftList);
                // InitShiftState acts only when the state is null, which the assignment just above
                // guarantees. It reads the shift list from m_controller rather than from the
                // value, so m_controller must already be set.
                InitShiftState();
                SetActivePageSectionState();
            }
        }

        /// <summary>
        /// Falls back to an empty string when no profile has been loaded yet. This lets the label
        /// handlers run before profile data arrives.
        /// </summary>
        private string m_profileName
        {
            get
            {
                if (m_profile == null)
                {
                    return String.Empty;
                }
                return m_profile.Name;
            }
        }
        #region Shiftstate vars

        /// <summary>
        /// When true, the page button just chosen is disabled until another one is picked.
        /// XmlReadDisableSelectedRotation sets it from the config.
        /// </summary>
        public bool DisableSelectedRotationButton
        {
            get { return m_disableSelectedRotationButton; }
            set { m_disableSelectedRotationButton = value; }
        }
        #endregion
        #endregion

        #region Delegates
        private delegate void HoverTimer_Callback(object sender, ElapsedEventArgs e);
        #endregion

        /// <summary>
        /// The construction order matters. InitializeComponent creates BmpPanel before anything
        /// touches it, and m_fonts must exist before Initialize reads the config.
        /// </summary>
        public View()
        {
            InitializeComponent();

            m_fonts = new Fonts();
            // Registers with the shared event instance right away. Those registrations last until
            // Close, whether or not Initialize succeeds.
            InitEvents();

            this.DoubleBuffered = true;
            PR(ViewName + " created");

            m_shiftButtons = new List<FlatButtonShift>();
            // The overflow combo box always exists so UpdateShiftstateButtons can fill it. It
            // joins a panel only when the config has an overflow node.
            m_shiftButtonOverflow = new ComboBox();
            m_shiftButtonOverflow.SelectionChangeCommitted += new EventHandler(ShiftButtonOverflow_SelectionChangeCommitted);

            this.MouseMove += new MouseEventHandler(View_MouseMove);
            this.MouseDown += new MouseEventHandler(View_MouseDown);
            this.MouseUp += new MouseEventHandler(View_MouseUp);

            // Rotation
            m_timer = new System.Timers.Timer();
            m_timer.Interval = m_rotationInterval;
            // With the view as its synchronizing object, the timer raises Elapsed on the UI
            // thread. That lets timer_Elapsed touch m_rotation and BmpPanel directly.
            m_timer.SynchronizingObject = this;
            m_timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);

            // Hover
            m_hoverTimer = new System.Timers.Timer();
            // Unlike m_timer, this timer has no synchronizing object, which is why
            // HoverTimer_Elapsed has to marshal itself.
            m_hoverTimer.Interval = HoverTimeout;
            m_hoverTimer.Elapsed += new ElapsedEventHandler(HoverTimer_Elapsed);

            HoverTimer_Invoke += new HoverTimer_Callback(HoverTimer_Elapsed);

            // The view and panel start transparent. OnBackColorChanged keeps the panel matching
            // any later color set on the view.
            BmpPanel.BackColor = Color.Transparent;
            this.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Keeps the panel's background in step with the view's.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            BmpPanel.BackColor = this.BackColor;
        }

        #region Hover methods
        private void HoverTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Timer callbacks come from a worker thread. This marshals onto the UI thread and
            // re-enters the same method there. Exceptions raised while the handle is being torn
            // down are logged and dropped.
            if (InvokeRequired && !Disposing)
            {
                try
                {
                    Invoke(HoverTimer_Invoke, new object[] { sender, e });
                }
                catch (ArgumentException ex) { PR("Argument Exception: " + ex.Message); }
                catch (InvalidOperationException ex) { PR("Invalid Operation: " + ex.Message); }
                return;
            }


            // Stopping here makes the hover delay one-shot. View_MouseMove starts the timer again
            // only when a single active section matches.
            m_hoverTimer.Stop();
            if (m_currentActiveSection != null)
            {
                // If the section stopped being active during the delay, for example because a drag
                // began, no cell data is shown.
                if (m_currentActiveSection.drawState == ActiveSection.State.active)
                {
                    PR("Hover over active section 0x" + m_currentActiveSection.hid.ToString("x"));
                    m_currentActiveSection.cellDataVisible = true;
                    BmpPanel.Invalidate(m_currentActiveSection.hitRectange);
                }
            }
        }
        #endregion

        #region Button events
        private void Click_Rotation_Button(object sender, EventArgs e)
        {
            // Page buttons from viewicon nodes are wired here. A sender of any other type reaches
            // RotateToViewButtonPage as null and is ignored.
            RotateToViewButtonPage(sender as FlatButtonView);
        }

        private void Click_ViewChange_Button(object sender, EventArgs e)
        {
            // Change-view buttons carry the viewid string from their changeview node. That string
            // is broadcast so another view can be selected.
            FlatButtonWithString viewButton = sender as FlatButtonWithString;
            if (viewButton == null)
            {
                return;
            }

            if (m_profileEvents == null)
            {
                return;
            }

            m_profileEvents.SetViewById.Broadcast(new SetViewByIdArgs(viewButton.Value));
        }

        /// <summary>
        /// Picks the route to the button's page that takes fewer steps and starts the animation.
        /// The frames are then advanced one per tick by timer_Elapsed.
        /// </summary>
        private void RotateToViewButtonPage(FlatButtonView viewButton)
        {
            if (viewButton == null)
            {
                return;
            }

            // Only the chosen button is disabled, and every other view button is enabled again.
            if (m_disableSelectedRotationButton)
            {
                foreach (FlatButtonView v in m_viewButtons)
                {
                    v.Enabled = true;
                }
                viewButton.Enabled = false;
            }

            // When the frame already shows this page, nothing rotates. The disabled-button update
            // above has still been applied.
            if (viewButton.page == m_rotation)
            {
                return;
            }

            // A negative page marks a step button rather than a target page: it reverses the
            // current direction and restarts the timer, leaving m_rotationToPage unchanged, so the
            // animation runs until the frame index reaches the previous target again.
            if (viewButton.page < 0) // Ie its a go backwards or go forwards button
            {
                m_rotationDirection *= -1;
                m_timer.Start();
                return;
            }

            // Storing the target here is what timer_Elapsed compares against.
            m_rotationToPage = viewButton.page;

            int numMovesAdd = rotationDistanceAdd(m_rotation, m_rotationToPage);
            int numMovesSubtract = rotationDistanceSubtract(m_rotation, m_rotationToPage);

            // For example, with 8 frames going from 1 to 3, the add route is 2 and the subtract
            // route is 1 + (8 - 3) = 6, so the direction is +1.
            if (numMovesAdd < numMovesSubtract)
            {
                m_rotationDirection = 1;
            }
            else if (numMovesAdd > numMovesSubtract)
            {
                m_rotationDirection = -1;
            }
            else
            {
                // When both routes are equal, the direction goes against the index order. For
                // example, with 8 frames, going from 1 to 5 is 4 steps each way, so the direction
                // is -1 and the frames run 1, 0, 7, 6, 5.
                if (m_rotation < m_rotationToPage)
                {
                    m_rotationDirection = -1;
                }
                else
                {
                    m_rotationDirection = 1;
                }
            }
            // Starting the timer also hides the active sections, because GetActiveImage returns
            // null while the timer is enabled.
            m_timer.Start();
        }

        /// <summary>
        /// Counts the steps going forward from rotation to toPage, wrapping past the last frame
        /// when needed. With 8 frames, going from 2 to 6 takes 6 - 2 = 4 steps.
        /// </summary>
        private int rotationDistanceAdd(int rotation, int toPage)
        {
            int count = 0;
            if (rotation < toPage)
            {
                count = (toPage - rotation);
            }
            else
            {
                // Counts the forward steps that wrap past the last frame. With 8 frames, going
                // from 6 to 2 gives 2 + (8 - 6) = 4 steps: 7, 0, 1, 2. When rotation equals
                // toPage, this gives a full turn of Length, not 0.
                count = toPage + (m_rotationImage.Length - rotation);
            }
            return count;
        }

        /// <summary>
        /// Counts the steps going backward from rotation to toPage, wrapping below frame 0 when
        /// needed. With 8 frames, going from 6 to 2 takes 6 - 2 = 4 steps, and equal indexes give
        /// 0.
        /// </summary>
        private int rotationDistanceSubtract(int rotation, int toPage)
        {
            int count = 0;
            if (rotation < toPage)
            {
                // Counts the backward steps that wrap below frame 0. With 8 frames, going from 2
                // to 6 gives 2 + (8 - 6) = 4 steps: 1, 0, 7, 6.
                count = rotation + (m_rotationImage.Length - toPage);
            }
            else
            {
                count = rotation - toPage;
            }

            return count;
        }

        /// <summary>
        /// The timer raises this on the UI thread, through its SynchronizingObject. The timer
        /// stops only when the frame index lands exactly on m_rotationToPage.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Each tick advances exactly one frame, so a full turn of 8 frames takes 8 ticks,
            // about 160 ms.
            Rotate(m_rotationDirection, 1);

            if (m_rotation == m_rotationToPage)
            {
                m_timer.Stop();
            }
            // The whole panel is repainted on each tick, because the frame image covers most of
            // it.
            BmpPanel.Invalidate();
        }

        /// <summary>
        /// Steps the frame index ammount times in the given direction, wrapping at each step. With
        /// 8 frames, starting at 6 with direction +1 and ammount 3, the index goes 7, 0, 1.
        /// View_MouseMove passes several steps at once, and the timer passes one.
        /// </summary>
        private void Rotate(int direction, int ammount)
        {
            for (int i = 0; i < ammount; i++)
            {
                // The index wraps within 0 to Length - 1. Each step moves it by exactly one, so a
                // direction of +1 or -1 can never skip past a boundary.
                m_rotation += direction;

                if (m_rotation >= m_rotationImage.Length)
                {
                    m_rotation = 0;
                }

                if (m_rotation < 0)
                {
                    m_rotation = m_rotationImage.Length - 1;
                }
            }
        }
        #endregion

        #region IDeviceView Members
        /// <summary>
        /// Loads the configuration and builds every control. It must run before InitData, which
        /// relies on m_activeImage and m_controlList. Any failure leaves the view closed and is
        /// reported as ViewFailedException.
        /// </summary>
        public void Initialize(IGetStreamData resources)
        {
            // The control's Text is set to the view name before anything else, so it is set even
            // if loading fails.
            Text = ViewName;

            try
            {
                // The stream comes from the resource provider of the assembly that hosts this
                // device. A null stream is treated the same way as a missing file.
                Stream streamData = resources.OpenStream(ConfigFilename);
                if (streamData == null)
                {
                    throw new ViewConfigFileNotFoundException("Unable to get config stream from the controller dll");
                }

                BmpPanel.Anchor = AnchorStyles.Bottom;
                this.Dock = DockStyle.Fill;

                PR("Opening: " + ConfigFilename);
                XmlProcessConfig(streamData, resources);
                PR("Processed: " + ConfigFilename);

                // The panel is added only after XmlProcessConfig has sized it to the background
                // image and filled it with controls.
                this.Controls.Add(BmpPanel);
                // Starts on the first view icon's page. This requires at least one viewicon
                // element in the configuration.
                RotateToViewButtonPage(m_viewButtons[0]);
            }
            catch (ViewConfigFileNotFoundException e)
            {
                // Each expected failure is logged, the view is hidden, Close unregisters the
                // events, and the error is rethrown with a message naming the cause.
                PR(e.Message);
                this.Hide();
                Close();
                string msg = "The config file for this device was not found. " + e.Message;
                throw new ViewFailedException(msg);
            }
            catch (NullReferenceException e)
            {
                PR(e.Message);
                this.Hide();
                Close();
                string msg = "The config file for this device has errors. " + e.Message;
                throw new ViewFailedException(msg);
            }
            // Some exceptions just slip through from the xml/file readers.
            catch (FileNotFoundException e)
            {
                PR(e.Message);
                this.Hide();
                Close();
                string msg = "No config file found for this device. " + e.Message;
                throw new ViewFailedException(msg);
            }
            catch (ArgumentNullException e)
            {
                PR(e.Message);
                this.Hide();
                Close();
                string msg = "The config file for this device has errors. " + e.Message;
                throw new ViewFailedException(msg);
            }
            catch (Exception e)
            {
                // Any other exception is closed and rethrown with only its original message. The
                // view is not hidden in this case.
                Close();
                throw new ViewFailedException(e.Message);
            }
        }

        private void InitEvents()
        {
            // All views share the same events object. Every Register below has a matching
            // Unregister in Close, and the two lists must be kept in step.
            m_profileEvents = EventsInstance.Events;

            m_profileEvents.NewProfileData.Register(Event_NewProfileData);
            m_profileEvents.ShiftStateSelectionChange.Register(Event_ShiftstateSelectionChange);
            m_profileEvents.ControlDataChange.Register(Event_ControlDataChanged);
            m_profileEvents.ShiftStateDeleted.Register(Event_ShiftStateDeleted);
            m_profileEvents.ShiftStateAdded.Register(Event_ShiftStateAdded);
            m_profileEvents.EditorLostFocus.Register(Event_EditorLostFocus);
            m_profileEvents.ProfileButtonActivatedChanged.Register(Event_ProfileButtonActivatedChanged);

            //Save and activate label events
            m_profileEvents.Command_SaveasProfile.Register(Event_SaveAsProfile);
            m_profileEvents.Command_SaveProfile.Register(Event_SaveProfile);
            m_profileEvents.Command_ActivateProfile.Register(Event_ActivateProfile);

            // View button state
            m_profileEvents.ViewButtonActivatedChanged.Register(Event_ViewButtonState);
        }

        /// <summary>
        /// Unregisters the handlers that were registered in InitEvents, and the cells' handlers,
        /// and stops the rotation timer.
        /// </summary>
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

            // m_activeImage is still null if Initialize failed before the active images were read.
            if (m_activeImage != null)
            {
                foreach (ActiveImage image in m_activeImage.Values)
                {
                    image.CloseCells();
                }
            }

            // The hover timer is not stopped here. HoverTimer_Elapsed checks whether the view is
            // being disposed before it marshals onto the UI thread.
            if (m_timer != null)
            {
                m_timer.Stop();
            }
            PR(ViewName + ": Closed");
        }

        /// <summary>
        /// Controls are matched to sections by hid on every page. A control can back several
        /// sections, and sections with no matching control get no cell data.
        /// </summary>
        public void InitData(SaiNode.Schema.SD.Profile profile, SaiNode.Schema.SD.Controller controller)
        {
            // Reusing the event handler sets m_controlList, m_profile and m_shiftList. The loop
            // below then reads them.
            Event_NewProfileData(new NewProfileDataArgs(profile, controller));

            foreach (SaiNode.Schema.SD.NodeControl ctl in m_controlList.Controls)
            {
                // Each control gets one cell that registers with the shared events. That is why
                // cells that no section uses are closed below.
                ViewCell cell = new ViewCell(ctl.Hid);
                cell.InitEvents(m_profileEvents);
                cell.InitData(m_profile, m_controller);

                foreach (KeyValuePair<int, ActiveImage> images in m_activeImage)
                {
                    foreach (ActiveSection section in images.Value.activeSection)
                    {
                        if (section.hid == ctl.Hid)
                        {
                            section.SetCellData(cell);
                            // The panel becomes the cell's parent. A non-null parent is how this
                            // method tells a shown cell from an unused one.
                            cell.parent = BmpPanel;
                        }
                    }
                }
                // A cell that no section shows is closed at once, since Close reaches only shown cells.
                if (cell.parent == null) { cell.Close(); }
            }
        }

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

        private Icon iNewIcon;
        public Icon ViewIcon
        {
            get
            {
                if (iNewIcon != null)
                {
                    return iNewIcon;
                }

                // When no icon has been assigned, a new Icon is made from the embedded resource on
                // every read.
                Assembly assem = Assembly.GetExecutingAssembly();
                // The embedded icon is used when no icon has been assigned.
                return new System.Drawing.Icon(assem.GetManifestResourceStream("RotationalView.rotational.ico"));
            }
            set
            {
                iNewIcon = value;
            }
        }
        #endregion

        #region Shiftstate methods
        /// <summary>
        /// Selects the first child of the controller's shift list when no state is selected. A list
        /// with no children leaves the state null.
        /// </summary>
        private void InitShiftState()
        {
            if (m_shiftstate == null)
            {
                SaiNode.Schema.SD.ShiftList sl = m_controller.FindChildRecursive(SaiNode.Schema.SD.ShiftList.StaticTag) as SaiNode.Schema.SD.ShiftList;
                if (sl != null)
                {
                    SaiNode.Base bs = null;
                    if (sl.NChildren > 0)
                    {
                        bs = sl.GetChild(0);
                    }

                    if (bs != null)
                    {
                        Type typ = bs.GetType();
                        // A first child of type NotSavedNode is not used as the default shift
                        // state, so the state stays null.
                        if (typ.Name != "NotSavedNode")
                        {
                            m_shiftstate = bs as SaiNode.Schema.SD.Shift;
                        }
                    }
                }
            }
        }

        private void Event_ProfileButtonActivatedChanged(ProfileButtonActivatedChanged args)
        {
            if (m_activateButton != null)
            {
                // Both buttons come from optional config nodes, so each one is checked for null
                // before use.
                m_activateButton.Enabled = args.Activated;
            }

            if (m_testButton != null)
            {
                m_testButton.Enabled = args.Activated;
            }
        }

        /// <summary>
        /// Save-as, save and activate all refresh the profile-name label with the same code. The
        /// name comes from m_profile, so it reflects whatever that object now holds.
        /// </summary>
        private void Event_SaveAsProfile(NoArgs args)
        {
            if (m_profileTextSection == null)
            {
                return;
            }
            m_profileTextSection.Text = m_profileName;
            m_profileTextSection.Invalidate();
        }

        private void Event_SaveProfile(NoArgs args)
        {
            if (m_profileTextSection == null)
            {
                return;
            }
            m_profileTextSection.Text = m_profileName;
            m_profileTextSection.Invalidate();
        }

        private void Event_ActivateProfile(NoArgs args)
        {
            if (m_profileTextSection == null)
            {
                return;
            }
            m_profileTextSection.Text = m_profileName;
            m_profileTextSection.Invalidate();
        }

        private void Event_ViewButtonState(ViewButtonActivatedChanged args)
        {
            if (m_viewsButton != null)
            {
                // Mirrors the activation state of the shared views button onto this view's own
                // views button.
                m_viewsButton.Enabled = args.Activated;
            }
        }

        /// <summary>
        /// A latch toggle being switched on writes Latched = true to the matching control in the
        /// profile model.
        /// </summary>
        private void Event_ToggleButton_On(object sender, EventArgs e)
        {
            FlatToggleButton toggle = sender as FlatToggleButton;
            if (toggle == null)
            {
                PR("Event_ToggleButton_On: button == null");
                return;
            }
            SetLatchedButtonState(toggle.Hid, true);
        }

        private void Event_ToggleButton_Off(object sender, EventArgs e)
        {
            FlatToggleButton toggle = sender as FlatToggleButton;
            if (toggle == null)
            {
                PR("Event_ToggleButton_Off: button == null");
                return;
            }
            SetLatchedButtonState(toggle.Hid, false);
        }

        private void Event_GenericButton_Click(object sender, EventArgs e)
        {
            // Broadcasts the button itself. Listeners can identify it by the id string stored in
            // its Tag by XmlReadGenericButtons.
            EventsInstance.Events.GenericViewButton.Broadcast(new GenericViewButtonEventArgs(sender as CustomButton));
        }

        /// <summary>
        /// Copies each control's Latched value onto its toggle's pressed state. It runs on every
        /// control data change, including the ones SetLatchedButtonState broadcasts.
        /// </summary>
        private void UpdateLatchedToggleButtonStates()
        {
            if (m_latchToggleButtons == null)
            {
                return;
            }

            foreach (FlatToggleButton t in m_latchToggleButtons)
            {
                // A latchtoggle node without a hid left its slot empty.
                if (t == null)
                {
                    continue;
                }
                SaiNode.Schema.SD.ControlButton button = GetControlButton(t.Hid);
                if (button != null)
                {
                    t.IsPressed = button.Latched;
                }
            }
        }

        /// <summary>
        /// Returns null when the hid is unknown or when the matching control is not a
        /// ControlButton.
        /// </summary>
        private SaiNode.Schema.SD.ControlButton GetControlButton(uint hid)
        {
            if (m_controlList == null)
            {
                return null;
            }
            SaiNode.Schema.SD.ControlButton button = null;

            // A linear search that stops at the first control with the same hid.
            foreach (SaiNode.Schema.SD.NodeControl control in m_controlList.Controls)
            {
                if (hid == control.Hid)
                {
                    button = control as SaiNode.Schema.SD.ControlButton;
                    break;
                }
            }

            return button;
        }

        private bool SetLatchedButtonState(uint hid, bool latched)
        {
            SaiNode.Schema.SD.ControlButton button = GetControlButton(hid);
            if (button == null)
            {
                PR("SetLatchedButtonState: ControlButton == null");
                return false;
            }

            // Non-latchable buttons are left unchanged, and no change event is sent for them.
            if (!button.Latchable)
            {
                return false;
            }

            button.Latched = latched;
            // This view is registered for ControlDataChange too, so the broadcast also refreshes
            // the toggles from the model through Event_ControlDataChanged.
            EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(button));
            return true;
        }

        /// <summary>
        /// Updates the status of all secions based on whether they are used
        /// as a shiftstate selection button in the currently active shiftstate.
        /// </summary>
        private void SetActivePageSectionState()
        {
            // The list is read again from the controller rather than taken from m_shiftList. Both
            // come from the same FindChildRecursive lookup.
            SaiNode.Schema.SD.ShiftList shiftList = m_controller.FindChildRecursive(SaiNode.Schema.SD.ShiftList.StaticTag) as SaiNode.Schema.SD.ShiftList;
            List<uint> hidList = Zalvazo.ProfileControl.ProfileOperations.GetShiftSelectionButtonList(shiftList);

            if (hidList == null)
            {
                return;
            }

            // flag all of the shiftstate buttons as unclickable
            foreach (KeyValuePair<int, ActiveImage> kp in m_activeImage)
            {
                foreach (ActiveSection section in kp.Value.activeSection)
                {
                    // Sections whose hid is used to select a shift state are disabled on every
                    // page. All other sections are enabled again.
                    if (hidList.Contains(section.hid))
                    {
                        section.Disabled(true);
                    }
                    else
                    {
                        section.Disabled(false);
                    }
                }
            }
        }

        /// <summary>
        /// This updates the shift buttons including the overflow combo box that contains
        /// the shifstate buttons.
        /// </summary>
        /// <param name="shifts"></param>
        private void UpdateShiftstateButtons(SaiNode.Schema.SD.ShiftList shifts)
        {
            // Fills the configured buttons and the combo box from the shift list. For example,
            // with 3 buttons, 2 shifts show 2 buttons, 5 shifts show only the combo box, and 1
            // shift shows neither.
            int shiftButtonCount = 0;

            // Hide all buttons
            foreach (FlatButtonShift button in m_shiftButtons)
            {
                // Every button is reset first, so buttons left over from a longer list do not keep
                // stale states.
                button.Visible = false;
                button.shiftState = null;
                button.Enabled = false;
            }

            m_shiftButtonOverflow.Visible = false;
            // The combo box is refilled in list order for every call, even when it will stay
            // hidden.
            m_shiftButtonOverflow.Items.Clear();

            foreach (SaiNode.Base property in shifts)
            {
                SaiNode.Schema.SD.Shift s = property as SaiNode.Schema.SD.Shift;
                if (s != null)
                {
                    // Add to the shiftstate combobox (overflow)
                    m_shiftButtonOverflow.Items.Add(s);

                    // Shifts beyond the number of configured buttons are still counted. This lets
                    // the count decide whether the overflow combo box replaces the buttons.
                    if (m_shiftButtons.Count <= shiftButtonCount)
                    {
                        shiftButtonCount++;
                        continue;
                    }

                    // Buttons are filled in configuration order, so the first shiftbutton node
                    // shows the first shift.
                    FlatButtonShift button = m_shiftButtons[shiftButtonCount++];

                    button.textOnButton = s.Name;
                    // Buttons stay hidden and disabled until the total count decides whether they
                    // or the combo box are shown.
                    button.Visible = false;
                    button.shiftState = s;
                    button.Enabled = false;
                }
            }

            // With one shift state or none, no selector is shown. With more states than buttons,
            // only the combo box is shown and the buttons stay hidden.
            if (shiftButtonCount > 1)
            {

                // We have more than 1 shiftstate, 
                if (shiftButtonCount > m_shiftButtons.Count)
                {
                    m_shiftButtonOverflow.Visible = true;
                    m_shiftButtonOverflow.Enabled = true;
                }
                else
                {
                    foreach (FlatButtonShift button in m_shiftButtons)
                    {
                        if (button.shiftState != null)
                        {
                            button.Visible = true;
                            button.Enabled = true;
                        }
                    }
                }
            }

            // Assigning the value to itself reruns the setter, which restores the highlight on the
            // rebuilt buttons.
            m_shiftstate = m_shiftstate; // Keep the highlighted button highlighted
        }

        /// <summary>
        /// The click does not set m_shiftstate directly. The broadcast returns to this view through
        /// Event_ShiftstateSelectionChange, which also updates the other listeners.
        /// </summary>
        private void ShiftButton_Click(object sender, EventArgs e)
        {
            if (m_profileEvents == null)
            {
                return;
            }

            FlatButtonShift shiftButton = sender as FlatButtonShift;
            if (shiftButton == null)
            {
                return;
            }

            if (shiftButton.shiftState == null)
            {
                return;
            }

            // Broadcasts only when the state actually changes, or when none is selected. Selecting
            // the current state does nothing.
            if (m_shiftstate == null || shiftButton.shiftState.Guid != m_shiftstate.Guid)
            {
                m_profileEvents.ShiftStateSelectionChange.Broadcast(new ShiftStateSelectionChangeArgs(shiftButton.shiftState));
            }
        }

        private void ShiftButtonOverflow_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if(m_profileEvents != null)
            {
                // Items holds only Shift objects, added by UpdateShiftstateButtons, so the cast
                // matches what the combo box contains.
                m_profileEvents.ShiftStateSelectionChange.Broadcast(new ShiftStateSelectionChangeArgs((SaiNode.Schema.SD.Shift)m_shiftButtonOverflow.SelectedItem));
            }
        }

        /// <summary>
        /// e.ShiftState holds the Guid of the deleted state, and it is compared with the current
        /// state's Guid.
        /// </summary>
        private void Event_ShiftStateDeleted(ShiftStateDeletedArgs e)
        {
            // A deleted shown shift state gives way to the first saved one left, as in the cells.
            if (m_shiftstate != null && m_shiftstate.Guid == e.ShiftState)
            {
                m_shiftstate = null;
                InitShiftState();
                BmpPanel.Invalidate();
            }
            // The section states are recomputed from the controller's current list, and the
            // buttons are rebuilt from the stored m_shiftList.
            SetActivePageSectionState();
            UpdateShiftstateButtons(m_shiftList);
        }

        private void Event_ShiftStateAdded(ShiftStateAddedArgs e)
        {
            // A new state can create a shift-selection button, so the section states and buttons
            // are both rebuilt.
            SetActivePageSectionState();
            UpdateShiftstateButtons(m_shiftList);
        }
        #endregion

        #region Events from profile editor
        /// <summary>
        /// Public because InitData calls it directly as well as through the event. It replaces
        /// every cached profile node.
        /// </summary>
        public void Event_NewProfileData(NewProfileDataArgs args)
        {
            m_controller = args.Controller;
            // m_controlList is null when the controller has no control list. InitData and
            // GetControlButton depend on it.
            m_controlList = m_controller.FindChildRecursive(SaiNode.Schema.SD.ControlList.StaticTag) as SaiNode.Schema.SD.ControlList;

            m_profile = args.Profile;
            m_commandList = m_profile.FindChildRecursive(SaiNode.Schema.SD.CommandList.StaticTag) as SaiNode.Schema.SD.CommandList;

            // Set last because the setter needs m_controller to pick a default shift state.
            m_shiftList = m_controller.FindChildRecursive(SaiNode.Schema.SD.ShiftList.StaticTag) as SaiNode.Schema.SD.ShiftList;

            // Passing the controller as the changed data refreshes the labels, the repaint and the
            // toggles in one call.
            Event_ControlDataChanged(new ControlDataChangeArgs(args.Controller));
        }

        private void Event_ControlDataChanged(ControlDataChangeArgs args)
        {
            if (m_profileTextSection != null)
            {
                m_profileTextSection.Text = m_profileName;
            }
            // Repainting is skipped while hidden. BmpPanel_Paint also returns early when the view
            // is not visible.
            if (Visible)
            {
                BmpPanel.Invalidate();
                Invalidate();
            }
            UpdateLatchedToggleButtonStates();
        }

        private void Event_EditorLostFocus(EventArgs args)
        {
        }
        #endregion

        #region Event methods
        private void Event_ShiftstateSelectionChange(ShiftStateSelectionChangeArgs args)
        {
            PR(ViewName + ": New shift state: " + args.ShiftState.Name);
            // Assigning the state updates the button highlights. The repaint then redraws the
            // section labels, because GetCommandName reads m_shiftstate.
            m_shiftstate = args.ShiftState;
            SetActivePageSectionState();
            BmpPanel.Invalidate();
        }

        /// <summary>
        /// Handles mouse movement over the view and its panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            // While an in-place editor is open, mouse moves neither rotate nor change the hovered
            // section.
            if (InplaceEditManager.Instance.Active)
            {
                return;
            }
            #region Drag rotation
            // Only right or middle button presses set m_dragging, in View_MouseDown.
            if (m_dragging)
            {
                // The horizontal drag distance builds up across events. One frame is consumed for
                // each full mouseDistToRotation pixels, and the remainder is carried over. With a
                // distance of 10, a total of +25 rotates 2 frames in direction -1 and leaves +5.
                mouseMoveDiff += e.X - mouseLastX;

                int absDiff;
                if (mouseMoveDiff < 0)
                {
                    absDiff = mouseMoveDiff * -1;
                }
                else
                {
                    absDiff = mouseMoveDiff;
                }

                // Since absDiff is strictly greater than mouseDistToRotation here, numMoves is at
                // least 1. The zero check only guards a zero or negative distance setting.
                if (absDiff > mouseDistToRotation)
                {
                    int numMoves = (int)((float)absDiff / (float)mouseDistToRotation);
                    if (numMoves == 0)
                    {
                        return;
                    }
                    // Dragging right (a positive difference) steps the frame index backwards.
                    int direction = mouseMoveDiff > 0 ? -1 : 1;
                    Rotate(direction, numMoves);

                    if (mouseMoveDiff > 0)
                    {
                        mouseMoveDiff -= (numMoves * mouseDistToRotation);
                    }
                    else
                    {
                        mouseMoveDiff += (numMoves * mouseDistToRotation);
                    }

                    BmpPanel.Invalidate();
                }
            }
            // The last X position is recorded on every move, even when not dragging. Drag deltas
            // are measured from it, and View_MouseDown resets it when a drag starts.
            mouseLastX = e.X;
            #endregion

            #region Hover selections
            // m_currentActiveImage is null while rotating, so hover hit-testing stops during
            // animations and drags.
            if (m_currentActiveImage != null)
            {
                // Hover hit-testing only uses panel coordinates. Events from the View itself have
                // a different origin, so they are ignored here.
                if (sender as DoubleBufferedPanel == BmpPanel)
                {
                    int sectionMatchCount = 0;
                    if (m_currentActiveImage != null)
                    {
                        if (m_currentActiveSection != null)
                        {
                            // The section under the cursor is tested first, so that leaving it can
                            // be detected. It is released only when it is no longer active after
                            // that test.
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
                                if (section.HitTestRequiresRedraw(e.Location))
                                {
                                    BmpPanel.Invalidate(section.hitRectange);

                                    if (section.drawState == ActiveSection.State.active)
                                    {
                                        m_currentActiveSection = section;
                                        sectionMatchCount++;
                                    }
                                }
                            }
                        }

                        // The hover popup is shown only when exactly one active section matches.
                        // If sections overlap and several match, no section is kept.
                        if (sectionMatchCount == 1)
                        {
                            // After HoverTimeout ms with no further change, HoverTimer_Elapsed
                            // marks this section's cell data visible.
                            m_hoverTimer.Start();
                        }

                        // We have too many sections. We will just disable selecting for now.
                        if (sectionMatchCount > 1)
                        {
                            m_currentActiveSection = null;
                        }
                    }
                }
            }
            #endregion
        }

        private void View_MouseDown(object sender, MouseEventArgs e)
        {
            if (InplaceEditManager.Instance.Active)
            {
                // An open in-place editor is closed before this click is handled.
                InplaceEditManager.Instance.Close(true);
            }

            #region Start drag rotation
            // The right and middle buttons start a free drag. The left button is kept for cells.
            if (e.Button == MouseButtons.Middle ||
                e.Button == MouseButtons.Right)
            {
                if (m_allowFreeRotate)
                {
                    if (m_currentActiveSection != null)
                    {
                        // The hovered section is made inactive, so no expanded cell is left on
                        // screen during the drag.
                        m_currentActiveSection.drawState = ActiveSection.State.inactive;
                    }

                    // Any running animation is cancelled, and the drag continues from whatever
                    // frame is showing.
                    m_timer.Stop();
                    m_dragging = true;
                    mouseLastX = e.X;
                    Cursor = Cursors.SizeWE;
                    BmpPanel.Invalidate();
                }
            }
            #endregion

            #region Click cell editor
            if (e.Button == MouseButtons.Left)
            {
                // No rotation cell functions when rotating
                if (m_timer.Enabled)
                {
                    // A left click during an animation retargets to the nearest page and goes no
                    // further, so it cannot reach a cell.
                    RotateToNearestPage();
                    return;
                }

                if (m_currentActiveImage != null)
                {
                    if (m_currentActiveSection != null)
                    {
                        if (m_currentActiveSection.drawState == ActiveSection.State.active)
                        {
                            if (m_currentActiveSection.cellData != null)
                            {
                                // HitTest records which part of the section was hit in
                                // lastSection, which the switch below reads.
                                m_currentActiveSection.HitTest(e.Location);
                                // Clicks reach the cell only when they land in its header or cell
                                // area. Any other part of the section is ignored.
                                switch (m_currentActiveSection.lastSection)
                                {
                                    case ActiveSection.Section.header:
                                    case ActiveSection.Section.cell:
                                        break;
                                    default:
                                        return;
                                }

                                // The cell receives the original mouse event and handles the click
                                // itself.
                                m_currentActiveSection.cellData.MouseClickInCell(e);
                            }
                        }
                    }
                }
            }
            #endregion
        }

        private void View_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle ||
                e.Button == MouseButtons.Right)
            {
                // This runs on any right or middle release, even when free rotation is off and no
                // drag began. It then rotates from the current frame to the nearest page.
                RotateToNearestPage();
            }
        }

        /// <summary>
        /// Ends a drag and moves to the closest page, trying both directions for every page button.
        /// With 8 frames at frame 3 and pages 0 and 6, page 0 is 3 steps back and page 6 is 3 steps
        /// forward. Page 0 wins the tie because only a strictly smaller distance replaces an
        /// earlier match.
        /// </summary>
        private void RotateToNearestPage()
        {
            // Stop and rotate back to a pre-defined view
            int minDist = Int32.MaxValue;
            int dist = 0;
            FlatButtonView viewButton = null;
            // The drag state and cursor are reset before the search, even when no page is found.
            m_dragging = false;
            Cursor = Cursors.Default;

            // Find the closest view
            foreach (FlatButtonView v in m_viewButtons)
            {
                // Step buttons have negative pages and are not destinations.
                if (v.page >= 0)
                {
                    dist = rotationDistanceSubtract(m_rotation, v.page);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        viewButton = v;
                    }

                    dist = rotationDistanceAdd(m_rotation, v.page);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        viewButton = v;
                    }
                }
            }

            // Without any page buttons there is nothing to snap to, and the frame stays where the
            // drag left it.
            if (viewButton == null)
            {
                return;
            }

            // When the nearest page is the frame already showing, RotateToViewButtonPage returns
            // without starting the timer.
            RotateToViewButtonPage(viewButton);
            BmpPanel.Invalidate();
        }

        private void BmpPanel_Paint(object sender, PaintEventArgs pea)
        {
            if (!Visible)
            {
                return;
            }

            // The index is checked against the array because frames can be missing when sequence
            // numbers in the XML leave gaps.
            if (m_rotationImage.Length > m_rotation &&
                m_rotation >= 0)
            {
                // A null slot is a sequence number that had no image, and it is logged rather than
                // drawn.
                if (m_rotationImage[m_rotation] != null)
                {
                    pea.Graphics.DrawImage
                        (
                        m_rotationImage[m_rotation],
                        m_imgPoint.X,
                        m_imgPoint.Y,
                        m_rotationImage[m_rotation].Width, 
                        m_rotationImage[m_rotation].Height
                        );
                }
                else
                {
                    PR("Rotation number: " + m_rotation + " missing!");
                }
            }
            else
            {
                PR("Rotation number out of range: " + m_rotation);
            }

            // Refreshed on every paint: it is null while the animation or a drag is running, and
            // that turns off hover and click handling.
            m_currentActiveImage = GetActiveImage();

            // Paint interactive button sections
            if (m_currentActiveImage != null)
            {
                // Inactive sections are painted first and active ones last, so the expanded active
                // cell is drawn on top of its neighbours.
                if (m_activeImage.ContainsKey(m_rotation))
                {
                    // Only sections inside the invalidated clip rectangle are repainted. This
                    // keeps small hover invalidations cheap.
                    foreach (ActiveSection section in m_activeImage[m_rotation].activeSection)
                    {
                        Rectangle clipRect = pea.ClipRectangle;
                        if (clipRect.IntersectsWith(section.hitRectange))
                        {
                            if (section.drawState != ActiveSection.State.active)
                            {
                                // Section labels show the command bound to the control in the
                                // current shift state, looked up on every paint.
                                section.Paint(pea.Graphics, GetCommandName(section.hid));
                            }
                        }
                    }

                    foreach (ActiveSection section in m_activeImage[m_rotation].activeSection)
                    {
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
        }

        /// <summary>
        /// Returns an empty string when there is no command list, no shift state, or no
        /// programmable control for the hid.
        /// </summary>
        private string GetCommandName(uint hid)
        {
            string text = String.Empty;
            if (m_commandList == null)
            {
                return text;
            }

            if (m_shiftstate == null)
            {
                return text;
            }

            // The control is looked up in the selected shift state, so the same hid can show
            // different labels per shift.
            SaiNode.Schema.SD.ControlProgrammable control = m_shiftstate.FindControl(hid) as SaiNode.Schema.SD.ControlProgrammable;
            if (control == null)
            {
                return text;
            }

            // An unprogrammed control shows its fallback control's command. If it has no fallback
            // either, the control's own name is shown.
            if (!control.Programmed && control.RoleFallbackEndPoint != null)
            {
                control = control.RoleFallbackEndPoint;
            }

            if (control.Programmed)
            {
                // Only the command in slot 1 is used for the label.
                SaiNode.Schema.SD.Command cmd = ProfileOperations.FindCommand(m_commandList, control.Command(1));
                if (cmd != null)
                {
                    text = cmd.Name;
                }
            }
            else
            {
                text = control.Name;
            }

            return text;
        }

        /// <summary>
        /// Gets the current image to be displayed.
        /// </summary>
        /// <returns></returns>
        private ActiveImage GetActiveImage()
        {
            // You cant rotate and draw
            if (m_timer.Enabled)
            {
                return null;
            }

            // If we are dragging, then we are rotating
            if (m_dragging)
            {
                return null;
            }

            // Only frames named by an activeimage pageId get interactive sections. Every other
            // frame is picture only.
            if (m_activeImage.ContainsKey(m_rotation))
            {
                return m_activeImage[m_rotation];
            }
            else
            {
                return null;
            }
        }

        private void View_DragDrop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return;
            }

            if (m_currentActiveSection == null)
            {
                return;
            }

            String[] files = (String[])e.Data.GetData(DataFormats.FileDrop, false);
            // Only the first dropped file is taken.
            String path = Path.GetFullPath(files[0]);

            // Resolves a dropped .lnk shortcut to the path it points to. Other files keep their
            // full path.
            path = ResolveLink(path);
        }

        /// <summary>
        /// Reads a .lnk target through the Windows Script Host shortcut object. The extension test
        /// is case-sensitive, so a name ending in ".LNK" is returned unchanged.
        /// </summary>
        private string ResolveLink(string link)
        {
            if (Path.GetExtension(link) == ".lnk")
            {
                WshShell shell = new WshShellClass();
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(link);
                link = shortcut.TargetPath;
            }

            return link;
        }

        private void View_DragOver(object sender, DragEventArgs e)
        {
            // Convert to panel location as the mouse x and y are relative to the form
            Point absLoc = BmpPanel.PointToClient(Cursor.Position);
            // Reuses the hover logic with panel coordinates, so the section under the cursor is
            // tracked during a drag.
            View_MouseMove(sender, new MouseEventArgs(MouseButtons.None, 0, absLoc.X, absLoc.Y, 0));

            // The drop effect is set only while an active image is showing. It starts as None
            // whenever hover hit-testing is running.
            if (m_currentActiveImage != null)
            {
                // Drops are refused while a page image is active.
                e.Effect = DragDropEffects.None;
                if (m_currentActiveSection != null)
                {
                    if (m_currentActiveSection.HitTest(new Point(absLoc.X, absLoc.Y)))
                    {
                        if (e.Data.GetDataPresent(DataFormats.FileDrop))
                        {
                            String[] files = (String[])e.Data.GetData(DataFormats.FileDrop, false);
                        }
                    }
                }
            }
        }
        #endregion

        #region Overrides
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Hiding the view stops the rotation animation. Showing it asks for the tool strip to
            // be hidden.
            if (!Visible)
            {
                m_timer.Stop();
            }
            else
            {
                if(m_profileEvents != null)
                {
                    m_profileEvents.ToolStripVisible.Broadcast(new ToolStripVisibleArgs(false));
                }
            }
        }
        #endregion

        #region Debug methods
        private void PR(string Msg)
        {
        }
        #endregion

        #region Xml methods
        /// <summary>
        /// The order matters: the background must be loaded before static images are drawn onto it.
        /// Buttons and labels are added to BmpPanel after it has been sized. A missing
        /// gfxresourceimage is only logged here, but it later fails XmlReadGfxSection.
        /// </summary>
        private void XmlProcessConfig(Stream streamData, IGetStreamData resources)
        {
            XmlDocument xmlDoc;

            xmlDoc = new XmlDocument();
            // A malformed document throws here, and Initialize's catch-all reports it as
            // ViewFailedException.
            xmlDoc.Load(streamData);

            if (!xmlDoc.HasChildNodes)
            {
                throw new ViewFailedException("Error in XML no child nodes found");
            }

            // Fonts are read first because labels, buttons and the overflow combo box resolve
            // their font nodes through m_fonts.
            m_fonts.XmlReadFonts(xmlDoc, resources);

            if (!XmlReadImagePos(xmlDoc))
            {
                throw new Zalvazo.Exceptions.ViewFailedException("Error in XML no imagepos found");
            }

            // Only the first background node is used. It becomes the bitmap that static images are
            // drawn onto and the panel's background.
            m_backgroundImage = XmlReadImage(xmlDoc, resources, "background");
            if (m_backgroundImage == null)
            {
                throw new Zalvazo.Exceptions.ViewFailedException("Error in XML no background tag found");
            }

            // The control and the panel take the size of the background image. This overrides the
            // designer size.
            this.Size = m_backgroundImage.Size;
            BmpPanel.Width = m_backgroundImage.Width;
            BmpPanel.Height = m_backgroundImage.Height;
            BmpPanel.BackgroundImage = m_backgroundImage;

            // The image that labels and gfxsections copy rectangles from.
            Bitmap setupImage = XmlReadImage(xmlDoc, resources, "gfxresourceimage");
            if (setupImage == null)
            {
                PR("Error in XML no gfxresourceimage tag found");
            }

            // Static images are drawn straight into m_backgroundImage, which the panel already
            // uses as its background.
            XmlReadStaticImages(xmlDoc, resources);

            if (!XmlReadRotationalImages(xmlDoc, resources))
            {
                throw new Zalvazo.Exceptions.ViewFailedException("Error in XML no images tag found");
            }

            // View icons must be read before Initialize calls
            // RotateToViewButtonPage(m_viewButtons[0]).
            XmlReadViewIcons(xmlDoc, resources);
            XmlReadLatchToggleButtons(xmlDoc, resources);
            XmlReadChangeView(xmlDoc, resources);

            XmlReadFreeRotate(xmlDoc);
            XmlReadDisableSelectedRotation(xmlDoc);
            // Shift buttons are only created here. UpdateShiftstateButtons shows them later, once
            // profile data arrives.
            XmlReadShiftstateConfig(xmlDoc, resources);

            // Read active images
            if (!XmlReadActiveImages(xmlDoc, resources))
            {
                throw new Zalvazo.Exceptions.ViewFailedException("Error in XML, could not read all of the active images");
            }

            if (!XmlReadSettingsButtons(xmlDoc, resources))
            {
                throw new Zalvazo.Exceptions.ViewFailedException("Error in XML, the settings node has errors");
            }

            // Toolbar buttons are optional. XmlReadButton returns null when the node is absent,
            // and the handlers that use the kept buttons check for null.
            XmlReadButton(xmlDoc, resources, "savebutton", Localize.ToolStrip_Save, Localize.ToolStrip_Save, Click_saveButton);

            XmlReadButton(xmlDoc, resources, "openbutton", Localize.ToolStrip_Open, Localize.ToolStrip_Open, Click_openButton);

            XmlReadButton(xmlDoc, resources, "newbutton", Localize.ToolStrip_New, Localize.ToolStrip_New, Click_newButton);

            XmlReadButton(xmlDoc, resources, "saveasbutton", Localize.ToolStrip_SaveAs, Localize.SaveAs, Click_saveasButton);
            m_testButton = XmlReadButton(xmlDoc, resources, "testbutton", Localize.ToolStrip_TestProfile, Localize.Test, Click_testButton);
            m_activateButton = XmlReadButton(xmlDoc, resources, "activatebutton", Localize.ActivateProfile, Localize.ActivateProfile, Click_activateButton);
            m_viewsButton = XmlReadButton(xmlDoc, resources, "viewsbutton", Localize.ToolStrip_Views, Localize.ToolStrip_Views, Click_viewButton);
           
            // Each named label is optional. It comes from the first node with that tag and is
            // already placed on a panel when returned.
            m_profileText = XmlReadGfxLabel(xmlDoc, setupImage, "profiletext");
            m_activateText = XmlReadGfxLabel(xmlDoc, setupImage, "activatetext");
            m_loadedProfileText = XmlReadGfxLabel(xmlDoc, setupImage, "loadedprofiletext");
            m_profileTextSection = XmlReadGfxLabel(xmlDoc, setupImage, "profiletextarea");

            List<FlatButton> genericButtosn = XmlReadGenericButtons(xmlDoc, resources, Event_GenericButton_Click);

            XmlReadGfxLabels(xmlDoc, setupImage);

            // The label text is set after creation, so casing options read from the label's node
            // apply to it.
            if (m_profileText != null)
            {
                m_profileText.Text = Localize.Profile;
            }

            if (m_activateText != null)
            {
                m_activateText.Text = Localize.Activate;
            }

            if (m_loadedProfileText != null)
            {
                m_loadedProfileText.Text = Localize.LoadedProfile;
            }

            if (m_profileTextSection != null)
            {
                m_profileTextSection.Text = m_profileName;
            }

            // Gfx sections are read last, after every other control is on BmpPanel.
            if (!XmlReadGfxSection(xmlDoc, setupImage))
            {
                throw new Zalvazo.Exceptions.ViewFailedException("Error in XML, error in gfxsection");
            }
        }

        private void XmlReadDisableSelectedRotation(XmlDocument xmlDoc)
        {
            // The option is reset to false first, so a config without the node leaves it off.
            DisableSelectedRotationButton = false;

            XmlNodeList disableSelectedAttrib = xmlDoc.GetElementsByTagName("disableselectedrotation");

            if (disableSelectedAttrib != null &&
                disableSelectedAttrib.Count > 0)
            {
                string text = disableSelectedAttrib[0].InnerText;
                int setValue;
                // Any positive integer turns the option on. An empty value, a non-numeric value,
                // or a value of zero or less leaves it off.
                if (text.Length > 0 && Int32.TryParse(text, out setValue) && setValue > 0)
                {
                    DisableSelectedRotationButton = true;
                }
            }
        }

        private bool XmlReadGfxSection(XmlDocument xmlDoc, Bitmap setupImage)
        {
            if (setupImage == null)
            {
                return false;
            }

            XmlNodeList sectionNodes = xmlDoc.GetElementsByTagName("gfxsection");
            if (sectionNodes.Count == 0)
            {
                return true;
            }

            Rectangle fromRect = Rectangle.Empty;
            Rectangle toRect = Rectangle.Empty;

            foreach (XmlNode parentNode in sectionNodes)
            {
                // Each section becomes a text-free GfxLabel whose BackgroundImage is a copy of
                // fromrectangle taken from the setup image.
                GfxLabel label = new GfxLabel();
                label.BackColor = Color.Transparent;

                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                {
                    XmlNode node = parentNode.ChildNodes[i];
                    string nodeName = node.Name.ToLower();

                    switch (nodeName)
                    {
                        case "fromrectangle":
                            fromRect = XmlHelpers.ReadRectangle(node);
                            break;
                        case "torectangle":
                            toRect = XmlHelpers.ReadRectangle(node);
                            break;
                        case "anchor":
                            label.Anchor = XmlHelpers.ReadAnchorNode(node);
                            break;
                        case "backcolor":
                        case "backcolour":
                            label.BackColor = XmlHelpers.ReadColorCode(node);
                            break;
                        default:
                            break;
                    }
                }

                // A section is built only when both rectangles are set. A rectangle left over from
                // an earlier gfxsection carries forward, because both are declared outside the
                // loop.
                if (fromRect != Rectangle.Empty && toRect != Rectangle.Empty)
                {
                    label.Location = new Point(toRect.X, toRect.Y);
                    label.Size = new System.Drawing.Size(toRect.Width, toRect.Height);
                    // Clone makes a new bitmap of the fromRect area, so each section holds its own
                    // copy, placed at toRect.
                    label.BackgroundImage = setupImage.Clone(fromRect, setupImage.PixelFormat);
                    BmpPanel.Controls.Add(label);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the images in two passes over the same nodes. The first pass finds the highest
        /// sequence number to size the array, and the second loads each frame into its slot. For
        /// example, sequences 0, 1 and 3 give an array of 4 with slot 2 left null.
        /// </summary>
        private bool XmlReadRotationalImages(XmlDocument xmlDoc, IGetStreamData resources)
        {
            bool success = true;
            string innerText;
            Stream imageStream;

            XmlNodeList imageNodes = xmlDoc.GetElementsByTagName("image");
            if (imageNodes != null &&
                imageNodes.Count > 0)
            {
                XmlAttribute attrib;
                // The array is sized to the highest sequence number plus 1. Frames that are not
                // listed stay null. A node without a sequence attribute throws while parsing.
                int maxSequence = 0;
                int imageSequenceId;

                foreach (XmlNode node in imageNodes)
                {
                    attrib = node.Attributes["sequence"];
                    imageSequenceId = Int32.Parse(attrib.Value);

                    if (imageSequenceId > maxSequence)
                    {
                        maxSequence = imageSequenceId;
                    }
                }

                m_rotationImage = new Bitmap[maxSequence + 1];

                foreach (XmlNode node in imageNodes)
                {
                    attrib = node.Attributes["sequence"];
                    imageSequenceId = Int32.Parse(attrib.Value);
                    innerText = node.InnerText;

                    // A node with empty text leaves its slot null, and BmpPanel_Paint logs such
                    // frames instead of drawing them.
                    if (innerText.Length > 0)
                    {
                        imageStream = resources.OpenStream(innerText);
                        if (imageStream != null)
                        {
                            m_rotationImage[imageSequenceId] = new Bitmap(imageStream);
                            if (m_rotationImage[imageSequenceId] == null)
                            {
                                success = false;
                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Only the first imagepos node is read. Without it XmlProcessConfig stops with an error.
        /// </summary>
        private bool XmlReadImagePos(XmlDocument xmlDoc)
        {
            bool success = false;

            XmlNodeList nodeAttrib = xmlDoc.GetElementsByTagName("imagepos");

            if (nodeAttrib != null && nodeAttrib.Count > 0)
            {
                System.Xml.XmlNode node = nodeAttrib[0];
                m_imgPoint = XmlHelpers.ReadPoint(node);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Returns the label built from the first node with this tag name, or null when there is
        /// none.
        /// </summary>
        private GfxLabel XmlReadGfxLabel(XmlDocument xmlDoc, Bitmap setupImage, string parentNodeName)
        {
            GfxLabel label = null;

            XmlNodeList gfxNode = xmlDoc.GetElementsByTagName(parentNodeName);
            if (gfxNode != null && gfxNode.Count > 0)
            {
                label = new GfxLabel();
                label = XmlReadGfxLabelNode(gfxNode[0], setupImage);
            }

            return label;
        }

        /// <summary>
        /// Every gfxlabel node becomes a label on a panel. The returned labels are not kept, so
        /// their text comes only from their own localize node.
        /// </summary>
        private void XmlReadGfxLabels(XmlDocument xmlDoc, Bitmap setupImage)
        {
            XmlNodeList gfxNodes = xmlDoc.GetElementsByTagName("gfxlabel");
            if (gfxNodes != null)
            {
                foreach (XmlNode node in gfxNodes)
                {
                    XmlReadGfxLabelNode(node, setupImage);
                }
            }
        }

        private GfxLabel XmlReadGfxLabelNode(XmlNode node, Bitmap setupImage)
        {
            GfxLabel label = null;
            // Labels go on BmpPanel unless an attachto node with the value window places them on
            // the view itself.
            bool addToDestination = true;
            FontStyle style = FontStyle.Regular;

            label = new GfxLabel();

            Rectangle gfxFrom = Rectangle.Empty;
            Rectangle gfxTo = Rectangle.Empty;

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                string nodeName = childNode.Name.ToLower();
                string text;

                switch (nodeName)
                {
                    case "textrectangle":
                        // Location is set before Size, so the resize handler converts
                        // textRectangle to (0, 0, width, height) in label coordinates. If gfxto
                        // later resizes the label, the text rectangle is recomputed against the
                        // new location: text at (100, 50) with gfxto at (90, 40) is drawn at (10,
                        // 10).
                        label.textRectangle = XmlHelpers.ReadRectangle(childNode);
                        label.Location = new Point(label.textRectangle.X, label.textRectangle.Y);
                        label.Size = new Size(label.textRectangle.Width, label.textRectangle.Height);
                        break;
                    case "font":
                        // The style read so far is passed in. A style that appears later rebuilds
                        // the font with a supported style.
                        label.Font = XmlHelpers.ReadFont(childNode, m_fonts, style);
                        break;
                    case "style":
                        style = XmlHelpers.ReadFontStyle(childNode);
                        // A style node that comes before any font is kept in style and passed to a
                        // later font node instead.
                        if (label.Font != null)
                        {
                            style = Zalvazo.Helpers.GeneralHelpers.CheckAndSetSupportedFontStyle(label.Font, style);
                            label.Font = new Font(label.Font, style);
                        }
                        break;
                    case "stringalign":
                        label.Alignment = XmlHelpers.ReadStringAlignment(childNode);
                        break;
                    case "anchor":
                        label.Anchor = XmlHelpers.ReadAnchorNode(childNode);
                        break;
                    case "fontcolor":
                    case "fontcolour":
                        label.ForeColor = XmlHelpers.ReadColorCode(childNode);
                        break;
                    case "backcolor":
                    case "backcolour":
                        label.BackColor = XmlHelpers.ReadColorCode(childNode);
                        break;
                    case "gfxfrom":
                        gfxFrom = XmlHelpers.ReadRectangle(childNode);
                        break;
                    case "gfxto":
                        gfxTo = XmlHelpers.ReadRectangle(childNode);
                        break;
                    case "toupper":
                        label.buttonTextCasing = CustomButton.TextCasing.UPPER;
                        break;
                    case "tolower":
                        label.buttonTextCasing = CustomButton.TextCasing.LOWER;
                        break;
                    case "attachto":
                        string attachToValue = node.ChildNodes[i].InnerText.ToLower();
                        if (attachToValue.Equals("window", StringComparison.CurrentCultureIgnoreCase))
                        {
                            addToDestination = false;
                        }
                        break;
                    case "localize":
                        // The text is looked up by resource key in the current UI culture. Because
                        // both casing setters recast the text, toupper or tolower take effect
                        // whether they come before or after this node.
                        label.Text = Localize.ResourceManager.GetString(childNode.InnerText, System.Globalization.CultureInfo.CurrentUICulture);
                        break;
                    default:
                        break;
                }
            }

            // The setup image is cut only when gfxfrom and gfxto are both present. In that case
            // gfxto replaces any position set by textrectangle.
            if (gfxFrom != Rectangle.Empty && gfxTo != Rectangle.Empty)
            {
                label.Location = new Point(gfxTo.X, gfxTo.Y);
                label.Size = new Size(gfxTo.Width, gfxTo.Height);

                if (setupImage != null)
                {
                    label.background = setupImage.Clone(gfxFrom, setupImage.PixelFormat);
                }
            }

            if (addToDestination)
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
        /// Returns the bitmap named by the first node with this tag, or null when the node is
        /// missing, its text is empty, or the resource stream is not found.
        /// </summary>
        private Bitmap XmlReadImage(XmlDocument xmlDoc, IGetStreamData resources, string tagName)
        {
            string innerText;
            Stream imageStream;

            Bitmap bitmap = null;
            XmlNodeList imageNodes = xmlDoc.GetElementsByTagName(tagName);
            if (imageNodes != null && imageNodes.Count > 0)
            {
                innerText = imageNodes[0].InnerText;
                if (innerText.Length > 0)
                {
                    imageStream = resources.OpenStream(innerText);
                    if (imageStream != null)
                    {
                        bitmap = new Bitmap(imageStream);
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Every staticimage node is drawn once into the background at load time. These images are
        /// not kept as separate bitmaps.
        /// </summary>
        private void XmlReadStaticImages(XmlDocument xmlDoc, IGetStreamData resources)
        {
            XmlNodeList imageNodes = xmlDoc.GetElementsByTagName("staticimage");
            if (imageNodes != null && imageNodes.Count > 0)
            {
                XmlNode imageNode;
                Bitmap image = null;
                Point point;
                Stream imageStream;
                string innerText;

                for (int i = 0; i < imageNodes.Count; i++)
                {

                    imageNode = imageNodes[i];
                    image = null;
                    innerText = imageNode.InnerText;

                    if (innerText.Length > 0)
                    {
                        imageStream = resources.OpenStream(innerText);
                        if (imageStream != null)
                        {
                            image = new Bitmap(imageStream);
                            point = XmlHelpers.ReadPoint(imageNode);

                            // An image at (0,0) counts as having no position and is not drawn.
                            // Static images are painted permanently onto the background bitmap.
                            if (point != Point.Empty)
                            {
                                Graphics g = Graphics.FromImage(m_backgroundImage);
                                g.DrawImage(image, point.X, point.Y, image.Width, image.Height);
                            }
                        }
                    }
                }
            }
        }

        private void XmlReadLatchToggleButtons(XmlDocument xmlDoc, IGetStreamData resources)
        {
            XmlNodeList toggleNodes = xmlDoc.GetElementsByTagName("latchtoggle");
            string nodeName;

            if (toggleNodes != null && toggleNodes.Count > 0)
            {
                // The array has one slot per node. Nodes skipped for a missing hid leave their
                // slot null.
                m_latchToggleButtons = new FlatToggleButton[toggleNodes.Count];
                for (int i = 0; i < toggleNodes.Count; i++)
                {
                    XmlNode node = toggleNodes[i];
                    if (node.Attributes.Count == 0)
                    {
                        PR("XmlReadLatchToggleButton: No attributes set on latchtoggle. Expecting 'hid'");
                        continue;
                    }

                    int hidValue = XmlHelpers.GetHexIntAttrib("hid", node);
                    // int.MinValue is taken to mean the hid attribute is missing.
                    if (hidValue == int.MinValue)
                    {
                        PR("XmlReadLatchToggleButton: No attribute 'hid' set on latchtoggle.");
                        continue;
                    }

                    // The hid is stored as unsigned. SetLatchedButtonState uses it to find the
                    // matching ControlButton.
                    FlatToggleButton toggle = new FlatToggleButton((uint)hidValue);
                    FlatButton button = toggle;
                    m_latchToggleButtons[i] = toggle;
                    // The shared button settings are applied first, which places the toggle on its
                    // panel. The on and off images are read afterwards.
                    XmlReadButtonSettings(ref button, node, resources);

                    for (int j = 0; j < node.ChildNodes.Count; j++)
                    {
                        nodeName = node.ChildNodes[j].Name.ToLower();
                        switch (nodeName)
                        {
                            case "ondefault":
                                {
                                    Stream imageStream = resources.OpenStream(node.ChildNodes[j].InnerText);
                                    if (imageStream != null)
                                    {
                                        toggle.On = new Bitmap(imageStream);
                                    }
                                } break;
                            case "onover":
                                {
                                    Stream imageStream = resources.OpenStream(node.ChildNodes[j].InnerText);
                                    if (imageStream != null)
                                    {
                                        toggle.OnOver = new Bitmap(imageStream);
                                    }
                                } break;
                            case "onpressed":
                                {
                                    Stream imageStream = resources.OpenStream(node.ChildNodes[j].InnerText);
                                    if (imageStream != null)
                                    {
                                        toggle.OnPressed = new Bitmap(imageStream);
                                    }
                                } break;
                            case "offdefault":
                                {
                                    Stream imageStream = resources.OpenStream(node.ChildNodes[j].InnerText);
                                    if (imageStream != null)
                                    {
                                        toggle.Off = new Bitmap(imageStream);
                                    }
                                }
                                break;
                            case "offover":
                                {
                                    Stream imageStream = resources.OpenStream(node.ChildNodes[j].InnerText);
                                    if (imageStream != null)
                                    {
                                        toggle.OffOver = new Bitmap(imageStream);
                                    }
                                }
                                break;
                            case "offpressed":
                                {
                                    Stream imageStream = resources.OpenStream(node.ChildNodes[j].InnerText);
                                    if (imageStream != null)
                                    {
                                        toggle.OffPressed = new Bitmap(imageStream);
                                    }
                                } break;
                            default:
                                break;
                        }
                    }

                    m_latchToggleButtons[i].ToggleOn += new EventHandler(Event_ToggleButton_On);
                    m_latchToggleButtons[i].ToggleOff += new EventHandler(Event_ToggleButton_Off);
                    // Toggles start unpressed. Their real state is copied from the model by
                    // UpdateLatchedToggleButtonStates on the next control data change.
                    m_latchToggleButtons[i].IsPressed = false;

                }// for i 
            }
        }

        /// <summary>
        /// Reads one page button per viewicon node. The imageid attribute is its page, and a
        /// negative page marks a step button. A node without imageid throws NullReferenceException,
        /// which Initialize reports as a config error.
        /// </summary>
        private bool XmlReadViewIcons(XmlDocument xmlDoc, IGetStreamData resources)
        {
            XmlNodeList viewIconNodes = xmlDoc.GetElementsByTagName("viewicon");
            if (viewIconNodes != null &&
                viewIconNodes.Count > 0)
            {
                m_viewButtons = new FlatButtonView[viewIconNodes.Count];
                XmlAttribute attrib;

                for (int i = 0; i != viewIconNodes.Count; i++)
                {
                    m_viewButtons[i] = new FlatButtonView();

                    XmlNode node = viewIconNodes[i];
                    attrib = node.Attributes["imageid"];
                    // Int32.Parse accepts negative values, which is how step buttons are written.
                    m_viewButtons[i].page = Int32.Parse(attrib.Value);

                    FlatButton button = m_viewButtons[i];
                    XmlReadButtonSettings(ref button, node, resources);

                    m_viewButtons[i].Click += new EventHandler(Click_Rotation_Button);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads one button per changeview node. Each one broadcasts the string in its viewid
        /// attribute when clicked.
        /// </summary>
        private bool XmlReadChangeView(XmlDocument xmlDoc, IGetStreamData resources)
        {
            XmlNodeList changeViewNodes = xmlDoc.GetElementsByTagName("changeview");
            if (changeViewNodes != null &&
                changeViewNodes.Count > 0)
            {
                m_changeViewButtons = new FlatButtonWithString[changeViewNodes.Count];
                XmlAttribute attrib;

                for (int i = 0; i != changeViewNodes.Count; i++)
                {
                    m_changeViewButtons[i] = new FlatButtonWithString();

                    XmlNode node = changeViewNodes[i];
                    attrib = node.Attributes["viewid"];
                    m_changeViewButtons[i].Value = attrib.Value;

                    FlatButton button = m_changeViewButtons[i];
                    XmlReadButtonSettings(ref button, node, resources);

                    m_changeViewButtons[i].Click += new EventHandler(Click_ViewChange_Button);
                }
            }
            return true;
        }

        private void XmlReadFreeRotate(XmlDocument xmlDoc)
        {
            XmlNodeList nodeAttrib = xmlDoc.GetElementsByTagName("allowfreerotate");
            if (nodeAttrib.Count > 0)
            {
                // If parsing fails, TryParse sets the flag to false, so an invalid value turns
                // free rotation off.
                Boolean.TryParse(nodeAttrib[0].InnerText, out m_allowFreeRotate);
            }
        }

        /// <summary>
        /// Builds a button from the first node named buttonNode. It returns null when there is
        /// none, and attaches the click handler before the settings are read.
        /// </summary>
        private FlatButton XmlReadButton(XmlDocument xmlDoc, IGetStreamData resources, string buttonNode, string toolTip, string buttonText, EventHandler clickHandler)
        {
            XmlNodeList buttonNodes = xmlDoc.GetElementsByTagName(buttonNode);
            FlatButton button = null;

            if (buttonNodes != null && buttonNodes.Count > 0)
            {
                button = new FlatButton();

                if (clickHandler != null)
                {
                    button.Click += clickHandler;
                }

                XmlNode node = buttonNodes[0];

                // The settings reader also adds the button to BmpPanel or to the view, depending
                // on attachto.
                XmlReadButtonSettings(ref button, node, resources);

                // The localized text is applied only when the node has a textbutton child.
                // Otherwise any text the node set itself is kept.
                if (!string.IsNullOrEmpty(buttonText))
                {
                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        string nodeName = node.ChildNodes[i].Name.ToLower();
                        if (string.Equals(nodeName,"textbutton"))
                        {
                            // Ampersands are replaced by spaces so they are not read as mnemonic
                            // prefixes.
                            string sanitizedButtonText = buttonText.Replace('&', ' ');
                            button.textOnButton = sanitizedButtonText.Trim();
                        }
                    }
                }

                // The tooltip always gets the caller's localized text, which replaces any tooltip
                // node set in the settings.
                if (!string.IsNullOrEmpty(toolTip))
                {
                    string sanitized = toolTip.Replace('&' , ' ');
                    button.ToolTipText(sanitized.Trim());
                }
            }

            return button;
        }
        /// <summary>
        /// Reads every genericbutton node. Buttons without an id are skipped, but the ones made are
        /// already on a panel when returned.
        /// </summary>
        private List<FlatButton> XmlReadGenericButtons(XmlDocument xmlDoc, IGetStreamData resources, EventHandler clickHandler)
        {
            XmlNodeList buttonNodes = xmlDoc.GetElementsByTagName("genericbutton");
            FlatButton button = null;
            XmlAttribute idAttrib;
            List<FlatButton> newButtons = new List<FlatButton>();

            if (buttonNodes != null)
            {
                // Every genericbutton needs an id attribute. The id text is stored in Tag for
                // listeners of GenericViewButton.
                foreach (XmlNode node in buttonNodes)
                {
                    button = new FlatButton();

                    idAttrib = node.Attributes["id"];
                    if (idAttrib == null)
                    {
                        PR("XmlReadGenericButtons: button did not have an id. All generic buttons must have an id. Please check your RotationalView.xml file for <genericbutton>. It should be <genericbutton id=\"blah\">");
                        continue;
                    }
                    button.Tag = idAttrib.InnerText;

                    if (clickHandler != null)
                    {
                        button.Click += clickHandler;
                    }

                    XmlReadButtonSettings(ref button, node, resources);

                    newButtons.Add(button);
                }
            }

            return newButtons;
        }
        
        /// <summary>
        /// Reads the shift buttons and the overflow combo box from the first shiftstates node. If
        /// there is no such node, any earlier buttons are left as they were.
        /// </summary>
        private void XmlReadShiftstateConfig(XmlDocument xmlDoc, IGetStreamData resources)
        {
            XmlNodeList shiftNodes = xmlDoc.GetElementsByTagName("shiftstates");
            if (shiftNodes.Count == 0)
            {
                return;
            }

            // Remove all of the old
            foreach (FlatButtonShift button in m_shiftButtons)
            {
                // Earlier shift buttons are removed from the panel before the configuration is
                // reloaded.
                if (BmpPanel.Controls.Contains(button))
                {
                    BmpPanel.Controls.Remove(button);
                }
            }

            m_shiftButtons.Clear();
            XmlNodeList shiftChildNodes = xmlDoc.GetElementsByTagName("shiftstates");
            if (shiftChildNodes != null && shiftChildNodes.Count > 0)
            {
                // Only the children of the first shiftstates node are read.
                shiftChildNodes = shiftChildNodes[0].ChildNodes;
            }

            if (shiftChildNodes != null && shiftChildNodes.Count > 0)
            {
                for(int i = 0; i < shiftChildNodes.Count; i++)
                {
                    XmlNode  node = shiftChildNodes[i];
            
                    // Only shiftbutton and overflow children are read, and in document order. The
                    // order of the buttons sets which shift each one shows.
                    switch (node.Name.ToLower())
                    {
                        case "shiftbutton":
                            FlatButtonShift shiftButton = new FlatButtonShift();
                            FlatButton button = shiftButton;
                            XmlReadButtonSettings(ref button, node, resources);

                            shiftButton.Click += new EventHandler(ShiftButton_Click);

                            shiftButton.Visible = false;
                            shiftButton.Enabled = false;
                            // List order is the order of the nodes, and UpdateShiftstateButtons
                            // assigns shifts to buttons in that same order.
                            m_shiftButtons.Add(shiftButton);
                            break;
                        case "overflow":
                            bool addToDestination = true;
                            for (int j = 0; j < node.ChildNodes.Count; j++)
                            {
                                switch (node.ChildNodes[j].Name.ToLower())
                                {
                                    case "regionrectangle":
                                        Rectangle viewLocation = XmlHelpers.ReadRectangle(node.ChildNodes[j]);
                                        m_shiftButtonOverflow.Location = new Point(viewLocation.X, viewLocation.Y);
                                        m_shiftButtonOverflow.Size = new System.Drawing.Size(viewLocation.Width, viewLocation.Height);
                                        break;
                                    case "anchor":
                                        m_shiftButtonOverflow.Anchor = XmlHelpers.ReadAnchorNode(node.ChildNodes[j]);
                                        break;
                                    case "font":
                                        m_shiftButtonOverflow.Font = XmlHelpers.ReadFont(node.ChildNodes[j], m_fonts, FontStyle.Regular);
                                        break;
                                    case "fontcolour":
                                    case "fontcolor":
                                        m_shiftButtonOverflow.ForeColor = XmlHelpers.ReadColorCode(node.ChildNodes[j]);
                                        break;
                                    case "backcolour":
                                    case "backcolor":
                                        m_shiftButtonOverflow.BackColor = XmlHelpers.ReadColorCode(node.ChildNodes[j]);
                                        break;
                                    case "attachto":
                                        string attachToValue = node.ChildNodes[j].InnerText;
                                        attachToValue = attachToValue.ToLower();
                                        if (attachToValue.Equals("window", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            addToDestination = false;
                                        }
                                        break;
                                }
                            }
                            // The combo box stays hidden and disabled until
                            // UpdateShiftstateButtons finds more shifts than buttons.
                            m_shiftButtonOverflow.Visible = false;
                            m_shiftButtonOverflow.Enabled = false;
                            m_shiftButtonOverflow.Cursor = Cursors.Hand;
                            m_shiftButtonOverflow.DropDownStyle = ComboBoxStyle.DropDownList;
                            
                            if(addToDestination)
                            {
                                BmpPanel.Controls.Add(m_shiftButtonOverflow);
                            }
                            else
                            {
                                Controls.Add(m_shiftButtonOverflow);
                            }

                            break;
                    }
                }// for
            }// if
        }

        /// <summary>
        /// This overload lets the config's attachto node decide where the button goes, with the
        /// panel as the default.
        /// </summary>
        private void XmlReadButtonSettings(ref FlatButton button, XmlNode node, IGetStreamData resources)
        {
            XmlReadButtonSettings(ref button, node, resources, true);
        }

        /// <summary>
        /// Applies a node's child settings to the button in document order, then adds it to a
        /// container and applies right alignment. Any FlatButton subclass can pass through here,
        /// including view, shift, toggle and settings buttons.
        /// </summary>
        private void XmlReadButtonSettings(ref FlatButton button, XmlNode node, IGetStreamData resources, bool addToDestination)
        {
            string nodeName;
            Stream imageStream;
            string halign = "left";

            // Buttons start as the Label type, and no child node changes it.
            button.type = CustomButton.ButtonType.Label;

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                nodeName = node.ChildNodes[i].Name.ToLower();

                switch (nodeName)
                {
                    case "pos":
                        // pos gives the top-left corner, or the right edge when halign is right.
                        button.Location = XmlHelpers.ReadPoint(node.ChildNodes[i]);
                        break;
                    case "icon":
                        imageStream = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (imageStream == null)
                        {
                            break;
                        }
                        button.icon = new Icon(imageStream);
                        break;
                    case "default":
                        imageStream = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (imageStream == null)
                        {
                            break;
                        }
                        button.imageDefault = new Bitmap(imageStream);
                        break;
                    case "over":
                        imageStream = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (imageStream == null)
                        {
                            break;
                        }
                        button.imageOver = new Bitmap(imageStream);
                        break;
                    case "pressed":
                        imageStream = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (imageStream == null)
                        {
                            break;
                        }
                        button.imagePressed = new Bitmap(imageStream);
                        break;
                    case "disabled":
                        imageStream = resources.OpenStream(node.ChildNodes[i].InnerText);
                        if (imageStream == null)
                        {
                            break;
                        }
                        button.imageDisabled = new Bitmap(imageStream);
                        break;
                    case "halign":
                        halign = node.ChildNodes[i].InnerText.ToLower();
                        break;
                    case "padding":
                        button.Padding = XmlHelpers.ReadPadding(node.ChildNodes[i]);
                        break;
                    case "font":
                        button.textFont = XmlHelpers.ReadFont(node.ChildNodes[i], m_fonts, FontStyle.Regular);
                        break;
                    // - If uppercase is defined this will automatically make the button text
                    // become uppercase
                    case "toupper":
                        {
                            button.buttonTextCasing = CustomButton.TextCasing.UPPER;
                        }
                        break;
                    // - If lowercase is defined this will automatically make the button text
                    // become lowercase
                    case "tolower":
                        {
                            button.buttonTextCasing = CustomButton.TextCasing.LOWER;
                        }
                        break;
                    case "anchor":
                        button.Anchor = XmlHelpers.ReadAnchorNode(node.ChildNodes[i]);
                        break;
                    case "fontcolor":
                    case "fontcolour":
                        button.fontColor = XmlHelpers.ReadColorCode(node.ChildNodes[i]);
                        break;
                    case "style":
                        button.fontStyle = XmlHelpers.ReadFontStyle(node.ChildNodes[i]);
                        break;
                    case "backcolor":
                    case "backcolour":
                        button.BackColor = XmlHelpers.ReadColorCode(node.ChildNodes[i]);
                        break;
                    case "attachto":
                        // A caller that passes false fixes the control to the window, and attachto
                        // cannot change that.
                        if (!addToDestination)
                        {
                            break;
                        }

                        string attachToValue = node.ChildNodes[i].InnerText.ToLower();
                        if (attachToValue.Equals("window", StringComparison.CurrentCultureIgnoreCase))
                        {
                            addToDestination = false;
                        }
                        break;
                    case "localize":
                        // Button text is looked up by resource key in the current UI culture.
                        // XmlReadButton may replace it afterwards with its own localized text.
                        button.textOnButton = Localize.ResourceManager.GetString(node.ChildNodes[i].InnerText, System.Globalization.CultureInfo.CurrentUICulture);
                        break;
                    case "tooltip":
                        button.ToolTipText(Localize.ResourceManager.GetString(node.ChildNodes[i].InnerText, System.Globalization.CultureInfo.CurrentUICulture));
                        break;
                    default:
                        break;
                }
            }

            if (addToDestination)
            {
                // Buttons are added before right alignment is applied. The shift below therefore
                // uses the button's width at the time it is added.
                BmpPanel.Controls.Add(button);
            }
            else
            {
                Controls.Add(button);
            }
            

            // With right alignment, pos gives the right edge. The shift uses the button's width at
            // this point.
            if (halign.Equals("right"))
            {
                button.Location = new Point(button.Location.X - button.Width, button.Location.Y);
            }
            
            button.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Rebuilds the dictionary of active images keyed by pageId. A GeneralException from the
        /// ActiveImage constructor is logged and turned into false, which XmlProcessConfig treats
        /// as fatal.
        /// </summary>
        private bool XmlReadActiveImages(XmlDocument xmlDoc, IGetStreamData resources)
        {
            bool success = true;

            XmlNodeList imageNodes = xmlDoc.GetElementsByTagName("activeimage");
            if (imageNodes != null &&
                imageNodes.Count > 0)
            {
                if (m_activeImage != null)
                {
                    m_activeImage.Clear();
                }

                // A fresh dictionary is created even after clearing the old one, so no earlier
                // pageId survives a reload.
                m_activeImage = new Dictionary<int, ActiveImage>();
                try
                {
                    ActiveImage pNewImage;

                    foreach (XmlNode node in imageNodes)
                    {
                        pNewImage = new ActiveImage(node, resources, m_fonts);

                        // A duplicate pageId makes Dictionary.Add throw ArgumentException. That is
                        // not a GeneralException, so it is handled by Initialize.
                        m_activeImage.Add(pNewImage.pageId, pNewImage);
                    }
                }
                catch (GeneralException e)
                {
                    PR(e.Message);
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Every settings node makes a launch button. The method always returns true once the nodes
        /// have been read.
        /// </summary>
        private bool XmlReadSettingsButtons(XmlDocument xmlDoc, IGetStreamData resources)
        {
            bool success = true;

            XmlNodeList settingNodes = xmlDoc.GetElementsByTagName("settings");
            if (settingNodes != null &&
                settingNodes.Count > 0)
            {
                // Each settings node becomes a button that starts the app named in its app child,
                // with args as the command line.
                m_settingsButtons = new AppLaunch[settingNodes.Count];

                for (int i = 0; i != settingNodes.Count; i++)
                {
                    m_settingsButtons[i] = new AppLaunch();

                    XmlNode node = settingNodes[i];

                    FlatButton button = m_settingsButtons[i];

                    XmlReadButtonSettings(ref button, node, resources);

                    for (int j = 0; j < node.ChildNodes.Count; j++)
                    {
                        switch (node.ChildNodes[j].Name.ToLower())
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
            return success;
        }
        #endregion

        #region Profile Editor methods
            #region Local events
            /// <summary>
            /// Each toolbar handler only broadcasts its command. This view's own Save, SaveAs and
            /// Activate handlers are registered for the same events and refresh the profile-name
            /// label.
            /// </summary>
            private void Click_activateButton(object sender, EventArgs e)
            {
                if (m_profileEvents == null)
                {
                    return;
                }
                m_profileEvents.Command_ActivateProfile.Broadcast(new NoArgs());
            }

            private void Click_newButton(object sender, EventArgs e)
            {
                if (m_profileEvents == null)
                {
                    return;
                }
                m_profileEvents.Command_NewProfile.Broadcast(new NoArgs());
            }

            private void Click_testButton(object sender, EventArgs e)
            {
                if (m_profileEvents == null)
                {
                    return;
                }
                m_profileEvents.Command_TestProfile.Broadcast(new NoArgs());
            }

            private void Click_openButton(object sender, EventArgs e)
            {
                if (m_profileEvents == null)
                {
                    return;
                }
                m_profileEvents.Command_OpenProfile.Broadcast(new NoArgs());
            }

            private void Click_saveasButton(object sender, EventArgs e)
            {
                if (m_profileEvents == null)
                {
                    return;
                }
                m_profileEvents.Command_SaveasProfile.Broadcast(new NoArgs());
            }

            private void Click_saveButton(object sender, EventArgs e)
            {
                if (m_profileEvents == null)
                {
                    return;
                }
                m_profileEvents.Command_SaveProfile.Broadcast(new NoArgs());
            }

            private void Click_viewButton(object sender, EventArgs e)
            {
                if (m_profileEvents == null)
                {
                    return;
                }
                // The views button raises Command_ViewPressed. Its enabled state follows
                // ViewButtonActivatedChanged through Event_ViewButtonState.
                m_profileEvents.Command_ViewPressed.Broadcast(new NoArgs());
            }
            #endregion
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here. Event registrations are
            // removed by Close.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The background bitmap belongs to this view, because the XML loader created it.
            if (m_backgroundImage != null)
            {
                // Static images were drawn into this bitmap, and the panel uses it as its
                // background image.
                m_backgroundImage.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BmpPanel = new DoubleBufferedPanel();
            this.SuspendLayout();
            // 
            // BmpPanel
            // 
            this.BmpPanel.AllowDrop = true;
            this.BmpPanel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BmpPanel.BackColor = System.Drawing.Color.Transparent;
            this.BmpPanel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.BmpPanel.Location = new System.Drawing.Point(0, 0);
            this.BmpPanel.Name = "BmpPanel";
            this.BmpPanel.Size = new System.Drawing.Size(50, 50);
            this.BmpPanel.TabIndex = 4;
            this.BmpPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.BmpPanel_Paint);
            this.BmpPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.View_DragOver);
            this.BmpPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.View_MouseMove);
            this.BmpPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.View_DragDrop);
            this.BmpPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.View_MouseDown);
            this.BmpPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.View_MouseUp);
            // 
            // View
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.DoubleBuffered = true;
            this.Name = "View";
            this.Size = new System.Drawing.Size(562, 464);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Explicit interface members pass straight through to the base control, so the interfaces
        /// and the control share one state.
        /// </summary>
        void IDeviceView.SetId(string id)
        {
            base.SetId(id);
        }

        void IProfileView.Invalidate()
        {
            base.Invalidate();
        }

        System.Drawing.Size IProfileView.Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }

        bool IProfileView.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        string IProfileView.Id
        {
            get
            {
                return base.Id;
            }
        }

        #region AppLaunch
        /// <summary>
        /// A settings button that runs an external program with arguments from its settings node
        /// when clicked.
        /// </summary>
        private class AppLaunch : FlatButton
        {
            string m_app;
            string m_args;

            public string application 
            {   
                get {
                    return m_app;
                }
                set {
                    m_app = value;
                }
            }

            public string arguments 
            {
                get
                {
                    return m_args;
                }
                set
                {
                    m_args = value;
                }
            }

            public AppLaunch()
            {

            }

            /// <summary>
            /// Returns false without starting anything when no app was configured. Otherwise it
            /// starts the program and returns true once that program has exited.
            /// </summary>
            public Boolean LaunchApp()
            {

                if (string.IsNullOrEmpty(m_app))
                {
                    return false;
                }

                Zalvazo.DeviceSeeds.Seeds s = Zalvazo.DeviceSeeds.Seeds.Instance;

                // The seed is read before the launch, but its value is not used.
                var pluggedInSeed = s.PluggedInSeed;

                Process p = new Process();
                p.EnableRaisingEvents = false;
                // With UseShellExecute off, FileName must name an executable and is not opened
                // through a file association.
                p.StartInfo.FileName = m_app;
                p.StartInfo.Arguments = m_args;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = false;
                p.Start();

                // Blocks the calling thread, which is the UI thread when called from a click,
                // until the launched process exits.
                p.WaitForExit();
                return true;
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                // The launch follows the base click handling, so the button's own click behavior
                // has already run.
                LaunchApp();
            }
        }

        #endregion
    }
}
