namespace PrivaLor.Licensing.Tests;

/// <summary>
/// The test projects run at the same time and share the machine's licence folder: a test that
/// writes a licence file there, or checks that nothing was written, holds this lock (a file that
/// one process at a time can open) so that it does not see another project's files.
/// </summary>
internal static class LicenceFolderLock
{
    private static readonly string LockPath = Path.Combine(Path.GetTempPath(), "privalor-licence-folder.lock");

    public static async Task<IDisposable> TakeAsync()
    {
        while (true)
        {
            try
            {
                return new FileStream(LockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                await Task.Delay(50);
            }
        }
    }
}
