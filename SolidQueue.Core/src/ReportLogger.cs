/*
 * Passes each entry to the action supplied when constructed, and silently ignores entries when
 * that action is null.
 */
using System;

namespace SolidQueue
{
    public class ReportLogger : IReportLogger
    {
        private readonly Action<IReportEntry> _logAction;

        public ReportLogger(Action<IReportEntry> logAction)
        {
            _logAction = logAction;
        }

        public void Log(IReportEntry reportEntry)
        {
            _logAction?.Invoke(reportEntry);
        }
    }
}
