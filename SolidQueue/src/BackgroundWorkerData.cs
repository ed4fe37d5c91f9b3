using System;
using System.ComponentModel;

namespace SolidQueue
{
    /// <summary>
    /// What a background job gets from the worker running it (see ProgressBarWindow): its event
    /// arguments, the progress callback and the cancellation check, handed on as one object.
    /// </summary>
    public class BackgroundWorkerData
    {
        public BackgroundWorkerData(DoWorkEventArgs eventArgs, ReportProgressAction reportProgress, Func<bool> cancellationPending)
        {
            EventArgs = eventArgs ?? throw new ArgumentNullException(nameof(eventArgs));
            ReportProgress = reportProgress ?? throw new ArgumentNullException(nameof(reportProgress));
            CancellationPending = cancellationPending ?? throw new ArgumentNullException(nameof(cancellationPending));
        }

        public DoWorkEventArgs EventArgs { get; }

        public ReportProgressAction ReportProgress { get; }

        public Func<bool> CancellationPending { get; }

        /// <summary>
        /// True once the user asked to cancel; the job is then marked cancelled, so the completion
        /// handler sees Cancelled.
        /// </summary>
        public bool CheckCancelled()
        {
            if (CancellationPending())
            {
                EventArgs.Cancel = true;
            }

            return EventArgs.Cancel;
        }
    }
}
