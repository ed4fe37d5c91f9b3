using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Pairs a caller item with the recursive component dependencies of the file it selects. The
    /// path is read through the selector each time and is not stored.
    /// </summary>
    public class FileDependencyMap<T>
    {
        internal readonly Func<T, string> _filePathSelector;

        internal FileDependencyMap(T item, Func<T, string> filePathSelector, IEnumerable<ComponentDependencyRecursive> dependencies)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            _filePathSelector = filePathSelector ?? throw new ArgumentNullException(nameof(filePathSelector));
            // Copied to a list, so later changes to the source sequence do not affect this map.
            ComponentDependencies = dependencies?.ToList() ?? throw new ArgumentNullException(nameof(dependencies));
        }

        public T Item { get; }
        public IEnumerable<ComponentDependencyRecursive> ComponentDependencies { get; }

        public string GetFilePath() => _filePathSelector(Item);

        /// <summary>
        /// Gets a value indicating if the file represented by this instance is a part.
        /// </summary>
        /// <returns></returns>
        public bool IsPart() => GetFilePath().EndsWith(".sldprt", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Gets a value indicating if the provided file is a dependency of this instnace.
        /// </summary>
        /// <param name="filePath">Document file path</param>
        /// <param name="includeChildInContextRelations">Include dependencies that are in context relations with children.</param>
        /// <param name="level">Level of the dependency. Zero when the dependency is not found</param>
        /// <returns></returns>
        public bool IsDependency(string filePath, bool includeChildInContextRelations, out int level)
        {
            level = 0;

            (bool, int) search(IEnumerable<ComponentDependencyRecursive> componentDependencies, string filePath, int level)
            {
                if (!componentDependencies.Any())
                    return (false, -1);

                if(componentDependencies.Any(d => d.Component.FilePath.Equals(filePath, StringComparison.OrdinalIgnoreCase)))
                    return (true, level);

                // Unless in-context relations are included, only part children are followed, so
                // sub-assemblies are not descended into.
                IEnumerable<ComponentDependencyRecursive> getChildren(ComponentDependencyRecursive d) => d
                    .Children
                    .Where(c => includeChildInContextRelations || c.Component.IsPart());

                return search(componentDependencies.SelectMany(getChildren), filePath, level + 1);
            }

            var result = search(ComponentDependencies, filePath, 0);

            var found = result.Item1;
            var lvl = result.Item2;

            if (found)
                level = lvl;

            return found;
        }

        /// <summary>
        /// Returns the other maps whose dependency trees contain this file. Paths compare
        /// case-insensitively and the map itself is excluded. The same flag also limits the tree
        /// walk to part children and, when false, drops parts as parents.
        /// </summary>
        public IEnumerable<FileDependencyMap<T>> GetParents(IEnumerable<FileDependencyMap<T>> fileDependencyMaps, bool includeParentParts)
        {
            var parents = fileDependencyMaps.Where(m => !m.GetFilePath().Equals(GetFilePath(), StringComparison.OrdinalIgnoreCase) && m.IsDependency(GetFilePath(), includeParentParts, out int _));

            if(!includeParentParts)
                parents = parents.Where(m => !m.IsPart());

            return parents;
        }

        public override string ToString() => $"{System.IO.Path.GetFileName(GetFilePath())} ({ComponentDependencies.Count()} dependencies)";
    }
}
