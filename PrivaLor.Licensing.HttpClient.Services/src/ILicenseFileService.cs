/*
 * Loads stored licenses into a string-keyed dictionary, writes new licenses, and deletes local
 * copies by Guid.
 */
using Microsoft.Extensions.Logging;
using PrivaLor.Licensing.Core.Interfaces;
using Standard.Licensing;

namespace PrivaLor.Licensing.HttpClient.Services;

internal interface ILicenseFileService
{
    Task<IDictionary<string, License>> ReadAllLicenses();
    Task WriteNewLicense(License license);
    Task DeleteLocalCopies(Guid id);
}
