using System;
using System.IO;
using System.Threading;
using Strike5.Components.Launcher;
using System.Windows.Controls;
using System.Windows;
using Zalvazo.Helpers;
using Zalvazo;

namespace Strike5
{
    class PopulateProgramList
    {
        private Thread m_populateApplicationSelectionThread;
        private IconList m_container;
        private String m_path;
        private String m_searchPattern;
        private SearchOption m_option;
        private System.EventHandler m_clickHandler;
        private Zalvazo.Helpers.Threading m_threadHelper = new Zalvazo.Helpers.Threading();

        public PopulateProgramList( IconList container, EventHandler click, string rootSearchDir, string searchPattern, SearchOption option)
        {
            this.m_clickHandler = click;
            this.FillItemsContainer_AddFiles( container, rootSearchDir, searchPattern, option);
        }

        private void FillItemsContainer_AddFiles(IconList container, string path, string searchPattern, SearchOption option)
        {
            this.m_container = container;
            this.m_option = option;
            this.m_path = path;
            this.m_searchPattern = searchPattern;
            ThreadStart threadStart = new ThreadStart(this.PopulateApplicationSelectionThread);
            this.m_populateApplicationSelectionThread = new Thread(threadStart);
            this.m_populateApplicationSelectionThread.IsBackground = true;
#if DEBUG
            this.m_populateApplicationSelectionThread.Name = "PopulateApplicationSelectionThread";
#endif
            this.m_populateApplicationSelectionThread.Start();
        }

        private void PopulateApplicationSelectionThread()
        {
            String[]
                filesInDir = Strike7.Components.Launcher.ProgramFiles.GetFiles(this.m_path, this.m_searchPattern, this.m_option);

            if (filesInDir.Length < 1)
            {
                return;
            }

            foreach (string file in filesInDir)
            {
                this.m_threadHelper.MakeThreadSafe( this.ThreadSafe_PopulateApplicationSelection, file );
                // This has to be here to make the UI threads breathe, otherwise this thread has a massive
                // run on the reapter that causes issues with button presses not working.
                System.Threading.Thread.Sleep(25);
            }

            this.m_threadHelper.MakeThreadSafe(this.ThreadSafe_Finished);
        }

        private void ThreadSafe_PopulateApplicationSelection(object[] args)
        {
            string file = args[0] as string;

            // Create a button that represents the XML program that has been found.
            IconButton button = new IconButton();

            if (this.m_container != null)
            {
                IconButtonAppLaunchStitch launchStitch = new IconButtonAppLaunchStitch(button, new AppLaunchItem());
                launchStitch.SetProgramming(file);
                button.Click += this.m_clickHandler;
                this.m_container.AddIconButton(button);
            }
            else
            {
                if (this.m_populateApplicationSelectionThread != null)
                {
                    this.m_populateApplicationSelectionThread.Abort();
                }
            }
        }

        private void ThreadSafe_Finished()
        {
            this.m_container.Sort();
        }
    }
}
