/*
 * Forwards each report item to a delegate supplied by the caller; with a null delegate, Log does
 * nothing.
 */
using System;

namespace SolidQueue;

public class SolidQueueReportItemLogger : ISolidQueueReportItemLogger
{
    private readonly Action<ISolidQueueReportItem> _logAction;

    public SolidQueueReportItemLogger(Action<ISolidQueueReportItem> logAction)
    {
        _logAction = logAction;
    }

    public void Log(ISolidQueueReportItem reportItem)
    {
        _logAction?.Invoke(reportItem);
    }
}
