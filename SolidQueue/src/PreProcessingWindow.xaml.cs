/*
 * Shows the pre-processing window for a queue's data, binding it to a view model built from that
 * data.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace SolidQueue
{
    internal partial class  PreProcessingWindow : MetroWindow
    {
        public PreProcessingWindowViewModel ViewModel { get; }

        public PreProcessingWindow(SolidQueueFileProcessingQueueData data)
        {
            InitializeComponent();
            ViewModel = new PreProcessingWindowViewModel(data);
            DataContext = ViewModel;
        }
    }
}
