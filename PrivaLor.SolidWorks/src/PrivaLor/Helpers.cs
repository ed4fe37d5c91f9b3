/*
 * Turns COM-returned arrays into typed lists, wraps raw objects in SolidWorksObject<T> subclasses,
 * prepares object arrays for COM, and fills $PRP:"name" placeholders in text. The list and
 * single-object wrapping helpers share CreateInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrivaLor
{
	internal static class Helpers
	{
		/// <summary>
		/// A null array gives an empty list; an element that is not a T makes Cast throw
		/// InvalidCastException.
		/// </summary>
		public static List<T> GetArrayAsList<T>(this Array array)
		{
			var list = array?.Cast<T>().ToList();
			return list ?? new List<T>();
		}

		/// <summary>
		/// Null elements stay null instead of being wrapped, so the list keeps the array's length
		/// and positions.
		/// </summary>
		public static List<TResult> GetArrayAsList<T, TResult>(this Array array) where TResult : SolidWorksObject<T>
		{
			return GetArrayAsList<T>(array)
				.Select(i => i != null ? CreateInstance<T, TResult>(i) : default)
				.ToList();
		}

		/// <summary>
		/// Calls factory once per group with the group's start index. A length of 9 with groupSize
		/// 3 gives calls at 0, 3 and 6, and three items. Null or empty input returns before
		/// groupSize is checked.
		/// </summary>
		public static List<T> ConvertFlatArray<T>(Array flatArray, int groupSize, Func<Array, int, T> factory)
		{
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
		/// Wraps each object so COM receives the array elements as IDispatch references. Objects
		/// that are not COM objects (a stand-in's) cannot be wrapped and are passed as they are.
		/// </summary>
		public static object GetDispatchWrapperArray(object[] objects)
		{
			if (objects == null)
			{
				throw new ArgumentNullException(nameof(objects));
			}

			// All or nothing: nulls count as wrappable, but one non-COM element sends the whole
			// array back unwrapped.
			if (!objects.All(o => o == null || Marshal.IsComObject(o)))
			{
				return objects;
			}

			var items = new DispatchWrapper[objects.Length];
			for (var i = 0; i < objects.Length; i++)
			{
				items[i] = new DispatchWrapper(objects[i]);
			}

			return items;
		}

		/// <summary>
		/// TResult needs a public constructor that takes the T instance, because Activator passes
		/// it as the only argument. A null instance gives null without any construction.
		/// </summary>
		public static TResult CreateInstance<T, TResult>(this T baseInstance) where TResult : SolidWorksObject<T>
		{
			return baseInstance != null
				? (TResult)Activator.CreateInstance(typeof(TResult), baseInstance)
				: null;
		}

		/// <summary>
		/// Wraps the object when it is a T; anything else, null included, gives null.
		/// </summary>
		public static TResult GetObject<T, TResult>(object comObject) where TResult : SolidWorksObject<T>
		{
			return comObject is T instance ? CreateInstance<T, TResult>(instance) : null;
		}

		/// <summary>
		/// Replaces each $PRP:"name" token with propertyValueFunc(name). E.g. ab$PRP:"Rev"cd, with
		/// Rev mapped to B2, gives abB2cd.
		/// </summary>
		public static string EvaluateSyntax(string syntax, Func<string, string> propertyValueFunc)
		{
			string UpdateSyntax(string source, string prefix)
			{
				var propertyStart = source.IndexOf(prefix, StringComparison.Ordinal);
				while (propertyStart != -1)
				{
					var remainingSource = source.Substring(propertyStart + prefix.Length);
					if (string.IsNullOrWhiteSpace(remainingSource))
					{
						break;
					}

					// A token with no closing quote, or with nothing after the prefix, ends the
					// scan and is left in place.
					var propertyEnd = remainingSource.IndexOf('"');
					if (propertyEnd == -1)
					{
						break;
					}

					var property = remainingSource.Substring(0, propertyEnd);
					var propertyValue = propertyValueFunc.Invoke(property);
					// Removes the prefix, the name and the closing quote, then inserts the value.
					// The search resumes after the inserted value, so a value that contains the
					// prefix is not expanded again.
					source = source.Remove(propertyStart, prefix.Length + propertyEnd + 1)
						.Insert(propertyStart, propertyValue);
					propertyStart = source.IndexOf(prefix, propertyStart + propertyValue.Length);
				}

				return source;
			}

			// Null, empty or whitespace-only text is returned unchanged.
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
