namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

internal partial class LicenseDetailsResponse
{
    /// <summary>
    /// Determines if the status code is a successful one e.g. 200 = Success. This does not mean the activation and/or license was successful only that there were no server side issues.
    /// </summary>
    public bool IsSuccessCode => this.ResponseCase.IsSuccessCode;

    /// <summary>
    /// The product license
    /// </summary>
    public ProductLicenseHttp Content
    {
        // Only FromLicense sets this; results built by FromError leave it null.
        get { return _licenseInformation; }
        private set { _licenseInformation = value; }
    }

    /// <summary>
    /// The server response.
    /// </summary>
    public LicenseServerResponse ServerResponse => this.ResponseCase.LicenseServerResponse;

    /// <summary>
    /// Always pairs the content with ResponseCase.Success.
    /// </summary>
    internal static LicenseDetailsResponse FromLicense(ProductLicenseHttp productLicenseHttp)
    {
        return new LicenseDetailsResponse
        {
            ResponseCase = ResponseCase.Success,
            Content = productLicenseHttp
        };
    }

    /// <summary>
    /// Carries only the failure case, so Content stays null.
    /// </summary>
    internal static LicenseDetailsResponse FromError(ResponseCase responseCase)
    {
        return new LicenseDetailsResponse
        {
            ResponseCase = responseCase
        };
    }
}
