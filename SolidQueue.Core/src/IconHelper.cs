using System.IO;

namespace SolidQueue;

/// <summary>
/// Icons shown beside queued files, as pack URIs of the program's icon resources.
/// </summary>
public static class IconHelper
{
    private const string IconsFolder = "pack://application:,,,/SolidQueue;component/Icons/";

    /// <summary>
    /// Chosen by extension, ignoring case; any other file gets the generic file icon.
    /// </summary>
    public static string GetIconPath(string filePath)
    {
        string iconName = Path.GetExtension(filePath ?? string.Empty).ToLower() switch
        {
            ".sldprt" => "Part",
            ".sldasm" => "Assembly",
            ".slddrw" => "Drawing",
            ".sldlfp" => "LibraryFeaturePart",
            _ => "File",
        };

        return IconsFolder + iconName + "-20x20.png";
    }
}
