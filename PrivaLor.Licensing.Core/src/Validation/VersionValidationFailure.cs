/*
 * Failure that ValidateLicense reports when the running version exceeds the licensed maximum.
 */
using Standard.Licensing.Validation;

namespace PrivaLor.Licensing.Core.Validation;

public class VersionValidationFailure : IValidationFailure
{
	public string Message { get; set; }
	public string HowToResolve { get; set; }
}
