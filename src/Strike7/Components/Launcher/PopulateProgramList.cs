/*
 * Fills an IconList with one launch button per program file found under a directory, with the file
 * search done on a background thread. The constructor stores the click handler and passes the
 * search settings to FillItemsContainer_AddFiles, which saves them in fields and starts the
 * thread. That thread reads the fields, hands each path through m_threadHelper to
 * ThreadSafe_PopulateApplicationSelection, and ends with ThreadSafe_Finished, which sorts the
 * container.
 */
using System;
using System.Windows.Controls;
using System.Threading;
using System.Windows;

using Zalvazo.Helpers;
using System.IO;
using Zalvazo;

namespace Strike7.Components.Launcher
{
    class PopulateProgramList
    {
        private Thread m_populateApplicationSelectionThread;
        private Zalvazo.Helpers.Threading m_threadHelper = new Zalvazo.Helpers.Threading();
        private IconList m_container;
        private string m_path;
        private string m_searchPattern;
        private SearchOption m_option;     
        private EventHandler m_clickHandler;
        
        /// <summary>
        /// m_clickHandler is set before the thread starts, so every button created later gets this
        /// handler.
        /// </summary>
        public PopulateProgramList(IconList container, EventHandler click, string rootSearchDir, string searchPattern, SearchOption option)
        {
            m_clickHandler = click;
            FillItemsContainer_AddFiles(container, rootSearchDir, searchPattern, option);
        }

        private void FillItemsContainer_AddFiles(IconList container, string path,
            string searchPattern, System.IO.SearchOption option)
        {
            m_container = container;
            m_option = option;
            m_path = path;
            m_searchPattern = searchPattern;            
            ThreadStart ts = new ThreadStart(PopulateApplicationSelectionThread);
            m_populateApplicationSelectionThread = new Thread(ts);
            // A background thread does not keep the process alive if the program exits during the
            // scan.
            m_populateApplicationSelectionThread.IsBackground = true;
            m_populateApplicationSelectionThread.Start();
        }

        private void PopulateApplicationSelectionThread()
        {
            string[] files;
            // Load matching program files             
            files = ProgramFiles.GetFiles(m_path, m_searchPattern, m_option);
            // With no matches the method returns early, so ThreadSafe_Finished is not called and
            // the container is not sorted.
            if (files.Length < 1)
            {
                return;
            }

            foreach (string path in files)
            {
                m_threadHelper.MakeThreadSafe(new Zalvazo.Helpers.Threading.ThreadSafeDelegate(ThreadSafe_PopulateApplicationSelection), new object[] { path });
                // A 25 ms pause per file spreads out the additions, so 40 files take at least one
                // second before the sort runs.
                Thread.Sleep(25);
            }

            m_threadHelper.MakeThreadSafe(new Zalvazo.Helpers.Threading.ThreadSafeDelegateNoArgs(ThreadSafe_Finished));
        }

        private void ThreadSafe_PopulateApplicationSelection(object[] args)
        {
            string path = args[0] as string;            

            Strike7.IconButton button = new Strike7.IconButton();

            // Without a container, no button is added and the populating thread is aborted
            // instead.
            if (m_container != null)
            {
                IconButtonAppLaunchStitch launchStitch = new IconButtonAppLaunchStitch(button, new AppLaunchItem(), true);
                launchStitch.SetProgramming(path);
                button.Click += m_clickHandler;
                m_container.AddIconButton(button);
            }
            else
            {
                if (m_populateApplicationSelectionThread != null)
                {
                    m_populateApplicationSelectionThread.Abort();
                }
            }
        }

        private void ThreadSafe_Finished()
        {
           // Runs once after every path has been handed on, so the final button order comes from
           // the container's Sort rather than from search order.
           m_container.Sort();
        }
    }
}
