/*
 * Maps converter message types onto WPF message box icons, so a message's severity picks the icon
 * shown, and any other value falls back to no icon.
 */
using System.Windows;

namespace SolidQueue;

public static class Extensions
{
    public static MessageBoxImage ToMessageBoxImage(this ConverterMessageTypeE type)
    {
        return type switch
        {
            ConverterMessageTypeE.Information => MessageBoxImage.Information,
            ConverterMessageTypeE.Warning => MessageBoxImage.Warning,
            ConverterMessageTypeE.Error => MessageBoxImage.Error,
            _ => MessageBoxImage.None
        };
    }
}
