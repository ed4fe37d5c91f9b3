/*
 * Get-only view of a Standard.Licensing license, built by FromLicense from version, product, brand
 * and company values it has already parsed. Id, quantity, expiration and type come straight from
 * the license; the rest come in through the constructor.
 */
using Standard.Licensing;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Interfaces;

namespace PrivaLor.Licensing.Core;

public class LicenseFile : ILicenseFile
{
    internal LicenseFile(License license, int? maxMajorVersion, int? maxMinorVersion, string productName, CompanyBrand companyBrand, int companyId,
        IEnumerable<ProductLicenseAttribute>? additionalAttributes)
    {
        this.License = license;
		Id = license.Id;
        Activations = license.Quantity;
        MaxMajorVersion = maxMajorVersion;
	    MaxMinorVersion = maxMinorVersion;
		RefreshDate = license.Expiration;
        ProductName = productName;
        CompanyBrand = companyBrand;
        CompanyId = companyId;
        LicenseType = license.Type;
		// A null attribute sequence becomes an empty list, so AdditionalAttributes is never null.
		AdditionalAttributes = additionalAttributes ?? new List<ProductLicenseAttribute>();
    }
	
	public License License { get; }
    public Guid Id { get; }
    public int Activations { get; }
    public int? MaxMajorVersion { get; }
    public int? MaxMinorVersion { get; }
    public DateTime RefreshDate { get; }
    public string ProductName { get; }
    public CompanyBrand CompanyBrand { get; }
    public int CompanyId { get; }
	public LicenseType LicenseType { get; }
    public IEnumerable<ProductLicenseAttribute> AdditionalAttributes { get; }

	/// <summary>
	/// Redeclared from ILicense so these methods are callable on a LicenseFile variable without
	/// casting to the interface.
	/// </summary>
	public bool IsFixed() => !IsFloating();
    public bool IsFloating() => LicenseType is LicenseType.Concurrent or LicenseType.FloatingLease;
}
