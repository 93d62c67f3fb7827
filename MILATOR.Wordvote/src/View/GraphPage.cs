/*
 * Runs a background thread that polls the linked analyser and, whenever it reports being out of
 * date, rebuilds it in its last used mode and then queues Redraw on the application's UI
 * dispatcher. StartUpdating creates the thread and can change the polling period. StopUpdating
 * aborts the thread and clears it, so a later StartUpdating starts a fresh one. Subclasses supply
 * Redraw, which always runs on the UI thread.
 */
using System;
using System.Threading;
using System.Windows;

namespace MILATOR.Wordvote.View
{
    abstract class GraphPage : System.Windows.Controls.Page
    {
        public Analyser LinkedAnalyser { set; get; }

        public void StartUpdating(int? updatingPeriod = null)
        {
            if (updatingPeriod.HasValue)
            {
                // The period is in milliseconds because it is passed to Thread.Sleep. Setting it
                // while the thread already runs takes effect from the next sleep.
                this.updatingPeriod = (int)updatingPeriod;
            } // if

            // Repeated calls while the worker exists start no second thread.
            if (updateWorker == null)
            {
                updateWorker = new Thread(RunLoop);
                updateWorker.Name = "graph updater";
                updateWorker.Start();
            } // if
        } // StartUpdating method

        public void StopUpdating()
        {
            if (updateWorker != null)
            {
                updateWorker.Abort();
                updateWorker = null;
            } // if
        } // StopUpdating method

        private void RunLoop()
        {
            try
            {
                while (true)
                {
                    if (LinkedAnalyser != null && !LinkedAnalyser.IsUpToDate)
                    {
                        // The build runs on the worker thread. Only the drawing is sent to the
                        // dispatcher, because UI elements may only be touched on the UI thread.
                        LinkedAnalyser.Build(AnalyserBuildEnum.LastUsed);

                        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                        {
                            Redraw();
                        }));
                    } // if

                    Thread.Sleep(updatingPeriod);
                } // while
            }
            catch (ThreadAbortException)
            {
            }
        } // RunLoop method

        public abstract void Redraw();
        
        protected GraphPage()
            : base()
        {
        } // constructor

        protected Thread updateWorker;
        private int updatingPeriod = 100;
    } // class
}
