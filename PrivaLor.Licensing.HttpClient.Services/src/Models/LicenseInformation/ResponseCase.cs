using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.HttpClient.Services.Enums;
using PrivaLor.Licensing.HttpClient.Services.Extensions;
using static PrivaLor.Licensing.HttpClient.Services.Extensions.ResponseCodeExtensions;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

/// <summary>
/// Result code plus message shared by every response wrapper. Default and Success build a new
/// instance on each access, so changing Code or Message on one result never affects another.
/// </summary>
public class ResponseCase
{
    #region Constructors
    /// <summary>
    /// Private, so every instance goes through the static factories below.
    /// </summary>
    ResponseCase(ResponseCode code, string message)
    {
        Code = code;
        Message = message;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets the response's code.
    /// </summary>
    public ResponseCode Code { get; set; }

    /// <summary>
    /// Gets the response's message.
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// Returns if code is of a success response.
    /// </summary>
    public bool IsSuccessCode => Code == ResponseCode.Success;

    /// <summary>
    /// Returns if code is of a unexpected error.
    /// </summary>
    public bool IsUnexpectedErrorCode => Code.IsUnexpectedError();
    #endregion

    #region Public Functions
    /// <summary>
    /// Returns a string to more easily identify response.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
        => "[" + Code + "] - " + Message;
    #endregion

    #region Internal Functions
    /// <summary>
    /// Returns the default response case, of an unknown error.
    /// </summary>
    internal static ResponseCase Default => new(ResponseCode.Unknown, string.Empty);
    /// <summary>
    /// Returns a new object if success.
    /// </summary>
    internal static ResponseCase Success => new(ResponseCode.Success, string.Empty);
    /// <summary>
    /// Returns a new object based in the <see cref="LicenseRequestErrorCode"/>.
    /// </summary>
    /// <param name="errorCode"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    /// <exception cref="NotImplementedException"></exception>
    internal static ResponseCase Error(LicenseRequestErrorCode errorCode, string message)
    {
        // Codes without a case throw NotImplementedException here until they get one.
        var code = errorCode switch
        {
            LicenseRequestErrorCode.Expired => ResponseCode.Expired,
            LicenseRequestErrorCode.Disabled => ResponseCode.Disabled,
            LicenseRequestErrorCode.NotActivated or LicenseRequestErrorCode.NoPreviousDeviceIdForClient or LicenseRequestErrorCode.LicenseBoundToDifferentMachine => ResponseCode.NotActivated,
            LicenseRequestErrorCode.MaxActivations => ResponseCode.MaxActivations,
            _ => throw new NotImplementedException("Enum of type LicenseRequestErrorCode is exhausted.")
        };
        return new(code, message);
    }
    /// <summary>
    /// Returns a new object based in the <see cref="LicenseRequestErrorCode"/> with the default error message of the matching <see cref="ResponseCode"/>.
    /// </summary>
    /// <param name="errorCode"></param>
    /// <returns></returns>
    /// <exception cref="NotImplementedException"></exception>
    internal static ResponseCase Error(LicenseRequestErrorCode errorCode)
    {
        // Same mapping as the overload above. Keep the two switches in step when error codes are
        // added.
        var responseCode = errorCode switch
        {
            LicenseRequestErrorCode.Expired => ResponseCode.Expired,
            LicenseRequestErrorCode.Disabled => ResponseCode.Disabled,
            LicenseRequestErrorCode.NotActivated or LicenseRequestErrorCode.NoPreviousDeviceIdForClient or LicenseRequestErrorCode.LicenseBoundToDifferentMachine => ResponseCode.NotActivated,
            LicenseRequestErrorCode.MaxActivations => ResponseCode.MaxActivations,
            _ => throw new NotImplementedException("Enum of type LicenseRequestErrorCode is exhausted.")
        };
        // The message comes from the mapped ResponseCode, not from the server.
        return new(responseCode, responseCode.ErrorMessage());
    }
    /// <summary>
    /// Returns a new object based in the given <see cref="ResponseCode"/> with the default error message (<see cref="ResponseCodeExtensions.ErrorMessage(ResponseCode)"/>).
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    internal static ResponseCase Error(ResponseCode code)
        => new(code, code.ErrorMessage());
    /// <summary>
    /// Returns a new object based in the given <see cref="ResponseCode"/> and your message.
    /// </summary>
    /// <param name="code"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    internal static ResponseCase Error(ResponseCode code, string message)
        => new(code, message);

    #region API Responses
    /// <summary>
    /// Returns the network response wrapped in an <see cref="LicenseRequestResponse"/>.
    /// </summary>
    internal LicenseRequestResponse LicenseRequestResponse
        => LicenseRequestResponse.FromError(this);
    /// <summary>
    /// Returns the network response wrapped in an <see cref="LicenseRequestResponseWithDetails"/>.
    /// </summary>
    internal LicenseRequestResponseWithDetails LicenseRequestResponseDetailed
        => LicenseRequestResponseWithDetails.FromError(this);
    /// <summary>
    /// Returns the network response wrapped in an <see cref="LicenseDetailsResponse"/>.
    /// </summary>
    internal LicenseDetailsResponse LicenseDetailsResponse
        => LicenseDetailsResponse.FromError(this);
    /// <summary>
    /// Returns the network response wrapped in an <see cref="LicenseServerResponse"/>.
    /// </summary>
    internal LicenseServerResponse LicenseServerResponse
        => LicenseServerResponse.FromError(this);
    /// <summary>
    /// Returns the network response wrapped in an <see cref="AdditionalAttributeResponse"/>.
    /// </summary>
    internal AdditionalAttributeResponse AdditionalAttributeResponse
        => AdditionalAttributeResponse.FromError(this);
    #endregion
    #endregion
}
