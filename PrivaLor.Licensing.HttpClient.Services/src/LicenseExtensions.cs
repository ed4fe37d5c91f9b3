/*
 * Validates a Standard.Licensing license against expiry, a version cap, this machine's device ID
 * and a fixed public-key signature, and converts a license into an ILicenseFile. ValidateLicense
 * chains the checks, sends the version and device checks through the private helpers, and collects
 * the failures into a LicenseValidationResult. A device check that matches only the older
 * device-ID scheme still passes, and this is reported back through a flag that the validation
 * lambda sets.
 */
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Enums;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using PrivaLor.Licensing.HttpClient.Services.Models.Validation;
using Standard.Licensing;
using Standard.Licensing.Validation;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.Licensing.HttpClient.Services
{
    public static class LicenseExtensions
    {
        public static LicenseValidationResult ValidateLicense(
            this License license,
            IMachineIdentificationService machineIdentificationService,
            int? majorVersion = null,
            int? minorVersion = null)
        {
            // Set inside the device-ID assertion; stays false unless that check matched only the
            // old-method device ID.
            var machineIdentitificationNeedsUpdating = false;


            // The version message uses the caller's numbers: majorVersion 3 with minorVersion 2
            // reads "limited to v3.2", and with minorVersion null it reads just "v3".
            var validationResult = license.Validate()
                .ExpirationDate()
                .And()
                .AssertThat(l =>  VersionValidation(l, majorVersion, minorVersion), new VersionValidationFailure
                {
                    Message = $"Not entitled to this version, limited to v{majorVersion}{(minorVersion != null ? $".{minorVersion.Value}" : "")}",
                    HowToResolve = "Install entitled version or below"
                })
                .And()
                .AssertThat(l =>
                {
                    var result = DeviceIdValidation(l, machineIdentificationService);


                    // A match on the old device ID still passes, but marks the license for a
                    // machine identification update.
                    machineIdentitificationNeedsUpdating = result == DeviceIdValidationResult.SuccessUsingOldDeviceId;

                    return result != DeviceIdValidationResult.Fail;
                }, new DeviceIdValidationFailure() { Message = "The license has not yet been activated on this machine", HowToResolve = "Activate the license" })
                .And()
                .Signature(LicenseValidationResult.PUBLIC_KEY)
                .AssertValidLicense();

            // C# evaluates arguments left to right, so ToList runs before the flag is read, and
            // the flag reflects any device check made while the failures are listed.
            return new LicenseValidationResult(validationResult.ToList(), machineIdentitificationNeedsUpdating);
        }

        /// <summary>
        /// Missing or non-numeric attributes leave the version caps null, the brand at its default
        /// value and the company ID at 0.
        /// </summary>
        internal static ILicenseFile FromLicense(this License license)
        {
            int? maxMajorVersion = null;

            if (int.TryParse(license.AdditionalAttributes?.Get("MajorVersion"), out var majorVersion))
            {
                maxMajorVersion = majorVersion;
            }

            int? maxMinorVersion = null;

            if (int.TryParse(license.AdditionalAttributes?.Get("MinorVersion"), out var minorVersion))
            {
                maxMinorVersion = minorVersion;
            }

            // The product name is the key of the first product feature; First() throws if the
            // license has none.
            var productName = license.ProductFeatures.GetAll().Select(f => f.Key).First();

            var companyBrand = default(CompanyBrand);
            if(int.TryParse( license.AdditionalAttributes?.Get("CompanyBrand") , out var companyBrandId))
            {
                companyBrand = (CompanyBrand)companyBrandId;
            }

            int companyId = 0;
            if (int.TryParse(license.Customer.Company, out var companyBrandIdInt))
            {
                companyId = companyBrandIdInt;
            }

            // These keys are kept out of AdditionalAttributes; the first three are already read
            // into typed values above.
            var defaultKeys = new List<string> { "MajorVersion", "MinorVersion", "CompanyBrand", "DeviceId" };

            // If the license has no attribute collection, this stays null and LicenseFile
            // substitutes an empty list.
            var additionalAttributes = license.AdditionalAttributes
                ?.GetAll()
                .Where(d => !defaultKeys.Contains(d.Key))
                .ToDictionary(d => d.Key, d => d.Value)
                .Select(kv => new ProductLicenseAttribute
                {
                    Name = kv.Key,
                    Value = kv.Value
                });

            return new LicenseFile(license, maxMajorVersion, maxMinorVersion, productName, companyBrand, companyId, additionalAttributes);
        }

        /// <summary>
        /// Example with license caps 3.2: caller 4.0 fails, 3.5 fails, 3 with no minor passes (null
        /// &gt; 2 is false), and 2.9 passes.
        /// </summary>
        private static bool VersionValidation(this License license, int? majorVersion, int? minorVersion)
        {
            if (majorVersion is null)
                return true;

            if (!license.AdditionalAttributes.Contains("MajorVersion"))
                return true;

            // A cap that exists but is not a number denies any requested version.
            if (!int.TryParse(license.AdditionalAttributes.Get("MajorVersion"), out var maxMajorVersion))
                return false;

            int? maxMinorVersion = null;

            // An unparsable MinorVersion is treated as no minor cap.
            if (license.AdditionalAttributes.Contains("MinorVersion") && int.TryParse(license.AdditionalAttributes.Get("MinorVersion"), out var minorVersionInt))
            {
                maxMinorVersion = minorVersionInt;
            }

            if (majorVersion > maxMajorVersion)
                return false;

            if (maxMinorVersion != null && majorVersion == maxMajorVersion && minorVersion > maxMinorVersion)
                return false;

            return true;
        }

        private static DeviceIdValidationResult DeviceIdValidation(this License license, IMachineIdentificationService machineIdentificationService)
        {
            var deviceIdFromLicense = license.AdditionalAttributes?.Get("DeviceId");

            // A missing or blank DeviceId always fails, whatever this machine reports.
            if (string.IsNullOrWhiteSpace(deviceIdFromLicense))
            {
                return DeviceIdValidationResult.Fail;
            }

            // The current device ID is compared first, so a license that matches both identifiers
            // yields Success rather than the old-ID result.
            if (deviceIdFromLicense == machineIdentificationService.DeviceId)
            {
                return DeviceIdValidationResult.Success;
            }

            if(!string.IsNullOrWhiteSpace(machineIdentificationService.DeviceIdWithSystemDriveSerialOldMethod) && deviceIdFromLicense == machineIdentificationService.DeviceIdWithSystemDriveSerialOldMethod)
            {
                return DeviceIdValidationResult.SuccessUsingOldDeviceId;
            }

            return DeviceIdValidationResult.Fail;
        }
    }
}
