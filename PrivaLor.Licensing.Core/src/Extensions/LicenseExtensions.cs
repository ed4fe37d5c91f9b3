using Standard.Licensing.Validation;
using Standard.Licensing;
using PrivaLor.Licensing.Core.Validation;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Interfaces;

namespace PrivaLor.Licensing.Core.Extensions;

public static class LicenseExtensions
{
    /// <summary>
    /// Checks expiry, version entitlement, device activation and signature; a null majorVersion
    /// skips the version check.
    /// </summary>
    public static LicenseValidationResult ValidateLicense(this License license, IMachineIdentificationService machineIdentificationService, int? majorVersion = null, int? minorVersion = null)
	{
        var machineIdentitificationNeedsUpdating = false;

        var validation = license
            .Validate().ExpirationDate().And()
            .AssertThat(
                l => l.VersionValidation(majorVersion, minorVersion),
                new VersionValidationFailure()
                {
	                Message = $"Not entitled to this version, limited to v{majorVersion}{(minorVersion.HasValue ? $".{minorVersion.Value}" : "")}",
	                HowToResolve = "Install entitled version or below"
                }).And()
            .AssertThat(
                l =>
                {
                    // Runs while the failures are enumerated, so the flag is set only after
                    // enumeration.
                    var validationResult = l.DeviceIdValidation(machineIdentificationService);
                    // The licence still passes, but the caller is told to save the current device
                    // id.
                    machineIdentitificationNeedsUpdating = validationResult == DeviceIdValidationResult.SuccessUsingOldDeviceId;
					return validationResult != DeviceIdValidationResult.Fail;
				},
                new DeviceIdValidationFailure()
                {
                    Message = "The license has not yet been activated on this machine",
                    HowToResolve = "Activate the license"
                }).And()
            .Signature(LicenseValidationResult.PUBLIC_KEY).AssertValidLicense();

        // Arguments are evaluated left to right, so the failures are enumerated, running the
        // device check, before the flag is read.
        return new LicenseValidationResult([.. validation], machineIdentitificationNeedsUpdating);
	}
    

    /// <summary>
    /// Missing or non-numeric values leave each max version null, the brand PrivaLor and the
    /// company id 0.
    /// </summary>
    public static ILicenseFile FromLicense(this License license)
    {
		// Use a null type for the max version if not found in the license
		int? maxMajorVersion = null;
        if (int.TryParse(license.AdditionalAttributes?.Get(AttributeNames.MAJOR_VERSION_ATTRIBUTE), out var majorVersion))
        {
            maxMajorVersion = majorVersion;
        }
		
        int? maxMinorVersion = null;
        // The reused variable here holds the minor version.
        if (int.TryParse(license.AdditionalAttributes?.Get(AttributeNames.MINOR_VERSION_ATTRIBUTE), out majorVersion))
        {
            maxMinorVersion =  majorVersion;
        }
		
        // First throws InvalidOperationException when the licence has no product features; the
        // first feature key is the product name.
        var productName = license.ProductFeatures.GetAll().Select(f => f.Key).First();
        
        var companyBrand = CompanyBrand.PrivaLor;
        // The parsed number is cast straight to CompanyBrand; 1 gives SolreLor.
        if (int.TryParse(license.AdditionalAttributes?.Get(AttributeNames.COMPANY_BRAND_ATTRIBUTE), out majorVersion))
        {
	        companyBrand = (CompanyBrand)majorVersion;
        }

        var companyId = 0;
        // The customer's company field holds the numeric company id.
        if (int.TryParse(license.Customer.Company, out majorVersion))
        {
	        companyId = majorVersion;
        }

        // These keys are shown through typed properties, so they are left out of
        // AdditionalAttributes.
        List<string> defaultKeys = new()
        {
            AttributeNames.MAJOR_VERSION_ATTRIBUTE,
            AttributeNames.MINOR_VERSION_ATTRIBUTE,
            AttributeNames.COMPANY_BRAND_ATTRIBUTE,
            AttributeNames.DEVICE_ID_ATTRIBUTE
        };
        // Null when the licence has no additional attributes; LicenseFile then substitutes an
        // empty list.
        Dictionary<string, string>? kvPairs = license.AdditionalAttributes?.GetAll().Where(d => !defaultKeys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value);
        IEnumerable<ProductLicenseAttribute>? additionalAttributes = kvPairs?.Select(kv => new ProductLicenseAttribute() { Name = kv.Key, Value = kv.Value });

        return new LicenseFile(license, maxMajorVersion, maxMinorVersion, productName, companyBrand, companyId, additionalAttributes);
    }

	/// <returns>True if current version is below max or if no max exists on license</returns>
	private static bool VersionValidation(this License license, int? majorVersion, int? minorVersion)
    {
        // If no version esists then pass - support legacy
        if (!majorVersion.HasValue)
        {
            return true;
        }

        // Assume all licenses are compatible with the new minimum version validation
        if (!license.AdditionalAttributes.Contains(AttributeNames.MAJOR_VERSION_ATTRIBUTE))
        {
            return true;
        }

        // A major version that is present but not numeric fails the check.
        if (!int.TryParse(license.AdditionalAttributes.Get(AttributeNames.MAJOR_VERSION_ATTRIBUTE), out var licenseMajorVersion))
        {
            return false;
        }

        // A minor version that is missing or not numeric means there is no minor limit.
        int? licenseMinorVersion = null;
        if (license.AdditionalAttributes.Contains(AttributeNames.MINOR_VERSION_ATTRIBUTE)
            && int.TryParse(license.AdditionalAttributes.Get(AttributeNames.MINOR_VERSION_ATTRIBUTE), out var tmpMinorVersion))
        {
            licenseMinorVersion = tmpMinorVersion;
        }

        // Check if major version is higher than current version. If so then throw false (false means license is invalid)
		if (majorVersion > licenseMajorVersion)
        {
            // Example with a licence limited to 3.2: 4.0 and 3.3 fail, while 3.2 and 2.9 pass.
            return false;
        }

        // If major is the same, check minor. If it is higher than the max then return false
        if (licenseMinorVersion != null 
            && majorVersion == licenseMajorVersion 
            && minorVersion > licenseMinorVersion.Value)
        {
            // A null minorVersion never compares greater, so 3 with no minor passes against 3.2.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tries the current id first, then the old method id.
    /// </summary>
    private static DeviceIdValidationResult DeviceIdValidation(this License license, IMachineIdentificationService machineIdentificationService)
    {
		var licenseDeviceId = license.AdditionalAttributes?.Get(AttributeNames.DEVICE_ID_ATTRIBUTE);

        // A licence with no device id has never been activated, so it fails.
        if (string.IsNullOrWhiteSpace(licenseDeviceId))
        {
            return DeviceIdValidationResult.Fail;
		}

        if (licenseDeviceId == machineIdentificationService.DeviceId)
        {
            return DeviceIdValidationResult.Success;
        }

        // If none matched, check against device id with drive serial. This will determine whether the user needs a new device id saving
        if (!string.IsNullOrWhiteSpace(machineIdentificationService.DeviceIdWithSystemDriveSerialOldMethod) 
            && licenseDeviceId == machineIdentificationService.DeviceIdWithSystemDriveSerialOldMethod)
        {
            // The old id is compared only when it is non-blank, so a blank old id never matches.
            return DeviceIdValidationResult.SuccessUsingOldDeviceId;
		}

        return DeviceIdValidationResult.Fail;
	}
}
