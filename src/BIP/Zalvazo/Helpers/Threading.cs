using System.Windows;

namespace Zalvazo.Helpers
{
    public class Threading
    {
        private System.Windows.Threading.Dispatcher DispatcherObject;
        private delegate void MakeThreadSafeDelegate(ThreadSafeDelegate sender, object[] args);
        private MakeThreadSafeDelegate MakeThreadSafeCallback;
        public delegate void ThreadSafeDelegate(object[] args);
        public delegate void ThreadSafeDelegateNoArgs();

        public Threading()
        {
            DispatcherObject = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }
        /// <summary>
        /// Runs the delegate on the thread that made this helper (the UI thread), calling itself
        /// again through Invoke when called from another thread.
        /// </summary>
        public void MakeThreadSafe(ThreadSafeDelegate sender, params object[] args)
        {
            if (MakeThreadSafeCallback == null)
                MakeThreadSafeCallback = new MakeThreadSafeDelegate(MakeThreadSafe);

            if (!DispatcherObject.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                DispatcherObject.Invoke(MakeThreadSafeCallback, sender, args);
            else
                sender(args);
        }

        /// <summary>
        /// Runs the delegate without arguments on the thread that made this helper.
        /// </summary>
        public void MakeThreadSafe(ThreadSafeDelegateNoArgs sender)
        {
            if (!DispatcherObject.CheckAccess())
                DispatcherObject.Invoke(sender);
            else
                sender();
        }

    }
}
