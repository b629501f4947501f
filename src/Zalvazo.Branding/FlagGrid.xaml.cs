/*
 * Builds a grid of clickable language flags and keeps them in step with the current culture. When
 * the template is applied, one Flag per supported language is created and wired to ChangeLocale.
 * Clicking a flag sets the culture and broadcasts LanguageChanged through the shared ProfileEvents
 * registry. The grid listens to that same broadcast while loaded, refreshes every flag and raises
 * SelectedLanguageChanged for the flag whose culture is now current.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Windows.Controls.Primitives;
using System.ComponentModel;

using Zalvazo.Localization;
using SaiNode.Schema.SD;

using Zalvazo.Interfaces;
using Zalvazo.CustomArgs;
using Zalvazo.Helpers;

namespace Zalvazo.Branding
{
    /// <summary>
    /// Interaction logic for FlagGrid.xaml
    /// </summary>
    public partial class FlagGrid : UserControl
    {
        public event EventHandler SelectedLanguageChanged;
        public event EventHandler FlagListUpdated;

        /// <summary>
        /// Filled only by OnApplyTemplate, so SupportedLanguages returns null until the template
        /// has been applied.
        /// </summary>
        private ReadOnlyCollection<LanguageInfo> m_languages;

        #region [ Properties ]

        public ReadOnlyCollection<LanguageInfo> SupportedLanguages
        {
            get { return m_languages; }
        }

        public UIElementCollection Children
        {
            get { return LayoutRoot.Children; }
        }

        /// <summary>
        /// Columns and Rows pass straight through to LayoutRoot, so the grid shape lives in that
        /// panel and not in this control.
        /// </summary>
        [DescriptionAttribute("The number of columns in the flag grid"),
        CategoryAttribute("FlagGrid")]
        public int Columns
        {
            get
            {
                return LayoutRoot.Columns;
            }
            set
            {
                LayoutRoot.Columns = value;
            }
        }

        [DescriptionAttribute("The number of rows in the flag grid"),
        CategoryAttribute("FlagGrid")]
        public int Rows
        {
            get
            {
                return LayoutRoot.Rows;
            }
            set
            {
                LayoutRoot.Rows = value;
            }
        }

        #endregion

        public FlagGrid()
        {
            InitializeComponent();

            // Registered only while in a window, so the shared registry lets a removed grid go.
            Loaded += delegate { ProfileEventsRegister(); };
            Unloaded += delegate { ProfileEventsUnregister(); };
        }

        /// <summary>
        /// Unloaded has unregistered the grid already, as the shared registry would otherwise keep
        /// it reachable and this would never run.
        /// </summary>
        ~FlagGrid()
        {
            ProfileEventsUnregister();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // OnApplyTemplate can run more than once; each run replaces the flags of the last.
            m_languages = Zalvazo.Localization.Language.SupportedLanguages();
            LayoutRoot.Children.Clear();

            foreach (LanguageInfo li in m_languages)
            {
                Flag lang = new Flag();
                lang.LanguageInformation = li;
                lang.Margin = new Thickness(4);

                LayoutRoot.Children.Add(lang);
                lang.Click += new EventHandler(ChangeLocale);

                // Raised inside the loop, once per flag added: with three languages a handler runs
                // three times and sees one, then two, then three children.
                if (FlagListUpdated != null)
                {
                    FlagListUpdated(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Ignores senders that are not Flags or carry no culture. Otherwise it sets the culture,
        /// and the flags refresh only when the broadcast comes back through
        /// Handler_LanguageChanged.
        /// </summary>
        void ChangeLocale(object sender, System.EventArgs args)
        {
            Flag lang = sender as Flag;
            if (null == lang)
            {
                return;
            }

            CultureInfo ci = lang.LanguageInformation;
            if (ci == null) {return;}

            Zalvazo.Localization.Language.SetCulture(ci);
            // Broadcasting instead of refreshing directly lets every registered listener react,
            // this grid included.
            ProfileEvents.EventsInstance.Events.LanguageChanged.Broadcast(new NoArgs());
        }

        #region [ ProfileEvent funtions ]

        void ProfileEventsRegister()
        {
            // With no shared Events object there is nothing to subscribe to, and the grid then
            // gets no language updates.
            if (ProfileEvents.EventsInstance.Events == null)
            {
                return;
            }
            ProfileEvents.EventsInstance.Events.LanguageChanged.Register(new Handler<NoArgs>(Handler_LanguageChanged));
        }

        void ProfileEventsUnregister()
        {
            if (ProfileEvents.EventsInstance.Events == null)
            {
                return;
            }
            ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(new Handler<NoArgs>(Handler_LanguageChanged));
        }

        /// <summary>
        /// Each Flag re-reads its state through Update. SelectedLanguageChanged uses the
        /// current-culture flag as its sender, so listeners learn the selection from the sender and
        /// not from the event args.
        /// </summary>
        void Handler_LanguageChanged(NoArgs args)
        {
            foreach (UIElement element in Children)
            {
                Flag flag = element as Flag;
                if (flag != null)
                {
                    flag.Update();

                    // Children that are not Flags are skipped above. If several flags report the
                    // current culture, the event fires once for each of them.
                    if (flag.LanguageInformation.IsCurrentCulure)
                    {
                        if (SelectedLanguageChanged != null)
                        {
                            SelectedLanguageChanged(flag, new EventArgs());
                        }
                    }
                }
            }
        }

        #endregion

    }
}
