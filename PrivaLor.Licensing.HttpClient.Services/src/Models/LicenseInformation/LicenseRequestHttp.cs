using PrivaLor.Licensing.Core.Enums;
using Standard.Licensing;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

/// <summary>
/// Parsed form of a license request returned by the server. License is null when the server reply
/// carried no license XML, so code that reads License must allow for null.
/// </summary>
internal class LicenseRequestHttp
{
    #region Public Properties
    /// <summary>
    /// Gets or sets the license request's id.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Gets or sets the product license id.
    /// </summary>
    public Guid ProductLicenseId { get; init; }

    /// <summary>
    /// Get or sets the license type.
    /// </summary>
    public LicenseRequestType LicenseRequestType { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="Standard.Licensing.License"/>.
    /// </summary>
    public License License { get; set; }

    /// <summary>
    /// Gets or sets the machine's device id.
    /// </summary>
    public string DeviceId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the machine's name.
    /// </summary>
    public string MachineName { get; set; } = string.Empty;
    #endregion
}
