/*
 * Builds the public ServerLicense by copying each field of the HTTP license model and converting
 * its attribute models.
 */
using System.Linq;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

public partial class ServerLicense : IServerLicense
{
    /// <summary>
    /// license must not be null, because every field is read from it directly.
    /// </summary>
    internal ServerLicense(ProductLicenseHttp license, IEnumerable<ProductLicenseAttributeHttp> additionalAttributes)
    {
        Id = license.Id;
        Enabled = license.Enabled;
        Activations = license.Activations;
        CurrentActivations = license.CurrentActivations;
        MaxMajorVersion = license.MaxMajorVersion;
        MaxMinorVersion = license.MaxMinorVersion;
        ExpiryDate = license.ExpiryDate;
        ProductName = license.ProductName;
        ProductId = license.ProductId;
        CompanyBrand = license.CompanyBrand;
        LicenseType = license.LicenseType;
        // A null attribute sequence yields an empty list rather than null. Select is deferred, so
        // ToProductLicenseAttribute runs when the result is enumerated, not in this constructor.
        AdditionalAttributes = additionalAttributes?.Select(v => v.ToProductLicenseAttribute())
                               ?? new List<ProductLicenseAttribute>();
    }
}
