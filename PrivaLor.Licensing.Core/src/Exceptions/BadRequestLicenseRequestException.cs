/*
 * Exception carrying a license error code, convertible to a 400 result whose body is a
 * BadRequestLicenseRequest.
 */
using Microsoft.AspNetCore.Mvc;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Extensions;

namespace PrivaLor.Licensing.Core.Exceptions;

public class BadRequestLicenseRequestException : Exception
{
    /// <summary>
    /// Only a null message falls back to the code's default text; an empty string is kept as the
    /// message.
    /// </summary>
    public BadRequestLicenseRequestException(LicenseRequestErrorCode errorCode, string? overrideDefaultMessage = null) 
        : base(overrideDefaultMessage ?? errorCode.GetErrorMessage())
    {
        LicenseRequestErrorCode = errorCode;
    }

    public LicenseRequestErrorCode LicenseRequestErrorCode { get; set; }

    public BadRequestObjectResult ToObjectResult()
    {
        return new BadRequestObjectResult(new BadRequestLicenseRequest()
        {
            LicenseRequestErrorCode = LicenseRequestErrorCode,
            Message = this.Message
        });
    }
}
