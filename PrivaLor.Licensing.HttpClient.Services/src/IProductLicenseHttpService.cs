using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

namespace PrivaLor.Licensing.HttpClient.Services;

internal interface IProductLicenseHttpService
{
    /// <summary>
    /// Fetches the product licence with the given id as the server holds it.
    /// </summary>
    Task<ProductLicenseHttp> Get(Guid id, CancellationToken cancellationToken = default);
}
