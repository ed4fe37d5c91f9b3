using System.Collections.Generic;
using PrivaLor.WpfHelper;

namespace SolidQueue.UI
{
    /// <summary>
    /// Shows the parameters of the selected condition; with no condition there is nothing to edit.
    /// </summary>
    internal class ConditionParametersViewModel : ViewModelBase
    {
        #region Private Fields

        private ISolidQueueCondition _condition;
        private IEnumerable<ISolidQueueParameterRow> _parameters;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Setting the condition also sets Parameters and notifies ConditionSelected.
        /// </summary>
        public ISolidQueueCondition Condition
        {
            get => _condition;
            set
            {
                if (SetProperty(ref _condition, value))
                {
                    Parameters = value?.ConditionParameters.Parameters;
                    NotifyPropertyChanged(nameof(ConditionSelected));
                }
            }
        }

        /// <summary>
        /// The condition's parameter rows, read once per condition so the view keeps one collection.
        /// </summary>
        public IEnumerable<ISolidQueueParameterRow> Parameters
        {
            get => _parameters;
            private set => SetProperty(ref _parameters, value);
        }

        public bool ConditionSelected => Condition != null;

        #endregion Public Properties
    }
}
