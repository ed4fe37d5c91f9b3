/*
 * Connects the locally stored license files with the licensing server's HTTP endpoints. Each
 * server call runs in a private Execute method that turns any exception into a logged ResponseCase
 * and wraps it in the matching response type, so callers receive failures as values rather than
 * exceptions. Refresh and activate replace the local copies for an id only after a successful
 * answer, while the DontWriteLocally variants return the server result without touching files. A
 * refresh rejected because the license is bound to another machine is retried by rebinding the
 * license to this one.
 */
using Microsoft.Extensions.Logging;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Exceptions;
using PrivaLor.Licensing.Core.Extensions;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Client.Models;
using PrivaLor.Licensing.HttpClient.Services.Enums;
using PrivaLor.Licensing.HttpClient.Services.Extensions;
using PrivaLor.Licensing.HttpClient.Services.Models;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using PrivaLor.Licensing.HttpClient.Services.Services.LicenseHttpCheck;
using System;
using System.Linq;
using System.Threading.Tasks;
using Standard.Licensing;
using Standard.Licensing.Validation;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using LicenseRequestResponse = PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.LicenseRequestResponse;

namespace PrivaLor.Licensing.HttpClient.Services.Services;

internal class ProductLicenseService : IProductLicenseService
{
    private readonly ILicenseHttpCheckService _licenseHttpCheckService;
    private readonly ILicenseFileService _licenseFileService;
    private readonly IProductLicenseHttpService _productLicenseHttpService;
    private readonly IAdditionalAttributeHttpService _additionalAttributeHttpService;
    private readonly IMachineIdentificationService _machineIdentificationService;
    private readonly ILogger<ProductLicenseService> _logger;

    public ProductLicenseService(ILicenseHttpCheckService licenseHttpCheckService, ILicenseFileService licenseFileService, IProductLicenseHttpService productLicenseHttpService, IAdditionalAttributeHttpService additionalAttributeHttpService, IMachineIdentificationService machineIdentificationService, ILogger<ProductLicenseService> logger)
    {
        _licenseHttpCheckService = licenseHttpCheckService;
        _licenseFileService = licenseFileService;
        _productLicenseHttpService = productLicenseHttpService;
        _additionalAttributeHttpService = additionalAttributeHttpService;
        _machineIdentificationService = machineIdentificationService;
        _logger = logger;
    }

    public async Task<IEnumerable<ILicenseFile>> GetLocalLicenses()
    {
        IDictionary<string, License> licenses = await _licenseFileService.ReadAllLicenses();
        // Select is deferred, so FromLicense runs again each time the result is enumerated; the
        // dictionary keys are not used.
        return licenses.Values.Select(l => l.FromLicense());
    }

    public async Task<ILicenseFile?> GetLocalLicense(Guid id)
    {
        IDictionary<string, License> licenses = await _licenseFileService.ReadAllLicenses();
        // Returns null when no stored license has this id, and the first match when several do.
        return licenses.Values.Select(l => l.FromLicense()).FirstOrDefault(l => l.Id == id);
    }

    /// <summary>
    /// A failed details call returns its server response directly. Otherwise each additional
    /// attribute is fetched in turn, and any that fail or come back null are left out without
    /// failing the whole call.
    /// </summary>
    public async Task<LicenseServerResponse> GetServerLicense(Guid id)
    {
        LicenseDetailsResponse licenseDetailsResponse = await ExecuteGetServerLicense(id);
        if (!licenseDetailsResponse.IsSuccessCode)
        {
            return licenseDetailsResponse.ServerResponse;
        }

        List<ProductLicenseAttributeHttp> productLicenseAttributes = new List<ProductLicenseAttributeHttp>();
        foreach (int ProductLicenseAdditonalAttributeId in licenseDetailsResponse.Content.ProductLicenseAdditonalAttributeIds)
        {
            AdditionalAttributeResponse? additionalAttributeResponse = await ExecuteGetAdditionalAttribute(ProductLicenseAdditonalAttributeId);
            if (additionalAttributeResponse != null && additionalAttributeResponse.IsSuccessCode)
            {
                productLicenseAttributes.Add(additionalAttributeResponse.Content);
            }
        }

        return LicenseServerResponse.FromLicenseHttp(licenseDetailsResponse.Content, productLicenseAttributes);
    }

    private async Task<LicenseDetailsResponse> ExecuteGetServerLicense(Guid id)
    {
        try
        {
            return LicenseDetailsResponse.FromLicense(await _productLicenseHttpService.Get(id));
        }
        catch (Exception ex)
        {
            // The ResponseCase from HandleCommonCatches supplies the failure in this method's
            // return type.
            return HandleCommonCatches(ex).LicenseDetailsResponse;
        }
    }

    private async Task<AdditionalAttributeResponse?> ExecuteGetAdditionalAttribute(int id)
    {
        try
        {
            return AdditionalAttributeResponse.FromAttribute(await _additionalAttributeHttpService.Get(id));
        }
        catch (Exception ex)
        {
            return HandleCommonCatches(ex).AdditionalAttributeResponse;
        }
    }



    public async Task<LicenseRequestResponse> RefreshLicenseById(Guid id)
    {
        var licenseInformation = await ExecuteRefreshLicenseById(id);
        if (!licenseInformation.IsSuccessCode)
        {
            return licenseInformation;
        }

        // Local files change only after a successful refresh: copies stored for this id are
        // deleted, then the license from the response is written.
        await _licenseFileService.DeleteLocalCopies(id);
        await _licenseFileService.WriteNewLicense(licenseInformation.Content.License);
        return licenseInformation;
    }

    public async Task<LicenseRequestResponse> RefreshLicenseByIdDontWriteLocally(Guid id)
    {
        return await ExecuteRefreshLicenseById(id);
    }

    private async Task<LicenseRequestResponse> ExecuteRefreshLicenseById(Guid id)
    {
        try
        {
            return LicenseRequestResponse.FromLicense(await _licenseHttpCheckService.Refresh(id, false, CancellationToken.None));
        }
        catch (BadRequestLicenseRequestException ex)
        {
            LicenseRequestResponse licenseChainResponse;
            // Only a bad request for a license bound to a different machine leads to rebinding;
            // other bad requests and every other exception go through the common handler.
            if (ex.LicenseRequestErrorCode == Core.Enums.LicenseRequestErrorCode.LicenseBoundToDifferentMachine)
            {
                licenseChainResponse = await ExecuteUpdateMachineIdentification(id);
            }
            else
            {
                licenseChainResponse = HandleCommonCatches(ex).LicenseRequestResponse;
            }

            return licenseChainResponse;
        }
        catch (Exception ex)
        {
            return HandleCommonCatches(ex).LicenseRequestResponse;
        }
    }

    /// <summary>
    /// Sends the caller's device id and machine name to the server, with no rebinding retry and
    /// nothing written locally.
    /// </summary>
    public async Task<LicenseRequestResponse> ForceRefreshForIdDontWriteLocally(Guid id, string deviceId, string machineName)
    {
        return await ExecuteForceRefreshForId(id, deviceId, machineName);
    }

    private async Task<LicenseRequestResponse> ExecuteForceRefreshForId(Guid id, string deviceId, string machineName)
    {
        try
        {
            return LicenseRequestResponse.FromLicense(await _licenseHttpCheckService.ForceRefreshForId(id, deviceId, machineName));
        }
        catch (Exception ex)
        {
            return HandleCommonCatches(ex).LicenseRequestResponse;
        }
    }

    private async Task<LicenseRequestResponse> ExecuteUpdateMachineIdentification(Guid id)
    {
        try
        {
            // The result of this Refresh call is discarded. If it throws, its failure is returned
            // and the machine identification update is skipped.
            await _licenseHttpCheckService.Refresh(id, true, CancellationToken.None);
        }
        catch (Exception ex)
        {
            return HandleCommonCatches(ex).LicenseRequestResponse;
        }

        try
        {
            // The license returned by the update becomes the refresh result, so RefreshLicenseById
            // treats it as a successful refresh and writes it locally.
            return LicenseRequestResponse.FromLicense(await _licenseHttpCheckService.UpdateMachineIdentification(id, CancellationToken.None));
        }
        catch (Exception ex)
        {
            return HandleCommonCatches(ex).LicenseRequestResponse;
        }
    }

    public async Task<LicenseRequestResponse> ActivateLicenseById(Guid id)
    {
        var licenseInformation = await ExecuteActivateLicenseById(id);
        if (!licenseInformation.IsSuccessCode)
        {
            return licenseInformation;
        }

        // As with a refresh, files are replaced only after a successful activation.
        await _licenseFileService.DeleteLocalCopies(id);
        await _licenseFileService.WriteNewLicense(licenseInformation.Content.License);
        return licenseInformation;
    }

    public async Task<LicenseRequestResponse> ActivateLicenseByIdDontWriteLocally(Guid id)
    {
        return await ExecuteActivateLicenseById(id);
    }

    private async Task<LicenseRequestResponse> ExecuteActivateLicenseById(Guid id)
    {
        try
        {
            return LicenseRequestResponse.FromLicense(await _licenseHttpCheckService.Activate(id, CancellationToken.None));
        }
        catch (Exception ex)
        {
            return HandleCommonCatches(ex).LicenseRequestResponse;
        }
    }

    public async Task<LicenseRequestResponseWithDetails> ActivateLicenseByIdDontWriteLocallyReturnDetails(Guid id)
    {
        return await ExecuteActivateLicenseByIdReturnDetails(id);
    }

    private async Task<LicenseRequestResponseWithDetails> ExecuteActivateLicenseByIdReturnDetails(Guid id)
    {
        try
        {
            // Uses the same Activate call, but wraps the result and any failure in the detailed
            // response type.
            return LicenseRequestResponseWithDetails.FromLicense(await _licenseHttpCheckService.Activate(id, CancellationToken.None));
        }
        catch (Exception ex)
        {
            return HandleCommonCatches(ex).LicenseRequestResponseDetailed;
        }
    }

    public async Task<ResponseCase> ReturnLicenseById(Guid id)
    {
        var licenseReturned = await ExecuteReturnLicenseById(id);
        // NotActivated is treated as returned for local cleanup, so its files are deleted, yet
        // that code is still what the caller receives. Any other failure leaves the files in
        // place.
        if (!licenseReturned.IsSuccessCode && licenseReturned.Code != ResponseCode.NotActivated)
        {
            return licenseReturned;
        }

        await _licenseFileService.DeleteLocalCopies(id);
        return licenseReturned;
    }

    private async Task<ResponseCase> ExecuteReturnLicenseById(Guid id)
    {
        try
        {
            await _licenseHttpCheckService.Return(id, CancellationToken.None);
            // Return yields no content, so a call that does not throw counts as success.
            return ResponseCase.Success;
        }
        catch (Exception ex)
        {
            return HandleCommonCatches(ex);
        }
    }

    public string ActivationRequestAsJson(Guid id)
    {
        // Builds an activation request body for the id from this machine's identification and
        // serializes it to JSON without any HTTP call.
        LicenseRequestPost licenseRequestPost = LicenseRequestExtensions.CreateLicenseRequestPost(Core.Enums.LicenseRequestTypeClient.Activate, id, _machineIdentificationService);
        return JsonSerializer.Serialize(licenseRequestPost);
    }

    /// <summary>
    /// Every Execute method sends its exceptions here, so each one is logged before the extension
    /// maps it to a ResponseCase.
    /// </summary>
    private ResponseCase HandleCommonCatches(Exception ex)
    {
        _logger.LogError(ex, "Exception caught from performing HTTP request");
        return ex.HandleCommonCatches();
    }

}
