/*
 * Declares the handler signature for notices that a process has stopped responding.
 */
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;

namespace SolidQueue
{
    public delegate void ProcessNotRespondingEvent(object sender, ProcessEventArgs e);
}
