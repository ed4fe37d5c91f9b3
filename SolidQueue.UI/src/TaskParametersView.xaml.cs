/*
 * Shows a task's parameters and, when the task supplies one, a custom view placed in ContentTest.
 * Setting Task forwards it to TaskParametersViewViewModel. When the view model then reports a Task
 * property change, SetCustomUI rebuilds the custom content from the task's ISolidQueueTaskUI
 * description.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PrivaLor.WpfHelper;
using PrivaLor.WpfHelper.MahApps;
using Syncfusion.Windows.Tools.Controls;

namespace SolidQueue.UI
{
    /// <summary>
    /// Interaction logic for TaskParametersView.xaml.
    /// </summary>
    public partial class TaskParametersView : UserControlThemed
    {
        #region Properties
        public static readonly DependencyProperty TaskProperty =
             DependencyProperty.Register("Task", typeof(ISolidQueueTask), typeof(TaskParametersView), new UIPropertyMetadata(default(ISolidQueueTask), new PropertyChangedCallback(TaskPropertyChanged)));
        public ISolidQueueTask Task
        {
            get => GetValue(TaskProperty) as ISolidQueueTask;
            set => SetValue(TaskProperty, value);
        }
        private static void TaskPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var userControl = source as TaskParametersView;
            userControl.ViewModel.Task = e.NewValue as ISolidQueueTask;
        }

        internal TaskParametersViewViewModel ViewModel { get; } = new TaskParametersViewViewModel();
        #endregion

        #region Constructors
        public TaskParametersView()
        {
            InitializeComponent();
            TopGrid.DataContext = ViewModel;
            // The custom view is rebuilt on the view model's notification rather than in
            // TaskPropertyChanged, so it follows every Task change the view model announces,
            // including changes not made through the dependency property.
            ViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ViewModel.Task))
                {
                    SetCustomUI();
                }
            };
        }
        #endregion
        #region Methods
        public void SetCustomUI()
        {
            var solidQueueTaskUI = ViewModel.Task as ISolidQueueTaskUI;
            if (solidQueueTaskUI != null && solidQueueTaskUI.HasCustomView)
            {
                try
                {
                    object instanceOfTheType = null;
                    // The view type is created in one of two ways. With no custom view model it
                    // needs a parameterless constructor; with one it needs a constructor taking
                    // that view model's type. If the needed constructor is missing, nothing is
                    // created and the content is cleared.
                    if (solidQueueTaskUI.CustomViewModel == null && solidQueueTaskUI.CustomViewType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        instanceOfTheType = Activator.CreateInstance(solidQueueTaskUI.CustomViewType);
                    }
                    else if(solidQueueTaskUI.CustomViewModel !=null && solidQueueTaskUI.CustomViewType.GetConstructor(new[] { solidQueueTaskUI.CustomViewModel.GetType() }) != null)
                    {
                        instanceOfTheType = Activator.CreateInstance(solidQueueTaskUI.CustomViewType, solidQueueTaskUI.CustomViewModel);
                    }
                    if (instanceOfTheType != null)
                    {
                        ContentTest.Content = instanceOfTheType;
                    }
                    else
                    {
                        ContentTest.Content = null;
                    }
                    
                }
                catch (Exception)
                {
                    ContentTest.Content = null;
                }
            }
            else
            {
                // A task that is not an ISolidQueueTaskUI, or that has no custom view, also clears
                // any view left from the previous task.
                ContentTest.Content = null;
            }
        }
        #endregion
    }
}
