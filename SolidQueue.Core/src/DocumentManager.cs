/*
 * Tracks the documents that tasks create and the files that tasks export. GetDocument reuses a
 * tracked document that matches on task, name and path. Otherwise it creates a document through
 * the caller's factory, clearing any file already on disk when overwriting is allowed.
 * SaveAndCloseAllDocuments saves every tracked document, logs each result and then forgets them
 * all. Export records are kept until the object is discarded, and they can be queried by file, or
 * by task and file.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace SolidQueue
{
  public class DocumentManager : SolidQueue.IDocumentManager
  {
    private List< SolidQueue.IDocument > _documents { get; } =
      new List< SolidQueue.IDocument >();
    /// <summary>
    /// Yields lazily from the live list, so adding to or clearing the list while a caller is still
    /// enumerating throws InvalidOperationException.
    /// </summary>
    public IEnumerable< SolidQueue.IDocument > Documents
    {
      get
      {
        foreach( var d in _documents ) yield return d;
      }
    }

    private List< SolidQueue.IExportFile > _exportFiles { get; } =
      new List< SolidQueue.IExportFile >();
    public IEnumerable< SolidQueue.IExportFile > ExportFiles
    {
      get
      {
        foreach( var d in _exportFiles ) yield return d;
      }
    }

    public T GetDocument< T >
    (
      SolidQueue.ISolidQueueTask task,
      string documentName,
      string filePath,
      bool overwriteExisting,
      Func< T > createNewDocumentAction,
      out bool createdNewDocument
    ) where T : SolidQueue.IDocument
    {
      createdNewDocument = false;

      // The task is matched by reference, while the name and path are matched ignoring case.
      // SingleOrDefault throws if two tracked documents match.
      var document = Documents.SingleOrDefault
      (
        r => r.Task == task &&
          string.Equals(
            r.Name,
            documentName,
            StringComparison.OrdinalIgnoreCase ) && string.Equals(
            r.FilePath,
            filePath,
            StringComparison.OrdinalIgnoreCase )
      );

      // A match of another document type is ignored, and a second document is created and tracked
      // next to it.
      if( document != null && document is T ) return (T) document;

      if( File.Exists( filePath ) )
      {
        // An existing file with no overwrite permission returns the default of T, which is null
        // for reference types, and createdNewDocument stays false.
        if( !overwriteExisting ) return default( T );

        try
        {
          File.Delete( filePath );
        }
        catch( Exception)
        {
          // If the old file cannot be deleted, the method returns the default of T and creates
          // nothing.
          return default( T );
        }
      }

      var doc = createNewDocumentAction.Invoke();

      _documents.Add( doc );
      createdNewDocument = true;
      return doc;
    }

    public void SaveAndCloseAllDocuments( SolidQueue.IReportLogger logger )
    {
      foreach( var d in Documents )
      {
        if( d.SaveAndClose( logger ) )
        {
          logger.Log
            ( new ReportEntry( ReportEntryTypeE.Information, $"Successfully saved document [{d.FilePath}]" ) );
        }
        else
        {
          logger.Log
            ( new ReportEntry( ReportEntryTypeE.Error, $"Failed to save document [{d.FilePath}]" ) );
        }
      }

      // The list is cleared even when some saves failed, so failed documents are not retried.
      _documents.Clear();
    }

    public void RegisterExportFile(
      string filePath,
      SolidQueue.ISolidQueueTask task,
      SolidQueue.IFile file,
      SolidQueue.IReportLogger logger
    )
    {
      // A second registration of the same path, task and file is dropped without logging.
      if( ExportFiles.Any
      (
        f => f.FilePath.Equals( filePath, StringComparison.OrdinalIgnoreCase ) && f.Task == task &&
          f.File == file
      ) ) return;

      // A missing file is logged as an error but is still recorded.
      if( !File.Exists( filePath ) )
      {
        logger.Log( new ReportEntry( ReportEntryTypeE.Error, $"Exported file '{filePath}' does not exist" ) );
      }

      _exportFiles.Add( new ExportFile( filePath, task, file ) );
    }

    public List< SolidQueue.IExportFile > GetExportFiles(
      SolidQueue.ISolidQueueTask task,
      SolidQueue.IFile file
    ) => ExportFiles.Where( f => f.Task == task && f.File == file ).ToList();

    public List< SolidQueue.IExportFile > GetExportFiles( SolidQueue.IFile file ) =>
      ExportFiles.Where( f => f.File == file ).ToList();
  }
}
