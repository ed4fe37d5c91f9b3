/*
 * Base type for files being processed; it holds the batch item and rejects null.
 */
using System;

namespace SolidQueue
{
  public abstract class ProcessingFile
  {
    public ProcessingFile( SolidQueue.IBatchFileItem file ) => File = file ?? throw new ArgumentNullException( nameof( file ) );

    public SolidQueue.IBatchFileItem File { get; }
  }
}
