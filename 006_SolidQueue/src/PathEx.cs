using System;
using System.IO;

namespace SolidQueue;

/// <summary>
/// General Path Extension members
/// </summary>
public static class PathEx
{
    /// <summary>
    /// Returns a value indicating whether the specified path is fully qualified.
    /// </summary>
    /// <returns>true if path is fully qualified; otherwise, false.</returns>
    /// <param name="path">The path to test.</param>
    /// <exception cref="ArgumentNullException">path is null.</exception>
    /// <filterpriority>2</filterpriority>
    public static bool IsPathFullyQualified(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException("path");
        }
        return !IsPartiallyQualified(path);
    }

    /// <summary>
    /// "\\server" and "\\?\" count as fully qualified. "\dir" and "C:dir" depend on the current
    /// drive or directory, so they are partial.
    /// </summary>
    private static bool IsPartiallyQualified(string path)
    {
        if (path.Length < 2)        {
            // We need at least 2 chars to have any possibility of the path not being
            // partially qualified.  This catches cases like "" and "C".
            return true;
        }
        if (IsDirectorySeparator(path[0]))
        {
            // handles UNC names and directories off current drive's root.
            return (path[1] != '?') && !IsDirectorySeparator(path[1]);
        }
        // A drive path needs a letter, a colon and a separator, as in "C:\". "C:" alone is
        // partial.
        return (path.Length < 3 || path[1] != Path.VolumeSeparatorChar || !IsDirectorySeparator(path[2]) || !IsValidDriveChar(path[0]));
    }

    private static bool IsDirectorySeparator(char c)
    {
        return (c == Path.DirectorySeparatorChar) || (c == Path.AltDirectorySeparatorChar);
    }

    private static bool IsValidDriveChar(char value)
    {
        return ((value >= 'A' && value <= 'Z') || (value >= 'a' && value <= 'z'));
    }
}
