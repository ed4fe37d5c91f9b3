/*
 * Converts the HTTP license model into an IServerLicense by pairing it with attributes fetched
 * separately.
 */
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

internal partial class ProductLicenseHttp : ILicense
{
    /// <summary>
    /// Attributes come from the caller; a null sequence becomes empty.
    /// </summary>
    internal IServerLicense ToServerLicense(
        IEnumerable<ProductLicenseAttributeHttp> additionalAttributes)
    {
        return new ServerLicense(this, additionalAttributes);
    }
}
