/*
 * Read-only view of one log entry: its type, message, display colour and time.
 */
using System;
using System.Drawing;

namespace SolidQueue
{


    public interface IReportEntry
    {
        ReportEntryTypeE ReportEntryType { get; }

        string Message { get; }

        Color TextColour { get; }

        DateTime Time { get; }
    }
}
