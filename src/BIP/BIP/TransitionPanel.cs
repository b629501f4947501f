/*
 * Stacks UIElements in LayoutRoot and shows one at a time by cross-fading: the outgoing item fades
 * to opacity 0 over 500 ms while the incoming one fades in over 250 ms. m_items keeps the order
 * and m_selectedIndex points into it. Add, Remove and the indexer keep LayoutRoot, that list and
 * the index in step, and raise ItemAdded, ItemRemoved and ItemSelected so an owner can mirror the
 * items elsewhere. Z-order uses three levels: 0 for hidden items, 1 for the shown item and 2 for
 * an item while it fades in.
 */
namespace BIP
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Container for stacking panels with a transition
    /// </summary>
    public partial class TransitionPanel : UserControl
    {
        private const int TopZIndex = 1;
        /// <summary>
        /// Index into m_items of the shown item; it starts at 0 and is -1 after Clear or while
        /// Remove replaces the shown item, which makes the next BringToFront skip the fade-out.
        /// </summary>
        private int m_selectedIndex;

        public delegate void EventItemAdded(object sender, UIElement item);

        public delegate void EventItemRemoved(object sender, UIElement item);

        public delegate void EventItemSelected(object sender, UIElement item);

        public event EventItemAdded ItemAdded;

        public event EventItemRemoved ItemRemoved;

        public event EventItemSelected ItemSelected;

        private List<UIElement> m_items = new List<UIElement>();
        private ReadOnlyCollection<UIElement> m_readOnlyItems;

        /// <summary>
        /// The read-only view is created once over m_items, so it reflects later adds and removes.
        /// </summary>
        public ReadOnlyCollection<UIElement> Items
        {
            get
            {
                if (m_readOnlyItems == null)
                {
                    m_readOnlyItems = new ReadOnlyCollection<UIElement>(m_items);
                }

                return m_readOnlyItems;
            }
        }

        /// <summary>
        /// Initializes a new instance of the TransitionPanel class
        /// </summary>
        public TransitionPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialise most stuff.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            // Re-adds items placed before the template existed; items already in m_items are not
            // appended again, and AddToLayout skips any already in LayoutRoot.
            foreach (UIElement item in m_items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Bring an item to the front.
        /// </summary>
        /// <param name="index"></param>
        public void BringToFront(int index)
        {
            // Indexes at or past the end are ignored.
            if (index >= m_items.Count)
            {
                return;
            }

            UIElement element = m_items[index];

            // Make current invisible if any
            if (m_selectedIndex >= 0)
            {
                DoubleAnimation invisible = new DoubleAnimation();
                invisible.From = 1;
                invisible.To = 0;
                invisible.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                m_items[m_selectedIndex].BeginAnimation(UIElement.OpacityProperty, invisible);
            }

            // Make the one above everyone else
            Panel.SetZIndex(element, TopZIndex + TopZIndex);

            // Make the new on visiblae and set its zindex to the top
            DoubleAnimation visible = new DoubleAnimation();
            // The incoming item sits at z 2, above the shown one, during its fade-in;
            // animation_Completed then moves it to 1 and all others to 0.
            visible.From = 0;
            visible.To = 1;
            visible.Duration = new Duration(TimeSpan.FromMilliseconds(250));
            visible.Completed += new EventHandler(animation_Completed);

            // Set before the fade-in finishes, so animation_Completed and later calls treat the
            // new item as selected.
            m_selectedIndex = index;

            // Now make visible
            element.BeginAnimation(UIElement.OpacityProperty, visible);

            // Call events
            if (ItemSelected != null)
            {
                ItemSelected(this, m_items[m_selectedIndex]);
            }

        }

        /// <summary>
        /// Basically where we put the new one slap bang in the ZIndex
        /// and put everyone else one back
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void animation_Completed(object sender, EventArgs e)
        {
            // New ontop, get rid of multi and turn all the others down
            foreach (UIElement element in m_items)
            {
                // Reads m_selectedIndex at completion time, so if another BringToFront ran in the
                // meantime, the latest selection ends on top.
                if (element.Equals(m_items[m_selectedIndex]))
                {
                    Panel.SetZIndex(m_items[m_selectedIndex], TopZIndex);
                }
                else
                {
                    Panel.SetZIndex(element, TopZIndex - 1);
                }
            }
        }

        /// <summary>
        /// Same as a Panel
        /// </summary>
        /// <param name="element"></param>
        private void AddToLayout(UIElement element)
        {
            // Does nothing without a template or for an element already in LayoutRoot, so
            // ItemAdded is not raised twice for it.
            if (LayoutRoot != null && !LayoutRoot.Children.Contains(element))
            {
                LayoutRoot.Children.Add(element);

                if (ItemAdded != null)
                {
                    ItemAdded(this, element);
                }

                // Add appends to m_items before calling here, so a count of 1 means the first
                // item, which is shown at z 1 and full opacity; each later item starts hidden at z
                // 0 and opacity 0 until brought to front.
                if(m_items.Count == 1)
                {
                    Panel.SetZIndex(element, TopZIndex);
                }
                else
                {
                    Panel.SetZIndex(element, TopZIndex-1);

                    element.Opacity = 0;
                }
            }
            
        }

        /// <summary>
        /// Same as a Panel
        /// </summary>
        /// <param name="element"></param>
        private void RemoveFromLayout(UIElement element)
        {
            // ItemRemoved is raised only when a template exists.
            if (LayoutRoot != null)
            {
                LayoutRoot.Children.Remove(element);
                if (ItemRemoved != null)
                {
                    ItemRemoved(this, element);
                }
            }
        }

        public object this[int index]
        {
            get
            {
                // An index past the end gives null.
                if (index >= m_items.Count)
                {
                    return null;
                }

                return m_items[index];
            }

            set
            {
                UIElement element = value as UIElement;

                if (element == null)
                {
                    return;
                }

                // The grid shows the new element in place of the old one.
                RemoveFromLayout(m_items[index]);
                m_items[index] = element;
                AddToLayout(element);
                // If the replaced slot was the shown one, the new element is faded in, since
                // AddToLayout leaves it hidden unless it is the only item.
                if (index == m_selectedIndex)
                {
                    BringToFront(index);
                }
            }

        }

        /// <summary>
        /// Returns -1 before the template exists or for a non-UIElement; otherwise it returns the
        /// element's position, and an element already in m_items keeps its place instead of being
        /// appended again.
        /// </summary>
        public int Add(object value)
        {
            if (LayoutRoot == null)
                return -1;
            
            UIElement newUserControl = value as UIElement;

            if (newUserControl == null)
            {
                return -1;
            }
            if (!m_items.Contains(newUserControl))
            {
                m_items.Add(newUserControl);
            }

            AddToLayout(newUserControl);
            
            return m_items.IndexOf(newUserControl);
        }

        /// <summary>
        /// Clears without raising ItemRemoved, so owners drop whatever they attached per item
        /// themselves.
        /// </summary>
        public void Clear()
        {
            m_items.Clear();
            
            if (LayoutRoot != null)
            {
                LayoutRoot.Children.Clear();
            }

            m_selectedIndex = -1;
        }

        public bool Contains(object value)
        {
            UIElement userControl = value as UIElement;

            if (userControl == null)
            {
                return false;
            }

            return m_items.Contains(userControl);
        }

        public void Remove(object value)
        {
            if (!Contains(value))
            {
                return;
            }

            UIElement userControl = value as UIElement;

            if (userControl == null)
            {
                return;
            }

            // Removes the item, then adjusts m_selectedIndex: with A, B, C and C shown at 2,
            // removing A moves C to index 1, so the index becomes 1; removing the shown item shows
            // the new first item, if any, without a fade-out.
            int index = m_items.IndexOf(userControl);

            m_items.Remove(userControl);
            RemoveFromLayout(userControl);

            // If this is the item we're removing
            // bring the first of the others to the front
            if (index == m_selectedIndex)
            {
                m_selectedIndex = -1;
                BringToFront(0);
            }
            else if (index < m_selectedIndex)
            {
                m_selectedIndex--;
            }
        }

        public int Count
        {
            get
            {
                return m_items.Count;
            }
        }

    }
}
