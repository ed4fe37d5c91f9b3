/*
 * Internal contract for license server operations on a single product license Guid, each returning
 * LicenseRequestHttp and accepting an optional CancellationToken.
 */
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

namespace PrivaLor.Licensing.HttpClient.Services.Services.LicenseHttpCheck;

/// <summary>
/// This is used to obtain license over HTTP using all the generated C# Client Code
/// </summary>
internal interface ILicenseHttpCheckService
{
    Task<LicenseRequestHttp> Activate(Guid productLicenseId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike Refresh, which only has the useOldDeviceId flag, this takes the device id and machine
    /// name from the caller.
    /// </summary>
    Task<LicenseRequestHttp> ForceRefreshForId(
        Guid productLicenseId, string deviceId, string machineName, CancellationToken cancellationToken = default);

    Task<LicenseRequestHttp> Refresh(Guid productLicenseId, bool useOldDeviceId = false,
        CancellationToken cancellationToken = default);

    Task<LicenseRequestHttp> Return(Guid productLicenseId, CancellationToken cancellationToken = default);

    Task<LicenseRequestHttp> UpdateMachineIdentification(Guid productLicenseId,
        CancellationToken cancellationToken = default);
}
