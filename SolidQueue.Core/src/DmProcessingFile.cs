/*
 * Carries one batch file item together with the Document Manager application, document and
 * optional configuration it was opened with, for processing code that works without full
 * SolidWorks.
 */
using System;
using SolidWorks.Interop.swdocumentmgr;

namespace SolidQueue
{
  public class DmProcessingFile : SolidQueue.ProcessingFile
  {
    public DmProcessingFile(
      SolidQueue.IBatchFileItem file,
      SwDMApplication4 dmApplication,
      SwDMDocument21 swDMDocument,
      SwDMConfiguration14 swDMConfiguration
    ) : base( file )
    {
      DMApplication = dmApplication ?? throw new ArgumentNullException( nameof( dmApplication ) );
      DMDocument = swDMDocument ?? throw new ArgumentNullException( nameof( swDMDocument ) );
      // Only the configuration may be null; a missing application or document throws.
      DMConfiguration = swDMConfiguration;
    }

    public SwDMApplication4 DMApplication { get; }
    public SwDMDocument21 DMDocument { get; }
    public SwDMConfiguration14 DMConfiguration { get; }
  }
}
