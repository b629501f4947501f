/*
 * A draggable tile showing up to three warning lines in one of three colours, backed by a
 * LenseData record that it keeps updated. The colour comes from the data, the context menu or
 * Reset. Every colour change recolours the text, is written back into the data and raises
 * ColourChanged. The grid index is recomputed whenever the visual parent changes and is also
 * written back. Only a lens built with a home gets the colour menu and can return home.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using Zalvazo.Dragging;
using Zalvazo;
using Zalvazo.ProfileEvents;

using Pr0fileEditorForms;

namespace BIP
{
    public partial class Lens : UserControl, IDraggable
    {
        private bool m_canDrag = true;
        /// <summary>
        /// BipLayout sets this false on the filler lenses it puts in every cell.
        /// </summary>
        public bool CanDrag { get { return m_canDrag; } set { m_canDrag = value; } }
        private bool m_isDragging = false;
        public bool IsDragging { get { return m_isDragging; } set { m_isDragging = value; } }
        
        /// <summary>
        /// -1 means the lens is not in a grid; otherwise the value is row times column count plus
        /// column.
        /// </summary>
        private int m_assignedIndex = -1;

        /// <summary>
        /// A lens without a home reports no container.
        /// </summary>
        public IDroppable Container { get { return m_home != null ? Draggable.GetDroppableParent(this) : null; } }
        public IDraggable Dragged { get { return this; } }
        public LenseId ID {  get { return m_lenseProgramming.Id; } }
        public int AssignedIndex { get { return m_assignedIndex; } }

        /// <summary>
        /// Used by Reset; InitLens replaces it with the data's default colour.
        /// </summary>
        private BipDevice.LensColour m_defaultColour = BipDevice.LensColour.Amber;

        private MenuItem m_contextMenu_Red;
        private MenuItem m_contextMenu_Amber;
        private MenuItem m_contextMenu_Green;
        private ContextMenu m_contextMenu;

        public event EventHandler ColourChanged;
       
        private void Init()
        {
            InitializeComponent();

            // Reset runs before the menu exists and before any data or listener is attached, so
            // here it only paints the text in the default colour.
            Reset();

            m_contextMenu = new ContextMenu();
            m_contextMenu.IsEnabled = true;
            m_contextMenu.Style = Resources["ContextMenu_Style"] as Style;

            m_contextMenu_Red = new MenuItem();
            m_contextMenu_Amber = new MenuItem();
            m_contextMenu_Green = new MenuItem();

            m_contextMenu_Red.Click += new RoutedEventHandler(ContextMenu_Red_Click);
            m_contextMenu_Amber.Click += new RoutedEventHandler(ContextMenu_Amber_Click);
            m_contextMenu_Green.Click += new RoutedEventHandler(ContextMenu_Green_Click);

            m_contextMenu_Red.Foreground = Resources["WarningRed"] as Brush;
            m_contextMenu_Amber.Foreground = Resources["WarningAmber"] as Brush;
            m_contextMenu_Green.Foreground = Resources["WarningGreen"] as Brush;

            m_contextMenu.Items.Add(m_contextMenu_Red);
            m_contextMenu.Items.Add(m_contextMenu_Amber);
            m_contextMenu.Items.Add(m_contextMenu_Green);

            WarningLine1.Text = string.Empty;
            WarningLine2.Text = string.Empty;
            WarningLine3.Text = string.Empty;
            
            // Registered only while loaded, so the event source does not keep a removed lens alive.
            Loaded += (sender, e) => { EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged); Event_LanguageChanged(null); };
            Unloaded += (sender, e) => EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
            // Fills the menu headers right away; a null Localize string keeps the header's
            // previous value.
            Event_LanguageChanged(new Zalvazo.CustomArgs.NoArgs());
        }

        private LenseData m_lenseProgramming;

        private IDroppable m_home;

        public LenseData LenseProgramming { get { return m_lenseProgramming; } }

        /// <summary>
        /// Only a lens with a home gets the colour menu, so a lens without one cannot be recoloured
        /// from the menu.
        /// </summary>
        private void InitLens(LenseData data, IDroppable home) 
        {
            m_home = home;

            if (m_home != null)
            {
                ContextMenu = m_contextMenu;
            }
            else
            {
                ContextMenu = null;
            }

            m_lenseProgramming = data;

            WarningLine1.Text = data.Line1;
            WarningLine2.Text = data.Line2;
            WarningLine3.Text = data.Line3;

            m_defaultColour = data.DefaultColour;
            // Goes through the m_colour setter, which also writes the colour back into the data
            // and raises ColourChanged to any listener attached so far.
            m_colour = data.Colour;
            // Kept only until the lens is reparented, when OnVisualParentChanged recomputes it and
            // overwrites data.Assignment.
            m_assignedIndex = data.Assignment;

            // Hidden keeps the line's space, so the first line does not move.
            if (string.IsNullOrEmpty(data.Line2))
                WarningLine2.Visibility = Visibility.Hidden;

            if (string.IsNullOrEmpty(data.Line3))
                WarningLine3.Visibility = Visibility.Hidden;
        }
        private void Event_LanguageChanged(Zalvazo.CustomArgs.NoArgs args)
        {
            m_contextMenu_Red.Header = (Localize.Red != null) ? Localize.Red : m_contextMenu_Red.Header;
            m_contextMenu_Amber.Header = (Localize.Amber != null) ? Localize.Amber : m_contextMenu_Amber.Header;
            m_contextMenu_Green.Header = (Localize.Green != null) ? Localize.Green : m_contextMenu_Green.Header;
        }
        public IDroppable Home { get { return m_home; } }

        public Lens()
        {
            Init();
        }
        public Lens(LenseData data, IDroppable home)
        {
            Init();
            InitLens(data, home);
        }
        ~Lens()
        {
            EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
        }
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // Keeps the stored assignment in step with where the lens sits, so the programming
            // follows drops and removals.
            base.OnVisualParentChanged(oldParent);

            // Under any parent other than a Grid (its group's UniformGrid, or none), the lens is unassigned.
            if (Parent is Grid)
            {
                Grid grid = Parent as Grid;

                int index = grid.Children.IndexOf(this);

                if (index >= 0)
                {
                    int r = Grid.GetRow(this);
                    int c = Grid.GetColumn(this);
                    // Uses the same row-major order as BipLayout; with 4 columns, row 2, column 1
                    // gives 9.
                    m_assignedIndex = (r * grid.ColumnDefinitions.Count) + c;
                }
                else
                {
                    m_assignedIndex = -1;
                }
            }
            else
            {
                m_assignedIndex = -1;
            }
            if (m_lenseProgramming != null)
            {
                m_lenseProgramming.Assignment = m_assignedIndex;
            }
        }

        private void ContextMenu_Green_Click(object sender, RoutedEventArgs e)
        {
            Colour = BipDevice.LensColour.Green;
        }

        private void ContextMenu_Amber_Click(object sender, RoutedEventArgs e)
        {
            Colour = BipDevice.LensColour.Amber;
        }

        private void ContextMenu_Red_Click(object sender, RoutedEventArgs e)
        {
            Colour = BipDevice.LensColour.Red;
        }

        public void Reset()
        {
            Colour = m_defaultColour;
        }

        public void GoBackHome()
        {
            // Does nothing when the lens has no home or the home refuses it.
            if (m_home != null && m_home.CanAdd(Dragged))
            {
                m_home.Add(Dragged);
            }
        }
        private BipDevice.LensColour _colour = BipDevice.LensColour.Amber;
        private BipDevice.LensColour m_colour 
        {
            get { return _colour; }
            set
            {
                // Any value other than the three known colours gets the amber brush but is still
                // stored as given.
                switch (value)
                {
                    case BipDevice.LensColour.Amber:
                        WarningLine1.Foreground = Resources["WarningAmber"] as Brush;
                        break;

                    case BipDevice.LensColour.Green:
                        WarningLine1.Foreground = Resources["WarningGreen"] as Brush;
                        break;

                    case BipDevice.LensColour.Red:
                        WarningLine1.Foreground = Resources["WarningRed"] as Brush;
                        break;

                    default:
                        WarningLine1.Foreground = Resources["WarningAmber"] as Brush;
                        break;
                }

                WarningLine2.Foreground = WarningLine1.Foreground;
                WarningLine3.Foreground = WarningLine1.Foreground;

                _colour = value;

                if (m_lenseProgramming != null)
                {
                    m_lenseProgramming.Colour = _colour;
                }

                // Raised on every assignment, even when the colour is unchanged; BipLayout resends
                // all colours each time.
                if (ColourChanged != null)
                {
                    ColourChanged(this, new EventArgs());
                }
            }
        }
        public BipDevice.LensColour Colour
        {
            get { return m_colour; }
            set { m_colour = value; }
        }

        public bool IsProgrammed
        {
            get
            {
                // False when the lens has no data.
                bool programmed = false;
                
                if (m_lenseProgramming != null)
                    programmed = m_lenseProgramming.IsProgrammed;

                return programmed;
            }
        }
    }
}
