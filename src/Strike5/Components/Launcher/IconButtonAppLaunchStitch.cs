/*
 * Binds one IconButton to one AppLaunchItem so the button shows the item's image and name and
 * follows the item's changes. The stitch stores itself in the button's Tag, which is how the
 * grid's click and reset handlers find it again and what keeps it reachable while the button is.
 * Item events drive repainting: Update redraws the icon through the threading helper, and
 * SetDefaultIcon picks a stock image by program type. Swapping the item through AppLaunch moves
 * both subscriptions to the new item.
 */
using System;
using Strike5;
using Zalvazo;

namespace Strike5.Components.Launcher
{
    class IconButtonAppLaunchStitch
    {
        private IconButton m_button;
        private AppLaunchItem m_appLaunch;
        private Zalvazo.Helpers.Threading m_threadHelper = new Zalvazo.Helpers.Threading();

        public IconButtonAppLaunchStitch(IconButton button, AppLaunchItem appLaunch)
        {
            this.m_appLaunch = appLaunch;
            // Subscribed here, then removed and re-added by UpdateAppLaunch just below, so the
            // item ends with exactly one SetDefaultIcon subscription from this stitch; removing
            // the not-yet-added Update handler there has no effect.
            this.m_appLaunch.SetDefaultIcon += this.Event_AppLaunch_SetDefaultIcon;

            this.m_button = button;
            // ProgramIconGrid reads this Tag back as an IconButtonAppLaunchStitch, and ignores
            // clicks and resets on buttons without one.
            this.m_button.Tag = this;
            this.UpdateAppLaunch(appLaunch);
        }

        private void UpdateAppLaunch(AppLaunchItem appLaunch)
        {
            // Unhooks Update and SetDefaultIcon from the previous item first so a replaced item can
            // no longer repaint this button.
            if (this.m_appLaunch != null)
            {
                this.m_appLaunch.Update -= this.Event_AppLaunch_Update;
                this.m_appLaunch.SetDefaultIcon -= this.Event_AppLaunch_SetDefaultIcon;
            }
            

            this.m_appLaunch = appLaunch;
            if (this.m_appLaunch.AppImage != null)
            {
                this.m_button.Icon = IconButton.Resize(this.m_appLaunch.AppImage);
            }
            else
            {
                this.m_button.Icon = null;
            }

            if (String.IsNullOrEmpty(appLaunch.Programming))
            {
                this.ResetButton();
            }

            this.m_button.ToolTip = this.m_appLaunch.Name;
            this.m_appLaunch.Update += this.Event_AppLaunch_Update;
            this.m_appLaunch.SetDefaultIcon += this.Event_AppLaunch_SetDefaultIcon;
        }

        public string Programming
        {
            get
            {
                return this.m_appLaunch.Programming;
            }
        }

        public AppLaunchItem AppLaunch
        {
            get
            {
                return this.m_appLaunch;
            }
            set
            {
                this.UpdateAppLaunch(value);
            }
        }

        public IconButton Button
        {
            get
            {
                return this.m_button;
            }
        }

        /// <summary>
        /// Creates and subscribes a fresh item if none exists, then hands the file to
        /// SetLaunchString. The icon is not set here; it is cleared on a false result and otherwise
        /// changes only through the Update handler. ProgramIconGrid passes String.Empty to clear a
        /// slot.
        /// </summary>
        public void SetProgramming(string file)
        {
            if (this.m_appLaunch == null)
            {
                this.m_appLaunch = new AppLaunchItem();
                this.m_appLaunch.Update += this.Event_AppLaunch_Update;
                this.m_appLaunch.SetDefaultIcon += this.Event_AppLaunch_SetDefaultIcon;
            }

            if (!this.m_appLaunch.SetLaunchString(file))
            {
                this.ResetButton();
            }

            this.m_button.ToolTip = this.m_appLaunch.Name;            
        }

        private void Event_AppLaunch_SetDefaultIcon( object sender, EventArgs e )
        {
            // Uses the raising item rather than m_appLaunch, so it serves whichever item sent the
            // event. XML programs get UnknownFavIcon, every other type gets Pages.
            AppLaunchItem appLaunch = sender as AppLaunchItem;
            if (appLaunch == null)
            {
                return;
            }

            AppLaunchItem.PROGRAM_TYPE programType = appLaunch.ProgramType;

            switch (programType)
            {
                default:
                        appLaunch.AppImage = Properties.Resources.Pages;
                    break;

                case AppLaunchItem.PROGRAM_TYPE.XML:
                        appLaunch.AppImage = Properties.Resources.UnknownFavIcon;
                    break;
            }
        }

        private void Event_AppLaunch_Update( object sender, EventArgs e )
        {
            // The button is not touched directly; ThreadSafe_Update is handed to the threading
            // helper, the same route PopulateProgramList uses from its background thread.
            this.m_threadHelper.MakeThreadSafe( this.ThreadSafe_Update );
        }

        private void ThreadSafe_Update()
        {
            if (this.m_appLaunch.AppImage == null)
            {
                this.m_button.Icon = null;
            }
            else
            {
                this.m_button.Icon = IconButton.Resize(this.m_appLaunch.AppImage);
            }
        }

        private void ResetButton()
        {
            this.m_button.Icon = null;
        }
    }
}
