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

            // If the settings cannot be loaded, the result is null and the window is not kept on
            // top.
            var setting = Solid.Utilities.Settings.LoadSettings<QueueSettings>();

            this.Topmost = setting?.ProcessingWindowOnTop ?? false;
        }
    }
}
