using System.IO;

namespace SolidQueue;

/// <summary>
/// Represents a file path
/// </summary>
public class FileNameVariable
{
    public FileNameVariable(string filePath)
    {
        FilePath = filePath;
    }

    /// <summary>
    /// FilePath is stored as given. Directory returns an empty string where GetDirectoryName yields
    /// null, such as for a root path. FileExtension lower-cases, so ".TXT" becomes ".txt".
    /// </summary>
    public string FilePath { get; }

    /// <summary>
    /// the directory minus the filename
    /// </summary>
    public string Directory => Path.GetDirectoryName(FilePath) ?? string.Empty;

    /// <summary>
    /// The filename excluding the path and the extension
    /// </summary>
    public string FileName => Path.GetFileNameWithoutExtension(FilePath);

    /// <summary>
    /// Only the file name, including extension
    /// </summary>
    public string FileNameWithExtension => Path.GetFileName(FilePath);

    /// <summary>
    /// The extension in lower case in the format ".ext"
    /// </summary>
    public string FileExtension => Path.GetExtension(FilePath).ToLower();
}
