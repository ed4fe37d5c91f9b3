using PrivaLor.SolidWorks;
using System;

namespace SolidQueue
{
    /// <summary>
    /// Work body in the BackgroundWorker style; it polls cancellationPending and reports progress
    /// through reportProgress.
    /// </summary>
    public delegate void DoWorkAction(System.ComponentModel.DoWorkEventArgs e, ReportProgressAction reportProgress, Func<bool> cancellationPending);

    public delegate void ReportProgressAction(int progressPercentage, object userState);

    /// <summary>
    /// Manages the SolidWorks application: attaches to a running SolidWorks of the version the
    /// settings name, or launches it, and watches its process for hangs.
    /// </summary>
    public class SolidWorksApplicationManager : ApplicationManager<SolidWorksApplication>
    {
        #region Constructors

        public SolidWorksApplicationManager(ISolidWorksProcessingQueueSettings settings)
            : base(TimeSpan.FromMinutes(settings?.MinutesWithoutResponse ?? throw new ArgumentNullException(nameof(settings))))
        {
            Settings = settings;
        }

        #endregion Constructors

        #region Properties

        public ISolidWorksProcessingQueueSettings Settings { get; }

        #endregion Properties

        #region ApplicationManager

        /// <summary>
        /// A null version attaches to any running SolidWorks or launches the default one. The reason
        /// a launch timed out or failed is reported through errorMessage.
        /// </summary>
        protected override int StartApplication(out string errorMessage)
        {
            try
            {
                Application = SolidWorksApplication.GetSolidWorksApplication(out int processId, Settings.SolidWorksVersion, Settings.TimeoutForLaunch);

                if (Application == null)
                {
                    errorMessage = "No SolidWorks application was obtained";
                    return 0;
                }

                errorMessage = string.Empty;
                return processId;
            }
            catch (Exception ex)
            {
                Application = null;
                errorMessage = ex.Message;
                return 0;
            }
        }

        public override string GetApplicationInformation()
        {
            if (Application != null)
            {
                // A year of zero means the version could not be mapped, and the plain name is
                // returned instead.
                int year = Application.GetLatestSupportedFileVersion().GetSolidWorksVersionYear();

                if (year != 0)
                {
                    return $"SolidWorks {year}";
                }
            }

            return "SolidWorks";
        }

        #endregion ApplicationManager
    }
}
