/*
 * Adds server state to a license: enabled flag, optional expiry, product id, optional activation
 * count.
 */
using PrivaLor.Licensing.Core.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

public interface IServerLicense : ILicenseWithAdditionalAttributes
{
    bool Enabled { get; }
    DateTime? ExpiryDate { get; }

    int ProductId { get; }

    int? CurrentActivations { get; }
}
