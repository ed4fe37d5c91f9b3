/*
 * Backs a dialog that edits special-variable configuration data and records whether the user
 * accepted the edits. AcceptWindow sets ApplyChanges before closing, and it is enabled only while
 * every data parameter has an empty or whitespace Error. CloseWindow closes without setting the
 * flag, so the caller reads ApplyChanges after the window closes to decide whether to keep the
 * edits.
 */
using SolidQueue;
using PrivaLor.WpfHelper;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SolidQueue.UI
{
    internal class SpecialVariableConfigurationDataViewModel : ViewModelBase
    {
        #region Private Fields

        private ICommand _closeWindow = null;
        private ICommand _acceptWindow = null;

        #endregion Private Fields
        #region Public Constructors

        public SpecialVariableConfigurationDataViewModel(string title, ISpecialVariableItemConfigurationData data)
        {
            Title = title;

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            Data = data;
        }

        #endregion Public Constructors

        #region Public Properties

        public string Title { get; }

        public ISpecialVariableItemConfigurationData Data { get; }

        /// <summary>
        /// Stays false unless AcceptWindow ran, so closing the window any other way counts as
        /// cancelling.
        /// </summary>
        public bool ApplyChanges { get; private set; } = false;
        #endregion Public Properties
        #region Commands

        public ICommand CloseWindow
        {
            get
            {
                return _closeWindow ?? (_closeWindow = new RelayCommand<Window>(window =>
                {
                    // The command parameter must be the dialog's own Window; it is closed
                    // directly.
                    window.Close();
                }));
            }
        }

        public ICommand AcceptWindow
        {
            get
            {
                return _acceptWindow ?? (_acceptWindow = new RelayCommand<Window>(window =>
                {
                    ApplyChanges = true;
                    window.Close();
                },
                    window => Data.DataParameters.Parameters.All(p=> string.IsNullOrWhiteSpace(p.Error))));
            }
        }

        #endregion Commands
    }
}
