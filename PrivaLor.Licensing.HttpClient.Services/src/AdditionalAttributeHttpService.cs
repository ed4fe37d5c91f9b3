/*
 * Fetches one product license additional attribute by id from the licensing API and converts it to
 * the service model. The request carries the default response handler option. A null response or a
 * null conversion is turned into an exception, so callers get either a non-null result or an
 * exception.
 */
using PrivaLor.Licensing.HttpClient.Client;
using PrivaLor.Licensing.HttpClient.Extensions;
using PrivaLor.Licensing.HttpClient.Services.Extensions;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

namespace PrivaLor.Licensing.HttpClient.Services;

internal class AdditionalAttributeHttpService : IAdditionalAttributeHttpService
{
    private readonly CaldavioLicensingClient _caldavioLicensingClient;

    public AdditionalAttributeHttpService(CaldavioLicensingClient client)
    {
        _caldavioLicensingClient = client;
    }

    public async Task<ProductLicenseAttributeHttp> Get(int id, CancellationToken cancellationToken = default)
    {
        var attribute = (await _caldavioLicensingClient.Api.V2.ProductLicenseAdditionalAttributes[id].GetAsync(p => p.Options.Add(ResponseHandlerOptionExtensions.DefaultResponseHandler())));

        var result = attribute?.FromDto();
            
        // Covers both a null API response and a null result from FromDto, since the
        // null-conditional above carries null through.
        if(result is null)
        {
            throw new Exception("Successfully obtaining the product license should never return null");
        }
        return result;
    }
}
