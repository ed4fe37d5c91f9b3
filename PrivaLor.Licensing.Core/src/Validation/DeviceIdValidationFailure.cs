/*
 * Failure that ValidateLicense reports when the license device id matches neither machine id.
 */
using Standard.Licensing.Validation;

namespace PrivaLor.Licensing.Core.Validation;

public class DeviceIdValidationFailure : IValidationFailure
{
	public string Message { get; set; }
	public string HowToResolve { get; set; }
}
