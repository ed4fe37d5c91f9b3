/*
 * Validation failure reported when the license's device ID does not match this machine.
 */
using Standard.Licensing.Validation;

namespace PrivaLor.Licensing.HttpClient.Services.Models.Validation
{
    public class DeviceIdValidationFailure : IValidationFailure
    {
        public string HowToResolve { get; set; }
        public string Message { get; set; }
    }
}
