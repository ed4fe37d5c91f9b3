using System;
using System.Collections.Generic;
using System.Linq;

namespace Geo.NET.Geometry;

/// <summary>
///     Provides extension methods for operations on lists of geometric elements, including sequence comparison and
///     deduplication.
/// </summary>
/// <remarks>
///     The methods in this class enable comparison of element sequences for equality, supporting both sequential and
///     offset-based matching, as well as reversal. Additionally, utilities are provided for removing duplicate sequential
///     elements from a list, with options to consider or ignore the end of the sequence. All methods are
///     extension methods and can be used with any list of types implementing <see cref="IElement"/>.
/// </remarks>
public static class GeometryExtensions
    {
        /// <summary>
        ///     Determines whether two lists of elements are equal, either by matching sequence, by offset, or by comparing in
        ///     reverse order.
        /// </summary>
        /// <param name="source">The primary list of elements to compare. Cannot be null.</param>
        /// <param name="otherSource">The list of elements to compare against the primary list. Cannot be null.</param>
        /// <param name="allowOffsetValues">
        ///     If true, allows matching sequences to start at different points in the other list (i.e., rotation-independent
        ///     comparison). If false, requires exact sequence order.
        /// </param>
        /// <param name="reverse">
        ///     If true, walks the other list in reverse order during the comparison. If false, walks it in forward order.
        /// </param>
        /// <param name="tolerance">
        ///     The maximum allowed difference for two elements to be considered equal. Must be non-negative.
        /// </param>
        /// <returns>
        ///     <see langword="true"/> if the lists are considered equal according to the specified comparison options; otherwise, <see
        ///     langword="false"/>.
        /// </returns>
        public static bool CheckPointsMatch<T>(this IList<T> source, IList<T> otherSource, bool allowOffsetValues,
            bool reverse, double tolerance = 1e-5) where T : IElement
        {
            // Tolerance is validated before the null checks, so a negative tolerance throws
            // ArgumentOutOfRangeException even when a list is null.
            if (tolerance < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance,
                    "Expected a tolerance greater than or equal to 0");
            }

            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (otherSource == null)
            {
                throw new ArgumentNullException(nameof(otherSource));
            }

            // Lists of different length never match; two empty lists always match.
            if (source.Count != otherSource.Count)
            {
                return false;
            }

            if (source.Count == 0)
            {
                return true;
            }

            // By default the walk starts at otherSource's first index, or at its last index when
            // reversed. So [A,B,C] matches [C,B,A] with reverse set.
            var startPointIndexes = new List<int>
            {
                reverse ? source.Count - 1 : 0
            };

            if (allowOffsetValues)
            {
                // Every index in otherSource that equals source[0] becomes a candidate start. If
                // there is none, the list is empty and the method returns false.
                startPointIndexes =
                    otherSource.Select((p, i) => p.Is(source[0], tolerance) ? i : -1).Where(i => i >= 0).ToList();
            }

            foreach (var startPointIndex in startPointIndexes)
            {
                var currentIndex = startPointIndex;
                var isMatch = true;

                foreach (var point in source)
                {
                    if (!otherSource[currentIndex].Is(point, tolerance))
                    {
                        isMatch = false;
                        break;
                    }

                    // The index wraps at both ends, so the lists are treated as closed loops. With
                    // 4 elements, a forward walk from 2 visits 2, 3, 0, 1.
                    currentIndex += reverse ? -1 : 1;

                    if (currentIndex > otherSource.Count - 1)
                    {
                        currentIndex = 0;
                    }

                    if (currentIndex < 0)
                    {
                        currentIndex = otherSource.Count - 1;
                    }
                }

                // The first candidate start that matches every element decides the result; the
                // remaining starts are not tried.
                if (isMatch)
                {
                    return true;
                }
            }

            return false;
        }

    /// <summary>
    ///     Creates a new list containing only distinct sequential elements from the specified source list.
    /// </summary>
    /// <remarks>
    ///     If includeEndOfList is true, and the last element is equal to the first with the specified tolerance,
    ///     the last element is removed from the result. This is useful for working with closed loops.
    /// </remarks>
    /// <param name="source">The source list of elements to process. Must not be null.</param>
    /// <param name="includeEndOfList">
    ///     true to include the end-of-list element in the distinctness check; false to exclude it.
    /// </param>
    /// <param name="tolerance">
    ///     The maximum allowed difference between values for two elements to be considered equal. Must be non-negative.
    /// </param>
    /// <returns>
    ///     A list of elements from the source where each element is distinct from its previous element, according to the
    ///     specified tolerance.
    /// </returns>
    public static List<T> DistinctSequence<T>(this IList<T> source, bool includeEndOfList, double tolerance = 1e-5)
        where T : IElement
    {
        // Results go into a new list; the source list is not modified.
        var localList = new List<T>();

        for (var i = 0; i < source.Count; i++)
        {
            var element = source[i];

            // The first element is always kept.
            if (i > 0)
            {
                // Each element is compared with the last kept element, not with its source
                // neighbour. With tolerance 1e-5, points 0, 0.6e-5 and 1.2e-5 keep 0 and 1.2e-5.
                if (localList.Last().Is(element, tolerance))
                {
                    continue;
                }
            }

            localList.Add(element);
        }

        // The closing duplicate is removed only when more than one element remains, so a
        // single-element result is never emptied. At most one element is dropped.
        if (includeEndOfList && localList.Count > 1)
        {
            if (localList.First().Is(localList.Last(), tolerance))
            {
                localList.RemoveAt(localList.Count - 1);
            }
        }

        return localList;
    }
}
