/*
 * Holds the outcome of a license refresh: the server's license when there is one, the response
 * code and an error message. The only constructor overwrites the empty default message with
 * whatever it is given.
 */
using PrivaLor.Licensing.HttpClient.Services.Enums;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

namespace PrivaLor.Licensing.HttpClient.Services.Models;
public class LicenseRefreshResponse
{
    public IServerLicense? ServerLicense { get; set; }
    public ResponseCode ResponseCode { get; set; }
    public string ErrorMessage { get; set; } = string.Empty;
    public LicenseRefreshResponse(IServerLicense? serverLicense, ResponseCode refreshResponseCode, string errorMessage)
    {
        ServerLicense = serverLicense;
        ResponseCode = refreshResponseCode;
        ErrorMessage = errorMessage;
    }
}
