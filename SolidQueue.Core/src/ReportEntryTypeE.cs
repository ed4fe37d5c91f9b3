using System;

namespace SolidQueue
{

    /// <summary>
    /// Values are distinct bits so types can be combined as flags.
    /// </summary>
    [Flags]
    public enum ReportEntryTypeE
    {
        Error = 1,
        Warning = 2,
        Information = 4,
        Log = 8,
        PDM = 16,
        KeyInformation = 32,

        /// <summary>
        /// A queue headline, e.g. the file being processed, shown as the run's progress text
        /// </summary>
        Progress = 64
    }
}
