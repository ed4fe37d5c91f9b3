/*
 * Turns a byte count into a short text rounded to a whole unit in b, kb, mb or gb.
 */
using System;

namespace SolidQueue;

public static class NumberExtensions
{
    public static string BytesToPrettyString(this long bytes)
    {
        if (bytes < 1024) { return $"{bytes} b"; }

        // Math.Round rounds halves to even. For example, 1536 bytes is 1.5 kb and shows as "2 kb".
        if (bytes < 1024 * 1024) { return $"{Math.Round(Convert.ToDouble(bytes) / 1024d, 0)} kb"; }

        if (bytes < 1024 * 1024 * 1024) { return $"{Math.Round(Convert.ToDouble(bytes) / 1048576d, 0)} mb"; }

        return $"{Math.Round(Convert.ToDouble(bytes) / 1073741824d, 0)} gb";
    }
}
