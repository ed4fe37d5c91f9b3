/*
 * Pairs a success flag with the ResponseCase describing the outcome.
 */
namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

internal interface ILicenseResponseCase
{
    bool IsSuccessCode { get; }

    ResponseCase ResponseCase { get; }
}
