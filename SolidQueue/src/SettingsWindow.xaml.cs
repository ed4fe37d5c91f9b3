/*
 * Edits application settings for a tier: the window fills its password box from the stored PDM
 * password and encrypts each change back into the settings. On close it saves the settings only
 * when they have no validation error, and a failed save is reported to the user.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SolidQueue
{
    using MahApps.Metro.Controls;
    using WPFCustomMessageBox;

    public partial class SettingsWindow : MetroWindow
    {
        internal SettingsViewModel ViewModel { get; }

        public SettingsWindow(SolidQueueTierE tier)
        {
            InitializeComponent();
            ViewModel = new SettingsViewModel(tier);
            DataContext = ViewModel;

            // PasswordBox.Password is not a dependency property, so the stored password is set
            // here in code instead of through a binding.
            this.PdmPasswordBox.Password = ViewModel.Settings.GetPdmPassword();
        }

        /// <summary>
        /// When an error is present, the dialog's OK button ("Fix Issues") keeps the window open;
        /// only "Discard Changes" (Cancel) lets it close, and OnClosed then skips saving because
        /// the error is still set.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ViewModel.Settings.Error) &&
                CustomMessageBox.ShowOKCancel("The selected settings are not valid and will not be saved.", "Invalid Settings", "Fix Issues", "Discard Changes", MessageBoxImage.Exclamation) != MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(ViewModel.Settings.Error))
            {
                // SaveSettings reports failure through its return value and puts the reason in
                // msg, which is shown to the user.
                var saved = ViewModel.Settings.SaveSettings(out var msg);

                if (!saved)
                {
                    CustomMessageBox.Show(msg, "Settings not saved", icon: MessageBoxImage.Error);
                }
            }
        }

        private void MetroWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                HelpFileHelper.OpenHelp("Settings");
            }
        }

        /// <summary>
        /// An empty password is stored as null rather than encrypted; any other value is encrypted
        /// with the settings' key, so the settings hold only the encrypted form.
        /// </summary>
        private void PdmPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var password = ((System.Windows.Controls.PasswordBox)sender).Password;
            ViewModel.Settings.EncryptedPdmPassword = string.IsNullOrEmpty(password)
                ? null
                : AESThenHMAC.SimpleEncryptWithPassword(password, Settings.PdmPasswordEncryptionKey, null);
        }
    }
}
