using System;
using System.Collections.ObjectModel;
using PrivaLor.WpfHelper;

namespace SolidQueue.UI
{
    /// <summary>
    /// Edits the conditions of one task in place: the toolbox lists the conditions, the list holds
    /// the task's conditions in order and the parameters show the selected one.
    /// </summary>
    internal class ConditionManagerWindowViewModel : ViewModelBase
    {
        #region Private Fields

        private ISolidQueueCondition _selectedCondition;

        #endregion Private Fields

        #region Public Constructors

        public ConditionManagerWindowViewModel(ISolidQueueTask task)
        {
            Task = task ?? throw new ArgumentNullException(nameof(task));
        }

        #endregion Public Constructors

        #region Public Properties

        public ISolidQueueTask Task { get; }

        public string Title => $"Conditions - {Task.Title}";

        /// <summary>
        /// Always the task's own collection. A new collection set by the list (e.g. clear all)
        /// replaces its contents instead, and the list is handed the task's collection back.
        /// </summary>
        public ObservableCollection<ISolidQueueCondition> Conditions
        {
            get => Task.ConditionManager.Conditions;
            set
            {
                if (ReferenceEquals(value, Task.ConditionManager.Conditions))
                {
                    return;
                }

                Task.ConditionManager.Conditions.Clear();
                if (value != null)
                {
                    Task.ConditionManager.Conditions.AddRange(value);
                }

                NotifyPropertyChanged();
            }
        }

        public ISolidQueueCondition SelectedCondition
        {
            get => _selectedCondition;
            set => SetProperty(ref _selectedCondition, value);
        }

        #endregion Public Properties
    }
}
