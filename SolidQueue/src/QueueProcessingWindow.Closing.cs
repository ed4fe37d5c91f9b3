/*
 * Keeps the queue processing window open while its queue runs, either telling the user a
 * cancellation is pending or asking whether to stop.
 */
using System.ComponentModel;
using System.Windows;
using WPFCustomMessageBox;

namespace SolidQueue
{
    internal partial class QueueProcessingWindow
    {
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A cancel already requested but not yet finished needs no second prompt; the close is
            // simply refused.
            if (ViewModel.ProcessingQueue.CancellationPending && ViewModel.ProcessingQueue.IsRunning)
            {
                CustomMessageBox.Show("Please wait until the processing queue has been successfully cancelled to close this window", "Cancel Processing Queue", icon: MessageBoxImage.Information);
                e.Cancel = true;
                return;
            }

            //warn user about cancelling the queue if still running
            if (ViewModel.ProcessingQueue.IsRunning)
            {
                var result = CustomMessageBox.ShowOKCancel("Are you sure you want to cancel the queue being processed?", "Cancel Processing Queue",
                    "Stop Processing", "Cancel", MessageBoxImage.Warning);
                if (result == MessageBoxResult.OK)
                {
                    ViewModel.ProcessingQueue.Cancel();
                }

                // The close is refused even after Stop Processing, so the window stays open during
                // cancellation; a later close succeeds once the queue stops running.
                e.Cancel = true;
            }
        }
    }
}
