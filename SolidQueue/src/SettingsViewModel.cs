/*
 * Backs a settings screen: it loads the saved settings, exposes installed versions and PDM
 * options, and offers commands to pick a backup folder, choose a PDM vault, test a PDM login and
 * open help or the website. The tier passed in decides whether PDM settings are enabled, and that
 * flag also drives a blur value for the view. A handler on the settings object applies a new
 * interface theme as soon as that setting changes. Commands are created on first access and then
 * reused.
 */
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.PDM;
using PrivaLor.WpfHelper;
using PrivaLor.WpfHelper.MahApps;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace SolidQueue
{
    internal class SettingsViewModel
    {
        #region PrivateFields

        /// <summary>
        /// Compared with a failed login's error code to swap in a clearer message.
        /// </summary>
        private const int PdmNotSupportedErrorCode = -2147220750;

        private ICommand _browseBackupFolderCommand;
        private ICommand _searchPdmVaultsCommand;
        private ICommand _testPdmConnectionCommand;
        private ICommand _openHelpCommand;
        private ICommand _openWebsiteCommand;

        #endregion

        #region Constructors

        public SettingsViewModel(SolidQueueTierE tier)
        {
            // Fixed at construction; a later tier change is not seen by this instance.
            PdmSettingsEnabled = tier.IsPdmIntegrationAvailable();
            Settings = Settings.LoadSettings();

            Settings.PropertyChanged += Settings_PropertyChanged;
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Settings.UserInterfaceTheme))
            {
                // Only the theme property is acted on; all other property names are ignored here.
                Theme.Current.ChangeTheme(App.GetTheme(Settings.UserInterfaceTheme));
            }
        }

        #endregion

        #region Properties

        public Settings Settings { get; }

        /// <summary>
        /// The installed versions are read once, when the view model is built, so versions
        /// installed later need a new instance.
        /// </summary>
        public List<SolidWorksVersionRegistryKey> InstalledSolidWorksVersions { get; } = SolidWorksVersionRegistryKey.GetInstalledSolidWorksVersions();

        public bool PdmSettingsEnabled { get; }

        /// <summary>
        /// For example, a tier without PDM gives 10 and an enabled one gives 0; it is computed, not
        /// notified, and PdmSettingsEnabled never changes after construction.
        /// </summary>
        public int BlurRadius => PdmSettingsEnabled ? 0 : 10;

        #endregion

        #region Commands

        public ICommand BrowseBackupFolderCommand
        {
            get
            {
                return _browseBackupFolderCommand ??= new RelayCommand(() =>
                {
                    var dialog = new System.Windows.Forms.FolderBrowserDialog();
                    {
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // Cancelling the dialog leaves the stored folder unchanged.
                            Settings.BackupFolder = dialog.SelectedPath;
                        }
                    }
                });
            }
        }

        public ICommand SearchPdmVaultsCommand
        {
            get
            {
                // The command parameter is the window that owns the modal vault picker.
                return _searchPdmVaultsCommand ??= new RelayCommand<System.Windows.Window>((window) =>
                {
                    var pdmVaultSearchViewsWindow = new PdmVaultViewsWindow() { Owner = window };
                    pdmVaultSearchViewsWindow.ShowDialog();
                    // Only an explicit apply in the picker writes the chosen vault's name; closing
                    // without it keeps the old name.
                    if (pdmVaultSearchViewsWindow.ViewModel.ApplyChanges)
                    {
                        Settings.PdmVaultName = pdmVaultSearchViewsWindow.ViewModel.SelectedVaultView.VaultName;
                    }
                });
            }
        }

        public ICommand TestPdmConnectionCommand
        {
            get
            {
                // The can-execute check at the end keeps the test disabled until PDM is enabled
                // and both a vault name and a username are filled in.
                return _testPdmConnectionCommand ??= new RelayCommand(() =>
                {
                    var pdmVault = PdmVault.GetPdmVault();
                    // A null vault is reported as PDM not being installed.
                    if (pdmVault != null)
                    {
                        if (pdmVault.LoginEx(Settings.PdmUsername
                            , Settings.GetPdmPassword()
                            , Settings.PdmVaultName
                            , out var error))
                        {
                            WPFCustomMessageBox.CustomMessageBox.Show("Successfully connected to PDM"
                                , "Test PDM Connection"
                                , System.Windows.MessageBoxButton.OK
                                , System.Windows.MessageBoxImage.Information);
                        }
                        else
                        {
                            string message = error.Message;
                            // The error code is cast to int because the constant is a signed int
                            // value.
                            if ((int)error.ErrorCode == PdmNotSupportedErrorCode)
                            {
                                message = "The API is not supported in SOLIDWORKS PDM standard version";
                            }

                            // A blank message is reached only when the error itself carried no
                            // text, since the replacement above is never blank.
                            if (string.IsNullOrWhiteSpace(message))
                            {
                                message = "PDM connection failed. Unknown reason";
                            }

                            WPFCustomMessageBox.CustomMessageBox.Show(message
                                , "Test PDM Connection"
                                , System.Windows.MessageBoxButton.OK
                                , System.Windows.MessageBoxImage.Error);
                        }
                    }
                    else
                    {
                        WPFCustomMessageBox.CustomMessageBox.Show("PDM is not installed, connection cannot be tested"
                            , "Test PDM Connection"
                            , System.Windows.MessageBoxButton.OK
                            , System.Windows.MessageBoxImage.Error);
                    }
                }, () => Settings.PdmEnabled
                && !string.IsNullOrWhiteSpace(Settings.PdmVaultName)
                && !string.IsNullOrWhiteSpace(Settings.PdmUsername));
            }
        }

        public ICommand OpenHelpCommand
        {
            get
            {
                return _openHelpCommand ??= new RelayCommand(() =>
                {
                    HelpFileHelper.OpenHelp("Settings");
                });
            }
        }

        public ICommand OpenWebsiteCommand
        {
            get
            {
                return _openWebsiteCommand ??= new RelayCommand(() =>
                {
                    API.OpenWebsite();
                });
            }
        }

        #endregion
    }
}
