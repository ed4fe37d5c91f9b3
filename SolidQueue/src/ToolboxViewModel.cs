/*
 * Builds application data for the toolbox from the current tier and offers commands to open help
 * by topic or by task, and to show the license window for missing tasks. Application data is
 * rebuilt only when the tier actually changes, and it reads the configured version lazily through
 * a delegate.
 */
using PrivaLor.Licensing.Client.Wpf;
using PrivaLor.SolidWorks;
using PrivaLor.WpfHelper;
using System.Windows;
using System.Windows.Input;

namespace SolidQueue
{
    internal class ToolboxViewModel : ViewModelBase
    {
        #region Constructors

        public ToolboxViewModel()
        {
        }

        #endregion

        #region Properties

        public SolidQueueTierE Tier
        {
            get => _tier;
            set
            {
                // SetProperty's result gates the rebuild, so assigning the same tier again keeps
                // the existing data.
                if (SetProperty(ref _tier, value, nameof(Tier)))
                {
                    // The lambda reloads settings each time it is called, so the version reflects
                    // the saved settings at that moment, not at the time the tier was assigned.
                    ApplicationData = new ApplicationData(Tier, () => Settings.LoadSettings().SolidWorksVersion);                    
                }
            }
        }

        public ApplicationData ApplicationData
        {
            get => _applicationData;
            private set => SetProperty(ref _applicationData, value, nameof(ApplicationData));
        }

        #endregion

        #region Commands

        public ICommand OpenHelp
        {
            get => _openHelp ??= new RelayCommand<string>((topic) =>
            {
                HelpFileHelper.OpenHelp(topic);
            });
        }

        public ICommand TaskHelp
        {
            // Disabled when the parameter is null, such as when no task is bound.
            get => _taskHelp ??= new RelayCommand<ISolidQueueTask>((task) =>
            {
                HelpFileHelper.OpenHelp(task);
            }, task => task != null);

        }

        public ICommand ShowMissingTasksCommand
        {
            get => _showMissingTasksCommand ??= new RelayCommand(() =>
            {
                var window = new AddLicenseWindow();
                // The window is modal, so the command returns only after it closes.
                window.ShowDialog();
            });
        }        

        #endregion

        #region Private Fields

        /// <summary>
        /// Starts as NotLoaded, so ApplicationData stays null until a different tier is assigned.
        /// </summary>
        private SolidQueueTierE _tier = SolidQueueTierE.NotLoaded;
        private ApplicationData _applicationData;
        private ICommand _openHelp;
        private ICommand _taskHelp;
        private ICommand _showMissingTasksCommand;

        #endregion
    }
}
