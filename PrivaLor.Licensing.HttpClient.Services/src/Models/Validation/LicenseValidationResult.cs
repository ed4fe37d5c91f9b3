/*
 * Summarises the outcome of license validation. It keeps the raw failures, whether the device ID
 * needs updating, and a flag value with one bit per kind of failure found. The constructor
 * classifies each failure by its runtime type, and unrecognised types fall into General.
 */
using Standard.Licensing.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.Licensing.HttpClient.Services.Models.Validation
{
    /// <summary>
    /// Bit flags, so several failure kinds can be combined in one value.
    /// </summary>
    [Flags]
    public enum ValidationFailure
    {
        None = 0,
        General = 1 << 0,
        Expired = 1 << 1,
        InvalidSignature = 1 << 2,
        DeviceId = 1 << 3,
        Version = 1 << 4,
    }

    public class LicenseValidationResult
    {
        /// <summary>
        /// Public key handed to the signature check in ValidateLicense.
        /// </summary>
        internal const string PUBLIC_KEY = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEjcp4La92frP/QlQPgflNnpf592JJ/D5A1rWWewhahzAS8aKqwIotkPbZ0kTBaXFO1RrsI9XDKDHhbZ5P3QpJFg==";
        internal LicenseValidationResult(IEnumerable<IValidationFailure> validationFailures, bool deviceIdNeedsUpdating)
        {
            ValidationFailures = validationFailures ?? Array.Empty<IValidationFailure>();
            DeviceIdNeedsUpdating = deviceIdNeedsUpdating;

            // Valid only when there are no failures at all, of any kind.
            IsValid = !ValidationFailures.Any();

            // Example: an expired license with a device mismatch gives Expired | DeviceId, value 2
            // + 8 = 10.
            foreach (var failure in ValidationFailures)
            {
                if (failure is LicenseExpiredValidationFailure)
                {
                    ValidationFailure |= ValidationFailure.Expired;
                    continue;
                }

                if (failure is InvalidSignatureValidationFailure)
                {
                    ValidationFailure |= ValidationFailure.InvalidSignature;
                    continue;
                }

                if(failure is DeviceIdValidationFailure)
                {
                    ValidationFailure |= ValidationFailure.DeviceId;
                    continue;
                }

                if (failure is VersionValidationFailure)
                {
                    ValidationFailure |= ValidationFailure.Version; 
                    continue;
                }

                ValidationFailure |= ValidationFailure.General;
            }
        }

        /// <summary>
        /// Each entry reads "TypeName: Message - HowToResolve".
        /// </summary>
        public IEnumerable<string> GetValidationFailuresAsErrors() => ValidationFailures.Select(f => $"{f.GetType().Name}: {f.Message} - {f.HowToResolve}");

        public bool IsValid { get; } 
        public bool DeviceIdNeedsUpdating { get; }
        public IEnumerable<IValidationFailure> ValidationFailures { get; }
        public ValidationFailure ValidationFailure { get; }
    }
}
