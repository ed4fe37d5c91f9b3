/*
 * Wraps an update checker for an update window: it starts a latest-version lookup if none is known
 * yet, and offers commands to check again and to update. Both commands take their enabled state
 * from the checker's flags.
 */
using PrivaLor.WpfHelper;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SolidQueue
{
    internal class UpdateWindowViewModel : ViewModelBase
    {
        private ICommand _checkForUpdatesCommand;
        private ICommand _updateCommand;

        #region Constructors

        public UpdateWindowViewModel(UpdateChecker updateChecker)
        {
            UpdateChecker = updateChecker;
            if (UpdateChecker.LatestVersion == null)
            {
                // The lookup runs on a thread-pool task and is not awaited, so the constructor
                // returns before it finishes.
                Task.Run(async () => await UpdateChecker.GetLatestVersionAsync());
            }
        }

        #endregion

        #region Properties

        public UpdateChecker UpdateChecker { get; }

        #endregion

        #region Commands

        public ICommand CheckForUpdatesCommand
        {
            get => _checkForUpdatesCommand ??= new RelayCommand(() =>
            {
                Task.Run(async () => await UpdateChecker.GetLatestVersionAsync());
            }, () => !UpdateChecker.CheckingForUpdates);
        }

        public ICommand UpdateCommand
        {
            get => _updateCommand ??= new RelayCommand(() =>
            {
                // Enabled only while the checker reports an update available.
                UpdateChecker.Update();
            }, () => UpdateChecker.UpdateAvailable);
        }

        #endregion
    }
}
