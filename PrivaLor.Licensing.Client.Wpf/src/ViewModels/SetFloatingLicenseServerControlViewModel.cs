/*
 * Backs the floating license server control: it prefills server and port from the saved
 * FloatingLicenseServerConfiguration, tests a server by checking out a license for ProductName,
 * and on success saves the server and port and passes the saved configuration to SuccessAction.
 * Failures land in ErrorMessage, and ConnectingToServer is true while an attempt runs.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Floating.Client;
using PrivaLor.WpfHelper;
using System.Windows.Input;

namespace PrivaLor.Licensing.Client.Wpf.ViewModels;

internal class SetFloatingLicenseServerControlViewModel : ViewModelBase
{
    private readonly IMachineIdentificationService _machineIdentificationService;
    private readonly ILogger<SetFloatingLicenseServerControlViewModel> _logger;

    private Action<FloatingLicenseServerConfiguration>? _successAction;
    private string _productName;
    private string _licenseServer;
    private int _portNumber;
    private string _errorMessage = string.Empty;
    private bool _connectingToServer;
    private ICommand? _connectToServerCommand;

    public SetFloatingLicenseServerControlViewModel()
    {
        var config = FloatingLicenseServerConfiguration.Load();
        // A blank saved server name leaves LicenseServer unset, which keeps the connect command
        // disabled; the saved port is copied unconditionally.
        if (!string.IsNullOrWhiteSpace(config.ServerName))
        {
            LicenseServer = config.ServerName;
        }

        PortNumber = config.PortNumber;

        // The ! assumes ServiceHolder.Services is filled and the service is registered; the
        // connect command uses this field with no null check.
        _machineIdentificationService = ServiceHolder.Services!.GetService<IMachineIdentificationService>()!;
        _logger = ServiceHolder.Services!.GetRequiredService<ILogger<SetFloatingLicenseServerControlViewModel>>()!;
    }

    public Action<FloatingLicenseServerConfiguration>? SuccessAction
    {
        get => _successAction;
        set => SetProperty(ref _successAction, value);
    }

    public string ProductName
    {
        get => _productName;
        set => SetProperty(ref _productName, value);
    }

    public string LicenseServer
    {
        get => _licenseServer;
        set => SetProperty(ref _licenseServer, value);
    }

    public int PortNumber
    {
        get => _portNumber;
        set => SetProperty(ref _portNumber, value);
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public bool ConnectingToServer
    {
        get => _connectingToServer;
        set => SetProperty(ref _connectingToServer, value);
    }

    /// <summary>
    /// Created on first access and cached. Enabled only with a non-blank server and a port from 0
    /// to 65535, e.g. 8080 enables it and 70000 does not.
    /// </summary>
    public ICommand ConnectToServerCommand => _connectToServerCommand ??= new RelayCommand(
        async () =>
        {
            ConnectingToServer = true;
            try
            {
                // The connection is tested by a real checkout request carrying this machine's
                // DeviceId; only a result with a license file counts as success.
                FloatingLicenseServerClient client = new(LicenseServer!, PortNumber, _machineIdentificationService);
                var request = new FloatingLicenseRequest(ProductName, _machineIdentificationService.DeviceId);
                var result = await client.CheckOutLicenseAsync(request);
                if (result.LicenseFile is not null)
                {
                    // The configuration is reloaded rather than built fresh, so any other stored
                    // settings are carried into the save alongside the new server and port.
                    var configuration = FloatingLicenseServerConfiguration.Load();
                    configuration.ServerName = LicenseServer!;
                    configuration.PortNumber = PortNumber;
                    configuration.Save();
                    SuccessAction?.Invoke(configuration);
                }
                else
                {
                    // On failure the result's string form becomes the message.
                    ErrorMessage = result.ToString();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An exception occurred connecting to a floating license server");

                ErrorMessage = ex.Message;
            }
            finally
            {
                ConnectingToServer = false;
                // Blank messages are replaced with null, e.g. an empty string becomes null.
                if (string.IsNullOrWhiteSpace(ErrorMessage))
                {
                    ErrorMessage = null;
                }
            }
        },
        () => !string.IsNullOrWhiteSpace(LicenseServer) && PortNumber >= 0 && PortNumber <= 65535);
}
