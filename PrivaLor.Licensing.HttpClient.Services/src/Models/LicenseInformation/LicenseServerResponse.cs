using PrivaLor.Licensing.HttpClient.Services.Extensions;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

/// <summary>
/// Success or error wrapper for license details, which combine the product license with its
/// additional attributes. Unlike the other wrappers it has no private constructor, so a plain new
/// instance starts with ResponseCase.Default, which is the Unknown code.
/// </summary>
public class LicenseServerResponse : IResponse<IServerLicense>
{
    #region Private Fields
    /// <summary>
    /// Set only by FromLicenseHttp; null on errors.
    /// </summary>
    IServerLicense _licenseInformation;
    #endregion

    #region Public Properties
    /// <summary>
    /// Returns if request is success.
    /// </summary>
    public bool IsSuccessCode => ResponseCase.IsSuccessCode;

    /// <summary>
    /// Return the content if IResponse is successful.
    /// </summary>
    public IServerLicense Content { get => _licenseInformation; private set => _licenseInformation = value; }

    /// <summary>
    /// Returns the response case.
    /// </summary>
    public ResponseCase ResponseCase { get; private set; } = ResponseCase.Default;
    #endregion

    #region Internal Functions
    /// <summary>
    /// Gets the http information from a license checkin.
    /// </summary>
    /// <param name="productLicenseHttp"></param>
    /// <param name="additionalAttributes"></param>
    /// <returns></returns>
    internal static LicenseServerResponse FromLicenseHttp(ProductLicenseHttp productLicenseHttp, IEnumerable<ProductLicenseAttributeHttp> additionalAttributes)
        => new() { ResponseCase = ResponseCase.Success, Content = productLicenseHttp.ToServerLicense(additionalAttributes) };
    /// <summary>
    /// Gets the http information from an error.
    /// </summary>
    /// <param name="responseCase"></param>
    /// <returns></returns>
    internal static LicenseServerResponse FromError(ResponseCase responseCase)
        => new() { ResponseCase = responseCase };
    #endregion
}
