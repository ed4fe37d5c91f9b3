using SolidQueue.UI;

namespace SolidQueue
{
    /// <summary>
    /// Opens the SolidQueue help file (SOLIDQ.chm, next to the program) at a topic. One
    /// implementation serves every caller: ReportWindowViewModel.OpenHelp.
    /// </summary>
    public static class HelpFileHelper
    {
        #region Public Methods

        /// <summary>
        /// A null or blank topic opens the help file at its start page.
        /// </summary>
        public static void OpenHelp(string topic)
        {
            ReportWindowViewModel.OpenHelp(topic);
        }

        /// <summary>
        /// Opens the task's own page, e.g. "Toolbox/Standard/Save-As-PDF"; a null task opens the
        /// start page.
        /// </summary>
        public static void OpenHelp(ISolidQueueTask task)
        {
            OpenHelp(task?.GetHelpFileTopic());
        }

        #endregion Public Methods
    }
}
