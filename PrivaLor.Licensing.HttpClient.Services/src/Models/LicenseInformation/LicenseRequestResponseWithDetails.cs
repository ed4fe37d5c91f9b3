using PrivaLor.Licensing.Core.Extensions;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

/// <summary>
/// Same as LicenseRequestResponse, but also carries the device id and machine name the request was
/// made with. On errors both stay empty strings and Content stays null.
/// </summary>
public class LicenseRequestResponseWithDetails : IResponse<ILicenseFile>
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

    /// <summary>
    /// If success, returns the device id that was used on the license request.
    /// </summary>
    public string DeviceId { get; private set; } = string.Empty;

    /// <summary>
    /// If success, returns the machine name that was used on the license request.
    /// </summary>
    public string MachineName { get; private set; } = string.Empty;
    #endregion

    #region Constructors
    /// <summary>
    /// The implicit constructor is not allowed.
    /// </summary>
    LicenseRequestResponseWithDetails()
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
    internal static LicenseRequestResponseWithDetails FromLicense(LicenseRequestHttp licenseRequestHttp)
        => new() { ResponseCase = ResponseCase.Success, Content = licenseRequestHttp.License.FromLicense(), DeviceId = licenseRequestHttp.DeviceId, MachineName = licenseRequestHttp.MachineName };
    /// <summary>
    /// Gets the network's response from an error case.
    /// </summary>
    /// <param name="responseCase"></param>
    /// <returns></returns>
    internal static LicenseRequestResponseWithDetails FromError(ResponseCase responseCase)
        => new() { ResponseCase = responseCase };
    #endregion
}
