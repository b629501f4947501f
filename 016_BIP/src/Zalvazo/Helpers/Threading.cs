using System.Windows;

namespace Zalvazo.Helpers
{
    public class Threading
    {
        private Window DispatcherObject;
        private delegate void MakeThreadSafeDelegate(ThreadSafeDelegate sender, object[] args);
        private MakeThreadSafeDelegate MakeThreadSafeCallback;
        public delegate void ThreadSafeDelegate(object[] args);
        public delegate void ThreadSafeDelegateNoArgs();

        public Threading()
        {
            DispatcherObject = Application.Current.MainWindow;
        }
        /// <summary>
        /// Runs the delegate on the main window's dispatcher thread, calling itself again through
        /// Invoke when called from another thread.
        /// </summary>
        public void MakeThreadSafe(ThreadSafeDelegate sender, params object[] args)
        {
            if (MakeThreadSafeCallback == null)
                MakeThreadSafeCallback = new MakeThreadSafeDelegate(MakeThreadSafe);

            if (!DispatcherObject.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                DispatcherObject.Dispatcher.Invoke(MakeThreadSafeCallback, sender, args);
            else
                sender(args);
        }

        /// <summary>
        /// Runs the delegate without arguments on the main window's dispatcher thread.
        /// </summary>
        public void MakeThreadSafe(ThreadSafeDelegateNoArgs sender)
        {
            if (!DispatcherObject.Dispatcher.CheckAccess())
                DispatcherObject.Dispatcher.Invoke(sender);
            else
                sender();
        }

    }
}
