/*
 * Shows a window for ordering batch files; the view model gets the settings and files, and the
 * starting processing order is assigned before it becomes the data context.
 */
using System.Collections.Generic;
using System.Windows;
using MahApps.Metro.Controls;

namespace SolidQueue
{
    internal partial class ProcessingOrderWindow : MetroWindow
    {
        public ProcessingOrderWindowViewModel ViewModel { get; }

        public ProcessingOrderWindow(ISolidWorksProcessingQueueSettings settings, IEnumerable<IBatchFileItem> files, FileProcessingOrderE fileProcessingOrder)
        {
            InitializeComponent();
            ViewModel = new ProcessingOrderWindowViewModel(settings, files)
            {
                FileProcessingOrder = fileProcessingOrder
            };
            DataContext = ViewModel;
        }
    }
}
