/*
 * Sends license requests to the licensing API and converts the responses to the service model:
 * refresh, forced refresh for a given device, activate, return and machine identification update.
 * Each method builds a request body with LicenseRequestExtensions from the product license id and
 * the machine identification service. It posts the body with the license request response handler
 * option and the caller's cancellation token. It then checks that the response's request type
 * matches the operation. Refresh and activate also require an XML license in the response, while
 * return and the machine identification update accept a response without one. A null response or
 * any mismatch throws a general exception naming the type received.
 */
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Exceptions;
using PrivaLor.Licensing.HttpClient.Client;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.LicenseRequests;
using PrivaLor.Licensing.HttpClient.Client.Models;
using PrivaLor.Licensing.HttpClient.Extensions;
using PrivaLor.Licensing.HttpClient.Services.Extensions;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using PrivaLor.Licensing.HttpClient.Services.Services.LicenseHttpCheck;

namespace PrivaLor.Licensing.HttpClient.Services;

internal class LicenseHttpCheckService : ILicenseHttpCheckService
{
    private readonly CaldavioLicensingClient _caldavioLicensingClient;

    private readonly IMachineIdentificationService _machineIdentificationService;

    public LicenseHttpCheckService(CaldavioLicensingClient client, IMachineIdentificationService machineIdentificationService)
    {
        _caldavioLicensingClient = client;

        _machineIdentificationService = machineIdentificationService;
    }
   
    public async Task<LicenseRequestHttp> Refresh(Guid productLicenseId, bool useOldDeviceId = false, CancellationToken cancellationToken = default)
    {
        // Asking for the old device id when the old-method id is null or blank throws
        // BadRequestLicenseRequestException with NoPreviousDeviceIdForClient before any network
        // call.
        if(useOldDeviceId && string.IsNullOrWhiteSpace(_machineIdentificationService.DeviceIdWithSystemDriveSerialOldMethod))
        {
            throw new BadRequestLicenseRequestException(LicenseRequestErrorCode.NoPreviousDeviceIdForClient);
        }
        var licenseRequest = LicenseRequestExtensions.CreateLicenseRequestPost(LicenseRequestTypeClient.Refresh, productLicenseId, _machineIdentificationService, useOldDeviceId);
        var result = await _caldavioLicensingClient.Api.V2.LicenseRequests.PostAsync(licenseRequest, p => p.Options.Add(ResponseHandlerOptionExtensions.LicenseRequestHandler()), cancellationToken);

        // A null result fails both tests, because a null request type never equals an int, so it
        // falls through to the exception.
        if(result?.XmlLicense is not null && result?.LicenseRequest?.Attributes?.RequestType == (int)LicenseRequestType.Refresh)
        {
            return result.FromDto();
        }
        else
        {
            // The cast to a nullable enum prints the enum name. For example, an Activate response
            // to a refresh gives "Unexpected LicenseRequestType of Activate", and a null type
            // leaves the name blank.
            throw new Exception($"Unexpected {nameof(LicenseRequestType)} of {(LicenseRequestType?)result?.LicenseRequest?.Attributes?.RequestType}");
        }
    }
    
    /// <summary>
    /// The device id and machine name come from the caller rather than from the machine
    /// identification service. The response must still be a Refresh that carries an XML license.
    /// </summary>
    public async Task<LicenseRequestHttp> ForceRefreshForId(Guid productLicenseId, string deviceId, string machineName, CancellationToken cancellationToken = default)
    {
        var licenseRequest = LicenseRequestExtensions.CreateForcedRefreshForDevice(productLicenseId, deviceId, machineName);
        var result = await _caldavioLicensingClient.Api.V2.LicenseRequests.PostAsync(licenseRequest,p => p.Options.Add(ResponseHandlerOptionExtensions.LicenseRequestHandler()), cancellationToken);

        if(result?.XmlLicense is not null && result?.LicenseRequest?.Attributes?.RequestType == (int)LicenseRequestType.Refresh)
        {
            return result.FromDto();
        }
        else
        {
            throw new Exception($"Unexpected {nameof(LicenseRequestType)} of {(LicenseRequestType?)result?.LicenseRequest?.Attributes?.RequestType}");
        }
    }

    public async Task<LicenseRequestHttp> Activate(Guid productLicenseId, CancellationToken cancellationToken = default)
    {
        var licenseRequest = LicenseRequestExtensions.CreateLicenseRequestPost(LicenseRequestTypeClient.Activate, productLicenseId, _machineIdentificationService);

        var result = await _caldavioLicensingClient.Api.V2.LicenseRequests.PostAsync(licenseRequest, p => p.Options.Add(ResponseHandlerOptionExtensions.LicenseRequestHandler()), cancellationToken);

        if(result?.XmlLicense is not null && result?.LicenseRequest?.Attributes?.RequestType == (int)LicenseRequestType.Activate)
        {
            return result.FromDto();
        }
        else
        {
            throw new Exception($"Unexpected {nameof(LicenseRequestType)} of {(LicenseRequestType?)result?.LicenseRequest?.Attributes?.RequestType}");
        }
    }
    /// <summary>
    /// Builds, posts and checks the request exactly as Activate does and returns the same converted
    /// response.
    /// </summary>
    public async Task<LicenseRequestHttp> ActivateReturnDetails(Guid productLicenseId, CancellationToken cancellationToken = default)
    {
        var licenseRequest = LicenseRequestExtensions.CreateLicenseRequestPost(LicenseRequestTypeClient.Activate, productLicenseId, _machineIdentificationService);

        var result = await _caldavioLicensingClient.Api.V2.LicenseRequests.PostAsync(licenseRequest, p => p.Options.Add(ResponseHandlerOptionExtensions.LicenseRequestHandler()), cancellationToken);

        if(result?.XmlLicense is not null && result?.LicenseRequest?.Attributes?.RequestType == (int)LicenseRequestType.Activate)
        {
            return result.FromDto();
        }
        else
        {
            throw new Exception($"Unexpected {nameof(LicenseRequestType)} of {(LicenseRequestType?)result?.LicenseRequest?.Attributes?.RequestType}");
        }
    }

    public async Task<LicenseRequestHttp> Return(Guid productLicenseId, CancellationToken cancellationToken = default)
    {
        var licenseRequest = LicenseRequestExtensions.CreateLicenseRequestPost(LicenseRequestTypeClient.Return, productLicenseId, _machineIdentificationService);

        var result = await _caldavioLicensingClient.Api.V2.LicenseRequests.PostAsync(licenseRequest,p => p.Options.Add(ResponseHandlerOptionExtensions.LicenseRequestHandler()), cancellationToken);

        // There is no XML license check here, so a Return response without a license still
        // converts and returns.
        if(result?.LicenseRequest?.Attributes?.RequestType == (int)LicenseRequestType.Return)
        {
            return result.FromDto();
        }
        else
        {
            throw new Exception($"Unexpected {nameof(LicenseRequestType)} of {(LicenseRequestType?)result?.LicenseRequest?.Attributes?.RequestType}");
        }
    }

    public async Task<LicenseRequestHttp> UpdateMachineIdentification(Guid productLicenseId, CancellationToken cancellationToken = default)
    {
        // Passes true in the position Refresh fills with useOldDeviceId, without Refresh's
        // blank-id guard. AddUpdateMachineIdenfitication then adds the machine identification
        // details to the request body.
        var licenseRequest = LicenseRequestExtensions.CreateLicenseRequestPost(LicenseRequestTypeClient.UpdateMachineIdentification, productLicenseId, _machineIdentificationService, true).AddUpdateMachineIdenfitication(_machineIdentificationService);

        var result = await _caldavioLicensingClient.Api.V2.LicenseRequests.PostAsync(licenseRequest,p => p.Options.Add(ResponseHandlerOptionExtensions.LicenseRequestHandler()), cancellationToken);

        // Only the request type is checked, so a response without an XML license is accepted.
        if(result?.LicenseRequest?.Attributes?.RequestType == (int)LicenseRequestType.UpdateMachineIdentification )
        {
            return result.FromDto();
        }
        else
        {
            throw new Exception($"Unexpected {nameof(LicenseRequestType)} of {(LicenseRequestType?)result?.LicenseRequest?.Attributes?.RequestType}");
        }
    }
}
