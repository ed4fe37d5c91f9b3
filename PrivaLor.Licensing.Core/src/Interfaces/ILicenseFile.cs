/*
 * Adds the underlying license; LicenseFile sets RefreshDate from its expiration.
 */
using Standard.Licensing;

namespace PrivaLor.Licensing.Core.Interfaces;

public interface ILicenseFile : ILicenseWithAdditionalAttributes
{
	License License { get; }
	DateTime RefreshDate { get; }
}
