/*
 * Passes a task bound on the control into its own parameters view model, which is the data context
 * of TopGrid. The Task property's change callback is the only link, so the view model sees a task
 * only after the property is set or changed.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolidQueue
{
    /// <summary>
    /// Interaction logic for TaskParameters.xaml
    /// </summary>
    public partial class TaskParameters : UserControl
    {
        #region Constructors

        public TaskParameters()
        {
            InitializeComponent();
            TopGrid.DataContext = ViewModel;
        }

        #endregion

        internal TaskParametersViewModel ViewModel { get; } = new TaskParametersViewModel();

        public SolidQueueTask Task
        {
            get { return GetValue(TaskProperty) as SolidQueueTask; }
            set { SetValue(TaskProperty, value); }
        }

        public static readonly DependencyProperty TaskProperty =
                    DependencyProperty.Register(nameof(Task), typeof(SolidQueueTask), typeof(TaskParameters),
                        new UIPropertyMetadata(default(SolidQueueTask), new PropertyChangedCallback(TaskPropertyChanged)));

        /// <summary>
        /// A cleared or non-task value arrives as null, which the view model reports as no task
        /// selected.
        /// </summary>
        private static void TaskPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TaskParameters).ViewModel.Task = e.NewValue as SolidQueueTask;
        }
    }
}
