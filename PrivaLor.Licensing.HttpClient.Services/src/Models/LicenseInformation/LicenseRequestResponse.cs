using PrivaLor.Licensing.Core.Extensions;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

/// <summary>
/// Success or error wrapper for a license request. The constructor is private, so instances come
/// only from FromLicense, FromError or the ResponseCase.LicenseRequestResponse property. Content is
/// null on errors.
/// </summary>
public class LicenseRequestResponse : IResponse<ILicenseFile>
{
    #region Private Fields
    /// <summary>
    /// Set only by FromLicense; null for every error response.
    /// </summary>
    ILicenseFile _licenseInformation;
    #endregion

    #region Public Properties
    /// <summary>
    /// Returns the response case.
    /// </summary>
    public ResponseCase ResponseCase { get; private set; } = ResponseCase.Default;

    /// <summary>
    /// Return the content if IResponse is successful.
    /// </summary>
    public ILicenseFile Content { get => _licenseInformation; private set => _licenseInformation = value; }

    /// <summary>
    /// Returns if request is success.
    /// </summary>
    public bool IsSuccessCode => ResponseCase.IsSuccessCode;
    #endregion

    #region Constructors
    /// <summary>
    /// The implicit constructor is not allowed.
    /// </summary>
    LicenseRequestResponse()
    {
        //nothing here ;)
    }
    #endregion

    #region Internal Functions
    /// <summary>
    /// Gets the network's response from a license.
    /// </summary>
    /// <param name="licenseRequestHttp"></param>
    /// <returns></returns>
    internal static LicenseRequestResponse FromLicense(LicenseRequestHttp licenseRequestHttp)
        => new() { ResponseCase = ResponseCase.Success, Content = licenseRequestHttp.License.FromLicense() };
    /// <summary>
    /// Gets the network's response from an error case.
    /// </summary>
    /// <param name="responseCase"></param>
    /// <returns></returns>
    internal static LicenseRequestResponse FromError(ResponseCase responseCase)
        => new() { ResponseCase = responseCase };
    #endregion
}
