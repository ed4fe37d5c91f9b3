using System;
using System.Collections.Generic;

namespace PrivaLor
{
	public static class StringExtensions
	{
		public static IEnumerable<int> AllIndexesOf(this string source, string value,
			StringComparison comparisonType = StringComparison.Ordinal)
		{
			// Null or empty source, or an empty value, yields nothing; matches do not overlap,
			// since the search resumes after each match.
			if (!string.IsNullOrEmpty(source) && (value == null || value.Length > 0))
			{
				var index = source.IndexOf(value, comparisonType);
				while (index != -1)
				{
					yield return index;

					index = source.IndexOf(value, index + value.Length, comparisonType);
				}
			}
		}

		/// <summary>
		/// Removes leading digits and then any whitespace after them, e.g. "12 Bolt" gives "Bolt".
		/// </summary>
		public static string TrimStartDigits(this string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			var start = 0;
			while (start < value.Length && char.IsDigit(value[start]))
			{
				start++;
			}

			return value.Substring(start).TrimStart();
		}
	}
}
