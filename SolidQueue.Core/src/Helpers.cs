/*
 * Replaces each $PRP:"name" token in a string with the value the callback returns for that name.
 */
using System;
using System.Collections.Generic;

namespace SolidQueue;

internal static class Helpers
{
    public static string EvaluateSyntax(this string syntax, Func<string, string> propertyValueFunc)
    {
        // Null, empty or whitespace input is returned unchanged, and the callback is never called.
        if (string.IsNullOrWhiteSpace(syntax)) { return syntax; }

        // Each pass takes the text after the prefix up to the next quote as the property name,
        // then replaces prefix, name and closing quote with the value. For example, `A $PRP:"Mass"
        // B` with a callback that returns "5" gives `A 5 B`.
        string updateSyntax(string source, string prefix)
        {
            int prefixIndex = source.IndexOf(prefix, StringComparison.Ordinal);
            while (prefixIndex != -1)
            {
                string str = source.Substring(prefixIndex + prefix.Length);
                // If nothing follows the prefix, or there is no closing quote, scanning stops and
                // the rest of the string is left as it is.
                if (string.IsNullOrWhiteSpace(str)) { break; }
                int quoteIndex = str.IndexOf('"');
                if (quoteIndex == -1) { break; }

                string propertyName = str.Substring(0, quoteIndex);
                string propertyValue = propertyValueFunc.Invoke(propertyName);
                source = source.Remove(prefixIndex, prefix.Length + quoteIndex + 1);
                source = source.Insert(prefixIndex, propertyValue);

                // The search resumes after the inserted value, so a value that contains the prefix
                // is not expanded again.
                prefixIndex = source.IndexOf(prefix, prefixIndex + propertyValue.Length);
            }

            return source;
        }

        string syntax_old = "$PRP:\"";
        syntax = updateSyntax(syntax, syntax_old);
        return syntax;
    }
}
