/*
 * Polls a device for its battery charge on a background thread and raises BatteryCapaciyChanged
 * whenever the reading changes. The event is raised on the thread that constructed the poller.
 * Start launches a loop that sleeps for the poll interval, reads the level and compares it with
 * the last reported one. Stop clears a shared run flag, and the loop ends after its current sleep
 * and read. Each change goes through ThreadSafe_SetBattery, which uses a private Button's
 * Dispatcher to reach the owning thread.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using Zalvazo.Devices;

namespace Zalvazo.Branding.BaseBrands.Cyborg
{
    internal class BatteryCapacityEventArgs : EventArgs
    {
        #region Members.

        // Instance members.

        private int m_value;

        #endregion

        #region Constructors.

        public BatteryCapacityEventArgs(int value)
        {
            m_value = value;
        }

        #endregion

        #region Properties.

        public int Value
        {
            get { return m_value; }
        }

        #endregion
    }

    internal class ReadBatteryCapacity
    {
        #region Members

        private delegate void SetBatteryDelegate(int value);

        // Class Events.
        public event EventHandler<BatteryCapacityEventArgs> BatteryCapaciyChanged;

        // Instance members.
        private SetBatteryDelegate SetBattery_Call;
        /// <summary>
        /// This button is never shown. The constructor creates it only so that its Dispatcher
        /// belongs to the constructing thread, which is where events are raised.
        /// </summary>
        private System.Windows.Controls.Button m_threadSafeControl;
        private ZalvazoDevice m_batteryDevice;

        /// <summary>
        /// Milliseconds to sleep before each read, passed straight to Thread.Sleep.
        /// </summary>
        private int m_pollInterval = 1000;
        private Thread m_readThread;
        /// <summary>
        /// Start, Stop and the poll thread all share this flag, and the loop checks it once per
        /// pass.
        /// </summary>
        private bool m_readThreadRun;

        #endregion

        #region Constructor

        public ReadBatteryCapacity(TorontoDevice device, int pollInterval)
        {
            m_pollInterval = pollInterval;

            m_threadSafeControl = new Button();

            m_batteryDevice = device;

            //To call thread safe from main thread
            SetBattery_Call = new SetBatteryDelegate(ThreadSafe_SetBattery);
        }
        #endregion 

        #region Methods
        /// <summary>
        /// A new thread is started when none runs or Stop was called, even while the old one is
        /// still sleeping out its interval; that one then ends after its current read.
        /// </summary>
        public void Start()
        {
            bool createThread = false;
            if (m_readThread == null)
            {
                createThread = true;
            }
            else if (!m_readThreadRun)
            {
                createThread = true;
            }

            if (createThread)
            {
                ThreadStart ts = new ThreadStart(BatteryReadThread);
                m_readThread = new Thread(ts);
                m_readThread.IsBackground = true;
                m_readThreadRun = true;
                m_readThread.Start();
            }
        }

        public void Stop()
        {
            m_readThreadRun = false;
        }

        private void BatteryReadThread()
        {
            int charge = 100;
            // Because lastCharge starts at 0, a first reading of 0 is not reported, while any
            // other first reading is. For example, readings 80, 80, 79 give events for 80 and 79.
            int lastCharge = 0;

            // With no device, the flag is cleared before the loop starts, so the thread exits at
            // once without sleeping.
            if (m_batteryDevice == null)
            {
                m_readThreadRun = false;
            }

            while (m_readThreadRun && (m_readThread == Thread.CurrentThread))
            {
                // The sleep comes before the read, so the first reading arrives one poll interval
                // after Start.
                Thread.Sleep(m_pollInterval);
                charge = GetBatteryChrageLevel(m_batteryDevice);
                // A read that returns -1 is skipped and leaves lastCharge unchanged.
                if ((charge != -1) && (lastCharge != charge))
                {
                    lastCharge = charge;
                    //call to thread safe method
                    ThreadSafe_SetBattery(charge);
                }
            }
        }

        private int GetBatteryChrageLevel(ZalvazoDevice batteryDevice)
        {
            if (m_batteryDevice == null)
            {
                m_batteryDevice = new ZalvazoDevice(batteryDevice.LinkName);
            }

            return m_batteryDevice.GetBatteryChargeLevel();
        }

        /// <summary>
        /// Thread safe set Battery event
        /// </summary>
        private void ThreadSafe_SetBattery(int value)
        {
            // On the owning thread the event is raised directly. From the poll thread,
            // Dispatcher.Invoke re-enters this method on the owning thread through
            // SetBattery_Call, and the poll thread waits until the handlers return.
            if (m_threadSafeControl.Dispatcher.CheckAccess())
            {
                if (BatteryCapaciyChanged != null)
                {
                    BatteryCapaciyChanged(this, new BatteryCapacityEventArgs(value));
                }
            }
            else
            {
                m_threadSafeControl.Dispatcher.Invoke(SetBattery_Call, new object[] { value });
            }
        }

        #endregion
    }
}
