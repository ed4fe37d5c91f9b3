/*
 * Adapts BackgroundWorkerWrapper to three caller-supplied delegates, so work, progress and
 * completion can be given without subclassing. Progress reporting is always enabled and
 * cancellation support is chosen by the caller.
 */
using System;
using System.ComponentModel;

namespace SolidQueue
{
    public class BackgroundWorkerActions : BackgroundWorkerWrapper
    {
        public BackgroundWorkerActions(DoWorkAction doWorkAction,
                                       Action<ProgressChangedEventArgs> progressChangedAction,
                                       Action<RunWorkerCompletedEventArgs> completedAction,
                                       bool supportCancellation)
            : base(reportProgress: true,
                   supportCancellation: supportCancellation)
        {
            // All three delegates are required; a null one fails construction.
            DoWorkAction = doWorkAction ?? throw new ArgumentNullException(nameof(doWorkAction));
            ProgressChangedAction = progressChangedAction ?? throw new ArgumentNullException(nameof(progressChangedAction));
            CompletedAction = completedAction ?? throw new ArgumentNullException(nameof(completedAction));
        }

        private DoWorkAction DoWorkAction { get; }

        private Action<ProgressChangedEventArgs> ProgressChangedAction { get; }

        private Action<RunWorkerCompletedEventArgs> CompletedAction { get; }

        protected override void DoWork(DoWorkEventArgs e, ReportProgressAction reportProgress, Func<bool> cancellationPending)
        {
            // Rebuilds the progress and cancellation callbacks from BackgroundWorker instead of
            // forwarding the parameters; both refer to the same worker.
            DoWorkAction(e, BackgroundWorker.ReportProgress, () => BackgroundWorker.CancellationPending);
        }

        protected override void ReportProgress(object sender, ProgressChangedEventArgs e)
        {
            ProgressChangedAction?.Invoke(e);
        }

        protected override void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CompletedAction?.Invoke(e);
        }
    }
}
