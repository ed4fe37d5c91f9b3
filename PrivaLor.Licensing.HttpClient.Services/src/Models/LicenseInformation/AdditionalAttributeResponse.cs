using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

/// <summary>
/// Success or error wrapper for a single additional license attribute. Content is only set by
/// FromAttribute; an error response leaves it null, so callers check IsSuccessCode before reading
/// Content.
/// </summary>
internal class AdditionalAttributeResponse : IResponse<ProductLicenseAttributeHttp>
{
    #region Private Fields
    /// <summary>
    /// Stays null unless the response was built with FromAttribute.
    /// </summary>
    ProductLicenseAttributeHttp _licenseInformation;
    #endregion

    #region Public Properties
    /// <summary>
    /// Returns the response case.
    /// </summary>
    public ResponseCase ResponseCase { get; private set; } = ResponseCase.Default;

    /// <summary>
    /// Returns if request is success.
    /// </summary>
    public bool IsSuccessCode => ResponseCase.IsSuccessCode;

    /// <summary>
    /// Return the content if IResponse is successful.
    /// </summary>
    public ProductLicenseAttributeHttp Content { get => _licenseInformation; private set => _licenseInformation = value; }
    #endregion

    #region Internal Functions
    /// <summary>
    /// Gets the network's response from a license.
    /// </summary>
    /// <param name="productLicenseAttributeHttp"></param>
    /// <returns></returns>
    internal static AdditionalAttributeResponse FromAttribute(ProductLicenseAttributeHttp productLicenseAttributeHttp)
        => new() { ResponseCase = ResponseCase.Success, Content = productLicenseAttributeHttp };
    /// <summary>
    /// Gets the network's response from an error case.
    /// </summary>
    /// <param name="responseCase"></param>
    /// <returns></returns>
    internal static AdditionalAttributeResponse FromError(ResponseCase responseCase)
        => new() { ResponseCase = responseCase };
    #endregion
}
