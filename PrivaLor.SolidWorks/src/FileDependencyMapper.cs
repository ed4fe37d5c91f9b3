/*
 * Orders a set of files, given as paths or as items with a path selector, so that the files others
 * depend on are separated from the files that use them. GetFileDependencyMaps asks the SolidWorks
 * application for each file's recursive dependencies and wraps them in one map per item.
 * GetOrderedFiles then repeatedly takes the maps that have no remaining non-part parent, gives
 * them the current level and removes them, until none are left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Geo.NET.Geometry;
using Geo.NET;

namespace PrivaLor.SolidWorks
{
    public class FileDependencyMapper
    {
        public FileDependencyMapper(SolidWorksApplication solidworksApplication)
        {
            SolidWorksApplication = solidworksApplication ?? throw new ArgumentNullException(nameof(solidworksApplication));
        }

        public SolidWorksApplication SolidWorksApplication { get; }

        public List<FileDependencyMap<string>> GetFileDependencyMaps(IEnumerable<string> filePaths)
        {
            return GetFileDependencyMaps(filePaths, f => f);
        }

        public List<FileDependencyMap<T>> GetFileDependencyMaps<T>(IEnumerable<T> items, Func<T, string> filePathSelector)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (filePathSelector == null)
                throw new ArgumentNullException(nameof(filePathSelector));

            var retVal = new List<FileDependencyMap<T>>();

            var dependencies = new List<ComponentDependencyRecursive>();
            // Each call also receives the dependencies already collected for earlier items, but
            // each map holds only its own item's dependencies.
            foreach (var item in items)
            {
                var filePath = filePathSelector(item);
                var fileDependencies = SolidWorksApplication.GetDocumentDependenciesRecursive(filePath, out string _, dependencies);
                dependencies.AddRange(fileDependencies);

                retVal.Add(new FileDependencyMap<T>(item, filePathSelector, fileDependencies));
            }

            return retVal;
        }

        public OrderedFileDependencies<string> GetOrderedFiles(IEnumerable<string> filePaths)
        {
            return GetOrderedFiles(filePaths, f => f);
        }
        public OrderedFileDependencies<T> GetOrderedFiles<T>(IEnumerable<T> items, Func<T, string> filePathSelector)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (filePathSelector == null)
                throw new ArgumentNullException(nameof(filePathSelector));

            var maps = GetFileDependencyMaps(items, filePathSelector);
            var orderedMaps = new List<OrderedFileDependency<T>>();

            var level = 0;
            // Each pass peels off the current roots. For example, if assembly A uses assembly B
            // and B uses part P, then A gets level 0, B gets level 1 and P gets level 2. Parts
            // never count as parents here, so a part that uses another file never holds that file
            // back.
            while (maps.Any())
            {
                // Get all root files
                var finalMaps = maps.Where(map => !map.GetParents(maps, false).Any()).ToList();

                // Needed to allow files to be hidden in an assembly (child needs to be parent of its parent)
                // If no root files were found loop through the files & find one that doesn't have parents, then an item that doesn't have those parents' parents.. etc.
                var allowedParents = 1;
                while (!finalMaps.Any())
                {
                    // This fallback runs when every remaining map has a parent. It takes the maps
                    // with exactly one parent, then two, and so on, until some are found.
                    finalMaps = maps.Where(map => map.GetParents(maps, false).Count() == allowedParents).ToList();
                    allowedParents++;
                }

                foreach (var finalMap in finalMaps)
                {
                    orderedMaps.Add(new OrderedFileDependency<T>(finalMap.Item, finalMap._filePathSelector, level));
                    maps.Remove(finalMap);
                }

                level++;
            }

            return new OrderedFileDependencies<T>(orderedMaps);
        }
    }
}
