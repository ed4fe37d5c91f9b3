/*
 * Exposes the SolidWorks Document Manager through the same application-manager interface as
 * process-based applications, although it starts no process of its own. Starting obtains a
 * DMApplication from the available licences, and IsRunning and Application are flags set or
 * cleared by the start, close and kill methods.
 */
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using System;

namespace SolidQueue
{
    public class SolidWorksDocumentManagerApplicationManager : IApplicationManager<DMApplication>
    {
        #region Constructors

        public SolidWorksDocumentManagerApplicationManager(IFileProcessingQueueSettings settings)
        {
            Settings = settings;
        }

        #endregion Constructors

        #region Properties

        public IFileProcessingQueueSettings Settings { get; }

        public DMApplication Application { get; protected set; }

        /// <summary>
        /// There is no process to watch, so -1 is reported as the id.
        /// </summary>
        int IApplicationManager.ProcessId => -1;

        public bool IsRunning { get; private set; }

        #endregion Properties

        #region IApplicationManager

        public string GetApplicationInformation()
        {
            if (Application != null)
            {
                int year = Application.GetLatestSupportedFileVersion().GetSolidWorksVersionYear();

                // A zero year falls back to the name without a year.
                if (year != 0)
                {
                    return $"SolidWorks Document Manager {year}";
                }
            }

            return $"SolidWorks Document Manager";
        }

        protected virtual bool StartApplication(out string errorMessage)
        {
            try
            {
                Application = DMApplication.GetDMApplication(DMApplication.GetLicenses());

                if (Application == null)
                {
                    errorMessage = "Failed to obtain the SolidWorks Document Manager Application";
                    return false;
                }

                errorMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while obtaining the application is reported as the Document
                // Manager not being installed.
                errorMessage = $"The SolidWorks Document Manager Application is not installed on this machine: {ex.Message}";
                return false;
            }
        }

        public bool StartApp(out string errorMessage)
        {
            if (StartApplication(out errorMessage) == false)
            {
                return false;
            }

            errorMessage = string.Empty;
            IsRunning = true;
            return true;
        }

        /// <summary>
        /// Only clears IsRunning; Application is kept.
        /// </summary>
        void IApplicationManager.CloseApp()
        {
            IsRunning = false;
        }

        void IApplicationManager.KillProcess()
        {
            IsRunning = false;
            Application = null;
        }

        void IApplicationManager.Restart()
        {
            ((IApplicationManager)this).KillProcess();
            StartApp(out string _);
        }

        #endregion IApplicationManager

        #region IDisposable Support

        /// <summary>
        /// Never raised by this class; Dispose only clears its subscribers.
        /// </summary>
        public event ApplicationClosedEvent ApplicationClosed;

        void IDisposable.Dispose()
        {
            ApplicationClosed = null;
        }

        #endregion IDisposable Support
    }
}
