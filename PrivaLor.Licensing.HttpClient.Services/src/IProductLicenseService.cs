/*
 * Public operations on product licenses keyed by Guid: read stored license files, fetch the
 * server's view, and activate, refresh or return a license. Return yields only a ResponseCase,
 * while ActivationRequestAsJson is synchronous and produces a string. Most DontWriteLocally
 * variants return a LicenseRequestResponse, one returns it with details, and the ForceRefresh
 * variant takes the device id and machine name from the caller.
 */
using Microsoft.Extensions.Logging;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Enums;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using Standard.Licensing;
using System.Text.Json;
using PrivaLor.Licensing.HttpClient.Services.Extensions;

namespace PrivaLor.Licensing.HttpClient.Services;

public interface IProductLicenseService
{
    Task<ILicenseFile> GetLocalLicense(Guid id);

    Task<IEnumerable<ILicenseFile>> GetLocalLicenses();

    
    Task<LicenseServerResponse> GetServerLicense(Guid id);

    Task<LicenseRequestResponse> ActivateLicenseById(Guid id);

    Task<LicenseRequestResponse> RefreshLicenseById(Guid id);

    Task<ResponseCase> ReturnLicenseById(Guid id);

    string ActivationRequestAsJson(Guid id);

    Task<LicenseRequestResponse> RefreshLicenseByIdDontWriteLocally(Guid id);
    Task<LicenseRequestResponse> ActivateLicenseByIdDontWriteLocally(Guid id);
    Task<LicenseRequestResponse> ForceRefreshForIdDontWriteLocally(Guid id, string deviceId, string machineName);
    Task<LicenseRequestResponseWithDetails> ActivateLicenseByIdDontWriteLocallyReturnDetails(Guid id);
}
