/*
 * Deletes one drawing sheet whose name may contain special variables, which are evaluated against
 * the processed drawing before the lookup. The sheet is found, selected on its own and deleted
 * through the model extension. A missing sheet only logs a warning, while a failed selection or
 * deletion logs an error and stops. Only drawings, opened in resolved mode, are declared as
 * supported.
 */
using Geo.NET.Geometry;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks.Tasks.Drawing
{
    [SolidQueueTask("Delete Sheet", "SolidQueue.Tasks.Icons.DeleteDrawingSheet-20x20.png", "Drawing", "Deletes a specified sheet from a drawing.")]
    public class DeleteDrawingSheet : SolidQueueTask
    {
        internal const string SHEET_NAME_ID = "SheetName";


        #region SolidQueueTask Members

        public DeleteDrawingSheet()
            : base(null)
        {
            // The name is a special-variable parameter, so it is stored as text and only evaluated
            // in Execute.
            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(SHEET_NAME_ID, "Sheet Name", "The name of the drawing sheet to delete"));
        }


        /// <inheritdoc/>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            Model model = new Model(file.ModelDoc);
            PrivaLor.SolidWorks.Drawing drawing = model.AsDrawing();
            SpecialVariables specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
            // The variables come from this file's document, so the evaluated name can differ from
            // one drawing to the next.
            string sheetName = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(SHEET_NAME_ID).GetEvaluatedString(specialVariables);

            DrawingSheet? sheet = drawing.Sheet(sheetName);
            if (sheet == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Sheet '{sheetName}' does not exist, no action will be taken"));
                return;
            }

            // From here on the sheet's own Name is used, so selection and messages use the name
            // the drawing reports rather than the evaluated text.
            sheetName = sheet.Name;

            // Existing selections are cleared and append is false, so DeleteSelection acts on this
            // sheet alone.
            model.ClearAllSelections();
            if (model.Extension.SelectByID(sheetName, "SHEET", Point3D.Origin, false, 0, null, swSelectOption_e.swSelectOptionDefault) == false)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to select sheet '{sheetName}'"));
                return;
            }

            if (model.Extension.DeleteSelection(0) == false)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to delete sheet '{sheetName}'"));
                return;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully deleted sheet '{sheetName}'"));
        }


        /// <inheritdoc/>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e> { swDocumentTypes_e.swDocDRAWING };


        /// <inheritdoc/>
        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;


        /// <inheritdoc/>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Available in the Standard tier and in every tier above it.
            return tier >= SolidQueueTierE.Standard;
        }


        /// <inheritdoc/>
        public override bool SupportsSolidX
        {
            get { return true; }
        }

        #endregion
    }
}
