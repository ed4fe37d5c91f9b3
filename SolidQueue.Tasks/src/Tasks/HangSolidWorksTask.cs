/*
 * Testing task that makes SolidWorks unresponsive by suspending the threads of its process.
 * Execute waits until SolidWorks reports startup complete, then passes the process id to
 * ProcessManager, which opens each thread through kernel32 with suspend/resume access and suspends
 * it. ResumeProcess reverses this, resuming each thread until its suspend count is used up.
 */
using PrivaLor.SolidWorks;
using System;
using System.Runtime.InteropServices;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Hang SolidWorks",
             image: "SolidQueue.Tasks.Icons.CALDAVIOLogo-20x20.png",
         category: "Testing",
     description: "Test the unresponsive restart of SolidWorks")]
    public class HangSolidWorksTask : SolidQueueTask
    {
        public HangSolidWorksTask() : base(null)
        {

        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {  
            var sw = new SolidWorksApplication(file.Sldworks);
            // Busy-waits with no delay until StartupProcessCompleted turns true; if it never does,
            // this loop does not end.
            do
            {
                //Do nothing
            } while (!sw.StartupProcessCompleted);

            ProcessManager.SuspendProcess(sw.COMObject.GetProcessID());

            logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Process suspended, now waiting indefinitely..."));

            var activeDoc = sw.GetActiveModel();
        }


        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return false;
        }
    }

    class ProcessManager
    {
        /// <summary>
        /// Win32 thread access rights passed to OpenThread; only SUSPEND_RESUME is used here.
        /// </summary>
        [Flags]
        public enum ThreadAccess : int
        {
            TERMINATE = (0x0001),
            SUSPEND_RESUME = (0x0002),
            GET_CONTEXT = (0x0008),
            SET_CONTEXT = (0x0010),
            SET_INFORMATION = (0x0020),
            QUERY_INFORMATION = (0x0040),
            SET_THREAD_TOKEN = (0x0080),
            IMPERSONATE = (0x0100),
            DIRECT_IMPERSONATION = (0x0200)
        }

        [DllImport("kernel32.dll")]
        static extern IntPtr OpenThread(ThreadAccess dwDesiredAccess, bool bInheritHandle,
           uint dwThreadId);
        [DllImport("kernel32.dll")]
        static extern uint SuspendThread(IntPtr hThread);
        [DllImport("kernel32.dll")]
        static extern int ResumeThread(IntPtr hThread);
        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);

        public static void SuspendProcess(int processId)
        {
            var process = System.Diagnostics.Process.GetProcessById(processId);

            foreach (System.Diagnostics.ProcessThread pT in process.Threads)
            {
                // A thread that cannot be opened gives a zero handle and is skipped, so one
                // failure does not stop the rest being suspended.
                IntPtr pOpenThread = OpenThread(ThreadAccess.SUSPEND_RESUME, false, (uint)pT.Id);

                if (pOpenThread == IntPtr.Zero)
                {
                    continue;
                }

                // SuspendThread raises the thread's suspend count by one, and the suspension stays
                // in force after the handle is closed.
                var suspendCount = SuspendThread(pOpenThread);
                CloseHandle(pOpenThread);
            }

        }

        public static void ResumeProcess(int pid)
        {
            var process = System.Diagnostics.Process.GetProcessById(pid);

            if (process.ProcessName == string.Empty)
                return;

            foreach (System.Diagnostics.ProcessThread pT in process.Threads)
            {
                IntPtr pOpenThread = OpenThread(ThreadAccess.SUSPEND_RESUME, false, (uint)pT.Id);

                if (pOpenThread == IntPtr.Zero)
                {
                    continue;
                }

                var suspendCount = 0;
                // ResumeThread returns the suspend count from before the call, so looping until it
                // returns 0 or less undoes repeated suspensions: for a count of 2 it returns 2,
                // then 1, then 0, leaving the thread running. A failure return of -1 also ends the
                // loop.
                do
                {
                    suspendCount = ResumeThread(pOpenThread);
                } while (suspendCount > 0);

                CloseHandle(pOpenThread);
            }
        }

    }
}
