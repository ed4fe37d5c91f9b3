/*
 * Wraps a BackgroundWorker so derived classes supply the work, progress and completion steps as
 * overrides. The constructor wires the worker events to those overrides once, and Start and Cancel
 * then forward to the worker.
 */
using System;
using System.ComponentModel;

namespace SolidQueue
{
    public abstract class BackgroundWorkerWrapper
    {
        /// <summary>
        /// The BackgroundWorker property initialiser has already run here, so the worker exists
        /// when it is configured.
        /// </summary>
        public BackgroundWorkerWrapper(bool reportProgress, bool supportCancellation)
        {
            InitialiseBackgroundWorker(reportProgress, supportCancellation);
        }

        public BackgroundWorker BackgroundWorker { get; } = new BackgroundWorker();

        public bool CancellationPending => BackgroundWorker.CancellationPending;

        protected abstract void DoWork(DoWorkEventArgs e, ReportProgressAction reportProgress, Func<bool> cancellationPending);

        protected abstract void ReportProgress(object sender, ProgressChangedEventArgs e);

        protected abstract void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e);

        private void InitialiseBackgroundWorker(bool reportProgress, bool supportCancellation)
        {
            BackgroundWorker.WorkerSupportsCancellation = supportCancellation;
            BackgroundWorker.WorkerReportsProgress = reportProgress;
            BackgroundWorker.DoWork += BackgroundWorker_DoWork;

            // Progress events are only subscribed when enabled; calling the worker's
            // ReportProgress with reporting disabled throws InvalidOperationException.
            if (reportProgress)
            {
                BackgroundWorker.ProgressChanged += ReportProgress;
            }

            BackgroundWorker.RunWorkerCompleted += RunWorkerCompleted;
        }

        public void Start()
        {
            // Throws InvalidOperationException if the worker is already busy.
            BackgroundWorker.RunWorkerAsync();
        }

        public void Cancel()
        {
            // Only sets CancellationPending; DoWork must poll it, and the call throws if
            // cancellation support was disabled.
            BackgroundWorker.CancelAsync();
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread; progress and completion handlers run on the
            // synchronisation context captured when the worker was started.
            DoWork(e, BackgroundWorker.ReportProgress, () => BackgroundWorker.CancellationPending);
        }
    }
}
