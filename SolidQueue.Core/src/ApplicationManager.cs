/*
 * Starts an external application through a derived class, then watches the resulting process by
 * its id and raises ApplicationClosed when it exits, hangs or is killed. StartApplication returns
 * the process id, which StartApp uses to attach a ProcessMonitor and the process Exited handler.
 * KillProcess and Restart share the _isStarting and _raiseProcessExited flags with the two
 * handlers, so events caused by a deliberate kill or restart are suppressed or reported as
 * UserCalled instead.
 */
using System;
using System.Diagnostics;

namespace SolidQueue
{
    public abstract class ApplicationManager<T> : IApplicationManager<T>
        where T : class
    {
        #region Members

        private ProcessMonitor _monitor;
        /// <summary>
        /// True only while Restart is between killing and a successful start; both handlers return
        /// early while it is set.
        /// </summary>
        private bool _isStarting;

        #endregion Members
        #region Constructors

        public ApplicationManager(TimeSpan maxUnresponsiveTime)
        {
            MaxUnresponsiveTime = maxUnresponsiveTime;
        }

        #endregion Constructors

        #region Properties

        public int ProcessId { get; private set; }

        public T Application { get; protected set; }

        public System.TimeSpan MaxUnresponsiveTime { get; }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Returns the started process id; zero or a negative value means failure, with the reason
        /// in errorMessage.
        /// </summary>
        protected abstract int StartApplication(out string errorMessage);

        public abstract string GetApplicationInformation();

        /// <summary>
        /// Cleared for the duration of KillProcess so an exit caused by the kill is not reported as
        /// ProcessExited.
        /// </summary>
        private bool _raiseProcessExited = true;

        #endregion Methods

        #region IApplicationManager

        public bool IsRunning { get; private set; }

        public event ApplicationClosedEvent ApplicationClosed;

        protected virtual void OnApplicationClosed(ApplicationClosedEventArgs e)
        {
            ApplicationClosed?.Invoke(this, e);
        }

        public bool StartApp(out string errorMessage)
        {
            ProcessId = StartApplication(out errorMessage);

            if (ProcessId <= 0)
            {
                return false;
            }

            // GetProcessById throws if the process has already ended, so a process that dies right
            // after starting is reported as a failed start with every field reset.
            try
            {
                var process = Process.GetProcessById(ProcessId);

                _monitor = new ProcessMonitor(process, MaxUnresponsiveTime);
                _monitor.NotResponding += Monitor_NotResponding;
                _monitor.Start();

                process.EnableRaisingEvents = true;
                process.Exited += Process_Exited;
            }
            catch (Exception ex)
            {
                Application = default;
                ProcessId = 0;
                errorMessage = ex.Message;
                return false;
            }

            IsRunning = true;
            return true;
        }

        private void Monitor_NotResponding(object sender, ProcessEventArgs e)
        {
            if (_isStarting)
            {
                return;
            }

            // KillProcess itself raises UserCalled before the kill, so subscribers see UserCalled
            // first and then NonResponsive.
            KillProcess();
            OnApplicationClosed(new ApplicationClosedEventArgs(ApplicationClosedReason.NonResponsive));
        }

        private void Process_Exited(object sender, EventArgs e)
        {
            // Exited is raised after KillProcess has returned, so a process already killed or
            // replaced by a restart is recognised by its id and changes nothing.
            if (((Process)sender).Id != ProcessId)
            {
                return;
            }

            IsRunning = false;

            if (_isStarting || _raiseProcessExited == false)
            {
                return;
            }

            ApplicationClosed?.Invoke(this, new ApplicationClosedEventArgs(ApplicationClosedReason.ProcessExited));
        }

        public void Restart()
        {
            if (_isStarting)
            {
                return;
            }

            _isStarting = true;
            KillProcess();

            // Retries until a start succeeds; the error message is discarded and there is no delay
            // between attempts.
            while (StartApp(out string _) == false)
            {
            }

            _isStarting = false;
        }

        public void KillProcess()
        {
            // The monitor is disposed first so it cannot report the process as unresponsive while
            // it is being killed.
            _monitor?.Dispose();
            _raiseProcessExited = false;

            try
            {
                if (ProcessId > 0)
                {
                    var process = Process.GetProcessById(ProcessId);

                    if (process != null)
                    {
                        // Raised before Kill, while the process still exists.
                        ApplicationClosed?.Invoke(this, new ApplicationClosedEventArgs(ApplicationClosedReason.UserCalled));
                        process.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }

            _raiseProcessExited = true;
            IsRunning = false;
            Application = null;
            ProcessId = 0;
        }

        /// <summary>
        /// Only stops monitoring; the process, IsRunning and Application are left as they are.
        /// </summary>
        public virtual void CloseApp()
        {
            _monitor?.Dispose();
        }

        #endregion IApplicationManager

        #region IDisposable

        /// <summary>
        /// Clears subscribers and stops monitoring but leaves the process running.
        /// </summary>
        public virtual void Dispose()
        {
            _monitor?.Dispose();
            ApplicationClosed = null;
        }

        #endregion IDisposable
    }
}
