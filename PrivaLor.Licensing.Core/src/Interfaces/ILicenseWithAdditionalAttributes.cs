/*
 * Adds extra name/value attributes; FromLicense fills them, leaving out the standard keys.
 */
namespace PrivaLor.Licensing.Core.Interfaces;

public interface ILicenseWithAdditionalAttributes : ILicense
{
    IEnumerable<ProductLicenseAttribute> AdditionalAttributes { get; }
}
