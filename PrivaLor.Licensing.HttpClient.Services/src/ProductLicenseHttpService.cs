/*
 * Fetches one product license by id from the version 2 product-licenses endpoint, converts the
 * returned DTO into the model type and never hands back null.
 */
using PrivaLor.Licensing.HttpClient.Client;
using PrivaLor.Licensing.HttpClient.Extensions;
using PrivaLor.Licensing.HttpClient.Services.Extensions;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using System.Threading;
using System.Threading.Tasks;

namespace PrivaLor.Licensing.HttpClient.Services
{
    internal class ProductLicenseHttpService : IProductLicenseHttpService
    {
        private readonly CaldavioLicensingClient _caldavioLicensingClient;

        public ProductLicenseHttpService(CaldavioLicensingClient client)
        {
            _caldavioLicensingClient = client;
        }

        public async Task<ProductLicenseHttp> Get(System.Guid id, CancellationToken cancellationToken = default)
        {
            // The indexer on ProductLicenses puts the id in the request path, and the
            // request-configuration lambda adds the default response handler to this call's
            // options.
            var licenseDto = await _caldavioLicensingClient.Api.V2.ProductLicenses[id].GetAsync(p =>
            {
                p.Options.Add(ResponseHandlerOptionExtensions.DefaultResponseHandler());
            }, cancellationToken);

            var license = licenseDto?.FromDto();
            // A null DTO and a null conversion result both end here as an exception.
            if (license == null) { throw new System.Exception("Successfully obtaining the product license should never return null"); }
            return license;
        }
    }
}
