using System;
using Strike7.Properties;
using Zalvazo.Helpers;
using Strike7;

namespace Strike7.Components.Launcher
{
    /// <summary>
    /// Binds one IconButton to one launch item; the button's Tag points back here so handlers can
    /// find it.
    /// </summary>
    class IconButtonAppLaunchStitch
    {
        /// <summary>
        /// Sync the button and Zalvazo.AppLaunchItem together
        /// </summary>
        /// <param name="button">The Strike Panel button</param>
        /// <param name="appLaunch">The Zalvazo.AppLaunchItem which the button displays</param>
        
        private Strike7.IconButton m_button;
        private Zalvazo.AppLaunchItem m_appLaunch;
        private Threading m_threadHelper = new Threading();
        private bool m_allowEmptyButton;

        /// <summary>
        /// The flag picks the colour of an unprogrammed button: transparent when true, blue when
        /// false.
        /// </summary>
        public IconButtonAppLaunchStitch(Strike7.IconButton button, Zalvazo.AppLaunchItem appLaunch, bool showEmptyButon)
        {
            m_allowEmptyButton = showEmptyButon;
            m_appLaunch = appLaunch;
            m_appLaunch.SetDefaultIcon += Event_AppLaunch_SetDefaultIcon;

            m_button = button;
            m_button.Tag = this;

            UpdateAppLaunch(appLaunch);
        }

        /// <summary>
        /// Leaves empty buttons blue, as the flag defaults to false.
        /// </summary>
        public IconButtonAppLaunchStitch(Strike7.IconButton button, Zalvazo.AppLaunchItem appLaunch)
        {
            m_appLaunch = appLaunch;
            m_appLaunch.SetDefaultIcon += Event_AppLaunch_SetDefaultIcon;

            m_button = button;
            m_button.Tag = this;

            UpdateAppLaunch(appLaunch);
        }

        private void UpdateAppLaunch(Zalvazo.AppLaunchItem appLaunch)
        {
            // Unhooks the old item's Update and SetDefaultIcon before the swap so an item that was
            // replaced can no longer redraw this button.
            if (m_appLaunch != null)
            {
                m_appLaunch.Update -= Event_AppLaunch_Update;
                m_appLaunch.SetDefaultIcon -= Event_AppLaunch_SetDefaultIcon;
            }

            m_appLaunch = appLaunch;

            if (m_appLaunch.AppImage != null)
            {
                // The icon is shrunk to tile size and the colour cleared, so the image shows
                // without a coloured panel behind it.
                m_button.Icon = Strike7.IconButton.Resize(m_appLaunch.AppImage);
                m_button.Colour = Strike7.IconButton.BackgroundColour.None;
            }
            else
            {
                m_button.Icon = null;
            }

            // An item with no programming is shown as an empty button, replacing any icon set just
            // above.
            if (String.IsNullOrEmpty(appLaunch.Programming))
            {
                ResetButton();
            }

            m_button.ToolTip = m_appLaunch.Name;
            // Hooked last, after the button shows the current state.
            m_appLaunch.Update += Event_AppLaunch_Update;
            m_appLaunch.SetDefaultIcon += Event_AppLaunch_SetDefaultIcon;
        }

        /// <summary>
        /// Gets a string descring the programming of the button.
        /// </summary>
        public string Programming
        {
            get { return m_appLaunch.Programming; }
        }

        /// <summary>
        /// Gets or sets the Zalvazo.AppLaunchItem contained by the button.
        /// </summary>
        public Zalvazo.AppLaunchItem AppLaunch
        {
            get { return m_appLaunch; }
            set { UpdateAppLaunch(value); }
        }

        /// <summary>
        /// Gets the button.
        /// </summary>
        public Strike7.IconButton Button
        {
            get { return m_button; }
        }

        /// <summary>
        /// Sets the programming of the app launch object to the specified string.
        /// </summary>
        /// <param name="file">A string describing the programming for the button.</param>
        public void SetProgramming(string file)
        {
            if (m_appLaunch == null)
            {
                m_appLaunch = new Zalvazo.AppLaunchItem();
                m_appLaunch.Update += Event_AppLaunch_Update;
                m_appLaunch.SetDefaultIcon += Event_AppLaunch_SetDefaultIcon;
            }

            //AppLaunch.SetLaunchString only sets the clients app launch string if it supersedes
            //the current programming. If AppLaunch.SetLaunchString fails we should reset the button as
            //it is clearly not superseding the current programming.
            bool setSucceeded = m_appLaunch.SetLaunchString(file);
            // A failed set leaves the existing programming, and the button is reset to the empty
            // look.
            if (!setSucceeded)
            {
                ResetButton();
            }

            m_button.ToolTip = m_appLaunch.Name;
        }

        private void Event_AppLaunch_SetDefaultIcon(object sender, EventArgs e)
        {
            Zalvazo.AppLaunchItem appLaunch = sender as Zalvazo.AppLaunchItem;

            if (appLaunch == null)
                return;

            // Web addresses get a generic favicon image; every other type gets the page image.
            switch (appLaunch.ProgramType)
            {
                case Zalvazo.AppLaunchItem.PROGRAM_TYPE.WEBADDRESS:
                    appLaunch.AppImage = Resources.UnknownFavIcon;
                    break;
                default:
                    appLaunch.AppImage = Resources.Pages;
                    break;
            }
        }

        private void Event_AppLaunch_Update(object sender, EventArgs e)
        {
            // Update may come from another thread, so the redraw is passed through the thread
            // helper before touching the control.
            m_threadHelper.MakeThreadSafe(ThreadSafe_Update);
        }

        private void ThreadSafe_Update()
        {
            if (m_appLaunch.AppImage == null)
            {
                m_button.Icon = null;
            }
            else
            {
                m_button.Icon = Strike7.IconButton.Resize(m_appLaunch.AppImage);
                m_button.Colour = Strike7.IconButton.BackgroundColour.None;
            }
        }

        private void ResetButton()
        {
            m_button.Icon = null;

            if (m_allowEmptyButton)
            {
                m_button.Colour = Strike7.IconButton.BackgroundColour.None;
            }
            else
            {
                m_button.Colour = Strike7.IconButton.BackgroundColour.Blue;
            }
        }
    }
}
