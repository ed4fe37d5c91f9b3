/*
 * Validation failure reported when the requested product version exceeds the license's cap.
 */
using Standard.Licensing.Validation;

namespace PrivaLor.Licensing.HttpClient.Services.Models.Validation
{
    public class VersionValidationFailure : IValidationFailure
    {
        public string HowToResolve { get; set; }
        public string Message { get; set; }
    }
}
