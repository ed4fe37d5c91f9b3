/*
 * Formats a DateTime and then replaces ordinal-suffix placeholders with the English suffix for the
 * day.
 */
using System;

namespace SolidQueue;

public static class DateTimeHelperExtensions
{
    /// <summary>
    /// 11, 12 and 13 fall through to "th".
    /// </summary>
    public static string GetDaySuffix(int day)
    {
        return day switch
        {
            1 or 21 or 31 => "st",
            2 or 22 => "nd",
            3 or 23 => "rd",
            _ => "th",
        };
    }

    /// <summary>
    /// Every "nn" or "NN" in the formatted text is replaced, wherever it came from. For example,
    /// format "dnn MMM" on the 22nd of March gives "22nd Mar".
    /// </summary>
    public static string ToString(this DateTime dateTime, string format, bool useDaySuffixFormatting)
    {
        string dateString = dateTime.ToString(format);
        return dateString
            .Replace("nn", GetDaySuffix(dateTime.Day).ToLower())
            .Replace("NN", GetDaySuffix(dateTime.Day).ToUpper());
    }
}
