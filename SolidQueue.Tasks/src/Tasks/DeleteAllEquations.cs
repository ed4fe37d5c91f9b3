using System.Collections.Generic;

using SolidQueue.Documents;

using PrivaLor.SolidWorks;

using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

[SolidQueueTask("Delete All Equations", image: "SolidQueue.Tasks.Icons.DeleteEquations-20x20.png", category: "Model", description: "Deletes all equations in a part or assembly document.")]
public class DeleteAllEquations : SolidQueueTask
{
	public DeleteAllEquations()
	{
	}

	public override List<swDocumentTypes_e> SupportedDocumentTypes => new()
	{
		swDocumentTypes_e.swDocPART,
		swDocumentTypes_e.swDocASSEMBLY
	};

	public override void Execute( SwProcessingFile file, IReportLogger logger )
	{
		var model = new Model( file.ModelDoc );
		var eqnMgr = model.GetEquationManager();
		var eqnCount = eqnMgr.GetCount();
		var deletedCount = 0;
		// Work backwards through the indices, because as you delete a given equation
		// all subsequent equations will be lower in the index
		for( var i = eqnCount - 1; i >= 0; i-- )
		{
			// Delete returns -1 if the index is out of range (which should not happen)
			// else 0 (this is documented)
			if( eqnMgr.COMObject.Delete( i ) != -1 )
			{
				deletedCount++;
			}
		}

		if( deletedCount > 0 )
		{
			// A partial delete, such as 2/3, is logged as a Warning; only a full delete is
			// Information.
			logger.Log( new ReportEntry( deletedCount == eqnCount ? ReportEntryTypeE.Information : ReportEntryTypeE.Warning, $"Deleted {deletedCount}/{eqnCount} equations" ) );
		}
		else
		{
			logger.Log( new ReportEntry( ReportEntryTypeE.Information, "No equations found in model" ) );
		}
	}

	public override bool IsIncludedInTier( SolidQueueTierE tier ) => tier >= SolidQueueTierE.Standard;

	public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;
}
