using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrivaLor
{
	internal static class Helpers
	{
		/// <summary>
		/// A null array gives an empty list, never null.
		/// </summary>
		public static List<T> GetArrayAsList<T>(Array array)
		{
			var list = array?.Cast<T>().ToList();
			return list ?? new List<T>();
		}

		/// <summary>
		/// Null entries stay null in the result so positions match the source array.
		/// </summary>
		public static List<TResult> GetArrayAsList<T, TResult>(Array array) where TResult : SolidWorksObject<T>
		{
			return GetArrayAsList<T>(array)
				.Select(i => i != null ? CreateInstance<T, TResult>(i) : default)
				.ToList();
		}

		/// <summary>
		/// Calls the factory once per group with the start index, e.g. 12 values and group size 3
		/// give four items at 0, 3, 6 and 9.
		/// </summary>
		public static List<T> ConvertFlatArray<T>(Array flatArray, int groupSize, Func<Array, int, T> factory)
		{
			// Null or empty input returns an empty list before the length check, so group size is
			// not checked for it.
			if (flatArray == null || flatArray.Length == 0)
			{
				return new List<T>();
			}

			if (flatArray.Length % groupSize != 0)
			{
				throw new ArgumentException("Array length is not a multiple of group size.");
			}

			var outputList = new List<T>(flatArray.Length / groupSize);
			for (var i = 0; i < flatArray.Length; i += groupSize)
			{
				outputList.Add(factory.Invoke(flatArray, i));
			}

			return outputList;
		}

		/// <summary>
		/// Wraps each object so COM receives the array elements as IDispatch references.
		/// </summary>
		public static DispatchWrapper[] GetDispatchWrapperArray(object[] objects)
		{
			if (objects == null)
			{
				throw new ArgumentNullException(nameof(objects));
			}

			var items = new DispatchWrapper[objects.Length];
			for (var i = 0; i < objects.Length; i++)
			{
				items[i] = new DispatchWrapper(objects[i]);
			}

			return items;
		}

		public static TResult CreateInstance<T, TResult>(T baseInstance) where TResult : SolidWorksObject<T>
		{
			return baseInstance != null
				? (TResult)Activator.CreateInstance(typeof(TResult), baseInstance)
				: null;
		}

		/// <summary>
		/// Replaces every $PRP:"name" with the value the callback returns for name.
		/// </summary>
		public static string EvaluateSyntax(string syntax, Func<string, string> propertyValueFunc)
		{
			string UpdateSyntax(string source, string prefix)
			{
				var propertyStart = source.IndexOf(prefix, StringComparison.Ordinal);
				while (propertyStart != -1)
				{
					var remainingSource = source.Substring(propertyStart + prefix.Length);
					// An unclosed marker or one at the end stops the scan and leaves the rest as
					// it is.
					if (string.IsNullOrWhiteSpace(remainingSource))
					{
						break;
					}

					var propertyEnd = remainingSource.IndexOf('"');
					if (propertyEnd == -1)
					{
						break;
					}

					var property = remainingSource.Substring(0, propertyEnd);
					var propertyValue = propertyValueFunc.Invoke(property);
					source = source.Remove(propertyStart, prefix.Length + propertyEnd + 1)
						.Insert(propertyStart, propertyValue);
					// Searching resumes after the inserted value, so a value that itself contains
					// $PRP:" is not expanded again.
					propertyStart = source.IndexOf(prefix, propertyStart + propertyValue.Length);
				}

				return source;
			}

			if (string.IsNullOrWhiteSpace(syntax))
			{
				return syntax;
			}

			var prp = "$PRP:\"";
			syntax = UpdateSyntax(syntax, prp);
			return syntax;
		}
    }
}
