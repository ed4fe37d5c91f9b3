/*
 * Read-only description of a file by path, name and extension.
 */
namespace SolidQueue
{
    public interface IFile
    {
        string FilePath { get; }

        string FileName { get; }

        string FileExtension { get; }
    }
}
