using PrivaLor.Licensing.Core.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

/// <summary>
/// Attribute as received from the server; either TextValue or NumericValue holds the value.
/// </summary>
internal class ProductLicenseAttributeHttp
{
    #region Public Properties
    /// <summary>
    /// The attribute's name
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The attribute's text value.
    /// </summary>
    public string TextValue { get; set; } = string.Empty;

    /// <summary>
    /// The attribute's numeric value.
    /// </summary>
    public int? NumericValue { get; set; } = 0;
    #endregion

    #region Internal Functions
    /// <summary>
    /// Returns the dto in the core format ILicenseAttribute.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public ProductLicenseAttribute ToProductLicenseAttribute()
        => new()
        {
            Name = Name,
            Value = TextValue ?? (NumericValue?.ToString() ?? throw new Exception("Either value must have value")),
        };
    #endregion
}
