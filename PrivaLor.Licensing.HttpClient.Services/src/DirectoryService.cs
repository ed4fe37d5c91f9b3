/*
 * Builds fixed paths under the machine-wide common application data folder: one directory for
 * ".lic" license files and another holding a single token file. Each create method makes its
 * directory only when it is missing.
 */
namespace PrivaLor.Licensing.HttpClient.Services;

internal class DirectoryService : IDirectoryService
{
    public string LicenseDirectory { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "PrivaLor",
            "Licensing",
            "Licenses"
        );

    private string TokenDirectory { get; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        "PrivaLor",
        ".closed"
    );

    public string TokenPath => Path.Combine(TokenDirectory, ".info");

    /// <summary>
    /// Directory.GetFiles throws when the directory does not exist, so callers call
    /// CreateLicenseDirectory first, as LicenseFileService does.
    /// </summary>
    public string[] GetLicenseFiles() => Directory.GetFiles(LicenseDirectory, "*.lic");

    public void CreateLicenseDirectory()
    {
        if(!Directory.Exists(LicenseDirectory))
        {
            Directory.CreateDirectory(LicenseDirectory);
        }
    }
    public void CreateTokenDirectory()
    {
        if(!Directory.Exists(TokenDirectory))
        {
            Directory.CreateDirectory(TokenDirectory);
        }
    }
}
