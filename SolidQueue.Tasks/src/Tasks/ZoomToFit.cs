/*
 * Zooms the model's active view to fit, with no parameters and nothing logged; only tiers at or
 * above Professional include it.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using Log = SolidQueue.ReportEntry;
using ReportEntryType = SolidQueue.ReportEntryTypeE;
namespace SolidQueue.Tasks
{
	[SolidQueueTask(name: "Zoom To Fit",
		 image: "SolidQueue.Tasks.Icons.ZoomToFit-20x20.png",
		 category: VisualCategory,
		 description: "Zooms the currently active view to fit the screen")]
	public class ZoomToFit : SolidQueueTask
	{
		public ZoomToFit() : base(null)
		{

		}

		public override void Execute(SwProcessingFile file, IReportLogger logger)
		{
			var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);

			model.ViewZoomToFit();
		}

		/// <summary>
		/// Tiers are compared by enum value, so any tier at or above Professional includes this
		/// task.
		/// </summary>
		public override bool IsIncludedInTier(SolidQueueTierE tier)
		{
			return tier >= SolidQueueTierE.Professional;
		}
	}
}
