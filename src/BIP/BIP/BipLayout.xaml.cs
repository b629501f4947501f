/*
 * Lays out lens tiles on a WPF grid and mirrors their colours and brightness to an attached
 * BipDevice. On template application it fills every grid cell with a fixed lens that has no home
 * and tags the four group collections. AssignProgramming then builds real lenses from a
 * BipProgramming, placing each either in its group or in the grid cell its index names. Accepted
 * drops, removals and lens colour changes all end in ShowProgramming, which rebuilds the colour
 * packet from the lenses in m_lenses and sends it. The id comes from the device serial when a
 * device is set, otherwise from the programming, and the programming's Id is kept in step with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using System.Windows;
using System.Windows.Input;
using System.Threading;

namespace BIP
{ 
    public partial class BipLayout : UserControl, IDroppable
    {
        /// <summary>
        /// Carries the start and end brightness of one fade to the background thread as the single
        /// argument Thread.Start accepts.
        /// </summary>
        private class ShowProgrammingParams
        {
            private byte m_from;
            private byte m_to;
            public byte From { get { return m_from; } }
            public byte To { get { return m_to; } }
            public ShowProgrammingParams(byte from, byte to) 
            { 
                m_from = from; m_to = to; 
            }
        }

        private BipProgramming m_programming;
        /// <summary>
        /// Holds only lenses created by AssignProgramming, keyed by their id. ShowProgramming reads
        /// colours from these rather than from the grid children, so the filler lenses never reach
        /// the device.
        /// </summary>
        private Dictionary<LenseId, Lens> m_lenses;
        /// <summary>
        /// Whether the device was last faded up to the slider brightness; ShowProgramming starts a
        /// fade only when the requested state differs from this.
        /// </summary>
        private bool m_showingProgramming;
        private Thread m_showProgrammingThread;
        private BipListElement m_listElement;

        private BipDevice _device;

        public BipListElement Listelement { get { return m_listElement; } }
        /// <summary>
        /// Setting the device copies its serial into the id, which also pushes it into an assigned
        /// programming, and shows or hides the list row's programmed mark.
        /// </summary>
        private BipDevice m_device
        {
            get { return _device; }
            set 
            {
                _device = value;

                if (_device != null)
                {
                    m_id = _device.SerialNumber;
                }

                // When the device-taking constructor sets the device, the list row does not exist
                // yet, so BipLayoutSetup sets the mark afterwards.
                if (m_listElement != null)
                {
                    if (_device != null)
                    {
                        m_listElement.Programmed = true;
                    }
                    else
                    {
                        m_listElement.Programmed = false;
                    }
                }
            }
        }
        /// <summary>
        /// Clearing m_showingProgramming means the next ShowProgramming(true) fades the new device
        /// in from zero.
        /// </summary>
        public BipDevice Device
        {
            get { return m_device; }
            set
            {
                m_device = value;
                m_showingProgramming = false;
            }
        }
        private string _id = string.Empty;
        /// <summary>
        /// The getter prefers the device serial, so the stored value matters only while no device
        /// is set.
        /// </summary>
        private string m_id 
        {
            get
            {
                if (m_device == null)
                {
                    return _id;
                }
                else
                {
                    return m_device.SerialNumber;
                }
            }
            set 
            { 
                _id = value; 
                if (m_programming != null)
                {
                    m_programming.Id = _id;
                }
            }
        }
        public string Id { get { return m_id; } }

        public BipLayout()
        {
            BipLayoutSetup();
        }
        public BipLayout(string Id)
        {
            m_id = Id;
            BipLayoutSetup();
        }
        public BipLayout(BipDevice device)
        {
            m_device = device;
            BipLayoutSetup();
        }
        private void BipLayoutSetup()
        {
            InitializeComponent();

            m_lenses = new Dictionary<LenseId, Lens>();
            m_listElement = new BipListElement(this);
            // Needed because the device-taking constructor sets the device before this row exists.
            m_listElement.Programmed = (m_device != null);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            AddPlaceHolders();

            // CreateLense maps these same four IDs back to these collections when building lenses.
            Group1.ID = LenseCollectionId.Engines;
            Group2.ID = LenseCollectionId.Navigation;
            Group3.ID = LenseCollectionId.Cockpit;
            Group4.ID = LenseCollectionId.Misc;
            
        }

        private void AddPlaceHolders()
        {
            ColumnDefinitionCollection columns = ContentPanel.ColumnDefinitions;
            // Truncates to whole pixels; for example, a panel 400 wide with 3 columns gives each
            // column 133.
            int width = (int)(ContentPanel.Width / columns.Count);

            foreach (ColumnDefinition column in columns)
                column.Width = new GridLength(width);

            RowDefinitionCollection rows = ContentPanel.RowDefinitions;
            int height = (int)(ContentPanel.Height / rows.Count);

            foreach (RowDefinition row in rows)
                row.Height = new GridLength(height);

            Lens lens;

            // Every cell gets a non-draggable lens with no home. Add treats these as targets that
            // stay in place, while lenses that have a home are displaced.
            for (int i = 0; i < rows.Count; ++i)
            {
                for (int j = 0; j < columns.Count; ++j)
                {
                    lens = new Lens();
                    lens.CanDrag = false;

                    ContentPanel.Children.Add(lens);

                    Grid.SetRow(lens, i);
                    Grid.SetColumn(lens, j);
                }
            }
        }

        #region IDroppable Members

        public bool CanAdd(IDraggable item)
        {
            return (item is Lens);
        }

        /// <summary>
        /// Finds the grid child that the dropped lens, centred on the mouse, would overlap most,
        /// and puts the lens into that child's cell.
        /// </summary>
        public bool Add(IDraggable item)
        {
            if (!(item is Lens))
                return false;

            Point p;
            Lens existingLens = null;
            Lens candidateLens;

            double largestArea = 0;
            double currentArea;

            FrameworkElement dragged = item as FrameworkElement;

            UIElement element;
            Rect itemRectangle;
            Rect checkRect;
            Rect intersection;

            for(int i=0; i<ContentPanel.Children.Count; ++i)
            {
                element = ContentPanel.Children[i];

                checkRect = new Rect(0, 0, element.RenderSize.Width, element.RenderSize.Height);

                // The mouse position relative to the child is shifted by half the child's size, so
                // the dragged rectangle is centred on the pointer. For a 100x100 child with the
                // mouse at (70,40), the rectangle starts at (20,-10) and overlaps 80x90, or 7200.
                p = Mouse.GetPosition(element);

                p.X -= element.RenderSize.Width / 2;
                p.Y -= element.RenderSize.Height / 2;

                itemRectangle = new Rect(p.X, p.Y, dragged.Width, dragged.Height);

                intersection = Rect.Intersect(checkRect, itemRectangle);

                currentArea = intersection.Width * intersection.Height;

                // When the rectangles do not meet, Rect.Intersect yields Rect.Empty, whose width
                // and height are negative infinity. Their product is positive infinity, so this
                // test must stop it from being compared.
                if (intersection != Rect.Empty)
                {
                    if ((currentArea > largestArea) && (element is Lens))
                    {
                        existingLens = element as Lens;
                        largestArea = currentArea;
                    }

                    // On a tie, a lens with a home wins, so a real lens sharing a cell with a
                    // filler lens is the one found. This test also runs right after a new largest
                    // is set above.
                    if ((currentArea == largestArea) && (element is Lens))
                    {
                        candidateLens = element as Lens;
                        largestArea = currentArea;

                        if (candidateLens.Home != null)
                            existingLens = candidateLens;
                    }
                }
            }

            if (existingLens != null)
            {
                int r = Grid.GetRow(existingLens);
                int c = Grid.GetColumn(existingLens);

                // A lens with a home is the cell's previous occupant: it leaves the grid and
                // returns to its group. A filler lens stays underneath the new one.
                if (existingLens.Home != null)
                {
                    ContentPanel.Children.Remove(existingLens);

                    existingLens.GoBackHome();
                }

                UIElement panelElement = item as UIElement;

                Grid.SetRow(panelElement, r);
                Grid.SetColumn(panelElement, c);
                ContentPanel.Children.Add(panelElement);
            }
            else if (item is Lens)
            {
                Lens lens = item as Lens;
                lens.GoBackHome();
            }

            // Resends colours for the new layout; the dropped lens took its index in
            // OnVisualParentChanged when it was added.
            ShowProgramming();
            System.GC.Collect();
            return true;
        }

        /// <summary>
        /// Accepts any object: a non-UIElement is passed through untouched, and the result is null
        /// if the item is not an IDraggable.
        /// </summary>
        public IDraggable Remove(object item)
        {
            UIElement element = item as UIElement;
            if (element != null)
            {
                ContentPanel.Children.Remove(element);
            }
            ShowProgramming();
            return item as IDraggable;
        }

        #endregion

        private void LenseColourChanged(object sender, EventArgs e)
        {
            ShowProgramming();
        }

        private void ShowProgramming()
        {
            ShowProgramming(true);
        }

        /// <summary>
        /// Builds a fresh colour packet from every programmed lens at its grid index. It then
        /// either just sends the packet or, when the shown state changes, starts a fade.
        /// </summary>
        public void ShowProgramming(bool showProgramming)
        {
            if (m_device == null)
            {
                return;
            }
            byte[] data = BipDevice.CreateColourDataPacket();
            foreach (Lens lens in m_lenses.Values)
            {
                if (lens.IsProgrammed)
                {
                    BipDevice.SetLedColourData(data, lens.AssignedIndex, lens.Colour);
                }
            }
            if (m_showingProgramming != showProgramming)
            {
                ShowProgrammingParams progParams;
                if (showProgramming)
                {
                    // Showing fades from 0 up to the slider value, and hiding fades from the
                    // slider value down to 0; the cast truncates the slider value to a byte.
                    progParams = new ShowProgrammingParams(0, (byte)LedBrightnessControl.Value);
                }
                else
                {
                    progParams = new ShowProgrammingParams((byte)LedBrightnessControl.Value, 0);
                }
                // Sets the starting brightness before the colours arrive, pausing 25 ms between
                // the two sends; the thread then steps toward the target.
                m_device.SendLedBrightness(progParams.From);
                Thread.Sleep(25);
                m_device.SendColourData(data);
                m_showProgrammingThread = new Thread(ShowProgrammingThread);
                m_showProgrammingThread.IsBackground = true;
                m_showProgrammingThread.Start(progParams);
                // Set on this thread right after the start, so a repeat call with the same request
                // only resends colours instead of starting another fade.
                m_showingProgramming = showProgramming;
            }
            else
            {
                m_device.SendColourData(data);
            }
        }

        /// <summary>
        /// Fades in 20 equal steps, 25 ms apart, after a 100 ms delay, then sends the exact target
        /// because the truncated steps can stop short. For example, 0 to 200 sends 0, 10, …, 190
        /// and then 200.
        /// </summary>
        private void ShowProgrammingThread(object arg)
        {
            // The device is read once: the UI thread may set Device to null while the fade runs.
            BipDevice device = m_device;
            if (device == null)
            {
                return;
            }
            ShowProgrammingParams showParams = arg as ShowProgrammingParams;
            // Negative when fading down; the descending loop below then counts down through the
            // same +=.
            double stepSize = (showParams.To - showParams.From) / 20.0;
            Thread.Sleep(100);
            if (showParams.From < showParams.To)
            {
                for (double i = showParams.From; i < showParams.To; i += stepSize)
                {
                    device.SendLedBrightness((int)i);
                    Thread.Sleep(25);
                }
            }
            else
            {
                for (double i = showParams.From; i > showParams.To; i += stepSize)
                {
                    device.SendLedBrightness((int)i);
                    Thread.Sleep(25);
                }
            }
            // Also covers From equal to To: stepSize is then 0 and neither loop runs.
            device.SendLedBrightness(showParams.To);
        }

        /// <summary>
        /// Slider changes go straight to the device and into the programming, so the programming
        /// holds the new brightness.
        /// </summary>
        private void LedBrightness_ValueChanged(object sender, RoutedEventArgs e)
        {
            Slider slider = sender as Slider;

            if (slider == null)
                return;

            if (m_device != null)
            {
                m_device.SendLedBrightness((int)slider.Value);
            }

            if (m_programming != null)
            {
                m_programming.Brightness = (int)slider.Value;
            }
        }

        /// <summary>
        /// A group outside the four cases leaves home null; such a lens has no context menu, and
        /// GoBackHome does nothing for it.
        /// </summary>
        private Lens CreateLense(LenseData lenseData)
        {
            LenseCollection home = null;

            switch (lenseData.Group)
            {
                case LenseCollectionId.Engines:
                    home = Group1;
                    break;

                case LenseCollectionId.Navigation:
                    home = Group2;
                    break;

                case LenseCollectionId.Cockpit:
                    home = Group3;
                    break;

                case LenseCollectionId.Misc:
                    home = Group4;
                    break;
            }

            return new Lens(lenseData, home);
        }

        /// <summary>
        /// Takes the programming's id when no device is set; otherwise it stamps the device serial
        /// into the programming. It then creates each lens, places it and resends colours.
        /// </summary>
        public void AssignProgramming(BipProgramming programming)
        {
            try
            {
                m_programming = programming;

                if (m_device == null)
                {
                    m_id = programming.Id;
                }
                else
                {
                    programming.Id = m_id;
                }

                LedBrightnessControl.Value = (double)programming.Brightness;

                Lens lens;

                int row;
                int column;

                foreach (LenseData lenseProgramming in programming.LenseProgramming.Values)
                {
                    lens = CreateLense(lenseProgramming);
                    lens.ColourChanged += new EventHandler(LenseColourChanged);
                    // Dictionary.Add throws on a repeated lens id. The catch below only logs it:
                    // lenses already processed stay, and the final ShowProgramming is skipped.
                    m_lenses.Add(lens.ID, lens);

                    if (lens.AssignedIndex == -1)
                    {
                        lens.GoBackHome();
                    }
                    else
                    {
                        // Indexes run row by row; with 4 columns, index 6 is row 1, column 2.
                        row = lens.AssignedIndex / ContentPanel.ColumnDefinitions.Count;
                        column = lens.AssignedIndex % ContentPanel.ColumnDefinitions.Count;

                        lens.Home.Remove(lens);

                        Grid.SetColumn(lens, column);
                        Grid.SetRow(lens, row);
                        ContentPanel.Children.Add(lens);

                        // Raises the lens above the filler lens in the same cell.
                        Panel.SetZIndex(lens, 1);
                    }
                }

                ShowProgramming();
            }
            catch (Exception e)
            {
                // Errors go only to the console; nothing is rethrown.
                Console.WriteLine("AssignProgramming: " + e.Message);
            }
        }
    }
}
