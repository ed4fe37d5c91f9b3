/*
 * Watches one directory, without its subdirectories, for files that are created or last written,
 * and registers each file with the task's document manager once it can be opened for reading. The
 * task, processing file item and logger go along with each file. Events start in the constructor,
 * and Dispose detaches the handlers.
 */
using System;
using System.IO;

namespace SolidQueue
{
	internal class RegisterFileWatcher : IRegisterFileWatcher, IDisposable
	{
		public RegisterFileWatcher(string path, string filter, ISolidQueueTask task, IProcessingFile processingFileItem, IReportLogger logger)
		{
			Task = task;
			ProcessingFileItem = processingFileItem;
			Logger = logger;

			FileSystemWatcher = new FileSystemWatcher
			{
				NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime,
				IncludeSubdirectories = false
			};

			// A null path throws before any handler is attached.
			FileSystemWatcher.Path = path ?? throw new ArgumentNullException(nameof(path));

			// A blank filter keeps the watcher's default filter.
			if(!string.IsNullOrWhiteSpace(filter))
			{
				FileSystemWatcher.Filter = filter;
			}

			FileSystemWatcher.Created += FileWatcher_CreatedOrChanged;
			FileSystemWatcher.Changed += FileWatcher_CreatedOrChanged;
			FileSystemWatcher.EnableRaisingEvents = true;
		}

		public ISolidQueueTask Task { get; }

		public IProcessingFile ProcessingFileItem { get; }

		public IReportLogger Logger { get; }

		public FileSystemWatcher FileSystemWatcher { get; }

		/// <summary>
		/// Tests if the file exists and can be opened in read mode.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private bool IsFileReady(string path)
		{
			try
			{
				// Opening with FileShare.Read fails while another process still holds write
				// access.
				using(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return true;
				}
			}
			catch(IOException)
			{
				// IOException thrown when file has open lock on it.
				return false;
			}
		}

		private void FileWatcher_CreatedOrChanged(object sender, FileSystemEventArgs e)
		{
			// A locked file is skipped here, and a later Changed event gives it another try.
			if(!IsFileReady(e.FullPath))
			{
				return;
			}

			// Created and Changed can both fire for one file, so this can run more than once for
			// the same path.
			Task.DocumentManager.RegisterExportFile(e.FullPath, Task, ProcessingFileItem.File, Logger);
		}

		public void Dispose()
		{
			FileSystemWatcher.Created -= FileWatcher_CreatedOrChanged;
			FileSystemWatcher.Changed -= FileWatcher_CreatedOrChanged;
			FileSystemWatcher?.Dispose();
		}
	}
}
