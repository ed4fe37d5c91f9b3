/*
 * Reads, writes and deletes license files in the license directory. Reads and writes share one
 * semaphore, so within one instance they run one at a time. A read returns a map from file path to
 * parsed license and skips files that fail to load. A write picks a timestamp-based name that is
 * not yet taken. A delete removes every file whose license id matches.
 */
using Standard.Licensing;
using System.Collections.Generic;
using System.Text;

namespace PrivaLor.Licensing.HttpClient.Services;

internal class LicenseFileService : ILicenseFileService
{
    private readonly IDirectoryService _directoryService;

    public LicenseFileService(IDirectoryService directoryService)
    {
        _directoryService = directoryService;
    }

    private const int MAX_ATTEMPTS = 10;

    /// <summary>
    /// An initial count of 1 admits one holder at a time, and the lock is not reentrant, so a
    /// method holding it must not call another method that takes it.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1);

    public async Task<IDictionary<string,License>> ReadAllLicenses()
    {
        await _semaphore.WaitAsync();
        try
        {
            var licenses = new Dictionary<string, License>();

            _directoryService.CreateLicenseDirectory();
            foreach(var fileName in _directoryService.GetLicenseFiles())
            {
                try
                {
                    using (StreamReader reader = new(fileName, Encoding.UTF8))
                    {
                        // The key is the full path from GetFiles, and those paths are unique, so
                        // Add cannot hit a duplicate key.
                        licenses.Add(fileName, License.Load(reader));
                    }
                }
                catch(Exception)
                {
                    //it's worth trying to load in other licenses
                    //even if one cannot be loaded
                    //reasons for failures could include corruption
                    //or reading of file in use
                }

            }

            return licenses;
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public async Task WriteNewLicense(License license)
    {
        await _semaphore.WaitAsync();
        try
        {
            _directoryService.CreateLicenseDirectory();

            // The "hh" format gives a 12-hour clock with no AM/PM, so writes at 01:05:09 and
            // 13:05:09 on the same day produce the same base name, and the loop below resolves the
            // clash.
            var token = $"License {DateTime.UtcNow:yyyy-MM-dd hh-mm-ss}";

            var name = Path.Combine(_directoryService.LicenseDirectory, token);

            var filepath = name + ".lic";

            var attempts = 0;

            // Checks the base name first, then the " (0)" through " (8)" names. For example, if
            // the base name and " (0)" exist, the loop breaks at attempts 2 with " (1).lic". If
            // all ten checked names exist, attempts reaches MAX_ATTEMPTS.
            for (; attempts < MAX_ATTEMPTS; attempts++)
            {
                if (!File.Exists(filepath))
                {
                    break;
                }
                filepath = $"{name} ({attempts}).lic";
            }

            if (attempts == MAX_ATTEMPTS)
            {
                throw new Exception("Failed to write file due to name clash");
            }

            await File.WriteAllTextAsync(
                filepath,
                license.ToString(),
                Encoding.UTF8
            );
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public async Task DeleteLocalCopies(Guid id)
    {
        var licenses = await ReadAllLicenses() ;   

        // Matches on the license Id, not the file name, so every file holding a copy of that
        // license is deleted, duplicates included.
        var deletionList = licenses.Where(l => l.Value.Id == id);

        foreach(var license in deletionList)
        {
            File.Delete(license.Key);
        }
    }
}
