/*
 * Holds, read-only, the path of one exported file together with the task and source file that
 * produced it. The public constructor rejects a blank path and null references.
 */
using System;
using System.Runtime.Serialization;

namespace SolidQueue
{
  [DataContract]
  internal class ExportFile : SolidQueue.IExportFile
  {
    [DataMember( Name = "FilePath" )]
    private readonly string _filePath;

    [DataMember( Name = "Task" )]
    private readonly SolidQueue.ISolidQueueTask _task;

    [DataMember( Name = "File" )]
    private readonly SolidQueue.IFile _file;

    /// <summary>
    /// This constructor skips every check and leaves all three fields null.
    /// </summary>
    internal ExportFile() { }

    public ExportFile(
      string filePath,
      SolidQueue.ISolidQueueTask task,
      SolidQueue.IFile file
    )
    {
      // An empty or whitespace path is reported as ArgumentNullException, not ArgumentException.
      if( string.IsNullOrWhiteSpace( filePath ) ) throw new ArgumentNullException( nameof( filePath ) );
      _filePath = filePath;
      _task = task ?? throw new ArgumentNullException( nameof( task ) );
      _file = file ?? throw new ArgumentNullException( nameof( file ) );
    }

    public string FilePath => _filePath;
    public SolidQueue.ISolidQueueTask Task => _task;
    public SolidQueue.IFile File => _file;
  }
}
