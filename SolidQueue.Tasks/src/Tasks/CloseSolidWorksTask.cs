/*
 * Testing task that forcibly ends the running SolidWorks process, found through its process id, to
 * exercise the automatic restarting in its description; IsIncludedInTier returns false for any
 * tier.
 */
using PrivaLor.SolidWorks;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Close SolidWorks",
             image: "SolidQueue.Tasks.Icons.CALDAVIOLogo-20x20.png",
         category: "Testing",
     description: "Test the automatic restarting of SolidWorks")]
    public class CloseSolidWorksTask : SolidQueueTask
    {
        public CloseSolidWorksTask() : base(null)
        {

        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Killing SolidWorks Process"));
            // The process id comes back through the out parameter; the returned application object
            // is not used.
            SolidWorksApplication.GetSolidWorksApplication(out int pid);
            var proc = System.Diagnostics.Process.GetProcessById(pid);
            proc.Kill();
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return false;
        }
    }
}
