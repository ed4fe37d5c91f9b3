/*
 * Wraps the failures from ValidateLicense, derives IsValid from whether any exist, and folds the
 * type of each failure into a ValidationFailure bit set.
 */
using Standard.Licensing.Validation;

namespace PrivaLor.Licensing.Core.Validation;

public class LicenseValidationResult
{
	internal LicenseValidationResult(
		IEnumerable<IValidationFailure>? validationFailures,
		bool deviceIdNeedsUpdating)
	{
		// Null failures become an empty array, which gives IsValid true and ValidationFailure
		// None.
		ValidationFailures = validationFailures ?? Array.Empty<IValidationFailure>();
		DeviceIdNeedsUpdating = deviceIdNeedsUpdating;
		IsValid = !ValidationFailures.Any();

		// Example: an expired license with a device mismatch gives Expired | DeviceId, value 2 + 8
		// = 10; repeated failures of one type set the same bit once.
		foreach (var f in ValidationFailures)
		{
			switch (f)
			{
				case LicenseExpiredValidationFailure:
					ValidationFailure |= ValidationFailure.Expired;
					break;
				case InvalidSignatureValidationFailure:
					ValidationFailure |= ValidationFailure.InvalidSignature;
					break;
				case DeviceIdValidationFailure:
					ValidationFailure |= ValidationFailure.DeviceId;
					break;
				case VersionValidationFailure:
					ValidationFailure |= ValidationFailure.Version;
					break;
				// Any other failure type, such as a library failure not listed above, maps to
				// General.
				default:
					ValidationFailure |= ValidationFailure.General;
					break;
			}
		}
	}

	/// <summary>
	/// This is the public key used to validate the license.
	/// </summary>
	internal const string PUBLIC_KEY = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEjcp4La92frP/QlQPgflNnpf592JJ/D5A1rWWewhahzAS8aKqwIotkPbZ0kTBaXFO1RrsI9XDKDHhbZ5P3QpJFg==";

	public bool IsValid { get; }
	public bool DeviceIdNeedsUpdating { get; }

	public IEnumerable<IValidationFailure> ValidationFailures { get; }
	public ValidationFailure ValidationFailure { get; }

	/// <returns>An enumerable of string errors. Designed to be easy to communicate to a front end.</returns>
	public IEnumerable<string> GetValidationFailuresAsErrors()
	{
		// Each line reads "TypeName: Message - HowToResolve".
		return ValidationFailures.Select(f => $"{f.GetType().Name}: {f.Message} - {f.HowToResolve}");
	}
}
