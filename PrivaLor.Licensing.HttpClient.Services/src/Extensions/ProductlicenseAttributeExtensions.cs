/*
 * Converts an additional-attribute DTO into ProductLicenseAttributeHttp.
 */
using PrivaLor.Licensing.HttpClient.Client.Models;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

namespace PrivaLor.Licensing.HttpClient.Services.Extensions;

/// <summary>
/// A missing name becomes "UNFOUND". A missing text value is set to null, overriding the empty
/// default, so ToProductLicenseAttribute falls back to NumericValue.
/// </summary>
internal static class ProductlicenseAttributeExtensions
{
    /// <summary>
    /// Returns the information needed.
    /// </summary>
    /// <returns></returns>
    public static ProductLicenseAttributeHttp FromDto(this ProductLicenseAdditionalAttributeDto dto)
        => new()
        {
            Name = dto.Relationships?.AdditionalAttribute?.Name ?? "UNFOUND",
            NumericValue = dto.Relationships?.AdditionalAttributeValue?.Value,
            TextValue = dto.Attributes?.Value,
        };
}
