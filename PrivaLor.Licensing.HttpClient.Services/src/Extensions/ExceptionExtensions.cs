/*
 * Turns exceptions caught around license server calls into ResponseCase error values. The switch
 * picks the first arm whose type matches. Only the two bad-request arms pass on the exception's
 * message. Every other arm uses the stock message for its ResponseCode, and any exception type not
 * listed becomes ResponseCode.Unknown.
 */
using PrivaLor.Licensing.Core.Exceptions;
using PrivaLor.Licensing.HttpClient.Services.Enums;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using HttpExceptions = System.Net.Http;

namespace PrivaLor.Licensing.HttpClient.Services.Extensions;

internal static class ExceptionExtensions
{
    /// <summary>
    /// For BadRequestLicenseRequestException the carried error code goes through
    /// ResponseCase.Error(LicenseRequestErrorCode, string). That overload throws
    /// NotImplementedException for codes it has no case for, so this method can itself throw.
    /// </summary>
    internal static ResponseCase HandleCommonCatches(this Exception ex)
        => ex switch
        {
            BadRequestException => ResponseCase.Error(ResponseCode.GeneralBadRequest, ex.Message),
            BadRequestLicenseRequestException badRequest => ResponseCase.Error(badRequest.LicenseRequestErrorCode, ex.Message),
            NotFoundException => ResponseCase.Error(ResponseCode.LicenseNotFoundOnServer),
            NotAuthorizedException => ResponseCase.Error(ResponseCode.NotAuthorized),
            ForbiddenException => ResponseCase.Error(ResponseCode.Forbidden),
            TooManyRequestsException => ResponseCase.Error(ResponseCode.TooManyRequests),
            InternalServerErrorException => ResponseCase.Error(ResponseCode.InternalServerError),
            HttpExceptions.HttpRequestException => ResponseCase.Error(ResponseCode.FailedToConnectToServer),//probably will never happen as kiota wraps it, but just in case
            _ => ResponseCase.Error(ResponseCode.Unknown),
        };
}
