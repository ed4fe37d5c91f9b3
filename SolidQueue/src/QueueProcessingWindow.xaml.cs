using System.Windows;

namespace SolidQueue
{
    using MahApps.Metro.Controls;
    using WPFCustomMessageBox;

    internal partial class QueueProcessingWindow : MetroWindow
    {
        internal QueueProcessingViewModel ViewModel { get; }

        public QueueProcessingWindow(SolidQueueFileProcessingQueueData queueData)
        {
            InitializeComponent();
            ViewModel = new QueueProcessingViewModel(queueData);
            DataContext = this.ViewModel;

            // The view model's settings decide whether the window is kept on top.
            this.Topmost = ViewModel.Settings?.ProcessingWindowOnTop ?? false;
        }
    }
}
