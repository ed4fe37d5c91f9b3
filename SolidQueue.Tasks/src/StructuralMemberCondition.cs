/*
 * Matches open part documents having at least one feature whose definition is structural-member
 * data. Other document types give false.
 */
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;

namespace SolidQueue;

[SolidQueueCondition("Structural Member", "SolidQueue.Conditions.Icons.StructuralMember-20x20.png", "General", "Checks if the part contains a structural member feature")]
public class StructuralMemberCondition : SolidQueueCondition
{
	protected override bool? IsMatchInternal(IFile file, SldWorks sldworks, ModelDoc2 modelDoc, ISpecialVariables specialVariables, IReportLogger logger)
	{
		Model model = new Model(modelDoc);
		// IsPart is tested first, so features are never enumerated for non-part documents.
		return model.IsPart && model.FeatureManager.GetAllFeatures(true, false, false).Any((ModelFeature f) => f.GetDefinition<IStructuralMemberFeatureData>() != null);
	}
}
