using GongSolutions.Wpf.DragDrop;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace SolidQueue
{
    /// <summary>
    /// Drop target of the file list for files and folders dragged in from Windows Explorer: each
    /// dropped path goes to the handler given by the owner (a folder opens the add-folder flow, a
    /// file is queued) at the row it was dropped on. Anything else, such as rows dragged within the
    /// list, is left to the default handler.
    /// </summary>
    public class FileDropHandler : IDropTarget
    {
        #region Members

        private readonly Func<string, int, bool, AddFolderWindowViewModel, AddFolderWindowViewModel> _addPath;

        #endregion

        #region Constructors

        /// <summary>
        /// addPath(path, insertIndex, multipleDirectories, previous) queues one dropped path and
        /// returns the add-folder view model it used, or null for a file.
        /// </summary>
        internal FileDropHandler(Func<string, int, bool, AddFolderWindowViewModel, AddFolderWindowViewModel> addPath)
        {
            _addPath = addPath ?? throw new ArgumentNullException(nameof(addPath));
        }

        #endregion

        #region IDropTarget

        public void DragOver(IDropInfo dropInfo)
        {
            if (GetDroppedPaths(dropInfo) == null)
            {
                GongSolutions.Wpf.DragDrop.DragDrop.DefaultDropHandler.DragOver(dropInfo);
                return;
            }

            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
            dropInfo.Effects = DragDropEffects.Copy;
        }

        /// <summary>
        /// The paths are queued in the order Explorer gives them, each after the files the path
        /// before it added. The add-folder choices of one folder are offered to the next when more
        /// than one folder was dropped.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            string[] paths = GetDroppedPaths(dropInfo);
            if (paths == null)
            {
                GongSolutions.Wpf.DragDrop.DragDrop.DefaultDropHandler.Drop(dropInfo);
                return;
            }

            // The unfiltered index is the position in the project's list, whatever the view shows.
            int insertIndex = dropInfo.UnfilteredInsertIndex;
            bool multipleDirectories = paths.Count(Directory.Exists) > 1;
            AddFolderWindowViewModel previous = null;

            foreach (string path in paths.Where(p => File.Exists(p) || Directory.Exists(p)))
            {
                int countBefore = API.ActiveProject.Files.Count;
                previous = _addPath(path, insertIndex, multipleDirectories, previous) ?? previous;

                if (insertIndex >= 0)
                {
                    insertIndex += API.ActiveProject.Files.Count - countBefore;
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Null when the drag carries no Explorer files.
        /// </summary>
        private static string[] GetDroppedPaths(IDropInfo dropInfo)
        {
            if (dropInfo.Data is IDataObject dataObject && dataObject.GetDataPresent(DataFormats.FileDrop))
            {
                return dataObject.GetData(DataFormats.FileDrop) as string[];
            }

            return null;
        }

        #endregion
    }
}
