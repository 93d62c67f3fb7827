using System;
using System.Threading;
using System.Windows.Threading;

namespace MILATOR.Wordvote.Toolbox
{
    public enum ThreadEnum
    {
        Background
    }

    /// <summary>
    /// Runs work off the calling thread, and posts work back to the main thread.
    /// </summary>
    public class ThreadManager
    {
        /// <summary>
        /// The main thread's dispatcher, set at start (WordvoteApp.Main); where it is not set, the
        /// dispatcher of the thread that first dispatches.
        /// </summary>
        public static Dispatcher MainDispatcher { get; set; }

        private readonly ThreadEnum threadType;
        private readonly int delay;
        private readonly int repeatCount;

        /// <summary>
        /// Execute runs repeatCount times, the first time after delay milliseconds.
        /// </summary>
        public ThreadManager(ThreadEnum threadType, int delay, int repeatCount)
        {
            this.threadType = threadType;
            this.delay = delay;
            this.repeatCount = repeatCount;
        }

        public EventHandler Execute { get; set; }

        public void Start()
        {
            var thread = new Thread(Run);
            thread.IsBackground = threadType == ThreadEnum.Background;
            thread.Start();
        }

        private void Run()
        {
            if (delay > 0)
            {
                Thread.Sleep(delay);
            }

            for (int i = 0; i < repeatCount; i++)
            {
                Execute(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Posts the action to the main thread and returns at once.
        /// </summary>
        public static void DispatchToMain(Action action)
        {
            if (MainDispatcher == null)
            {
                MainDispatcher = Dispatcher.CurrentDispatcher;
            }

            MainDispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }
    }
}
