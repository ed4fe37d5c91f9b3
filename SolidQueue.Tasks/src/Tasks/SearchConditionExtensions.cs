/*
 * Filters a collection by comparing a string taken from each item with a search string under a
 * chosen condition, ignoring case with ordinal comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivaLor.SolidWorks;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// The SearchCondition allows for string compatibility checks, such as equal, contains, starts with & ends with.
    /// </summary>
    #region SearchConditionExtensions
    internal static class SearchConditionExtensions
    {
        /// <summary>
        /// The null checks and the unknown-condition throw run at call time, but the Where filter
        /// is deferred, so comparison runs only when the result is enumerated. Example: with search
        /// string "bolt", Contains keeps an item whose string is "M6 Bolt", while StartsWith drops
        /// it.
        /// </summary>
        public static IEnumerable<T> FilterBasedOnSearchString<T>(this SearchConditionE searchCondition, string searchString, IEnumerable<T> collection, Func<T, string> comparison)
        {
            if (searchString == null)
            {
                throw new ArgumentNullException(nameof(searchString));
            }
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }
            if (comparison == null)
            {
                throw new ArgumentNullException(nameof(comparison));
            }
            return searchCondition switch
            {
                SearchConditionE.IsEqual => collection.Where(item => comparison(item).Equals(searchString, StringComparison.OrdinalIgnoreCase)),
                SearchConditionE.Contains => collection.Where(item => comparison(item).Contains(searchString, StringComparison.OrdinalIgnoreCase)),
                SearchConditionE.StartsWith => collection.Where(item => comparison(item).StartsWith(searchString, StringComparison.OrdinalIgnoreCase)),
                SearchConditionE.EndsWith => collection.Where(item => comparison(item).EndsWith(searchString, StringComparison.OrdinalIgnoreCase)),
                _ => throw new ArgumentOutOfRangeException(nameof(searchCondition))
            };
        }
    }

    #endregion
}
