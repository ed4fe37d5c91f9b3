/*
 * Outcomes of comparing a license's device ID with this machine's identifiers.
 */
namespace PrivaLor.Licensing.HttpClient.Services.Enums
{
    internal enum DeviceIdValidationResult
    {
        Success,
        SuccessUsingOldDeviceId,
        Fail
    }
}
