/*
 * Ties a report entry to the file it concerns.
 */
namespace SolidQueue
{
    public interface IReportItem
    {
        IFile File { get; }

        IReportEntry ReportEntry { get; }
    }
}
