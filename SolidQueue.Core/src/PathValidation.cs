using System;
using System.Linq;
using IO = System.IO;

namespace SolidQueue;

/// <summary>
/// An collection of extensions that are used to validate file path and file names
/// </summary>
public static class PathValidation
{
    /// <summary>
    /// Validate and replace the invalid characters in a full path and returns a valid path.
    /// </summary>
    /// <param name="filePath">A file path</param>
    /// <param name="replacementValue">Value used to replace invalid file characters</param>
    /// <returns>A path with replace string</returns>
    public static string ValidateFullFilePath(string filePath, string replacementValue = "_")
    {
        // The directory and the file name are cleaned separately because file names reject more
        // characters than paths, such as separators.
        if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentNullException(nameof(filePath));
        if (replacementValue == null) throw new ArgumentNullException(nameof(replacementValue));

        // A bare file name has an empty directory, which ValidateDirectoryPath rejects with
        // ArgumentNullException.
        string path = IO.Path.GetDirectoryName(filePath);
        string file = IO.Path.GetFileName(filePath);

        path = ValidateDirectoryPath(path, replacementValue);
        file = ValidateFileName(file, replacementValue);
        return IO.Path.Combine(path, file);
    }

    /// <summary>
    /// Validate and replace the invalid characters in a directory path and returns a valid path.
    /// </summary>
    /// <param name="filePath">A file path</param>
    /// <param name="replacementValue">Value used to replace invalid file characters</param>
    /// <returns>A path with replace string</returns>
    public static string ValidateDirectoryPath(string filePath, string replacementValue)
    {
        if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentNullException(nameof(filePath));
        if (replacementValue == null) throw new ArgumentNullException(nameof(replacementValue));

        // A replacement that is itself an invalid character would leave the result invalid, so it
        // is rejected up front.
        char[] invalidChars = IO.Path.GetInvalidPathChars();
        if (invalidChars.Any(c => c.ToString() == replacementValue))
            throw new ArgumentException("The specified replacement value '" + replacementValue + "' is not valid in a path name", nameof(replacementValue));

        // Each invalid character becomes the whole replacement string, which may be longer or
        // empty. An empty replacement "" simply removes them.
        foreach (char character in invalidChars)
        {
            filePath = filePath.Replace(character.ToString(), replacementValue);
        }
        return filePath;
    }

    /// <summary>
    /// Validate and replace the invalid characters in a file name and returns a valid file name.
    /// </summary>
    /// <param name="fileName">A file path</param>
    /// <param name="replacementValue">Value used to replace invalid file characters. </param>
    /// <returns>A valid file with replace string</returns>
    public static string ValidateFileName(string fileName, string replacementValue)
    {
        if (string.IsNullOrWhiteSpace(fileName)) throw new ArgumentNullException(nameof(fileName));
        if (replacementValue == null) throw new ArgumentNullException(nameof(replacementValue));

        // This set includes the directory separator, so "a/b" becomes a single name such as "a_b".
        char[] invalidChars = IO.Path.GetInvalidFileNameChars();
        if (invalidChars.Any(c => c.ToString() == replacementValue))
            throw new ArgumentException("The specified replacement value '" + replacementValue + "' is not valid in a file name", nameof(replacementValue));

        foreach (char character in invalidChars)
        {
            fileName = fileName.Replace(character.ToString(), replacementValue);
        }
        return fileName;
    }
}
