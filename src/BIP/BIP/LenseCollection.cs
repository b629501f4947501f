namespace BIP
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Animation;
    using Zalvazo.Interfaces;
    using Zalvazo.Devices;

    /// <summary>
    /// Container for Lenses
    /// </summary>
    public partial class LenseCollection : UserControl, IDroppable
    {
        private LenseCollectionId m_id;

        /// <summary>
        /// Gets or sets the owners ID
        /// </summary>
        public LenseCollectionId ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Initializes a new instance of the LenseCollection class
        /// </summary>
        public LenseCollection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks item can be added
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool CanAdd(IDraggable item)
        {
            // Only Lens items are accepted by CanAdd, matching the check in Add.
            return item is Lens;
        }

        /// <summary>
        /// Adds item to collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Add(IDraggable item)
        {
            bool success = false;

            if (item is Lens)
            {
                Lens lens = item as Lens;

                // A lens dropped here from a different collection is sent back to its own home
                // rather than added here; both paths report success.
                if (lens.Home != this)
                {
                    lens.GoBackHome();
                }
                else
                {
                    ContentPanel.Children.Add(lens);
                }
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Removes an item to the collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public IDraggable Remove(object item)
        {
            // Anything that is not a UIElement leaves the panel unchanged and returns null.
            UIElement element = item as UIElement;
            if (element != null)
            {
                ContentPanel.Children.Remove(element);
            }
            Console.WriteLine("Removing: " + element);
            return element as IDraggable;
        }
    }
}
