/*
 * Declares the contract for managing an external application process: starting it with an error
 * message on failure, restarting, closing or killing it, reporting its process id, running state
 * and a description, and raising ApplicationClosed when it ends. The generic form adds the typed
 * application object.
 */
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using System;

namespace SolidQueue
{
    public delegate void ApplicationClosedEvent(object sender, ApplicationClosedEventArgs e);

    public interface IApplicationManager : IDisposable
    {
        int ProcessId { get; }

        bool IsRunning { get; }

        bool StartApp(out string errorMessage);

        void Restart();

        void CloseApp();

        void KillProcess();

        string GetApplicationInformation();

        event ApplicationClosedEvent ApplicationClosed;
    }

    public interface IApplicationManager<T> : IApplicationManager
    {
        T Application { get; }
    }

    public enum ApplicationClosedReason
    {
        UserCalled,
        ProcessExited,
        NonResponsive
    }
}
