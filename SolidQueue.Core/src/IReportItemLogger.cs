/*
 * Receives report items, each being an entry tied to a file.
 */
namespace SolidQueue
{
    public interface IReportItemLogger
    {
        void Log(IReportItem reportItem);
    }
}
