/*
 * Carries the reason an application closed to handlers of the application-closed event.
 */
namespace SolidQueue
{
    public class ApplicationClosedEventArgs : System.EventArgs
    {
        public ApplicationClosedEventArgs(ApplicationClosedReason reason)
        {
            Reason = reason;
        }

        public ApplicationClosedReason Reason { get; }
    }
}
