/*
 * Pairs one item with the level it was given while ordering. The path selector is kept only so
 * ToString can print the item's path after the level.
 */
using System;

namespace PrivaLor.SolidWorks
{
    public class OrderedFileDependency<T>
    {
        internal readonly Func<T, string> _filePathSelector;

        internal OrderedFileDependency(T item, Func<T, string> filePathSelector, int level)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            _filePathSelector = filePathSelector ?? throw new ArgumentNullException(nameof(filePathSelector));
            Level = level;
        }

        public T Item { get; }
        public int Level { get; }

        public override string ToString() => $"[Level {Level}] - {_filePathSelector(Item)}";
    }
}
