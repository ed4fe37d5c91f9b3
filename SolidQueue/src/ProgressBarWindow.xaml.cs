/*
 * Hosts a background work action in a progress window, handing the view model this window, its
 * texts, the work and completion callbacks and two mode flags.
 */
using System;
using System.ComponentModel;
using MahApps.Metro.Controls;

namespace SolidQueue
{
    internal partial class ProgressBarWindow : MetroWindow
    {
        public ProgressBarWindowViewModel ViewModel { get; }

        public ProgressBarWindow(string title, string information, DoWorkAction doWorkAction, Action<RunWorkerCompletedEventArgs> completedAction, bool supportCancellation, bool isIndeterminate)
        {
            InitializeComponent();
            ViewModel = new ProgressBarWindowViewModel(this, title, information, doWorkAction, completedAction, supportCancellation, isIndeterminate);
            DataContext = ViewModel;
        }

        /// <summary>
        /// Cancellation is requested when supported, yet the close is refused while the worker is
        /// busy; a later close goes through once the worker is idle.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (ViewModel.SupportsCancellation)
            {
                ViewModel.Worker.Cancel();
            }

            if (ViewModel.Worker.BackgroundWorker.IsBusy)
            {
                e.Cancel = true;
            }
        }
    }
}
