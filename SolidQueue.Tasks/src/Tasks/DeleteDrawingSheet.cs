/*
 * Removes one named sheet from a drawing. The sheet name parameter is evaluated against the
 * document's special variables, the sheet is looked up, then selected by name and deleted through
 * the model extension. Each outcome ends with one report entry: a missing sheet gives a warning, a
 * failed selection or deletion gives an error, and success gives key information.
 */
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Collections.Generic;
using ISldWorks = SolidWorks.Interop.sldworks.ISldWorks;

namespace SolidQueue.Tasks;

[SolidQueueTaskAttribute("Delete Sheet", "SolidQueue.Tasks.Icons.DeleteDrawingSheet-20x20.png", "Drawing", "Deletes a specified sheet from a drawing.", "")]
public class DeleteDrawingSheet : SolidQueueTask
{
    internal const string SHEET_NAME_ID = "SheetName";

    /// <summary>
    /// Initialises a new <see cref="DeleteDrawingSheet"/>.
    /// </summary>
    public DeleteDrawingSheet() : base()
    {
        // The sheet name accepts special variables and has no default, so its text is resolved per
        // file in Execute.
        TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(SHEET_NAME_ID, "Sheet Name",
            "The name of the drawing sheet to delete", null));
    }

    /// <inheritdoc/>
    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        var drawingModel = new Model(file.ModelDoc);
        var drawingDoc = drawingModel.AsDrawing();
        var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

        string sheetName = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(SHEET_NAME_ID)
                               .GetEvaluatedString(specialVariables);

        DrawingSheet? sheet = drawingDoc.Sheet(sheetName);

        if (sheet == null)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Sheet '" + sheetName + "' does not exist, no action will be taken"));
            return;
        }

        // From here on, selection and log messages use the name stored on the found sheet rather
        // than the evaluated parameter text.
        sheetName = sheet.Name;
        // Clearing first ensures that nothing selected earlier is deleted along with the sheet.
        drawingModel.ClearAllSelections();
        // Selects by entity type SHEET without appending. A false return ends the task before any
        // deletion is attempted.
        if (!drawingModel.Extension.SelectByID(sheetName, "SHEET", Geo.NET.Geometry.Point3D.Origin, false, 0, null!, 0))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to select sheet '" + sheetName + "'"));
            return;
        }

        // Deletes whatever is now selected, which the steps above leave as just this sheet.
        if (!drawingModel.Extension.DeleteSelection(0))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to delete sheet '" + sheetName + "'"));
            return;
        }

        logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Successfully deleted sheet '" + sheetName + "'"));
    }

    /// <inheritdoc/>
    public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e> { swDocumentTypes_e.swDocDRAWING };

    /// <inheritdoc/>
    public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

    /// <inheritdoc/>
    public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;

    /// <inheritdoc/>
    public override bool SupportsSolidTask => true;
}
