/*
 * Represents one BipLayout as a row in a list. It shows a mark while the layout has a device and a
 * selection marker when its layout is reported as selected. It raises Selected on an image click
 * and Delete from its context menu, and it re-localises the Delete header on language changes
 * while it is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zalvazo;
using Zalvazo.ProfileEvents;
using Zalvazo.Interfaces;

using Pr0fileEditorForms;

namespace BIP
{
    public partial class BipListElement : UserControl
    {
        public event EventHandler Selected;
        public event EventHandler Delete;

        private MenuItem m_contextMenu_Delete;
        private ContextMenu m_contextMenu;

        private BipLayout m_layout;
        public BipLayout Layout { get { return m_layout; } }

        public bool Programmed
        {
            set 
            {
                // Hidden rather than Collapsed, so the row keeps its size whether or not the mark
                // shows.
                if (value)
                {
                    ProgrammedImage.Visibility = Visibility.Visible;
                }
                else
                {
                    ProgrammedImage.Visibility = Visibility.Hidden;
                }
            }
        }

        public BipListElement()
        {
            Setup();
        }
        /// <summary>
        /// The finalizer unregisters the language handler. While it stays registered, the event
        /// source keeps a reference to this instance, so Setup registers it only while loaded.
        /// </summary>
        ~BipListElement()
        {
            EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
        }
        /// <summary>
        /// BipLayout uses this constructor and sets Programmed right after it.
        /// </summary>
        public BipListElement(BipLayout layout)
        {
            m_layout = layout;

            Setup();
        }
        private void Setup()
        {
            InitializeComponent();

            ProgrammedImage.Visibility = Visibility.Hidden;

            m_contextMenu = new ContextMenu();
            m_contextMenu.IsEnabled = true;
            m_contextMenu.Style = Resources["ContextMenu_Style"] as Style;

            // The header is set now and refreshed on load, because the language handler only runs
            // while the row is loaded.
            m_contextMenu_Delete = new MenuItem() { Header = Localize.Delete };
            m_contextMenu_Delete.Click += new RoutedEventHandler(ContextMenu_Delete);
            m_contextMenu_Delete.Foreground = Brushes.White;

            m_contextMenu.Items.Add(m_contextMenu_Delete);

            ContextMenu = m_contextMenu;

            // Registering on load and calling the handler once picks up any language switch that
            // happened while the row was unloaded.
            Loaded += (sender, e) => { EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged); Event_LanguageChanged(null); };
            Unloaded += (sender, e) => EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
        }

        private void Event_LanguageChanged(Zalvazo.CustomArgs.NoArgs args)
        {
            m_contextMenu_Delete.Header = Localize.Delete;
        }

        private void ContextMenu_Delete(object sender, RoutedEventArgs e)
        {
            // With no subscriber, the menu item does nothing.
            if (Delete == null)
                return;

            Delete(this, new EventArgs());
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Selected != null)
            {
                Selected(this, new EventArgs());
            }
        }

        /// <summary>
        /// Compares against this row's own layout, so every row can receive every selection and
        /// marks only itself. The element must not be null.
        /// </summary>
        public void NewSelectedItem(object sender, UIElement element)
        {
            if (element.Equals(m_layout))
            {
                ScriptSelected.Visibility = Visibility.Visible;
            }
            else
            {
                ScriptSelected.Visibility = Visibility.Hidden;
            }
        }
    }
}
