namespace SolidQueue
{
    /// <summary>
    /// Report item logger, implementing this interface allows that service to keep track of SolidQueueReportItems that
    /// are generated.
    /// </summary>
    public interface ISolidQueueReportItemLogger
    {
        /// <summary>
        /// Log report item that has just been created
        /// </summary>
        /// <param name="reportItem"></param>
        public void Log(ISolidQueueReportItem reportItem);
    }
}
