/*
 * Lists the outcomes a license server call can report; Unknown is value zero, the enum's default.
 */
namespace PrivaLor.Licensing.HttpClient.Services.Enums;

public enum ResponseCode
{
    Unknown,
    Success,
    NotActivated,
    FailedToConnectToServer,
    InternalServerError,
    Expired,
    Disabled,
    MaxActivations,
    NotAuthorized,
    Forbidden,
    TooManyRequests,
    LicenseNotFoundOnServer,
    GeneralBadRequest
}
