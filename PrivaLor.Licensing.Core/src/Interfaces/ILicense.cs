/*
 * Read-only license summary; the default methods classify Concurrent and FloatingLease types as
 * floating and every other type as fixed.
 */
using Standard.Licensing;
using PrivaLor.Licensing.Core.Enums;

namespace PrivaLor.Licensing.Core.Interfaces;

public interface ILicense
{
	Guid Id { get; }
	int Activations { get; }
    int? MaxMajorVersion { get; }
	int? MaxMinorVersion { get; }
	string ProductName { get; }
	CompanyBrand CompanyBrand { get; }
	int CompanyId { get; }
	LicenseType LicenseType { get; }

	bool IsFixed() => !IsFloating();
    bool IsFloating() => LicenseType is LicenseType.Concurrent or LicenseType.FloatingLease;
}
