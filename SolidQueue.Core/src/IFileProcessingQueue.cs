/*
 * Describes a queue that works through a set of processing files, exposing its settings, progress
 * and run, pause and cancellation state, along with Start, Cancel, Pause and Resume controls.
 */
using System.Collections.Generic;

namespace SolidQueue
{
    public interface IFileProcessingQueue
    {
        IEnumerable<IProcessingFile> Files { get; }

        IFileProcessingQueueSettings FileProcessingSettings { get; }

        IPdmSettings PdmSettings { get; }

        bool IsPaused { get; }

        bool PauseRequested { get; }

        bool IsRunning { get; }

        bool CancellationPending { get; }

        int ProgressPercentage { get; }

        void Start();

        void Cancel();

        void Pause();

        void Resume();
    }
}
