/*
 * Checks ValidateLicense and FromLicense on licences built by TestLicences.Make, checked against
 * this machine's device id and a requested version. Every licence in these tests fails
 * InvalidSignature, whether it is signed with the test's own key or not signed at all.
 * ValidationFailure is a flags enum, and each test asserts the exact set of flags a licence
 * raises.
 */
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Extensions;
using PrivaLor.Licensing.Core.Validation;
using Standard.Licensing;

namespace PrivaLor.Licensing.Tests;

public class LicenseValidationTests
{
    private readonly MachineIdentificationService _machine = new();

    [Fact]
    public void TamperedLicenceIsRejectedWithEveryFailure()
    {
        // Expired yesterday, bound to another device, and limited to major version 1 while version
        // 2 is asked for: one flag for each of these, plus the signature flag.
        var license = License.Load(TestLicences.Make(Guid.NewGuid(), "SolidQueue", DateTime.UtcNow.AddDays(-1), "another machine", "1"));

        var result = license.ValidateLicense(_machine, 2);

        Assert.False(result.IsValid);
        Assert.Equal(ValidationFailure.Expired | ValidationFailure.InvalidSignature | ValidationFailure.DeviceId | ValidationFailure.Version, result.ValidationFailure);
        // Each flag becomes one error, so four flags give four errors.
        Assert.Equal(4, result.GetValidationFailuresAsErrors().Count());
    }

    [Fact]
    public void UnsignedLicenceFailsOnlyItsSignature()
    {
        var license = License.Load(TestLicences.Make(Guid.NewGuid(), "SolidQueue", DateTime.UtcNow.AddDays(30), _machine.DeviceId, "2", sign: false));

        var result = license.ValidateLicense(_machine, 2);

        Assert.Equal(ValidationFailure.InvalidSignature, result.ValidationFailure);
    }

    /// <summary>
    /// The licence allows up to 3.2: a higher major fails, major 3 with minor 3 fails, and minor 2,
    /// no minor or a lower major pass; no version at all passes too.
    /// </summary>
    [Theory]
    [InlineData(4, null, true)]
    [InlineData(3, 3, true)]
    [InlineData(3, 2, false)]
    [InlineData(3, null, false)]
    [InlineData(2, 9, false)]
    [InlineData(null, null, false)]
    public void VersionIsLimitedByTheLicence(int? major, int? minor, bool fails)
    {
        var license = License.Load(TestLicences.Make(Guid.NewGuid(), "SolidQueue", DateTime.UtcNow.AddDays(30), _machine.DeviceId, "3", "2"));

        var result = license.ValidateLicense(_machine, major, minor);

        Assert.Equal(fails, result.ValidationFailure.HasFlag(ValidationFailure.Version));
    }

    [Fact]
    public void LicenceWithoutVersionOrDeviceId()
    {
        var license = License.Load(TestLicences.Make(Guid.NewGuid(), "SolidQueue", DateTime.UtcNow.AddDays(30), null));

        var result = license.ValidateLicense(_machine, 9);

        // No version limit passes (legacy licences); no device id means never activated.
        Assert.Equal(ValidationFailure.InvalidSignature | ValidationFailure.DeviceId, result.ValidationFailure);
    }

    [Fact]
    public void FromLicenseReadsTheProductAndItsAttributes()
    {
        var id = Guid.NewGuid();
        // Make's quantity 2 becomes Activations, company "42" becomes CompanyId, and brand
        // attribute "1" reads as SolreLor. The non-numeric minor "x" gives a null MaxMinorVersion,
        // the "Concurrent" type makes the licence floating, and Tier is the one attribute left
        // over.
        var file = License.Load(TestLicences.Make(id, "SolidQueue", DateTime.UtcNow.AddDays(30), "device", "3", "x", "Concurrent")).FromLicense();

        Assert.Equal((id, "SolidQueue", 2, 3, null, CompanyBrand.SolreLor, 42), (file.Id, file.ProductName, file.Activations, file.MaxMajorVersion, file.MaxMinorVersion, file.CompanyBrand, file.CompanyId));
        Assert.True(file.IsFloating());
        Assert.Equal("Tier", Assert.Single(file.AdditionalAttributes).Name);
    }
}
