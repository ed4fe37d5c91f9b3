/*
 * Pairs a batch file item with the running SolidWorks application and its open model document;
 * neither may be null.
 */
using System;
using SolidWorks.Interop.sldworks;

namespace SolidQueue
{
  public class SwProcessingFile : SolidQueue.ProcessingFile
  {
    public SwProcessingFile(
      SolidQueue.IBatchFileItem file,
      SldWorks sldworks,
      ModelDoc2 modelDoc
    ) : base( file )
    {
      // Null application or model references throw at construction, so these properties are never
      // null.
      Sldworks = sldworks ?? throw new ArgumentNullException( nameof( sldworks ) );
      ModelDoc = modelDoc ?? throw new ArgumentNullException( nameof( modelDoc ) );
    }

    public SldWorks Sldworks { get; }
    public ModelDoc2 ModelDoc { get; }
  }
}
