using System;
using System.Collections.Generic;

namespace SolidQueue;

internal static class Helpers
{
    /// <summary>
    /// Replaces each $PRP:"name" token with propertyValueFunc(name), where the closing quote ends
    /// the name. An unterminated token stops processing and is left as is.
    /// </summary>
    public static string EvaluateSyntax(this string syntax, Func<string, string> propertyValueFunc)
    {
        if (string.IsNullOrWhiteSpace(syntax)) { return syntax; }

        string updateSyntax(string source, string prefix)
        {
            int pI = source.IndexOf(prefix, StringComparison.Ordinal);
            while (pI != -1)
            {
                string str = source.Substring(pI + prefix.Length);
                if (string.IsNullOrWhiteSpace(str)) { break; }
                int pIsymbol = str.IndexOf('"');
                if (pIsymbol == -1) { break; }

                string propertyName = str.Substring(0, pIsymbol);
                string propertyValue = propertyValueFunc.Invoke(propertyName);
                source = source.Remove(pI, prefix.Length + pIsymbol + 1);
                source = source.Insert(pI, propertyValue);

                // The search resumes after the inserted value, so a value that contains the prefix
                // is not expanded again.
                pI = source.IndexOf(prefix, pI + propertyValue.Length);
            }

            return source;
        }

        string syntax_old = "$PRP:\"";
        syntax = updateSyntax(syntax, syntax_old);
        return syntax;
    }
}
