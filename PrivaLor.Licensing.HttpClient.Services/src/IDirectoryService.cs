/*
 * Exposes where license files and the token live, lists license files, and creates both
 * directories.
 */
using Microsoft.Extensions.Logging;
using PrivaLor.Licensing.Core.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services;

internal interface IDirectoryService
{
    string LicenseDirectory { get; }
    string TokenPath { get; }
    string[] GetLicenseFiles();
    void CreateLicenseDirectory();
    void CreateTokenDirectory();
}
