/*
 * Fetches one product license attribute over HTTP by integer id, with optional cancellation.
 */
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

namespace PrivaLor.Licensing.HttpClient.Services;

internal interface IAdditionalAttributeHttpService
{
    Task<ProductLicenseAttributeHttp> Get(int id, CancellationToken cancellationToken = default);
}
