/*
 * Backs an About window with version, build date, license tier, device identifier and the shared
 * UpdateChecker, plus commands the view binds to. The constructor starts a background fetch of the
 * latest version only when none is known yet, so later windows reuse an earlier result. Each
 * command is created on first read and cached in its field, so every binding gets the same
 * instance. The enabled state of the check and update commands reads UpdateChecker's flags, and
 * changing the license first guards against losing unsaved project work.
 */
using PrivaLor.Licensing.Client;
using PrivaLor.Licensing.Core;
using PrivaLor.WpfHelper;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace SolidQueue
{
    internal class AboutWindowViewModel
    {
        ICommand _openWebsiteCommand;
        ICommand _copyDeviceIdCommand;
        ICommand _checkForUpdatesCommand;
        ICommand _updateCommand;
        ICommand _changeLicenseCommand;

        public AboutWindowViewModel(SolidQueueTierE tier, UpdateChecker updateChecker)
        {
            Tier = tier;

            UpdateChecker = updateChecker;
            // LatestVersion stays null until a fetch parses a ProductVersion line, so an earlier
            // failed check leads to a new attempt here; the task is not awaited, so the
            // constructor returns at once.
            if (UpdateChecker.LatestVersion == null)
            {
                Task.Run(async () => await UpdateChecker.GetLatestVersionAsync());
            }
        }

        public string Version
        {
            get => Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public string BuildDate
        {
            // The build date comes from the assembly file's last write time on disk.
            get => new FileInfo(Assembly.GetExecutingAssembly().Location).LastWriteTime.ToString("dnn MMM yyyy", true);
        }

        public SolidQueueTierE Tier { get; }

        public UpdateChecker UpdateChecker { get; }

        public string DeviceId
        {
            // A new identification service is created on each read of this property.
            get => new MachineIdentificationService().DeviceId;
        }

        public ICommand OpenWebsiteCommand
        {
            // The command parameter is the address to open; UseShellExecute lets the shell pass it
            // to its default handler.
            get => _openWebsiteCommand ??= new RelayCommand<string>(
                url => Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }));
        }

        public ICommand CopyDeviceIdCommand
        {
            get => _copyDeviceIdCommand ??= new RelayCommand(
                () => Clipboard.SetText(DeviceId));
        }

        public ICommand CheckForUpdatesCommand
        {
            get => _checkForUpdatesCommand ??= new RelayCommand(
                () => Task.Run(async () => await UpdateChecker.GetLatestVersionAsync()),
                () => !UpdateChecker.CheckingForUpdates);
        }

        public ICommand UpdateCommand
        {
            get => _updateCommand ??= new RelayCommand(
                () => UpdateChecker.Update(),
                () => UpdateChecker.UpdateAvailable);
        }

        public ICommand ChangeLicenseCommand
        {
            get => _changeLicenseCommand ??= new RelayCommand<Window>(
                execute =>
                {
                    // The warning appears only when the active project has unsaved changes, and
                    // any answer other than OK stops before the transfer window opens.
                    if (API.ActiveProjectHasUnsavedChanges(Tier))
                    {
                        if (WPFCustomMessageBox.CustomMessageBox.ShowOKCancel($"Changing your license will cause SOLIDQ to be restarted.{Environment.NewLine}{Environment.NewLine}There are unsaved changes that will be lost.",
                            "Change License", "Change License", "Cancel", MessageBoxImage.Warning) != MessageBoxResult.OK)
                        {
                            return;
                        }
                    }

                    var transferLicenseWindow = new TransferLicenseWindow();
                    // The command parameter becomes the owner, so the dialog stays modal to that
                    // window.
                    transferLicenseWindow.Owner = execute;
                    transferLicenseWindow.ShowDialog();
                },
                canExecute =>
                {
                    // Enabled only when the available license file reports IsFixed; each
                    // evaluation waits synchronously on a fresh license lookup.
                    var applicationLicensing = new ApplicationLicensing();
                    var checkResults = applicationLicensing.CheckForAvailableLicenseAsync(Program.LicensedProductName).Result.LicenseFile;
                    return checkResults.IsFixed();
                });
        }
    }
}
