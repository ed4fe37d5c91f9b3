/*
 * Outcome of matching a license device id; the old-id success sets DeviceIdNeedsUpdating.
 */
namespace PrivaLor.Licensing.Core.Enums;

internal enum DeviceIdValidationResult
{
    Success,
    SuccessUsingOldDeviceId,
    Fail
}
