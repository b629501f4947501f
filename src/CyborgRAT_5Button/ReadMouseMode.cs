/*
 * Polls a DpiDevice for its current DPI mode on a background thread every half second and raises
 * MouseModeChanged when the reading differs from the last one. The event is raised on the
 * dispatcher of a hidden Button made in the constructor, so handlers run on the thread that
 * constructed the ReadMouseMode. Start creates the thread and Stop clears a shared flag. A loop
 * also ends once a newer thread has replaced it.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using Zalvazo.Devices;

namespace CyborgRAT_5Button
{
    public class ReadMouseMode
    {
        public event EventHandler<MouseModeEventArgs> MouseModeChanged;

        /// <summary>
        /// Never shown; it only provides the dispatcher of the constructing thread.
        /// </summary>
        private Button m_threadSafeControl;
        private DpiDevice m_dpiDevice;
        private Thread m_modeThread;
        private bool m_modeThreadRun;

        private SetMouseModeDelegate SetMouseMode_Call;

        private delegate void SetMouseModeDelegate(int mode);

        public ReadMouseMode(DpiDevice device)
        {
            m_threadSafeControl = new Button();
            m_dpiDevice = device;
            SetMouseMode_Call = new SetMouseModeDelegate(ThreadSafe_SetMouseMode);
        }

        public void Start()
        {
            bool createThread = false;
            // A new thread is made if none exists or Stop was called, even while the last one
            // still sleeps; that one then ends after its current read.
            if (m_modeThread == null)
            {
                createThread = true;
            }
            else if (!m_modeThreadRun)
            {
                createThread = true;
            }

            if (createThread)
            {
                ThreadStart entryPoint = new ThreadStart(ModeReadThread);
                m_modeThread = new Thread(entryPoint);
                // Background, so a running poll does not keep the process alive at exit.
                m_modeThread.IsBackground = true;

                m_modeThreadRun = true;
                m_modeThread.Start();
            }
        }

        public void Stop()
        {
            m_modeThreadRun = false;
        }

        private void ModeReadThread()
        {
            // Starts at -1 so the first reading raises the event unless the device itself returns
            // -1.
            int lastMode = -1;
            int currentMode = -1;

            if (m_dpiDevice == null)
                m_modeThreadRun = false;

            // The thread check lets an older thread, replaced by Start after Stop, exit instead of
            // polling alongside the new one.
            while (m_modeThreadRun && (m_modeThread == Thread.CurrentThread))
            {
                System.Threading.Thread.Sleep(500);

                currentMode = m_dpiDevice.GetCurrentDpiMode();
                if (lastMode != currentMode)
                {
                    lastMode = currentMode;
                    ThreadSafe_SetMouseMode(currentMode);
                }
            }
        }

        private void ThreadSafe_SetMouseMode(int mode)
        {
            if (m_threadSafeControl.Dispatcher.CheckAccess() == false)
            {
                // Invoke blocks this polling thread until the handlers have run on the dispatcher
                // thread.
                m_threadSafeControl.Dispatcher.Invoke(SetMouseMode_Call, mode);
            }
            else
            {
                if (MouseModeChanged != null)
                    MouseModeChanged(this, new MouseModeEventArgs(mode));
            }
        }
    }

    public class MouseModeEventArgs : EventArgs
    {
        private int m_mode;

        public MouseModeEventArgs(int Mode)
        {
            m_mode = Mode;
        }

        public int Mode
        {
            get { return m_mode; }
        }
    }
}
