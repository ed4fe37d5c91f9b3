using EPDM.Interop.epdm;
using PrivaLor.SolidWorks;
using System;

namespace SolidQueue
{
    /// <summary>
    /// Work body in the BackgroundWorker style; it polls cancellationPending and reports progress
    /// through reportProgress.
    /// </summary>
    public delegate void DoWorkAction(System.ComponentModel.DoWorkEventArgs e, ReportProgressAction reportProgress, Func<bool> cancellationPending);

    public delegate void ReportProgressAction(int progressPercentage, object userState);
}
