/*
 * Converts a server ProductLicenseDto into the service-level ProductLicenseHttp.
 */
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.HttpClient.Client.Models;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using Standard.Licensing;

namespace PrivaLor.Licensing.HttpClient.Services.Extensions;

/// <summary>
/// Required attributes throw InvalidOperationException when missing, and a null Relationships or
/// Product throws before the attribute list is read. ExpiryDate becomes a UTC DateTime or stays
/// null. CurrentActivations is null without Meta. Null attribute ids are skipped, and a missing
/// list gives an empty one.
/// </summary>
internal static class ProductLicenseDtoExtensions
{
    /// <summary>
    /// Returns the information needed.
    /// </summary>
    /// <returns></returns>
    public static ProductLicenseHttp FromDto(this ProductLicenseDto license)
        => new()
        {
            Id = license.Attributes.Id!.Value,
            Activations = license.Attributes.Activations!.Value,
            ExpiryDate = license.Attributes.ExpiryDate?.UtcDateTime,
            Enabled = license.Attributes.Enabled!.Value,
            MaxMajorVersion = license.Attributes.MaxMajorVersion,
            MaxMinorVersion = license.Attributes.MaxMinorVersion,
            ProductId = license.Attributes.ProductId!.Value,
            ProductName = license.Relationships!.Product!.Name,
            CompanyId = license.Attributes.CompanyId!.Value,
            CompanyBrand = (CompanyBrand)license.Attributes.CompanyBrand!.Value,
            CurrentActivations = license.Meta?.CurrentActivations,
            LicenseType = (LicenseType)license.Attributes.LicenseType!.Value,

            ProductLicenseAdditonalAttributeIds = license.Relationships?.ProductLicenseAdditionalAttributes?.Where(_ => _.Id != null).Select(_ => _.Id!.Value).ToList() ?? [],
        };
}
