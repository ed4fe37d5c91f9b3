using System;
using System.IO;

namespace SolidQueue;

/// <summary>
/// General Path Extension members
/// </summary>
public static class PathEx
{
    /// <summary>
    /// Returns a value indicating whether the specified path is fully qualified, by the rules of
    /// the system it runs on: on Windows "C:\dir", "\\server" and "\\?\" are, while "\dir" and
    /// "C:dir" depend on the current drive or directory; elsewhere a path from the root "/" is.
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
        return Path.IsPathFullyQualified(path);
    }
}
