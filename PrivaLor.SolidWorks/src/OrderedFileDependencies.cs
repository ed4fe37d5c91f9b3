/*
 * Holds the leveled files produced by FileDependencyMapper and returns their items either from
 * level 0 upward or from the deepest level down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    public class OrderedFileDependencies<T>
    {
        internal OrderedFileDependencies(IEnumerable<OrderedFileDependency<T>> orderedFileDependencies)
        {
            FileDependencies = orderedFileDependencies.ToList();
        }

        public IEnumerable<OrderedFileDependency<T>> FileDependencies { get; }

        /// <summary>
        /// Gets the ordered list of files.
        /// </summary>
        /// <param name="order">Level order</param>
        /// <returns></returns>
        public List<T> GetOrderedFiles(FileDependencyOrderE order)
        {
            switch (order)
            {
                // Level 0 holds the files nothing else depends on, so TopDown lists users before
                // what they use. LINQ ordering is stable, so files that share a level keep the
                // order they were added in.
                case FileDependencyOrderE.TopDown:
                    return FileDependencies.OrderBy(f => f.Level).Select(f => f.Item).ToList();
                case FileDependencyOrderE.BottomUp:
                    return FileDependencies.OrderByDescending(f => f.Level).Select(f => f.Item).ToList();
                default:
                    throw new ArgumentOutOfRangeException(nameof(order));
            }
        }
    }
}
