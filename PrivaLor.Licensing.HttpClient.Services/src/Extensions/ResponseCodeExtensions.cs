/*
 * Turns a ResponseCode into text for display, and sorts codes into server or connection problems
 * versus plain license states.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PrivaLor.Licensing.HttpClient.Services.Enums;

namespace PrivaLor.Licensing.HttpClient.Services.Extensions;

internal static class ResponseCodeExtensions
{
    /// <summary>
    /// Appended to the messages for codes the user cannot resolve alone: Unknown,
    /// InternalServerError, NotAuthorized and Forbidden.
    /// </summary>
    const string CONTACT_SUPPORT = "Contact support for assistance.";
    
    /// <summary>
    /// Every declared member has its own arm, so a value outside them, such as (ResponseCode)99,
    /// reaches the discard arm and throws NotImplementedException.
    /// </summary>
    public static string ErrorMessage(this ResponseCode responseCode) => 
        responseCode switch
        {
            ResponseCode.Unknown => $"There was an unknown issue. {CONTACT_SUPPORT}",
            ResponseCode.Success => "Success",
            ResponseCode.NotActivated => "This machine does not have an activation registered against it.",
            ResponseCode.FailedToConnectToServer => "Failed to connect to the server. There could be many reasons for this including access to the internet or firewall blocking the application.",
            ResponseCode.Expired => "The license has expired.",
            ResponseCode.Disabled => "The license has been disabled.",
            ResponseCode.MaxActivations => "The activations for this license are in use by other machine(s). Please de-activate another machine to be able to activate this machine.",
            ResponseCode.InternalServerError => $"The server threw an unhandled exception. {CONTACT_SUPPORT}",
            ResponseCode.NotAuthorized => $"The server responded with an unauthorized request. {CONTACT_SUPPORT}",
            ResponseCode.Forbidden => $"The server responded with a forbidden request. {CONTACT_SUPPORT}",
            ResponseCode.TooManyRequests => "The server responded with too many requests error. Please try again later",
            ResponseCode.LicenseNotFoundOnServer => "License was not found on server.",
            ResponseCode.GeneralBadRequest => "General bad request received. Response body should have content.",
            _ => throw new NotImplementedException(
                $"Enum of type {nameof(ResponseCode)} is exhausted")
        };

    /// <summary>
    /// True for seven codes that describe transport, server or authorization failures. Success and
    /// license states such as Expired, Disabled, MaxActivations, NotActivated and
    /// LicenseNotFoundOnServer return false. A new array is built on every call.
    /// </summary>
    public static bool IsUnexpectedError(this ResponseCode responseCode) =>
        new[]
        {
            ResponseCode.Unknown,
            ResponseCode.FailedToConnectToServer,
            ResponseCode.InternalServerError,
            ResponseCode.NotAuthorized,
            ResponseCode.Forbidden,
            ResponseCode.TooManyRequests,
            ResponseCode.GeneralBadRequest
        }.Contains(responseCode);
}
