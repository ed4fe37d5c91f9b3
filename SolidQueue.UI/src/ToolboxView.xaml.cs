/*
 * Shows the toolbox of tasks and binds TopGrid to a ToolboxViewViewModel. The ApplicationData,
 * IsDragSource and TaskFilter dependency properties are passed to that view model by change
 * callbacks that copy each new value into it. Because the callbacks fire only on a change, the
 * defaults (null and false) are never pushed to the view model. SelectedTask has no callback: it
 * is held on the control and binds two-way by default.
 */
using System.Windows;
using PrivaLor.WpfHelper.MahApps;
using Syncfusion.Windows.Tools.Controls;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace SolidQueue.UI
{
    /// <summary>
    /// Interaction logic for ToolboxView.xaml
    /// </summary>
    public partial class ToolboxView : UserControlThemed
    {
        #region Properties
        public static readonly DependencyProperty ApplicationDataProperty =
          DependencyProperty.Register("ApplicationData", typeof(IApplicationData), typeof(ToolboxView), new UIPropertyMetadata(default(IApplicationData), new PropertyChangedCallback(ApplicationDataPropertyChanged)));
        public IApplicationData ApplicationData
        {
            get => (IApplicationData)GetValue(ApplicationDataProperty);
            set => SetValue(ApplicationDataProperty, value);
        }
        private static void ApplicationDataPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var userControl = source as ToolboxView;
            userControl.ViewModel.ApplicationData = e.NewValue as IApplicationData;
        }

        /// <summary>
        /// Starts false, so the value is passed to the view model only once it becomes true.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
             DependencyProperty.Register("IsDragSource", typeof(bool), typeof(ToolboxView), new UIPropertyMetadata(false, new PropertyChangedCallback(IsDragSourcePropertyChanged)));
        public bool IsDragSource
        {
            get => (bool)GetValue(IsDragSourceProperty);
            set => SetValue(IsDragSourceProperty, value);
        }
        private static void IsDragSourcePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var userControl = source as ToolboxView;
            userControl.ViewModel.IsDragSource = (bool)e.NewValue;
        }

        /// <summary>
        /// Two-way by default, so a task selected in the toolbox flows back to a bound source
        /// without stating the mode.
        /// </summary>
        public static readonly DependencyProperty SelectedTaskProperty =
         DependencyProperty.Register("SelectedTask", typeof(ISolidQueueTask), typeof(ToolboxView), new FrameworkPropertyMetadata(default(ISolidQueueTask), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public ISolidQueueTask SelectedTask
        {
            get => (ISolidQueueTask)GetValue(SelectedTaskProperty);
            set => SetValue(SelectedTaskProperty, value);
        }

        /// <summary>
        /// TaskFilter maps one task sequence to another. The view model receives it as it is, and
        /// null, the default, is passed on only when a filter that was set is cleared.
        /// </summary>
        public static readonly DependencyProperty TaskFilterProperty =
            DependencyProperty.Register("TaskFilter", typeof(Func<IEnumerable<ISolidQueueTask>, IEnumerable<ISolidQueueTask>>), typeof(ToolboxView), new UIPropertyMetadata(null, TaskFilterPropertyChanged));
        public Func<IEnumerable<ISolidQueueTask>, IEnumerable<ISolidQueueTask>> TaskFilter
        {
            get => (Func<IEnumerable<ISolidQueueTask>, IEnumerable<ISolidQueueTask>>)GetValue(TaskFilterProperty);
            set => SetValue(TaskFilterProperty, value);
        }
        static void TaskFilterPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var userControl = source as ToolboxView;
            userControl.ViewModel.TaskFilter = ((Func<IEnumerable<ISolidQueueTask>, IEnumerable<ISolidQueueTask>>)e.NewValue);
        }




        /// <summary>
        /// Created with the control, before the constructor body runs, so change callbacks fired
        /// during InitializeComponent or later always find a view model.
        /// </summary>
        internal ToolboxViewViewModel ViewModel { get; } = new ToolboxViewViewModel();
        #endregion
        #region Constructors
        public ToolboxView()
        {
            InitializeComponent();

            TopGrid.DataContext = ViewModel;
        }
        #endregion
    }
}
