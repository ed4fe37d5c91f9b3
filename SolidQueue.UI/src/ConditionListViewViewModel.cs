using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using PrivaLor.WpfHelper;

namespace SolidQueue.UI
{
    /// <summary>
    /// The ordered conditions of one task. It is the list's drop target: conditions dragged from
    /// the conditions toolbox are cloned into the list, conditions dragged within it are moved.
    /// </summary>
    internal class ConditionListViewViewModel : ViewModelBase, IDropTarget
    {
        #region Private Fields

        private ObservableCollection<ISolidQueueCondition> _conditions;
        private ICommand _duplicateConditionCommand;
        private ICommand _removeConditionCommand;

        #endregion Private Fields

        #region Public Properties

        public ObservableCollection<ISolidQueueCondition> Conditions
        {
            get => _conditions;
            set => SetProperty(ref _conditions, value);
        }

        #endregion Public Properties

        #region Commands

        /// <summary>
        /// Inserts a copy just below the condition.
        /// </summary>
        public ICommand DuplicateConditionCommand => _duplicateConditionCommand ??= new RelayCommand<ISolidQueueCondition>(condition =>
        {
            Conditions.Insert(Conditions.IndexOf(condition) + 1, (ISolidQueueCondition)condition.Clone());
        },
            condition => condition != null && Conditions != null);

        public ICommand RemoveConditionCommand => _removeConditionCommand ??= new RelayCommand<ISolidQueueCondition>(condition =>
        {
            Conditions.Remove(condition);
        },
            condition => condition != null && Conditions != null);

        #endregion Commands

        #region Public Methods

        /// <summary>
        /// Inserts the conditions at the index: a condition already in the list is moved there, any
        /// other (from the toolbox) is inserted as a copy, so the toolbox keeps its own instance.
        /// </summary>
        public void InsertConditions(int insertIndex, params ISolidQueueCondition[] conditions)
        {
            foreach (var condition in conditions)
            {
                var index = Conditions.IndexOf(condition);
                if (index != -1)
                {
                    Conditions.RemoveAt(index);
                    if (index < insertIndex)
                    {
                        insertIndex--;
                    }

                    Conditions.Insert(Math.Min(insertIndex++, Conditions.Count), condition);
                    continue;
                }

                Conditions.Insert(Math.Min(insertIndex++, Conditions.Count), (ISolidQueueCondition)condition.Clone());
            }
        }

        #endregion Public Methods

        #region Interface implementors

        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            if (Conditions != null && TaskListView.ExtractData(dropInfo.Data).OfType<ISolidQueueCondition>().Any())
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
                dropInfo.Effects = dropInfo.IsSameDragDropContextAsSource ? DragDropEffects.Move : DragDropEffects.Copy;
            }
        }

        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            InsertConditions(dropInfo.UnfilteredInsertIndex, TaskListView.ExtractData(dropInfo.Data).OfType<ISolidQueueCondition>().ToArray());
        }

        #endregion Interface implementors
    }
}
