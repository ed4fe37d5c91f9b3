/*
 * Like ILicenseResponseCase, but also carries optional content of type T.
 */
namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

internal interface IResponse<T>
{
    bool IsSuccessCode { get; }

    T? Content { get; }

    ResponseCase ResponseCase { get; }
}
