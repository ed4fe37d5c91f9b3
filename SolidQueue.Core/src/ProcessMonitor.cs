/*
 * Polls a process about once a second and raises NotResponding once it has stayed unresponsive for
 * MaxUnresponsiveTime. Polling stops when the process exits, can no longer be found, is reported,
 * or Stop or Dispose clears _running.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace SolidQueue
{
    public class ProcessMonitor : IDisposable
    {
        #region Member Variables

        protected Process _process;
        private bool _running;

        #endregion Member Variables

        #region Constructors

        public ProcessMonitor(Process process, TimeSpan maxUnresponsiveTime)
        {
            _process = process ?? throw new ArgumentNullException(nameof(process));
            MaxUnresponsiveTime = maxUnresponsiveTime;
        }

        #endregion Constructors

        #region Properties

        public TimeSpan MaxUnresponsiveTime { get; }

        #endregion Properties

        #region Events

        public event ProcessNotRespondingEvent NotResponding;

        #endregion Events

        #region Public methods

        /// <summary>
        /// Async void: exceptions from the polling task are not observable by the caller.
        /// </summary>
        public async void Start()
        {
            _running = true;

            Task task = null;

            task = Task.Run(() =>
            {
                DateTime responsiveTimestamp = DateTime.Now;
                bool resposive = _process.Responding;

                while (_running)
                {
                    // Waiting on its own unfinished task times out after 1000 ms, acting as the
                    // poll delay; if task is not yet assigned, that iteration does not wait.
                    task?.Wait(1000);

                    if (_process.HasExited)
                    {
                        break;
                    }

                    try
                    {
                        // A fresh Process object is taken so Responding is read anew;
                        // ArgumentException means the id no longer names a running process.
                        _process = Process.GetProcessById(_process.Id);
                    }
                    catch (ArgumentException)
                    {
                        break;
                    }

                    // Marks the moment the process turns unresponsive; if it is unresponsive from
                    // the start, the time polling began counts instead.
                    if (resposive && _process.Responding == false)
                    {
                        responsiveTimestamp = DateTime.Now;
                    }

                    // Example: with a five-second limit, a process that stops responding at 3 s is
                    // reported on the first poll at or after 8 s, provided it did not respond in
                    // between.
                    if (!resposive
                        && _process.Responding == false
                        && DateTime.Now - responsiveTimestamp >= MaxUnresponsiveTime)
                    {
                        NotResponding?.Invoke(this, new ProcessEventArgs(_process));
                        return;
                    }

                    resposive = _process.Responding;
                }
            });

            await task;
            _running = false;
        }

        public void Stop()
        {
            _running = false;
        }

        /// <summary>
        /// Subscribers are cleared before stopping, so later checks find no handler to call.
        /// </summary>
        public void Dispose()
        {
            NotResponding = null;
            Stop();
        }

        #endregion Public methods
    }

    public class ProcessEventArgs : EventArgs
    {
        public ProcessEventArgs(Process process)
        {
            Process = process;
        }

        public Process Process { get; }
    }
}
