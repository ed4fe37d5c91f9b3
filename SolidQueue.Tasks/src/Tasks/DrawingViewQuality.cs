/*
 * Sets every view on every sheet of a drawing to draft or high quality display, leaving each
 * view's display mode and shaded-edge setting unchanged. The single enum parameter is read once
 * and applied view by view, with one success or error entry logged per view.
 */
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.ComponentModel;
using ISldWorks = SolidWorks.Interop.sldworks.ISldWorks;

namespace SolidQueue.Tasks;

[SolidQueueTaskAttribute("Drawing View Quality", "SolidQueue.Tasks.Icons.ActivateSheet-20x20.png", "Drawing", "Sets the quality of drawing views", "")]
public class DrawingViewQuality : SolidQueueTask
{
    internal const string HIGH_QUALITY_MODE_PARAM_ID = "DisplayModeQuality";

    internal enum QualityE
    {
        [Description("Draft Quality")] DraftQuality,
        [Description("High Quality")] HighQuality
    }

    /// <summary>
    /// Initialises a new <see cref="DrawingViewQuality"/>.
    /// </summary>
    public DrawingViewQuality() : base()
    {
        TaskParameters.RegisterParameter(new SolidQueueEnumParameter<QualityE>(HIGH_QUALITY_MODE_PARAM_ID, "Display Mode Quality",
            "The drawing view display mode quality setting to set", QualityE.HighQuality, true));
    }


    /// <inheritdoc/>
    public override List<swDocumentTypes_e> SupportedDocumentTypes =>
        [swDocumentTypes_e.swDocDRAWING];

    /// <inheritdoc/>
    public override bool SupportsSolidTask => true;

    public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

    /// <inheritdoc/>
    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        var drawingModel = new Model(file.ModelDoc);
        var drawingDoc = drawingModel.AsDrawing();

        // Any value other than HighQuality is treated as draft.
        bool setHighQuality = TaskParameters.GetSingleParameter(HIGH_QUALITY_MODE_PARAM_ID).GetValue<QualityE>() == QualityE.HighQuality;

        // Builds the wording shared by the per-view messages, e.g. "high quality".
        string qualityAsString = (setHighQuality ? "high" : "draft") + " quality";

        // Sheets are not activated; views are changed through each sheet's own view list.
        foreach (var sheet in drawingDoc.GetSheets())
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Processing sheet '" + sheet.Name + "'"));

            foreach (var view in sheet.GetViews())
            {
                // The current display mode and edge setting are passed back unchanged, so only the
                // draft flag, the inverse of setHighQuality, changes.
                if (view.SetDisplayMode(false, view.GetDisplayMode(), !setHighQuality, view.GetDisplayEdgesInShadedMode()))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
                        "Successfully set view '" + view.Name + "' to " + qualityAsString));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                        "Failed to set view '" + view.Name + "' to " + qualityAsString));
                }
            }
        }
    }

    /// <inheritdoc/>
    public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;
}
