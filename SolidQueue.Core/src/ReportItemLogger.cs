/*
 * Forwards each logged item to the delegate given at construction; a null delegate makes Log do
 * nothing.
 */
using System;

namespace SolidQueue
{
    public class ReportItemLogger : IReportItemLogger
    {
        private readonly Action<IReportItem> _logAction;

        public ReportItemLogger(Action<IReportItem> logAction)
        {
            _logAction = logAction;
        }

        public void Log(IReportItem reportItem)
        {
            _logAction?.Invoke(reportItem);
        }
    }
}
