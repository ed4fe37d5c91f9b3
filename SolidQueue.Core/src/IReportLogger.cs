/*
 * Receives report entries that have no file attached.
 */
namespace SolidQueue
{
    public interface IReportLogger
    {
        void Log(IReportEntry entry);
    }
}
