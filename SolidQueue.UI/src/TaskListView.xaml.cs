/*
 * Displays an editable task list, with TopGrid bound to the control itself so its bindings reach
 * the TaskList, SelectedTask and Tier properties and the commands. Three lazily built commands
 * duplicate a task just below itself, remove a task, or open the condition manager; the condition
 * manager is available only at the Professional tier or above. As a drag-and-drop target, the
 * control moves items dragged within the same collection. Items dragged in from another collection
 * are inserted, cloned when they implement ICloneable. ExtractData turns the dragged payload into
 * a sequence, so one item and many items go through the same loops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using PrivaLor.WpfHelper;
using PrivaLor.WpfHelper.MahApps;
using Syncfusion.Windows.Tools.Controls;

namespace SolidQueue.UI
{
    /// <summary>
    /// Interaction logic for TaskListView.xaml.
    /// </summary>
    public partial class TaskListView : UserControlThemed, IDropTarget
    {
        #region Properties
        /// <summary>
        /// Binds two-way by default, so a selection made in the list flows back to the bound source
        /// without Mode=TwoWay in the binding.
        /// </summary>
        public static readonly DependencyProperty SelectedTaskProperty =
             DependencyProperty.Register("SelectedTask", typeof(SolidQueueTask), typeof(TaskListView), new FrameworkPropertyMetadata(default(SolidQueueTask), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public SolidQueueTask SelectedTask
        {
            get => GetValue(SelectedTaskProperty) as SolidQueueTask;
            set => SetValue(SelectedTaskProperty, value);
        }

        public static readonly DependencyProperty TaskListProperty =
             DependencyProperty.Register("TaskList", typeof(ObservableCollection<ISolidQueueTask>), typeof(TaskListView), new FrameworkPropertyMetadata(default(ObservableCollection<ISolidQueueTask>), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public ObservableCollection<ISolidQueueTask> TaskList
        {
            get => GetValue(TaskListProperty) as ObservableCollection<ISolidQueueTask>;
            set => SetValue(TaskListProperty, value);
        }

        public static readonly DependencyProperty TierProperty =
             DependencyProperty.Register("Tier", typeof(SolidQueueTierE), typeof(TaskListView));
        public SolidQueueTierE Tier
        {
            get => (SolidQueueTierE)GetValue(TierProperty);
            set => SetValue(TierProperty, value);
        }

        private ICommand _duplicateTaskCommand;
        /// <summary>
        /// Each command is created on the first get and cached, so every binding receives the same
        /// instance.
        /// </summary>
        public ICommand DuplicateTaskCommand
        {
            get
            {
                if (_duplicateTaskCommand == null)
                {
                    _duplicateTaskCommand = new RelayCommand<ISolidQueueTask>(
                       (task) =>
                       {
                           // If task is not in the list, IndexOf returns -1 and the copy is
                           // inserted at index 0.
                           var selectedIndex = TaskList.IndexOf(task) + 1; //Insert cloned task just under the selected task
                           // The task must implement ICloneable, or this cast throws
                           // InvalidCastException.
                           var newTask = (ISolidQueueTask)((ICloneable)task).Clone();

                           TaskList.Insert(selectedIndex, newTask);
                       });
                }
                return _duplicateTaskCommand;
            }
        }

        private ICommand _removeTaskFromListCommand;
        public ICommand RemoveTaskFromListCommand
        {
            get
            {
                if (_removeTaskFromListCommand == null)
                {
                    _removeTaskFromListCommand = new RelayCommand<ISolidQueueTask>(
                       (task) =>
                       {
                           TaskList.Remove(task);
                       });
                }
                return _removeTaskFromListCommand;
            }
        }

        private ICommand _conditionManagerCommand;
        public ICommand ConditionManagerCommand
        {
            get
            {
                if (_conditionManagerCommand == null)
                {
                    _conditionManagerCommand = new RelayCommand<ISolidQueueTask>(
                       (task) =>
                       {
                           new ConditionManagerWindow(task).ShowDialog();
                       },
                       canExecute => Tier >= SolidQueueTierE.Professional);
                }
                return _conditionManagerCommand;
            }
        }
        #endregion
        #region Constructors
        public TaskListView()
        {
            InitializeComponent();

            TopGrid.DataContext = this;
        }
        #endregion

        #region Interface implementors
        //IDropTarget
        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            // Drags from the same drag-drop context get the library's default behaviour. From any
            // other context only an ISolidQueueTask payload is accepted, shown as a copy with a
            // highlight adorner.
            if (dropInfo.IsSameDragDropContextAsSource)
            {
                GongSolutions.Wpf.DragDrop.DragDrop.DefaultDropHandler.DragOver(dropInfo);
            }
            else
            {
                var taskData = dropInfo.Data as ISolidQueueTask;
                if (taskData != null)
                {
                    dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                    dropInfo.Effects = DragDropEffects.Copy;
                }
            }
        }

        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            var insertIndex = dropInfo.InsertIndex;
            // When the target view is filtered the two indexes differ; the unfiltered one is used
            // because items go into the underlying list, not into the filtered view.
            if (dropInfo.UnfilteredInsertIndex != dropInfo.InsertIndex)
            {
                insertIndex = dropInfo.UnfilteredInsertIndex;
            }
            var destinationList = GongSolutions.Wpf.DragDrop.Utilities.TypeUtilities.TryGetList(dropInfo.TargetCollection);
            var data = ExtractData(dropInfo.Data);

            // Within one collection the drop is a move, so the items are first removed from the
            // source; this removal is skipped when the source item is an item container.
            if (Equals(dropInfo.DragInfo.SourceCollection, dropInfo.TargetCollection) &&
                !(dropInfo.DragInfo.SourceItem is HeaderedContentControl) &&
                !(dropInfo.DragInfo.SourceItem is HeaderedItemsControl) &&
                !(dropInfo.DragInfo.SourceItem is ListBoxItem))
            {
                var sourceList = GongSolutions.Wpf.DragDrop.Utilities.TypeUtilities.TryGetList(dropInfo.DragInfo.SourceCollection);

                foreach (var o in data)
                {
                    var index = sourceList.IndexOf(o);
                    if (index != -1)
                    {
                        sourceList.RemoveAt(index);

                        // When moving an item within a collection, adjust target index if necessary
                        if (Equals(sourceList, destinationList) && index < insertIndex)
                        {
                            // For example, in [A,B,C,D], dragging A to insert index 3 (before D)
                            // removes A at 0 and leaves [B,C,D]; the index drops to 2, so A lands
                            // before D as intended.
                            insertIndex--;
                        }
                    }
                }
            }
            var tabControlTarget = dropInfo.VisualTarget as TabControl;
            // Items from a different collection are cloned when they implement ICloneable, so the
            // source keeps its own instances; other items are inserted as they are.
            var cloneItems = !Equals(dropInfo.DragInfo.SourceCollection, dropInfo.TargetCollection);
            foreach (var o in data)
            {
                var insertObject = o;
                if (cloneItems)
                {
                    ICloneable cloneable = o as ICloneable;
                    if (cloneable != null)
                    {
                        insertObject = cloneable.Clone();
                    }
                }

                destinationList.Insert(insertIndex++, insertObject);

                // For a TabControl target, the new tab's template is applied and the new item is
                // selected.
                if (tabControlTarget != null)
                {
                    TabItem tabItem = tabControlTarget.ItemContainerGenerator.ContainerFromItem(insertObject) as TabItem;
                    if (tabItem != null)
                    {
                        tabItem.ApplyTemplate();
                    }
                    tabControlTarget.SetSelectedItem(insertObject);
                }
            }
        }
        #endregion

        #region Methods
        public static IEnumerable ExtractData(object data)
        {
            // A string is an IEnumerable of chars, so it is excluded and wrapped as a single item.
            // Null is wrapped as well, giving a one-element sequence that holds null.
            if (data is IEnumerable && !(data is string))
            {
                return (IEnumerable)data;
            }

            return Enumerable.Repeat(data, 1);
        }
        #endregion
    }
}
