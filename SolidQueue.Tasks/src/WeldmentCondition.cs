/*
 * Matches open documents that are parts flagged as weldments. Non-part documents give false rather
 * than null.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;

namespace SolidQueue;

[SolidQueueCondition("Weldment Feature", "SolidQueue.Conditions.Icons.Weldment-20x20.png", "General", "Checks if the part contains a weldment feature")]
public class WeldmentCondition : SolidQueueCondition
{
	protected override bool? IsMatchInternal(IFile file, SldWorks sldworks, ModelDoc2 modelDoc, ISpecialVariables specialVariables, IReportLogger logger)
	{
		return new Model(modelDoc).AsPart()?.IsWeldment() ?? false;
	}
}
