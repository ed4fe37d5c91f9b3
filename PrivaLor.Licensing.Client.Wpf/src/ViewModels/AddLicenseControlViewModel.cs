/*
 * Drives the add-license control: it holds the typed license key, runs online activation or writes
 * a manual activation request file, and reports through ErrorMessage, AddingLicense and the host's
 * callbacks. Services come from the static ServiceHolder when the view model is constructed.
 * Online activation checks the local store first, then either refreshes an existing license or
 * runs the optional PreActivationFunc gate, a server-and-local existence check, and activation.
 * Both commands set AddingLicense for their whole run and are enabled only while LicenseKey parses
 * as a GUID.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using Microsoft.Win32;
using PrivaLor.WpfHelper;
using Standard.Licensing;
using System.Windows.Input;
using PrivaLor.Licensing.Core.Extensions;

namespace PrivaLor.Licensing.Client.Wpf.ViewModels;

internal class AddLicenseControlViewModel : ViewModelBase
{
    private readonly IProductLicenseService? _productlicenseService;
    private readonly IMachineIdentificationService? _machineIdentificationService;
    private readonly ILogger<AddLicenseControlViewModel> _logger;

    private Action<ILicenseFile>? _successAction;
    private Func<Guid, Task<(bool AllowActivation, string ErrorMessage)>>? _preActivationFunc;
    private string _errorMessage = string.Empty;
    private string? _licenseKey;
    private bool _addingLicense;
    private ICommand? _addLicenseCommand;
    private ICommand? _manualRequestCommand;
    public AddLicenseControlViewModel()
    {
        // GetService yields null for an unregistered service; the commands dereference the license
        // service with ! inside their try blocks, so a missing registration ends up as an
        // exception message in ErrorMessage.
        _productlicenseService = ServiceHolder.Services?.GetService<IProductLicenseService>();
        _machineIdentificationService = ServiceHolder.Services?.GetService<IMachineIdentificationService>();
        // Unlike the lines above, this throws if ServiceHolder.Services is null or has no logger,
        // so the holder has to be filled before the control is created.
        _logger = ServiceHolder.Services!.GetRequiredService<ILogger<AddLicenseControlViewModel>>()!;
    }

    public Action<ILicenseFile>? SuccessAction
    {
        get => _successAction;
        set => SetProperty(ref _successAction, value);
    }

    public Func<Guid, Task<(bool AllowActivation, string ErrorMessage)>>? PreActivationFunc
    {
        get => _preActivationFunc;
        set => SetProperty(ref _preActivationFunc, value);
    }

    public string? LicenseKey
    {
        get => _licenseKey;
        set
        {
            // Editing the key clears any earlier error message.
            SetProperty(ref _licenseKey, value);
            ErrorMessage = string.Empty;
        }
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public bool AddingLicense
    {
        get => _addingLicense;
        set => SetProperty(ref _addingLicense, value);
    }

    /// <summary>
    /// Succeeds only when the server answers the lookup with a success code and the local store
    /// returns no entry for that id; otherwise the tuple carries the server's response case name or
    /// a fixed message.
    /// </summary>
    public async Task<(bool Success, string ErrorMessage)> CheckLicenseExistsOnServerAndNotOnMachine(Guid licenseId)
    {
        var productLicense = await _productlicenseService!.GetServerLicense(licenseId);
        if (!productLicense.IsSuccessCode)
        {
            return (false, productLicense.ResponseCase.ToString());
        }

        var localLicense = await _productlicenseService.GetLocalLicense(licenseId);
        if (localLicense != null)
        {
            return (false, "A license for this product already exists. The current license must be returned before you can activate a new license.");
        }

        return (true, string.Empty);
    }

    /// <summary>
    /// Created on first access and cached in the field. Can-execute: a key such as "abc" disables
    /// the command, while a well-formed GUID string such as 3f2504e0-4f89-11d3-9a0c-0305e82c3301
    /// enables it.
    /// </summary>
    public ICommand AddLicenseCommand => _addLicenseCommand ??= new RelayCommand(
        async () =>
        {
            AddingLicense = true;
            try
            {
                // A key that does not parse leaves everything unchanged; the can-execute check
                // normally keeps the command disabled in that case.
                if (Guid.TryParse(LicenseKey, out Guid licenseId))
                {
                    // If we have an existing license for this, try to ensure server is srtill activated
                    var localLicense = await _productlicenseService!.GetLocalLicense(licenseId);
                    // A stored entry counts here only when it carries a License; an entry with a
                    // null License falls to the activation branch, where the existence check fails
                    // if GetLocalLicense returns a non-null entry.
                    if (localLicense?.License != null)
                    {
                        // A license already valid on this machine means nothing to do; an invalid
                        // stored license is refreshed from the server instead of being activated
                        // anew.
                        if (localLicense.License.ValidateLicense(_machineIdentificationService).IsValid)
                        {
                            ErrorMessage = "This license is already activated on your machine";
                        }
                        else
                        {
                            var activationResult = await _productlicenseService.RefreshLicenseById(licenseId);
                            if (activationResult.IsSuccessCode)
                            {
                                SuccessAction?.Invoke(activationResult.Content);
                            }
                            else
                            {
                                ErrorMessage = activationResult.ResponseCase.ToString();
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // The host's gate runs before any server call; returning inside the
                            // try still runs the outer finally, so AddingLicense is reset.
                            if (PreActivationFunc != null)
                            {
                                var preActivation = await PreActivationFunc(licenseId);
                                if (!preActivation.AllowActivation)
                                {
                                    ErrorMessage = preActivation.ErrorMessage;
                                    return;
                                }
                            }

                            // ConfigureAwait(true) keeps the continuation on the captured UI
                            // context, where the ErrorMessage and SuccessAction updates below run.
                            var checkResult = await CheckLicenseExistsOnServerAndNotOnMachine(licenseId).ConfigureAwait(true);
                            if (checkResult.Success)
                            {
                                var activationResult = await _productlicenseService.ActivateLicenseById(licenseId);
                                if (!activationResult.IsSuccessCode)
                                {
                                    ErrorMessage = activationResult.ResponseCase.ToString();
                                }
                                else
                                {
                                    SuccessAction?.Invoke(activationResult.Content);
                                }
                            }
                            else
                            {
                                ErrorMessage = checkResult.ErrorMessage;
                            }
                        }
                        catch (Exception ex)
                        {
                            // This inner catch shows the message without logging it, unlike the
                            // outer catch.
                            ErrorMessage = ex.Message;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An exception occurred activating a license");
                ErrorMessage = ex.Message;
            }
            finally
            {
                AddingLicense = false;
            }
        },
        () => Guid.TryParse(LicenseKey, out Guid _)
    );

    /// <summary>
    /// Cached command whose parameter is a callback from the binding; it writes an offline
    /// activation request for the key to a user-chosen .licrqt file and then calls that callback
    /// with null rather than a license.
    /// </summary>
    public ICommand ManualRequestCommand => _manualRequestCommand ??= new RelayCommand<Action<License?>>(
        async (Action<License?> successAction) =>
        {
            AddingLicense = true;
            try
            {
                if (Guid.TryParse(LicenseKey, out Guid licenseId))
                {
                    // If we have an existing license for this, try to ensure server is srtill activated
                    var localLicense = await _productlicenseService!.GetLocalLicense(licenseId);
                    // Any stored entry is validated here, and only a license already valid on this
                    // machine stops the request; an invalid one still gets a request file.
                    if (localLicense is not null)
                    {
                        if (localLicense.License.ValidateLicense(_machineIdentificationService).IsValid)
                        {
                            ErrorMessage = "This license is already activated on your machine";
                            return;
                        }
                    }

                    SaveFileDialog saveFileDialog = new()
                    {
                        Title = "Save License Request File",
                        AddExtension = true,
                        Filter = "License Request (*.licrqt)|*.licrqt"
                    };

                    // ShowDialog returns a nullable bool, so cancel or close (false or null) skips
                    // both the write and the callback.
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        // The JSON request is built only after a file is chosen and written to
                        // that path, replacing an existing file of the same name.
                        string contents = _productlicenseService!.ActivationRequestAsJson(licenseId);
                        using (StreamWriter sw = new(saveFileDialog.FileName))
                        {
                            sw.Write(contents);
                        }
                        successAction?.Invoke(null);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An exception occurred generating a manual request file");
                ErrorMessage = ex.Message;
            }
            finally
            {
                AddingLicense = false;
            }
        },
        (Action<License?> successAction) => Guid.TryParse(LicenseKey, out Guid _)
    );
}
