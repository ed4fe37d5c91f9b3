/*
 * Condition checked on the open model. It matches when the document is a part with at least one
 * sheet-metal body, optionally counting visible bodies only.
 */
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue;

[SolidQueueCondition("Sheet Metal", "SolidQueue.Conditions.Icons.SheetMetal-20x20.png", "General", "Checks if the part contains any sheet metal bodies")]
public class SheetMetalCondition : SolidQueueCondition
{
	internal const string VISIBLE_BODIES_ONLY_PARAM_ID = "VisibleBodiesOnly";

	public SheetMetalCondition()
	{
		base.ConditionParameters.RegisterParameter(new SolidQueueBooleanParameter("VisibleBodiesOnly", "Visible Bodies Only", "If selected, only visible bodies will be considered", defaultValue: false));
	}

	protected override bool? IsMatchInternal(IFile file, SldWorks sldworks, ModelDoc2 modelDoc, ISpecialVariables specialVariables, IReportLogger logger)
	{
		bool visibleBodiesOnly = base.ConditionParameters.GetParameter<SolidQueueBooleanParameter>("VisibleBodiesOnly").Value;
		Part part = new Model(modelDoc).AsPart();
		// A non-part document (AsPart returns null) or a null body list falls through to false,
		// not null. It counts as a mismatch rather than as an unevaluated condition.
		return part?.GetBodies(swBodyType_e.swAllBodies, visibleBodiesOnly)?.Any((PartBody b) => b.IsSheetMetal()) ?? false;
	}
}
