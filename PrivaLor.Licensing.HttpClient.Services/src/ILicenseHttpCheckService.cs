/*
 * Declares the asynchronous HTTP license operations: activate, refresh, return and update machine
 * identification. Each is keyed by a product license ID, returns a LicenseRequestHttp and accepts
 * an optional cancellation token.
 */
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrivaLor.Licensing.HttpClient.Services
{
    internal interface ILicenseHttpCheckService
    {
        Task<LicenseRequestHttp> Activate(Guid productLicenseId, CancellationToken cancellationToken = default);
        Task<LicenseRequestHttp> Refresh(Guid productLicenseId, bool useOldDeviceId = false, CancellationToken cancellationToken = default);
        Task<LicenseRequestHttp> Return(Guid productLicenseId, CancellationToken cancellationToken = default);
        Task<LicenseRequestHttp> UpdateMachineIdentification(Guid productLicenseId, CancellationToken cancellationToken = default);
    }
}
