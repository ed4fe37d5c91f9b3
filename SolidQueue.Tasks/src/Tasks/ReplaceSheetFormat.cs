/*
 * Replaces the sheet format on the sheets of a drawing with one of ten configured files, one per A
 * size from A0 to A4 in landscape and portrait. Execute evaluates all ten paths against the
 * document's special variables and stops with an error if every one is blank. For each sheet it
 * reads the sheet properties and classifies the size from the paper-size enum or the exact width
 * and height. It then activates that sheet and calls SetupSheet twice with the chosen file,
 * passing the other properties back unchanged. A sheet with no matching size, no path for its
 * size, or a failed activation is logged and skipped without stopping the rest, and the sheet
 * current at the start is activated again at the end.
 */
using System.Collections.Generic;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Replace Sheet Format",
        "SolidQueue.Tasks.Icons.SheetFormat-20x20.png",
        "Drawing",
        "Replaces the sheet format of all sheets in a drawing, updating the sheet border.")]
    public class ReplaceSheetFormat : SolidQueueTask
    {
#region Parameters
        /// <summary>
        /// Ten parameter keys, one per size and orientation; each is used by one registration in
        /// the constructor and one evaluation in Execute.
        /// </summary>
        internal const string SHEET_FORMAT_FILE_A0_LANDSCAPE_ID = "SheetFormatFile.A0.Landscape";
        internal const string SHEET_FORMAT_FILE_A0_PORTRAIT_ID = "SheetFormatFile.A0.Portrait";
        internal const string SHEET_FORMAT_FILE_A1_LANDSCAPE_ID = "SheetFormatFile.A1.Landscape";
        internal const string SHEET_FORMAT_FILE_A1_PORTRAIT_ID = "SheetFormatFile.A1.Portrait";
        internal const string SHEET_FORMAT_FILE_A2_LANDSCAPE_ID = "SheetFormatFile.A2.Landscape";
        internal const string SHEET_FORMAT_FILE_A2_PORTRAIT_ID = "SheetFormatFile.A2.Portrait";
        internal const string SHEET_FORMAT_FILE_A3_LANDSCAPE_ID = "SheetFormatFile.A3.Landscape";
        internal const string SHEET_FORMAT_FILE_A3_PORTRAIT_ID = "SheetFormatFile.A3.Portrait";
        internal const string SHEET_FORMAT_FILE_A4_LANDSCAPE_ID = "SheetFormatFile.A4.Landscape";
        internal const string SHEET_FORMAT_FILE_A4_PORTRAIT_ID = "SheetFormatFile.A4.Portrait";
#endregion Parameters

        public ReplaceSheetFormat()
        {
            // Shared by all ten file browsers; the description|pattern form limits selection to
            // .slddrt files.
            var sheetFormatFileFilter = "Sheet Format Files (*.slddrt)|*.slddrt";
#region Parameters
            // The landscape display names omit the word Landscape, while the keys and descriptions
            // include it.
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A0_LANDSCAPE_ID, "A0 Sheet Format", "The replacement A0 landscape sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A0_PORTRAIT_ID, "A0 Portrait Sheet Format", "The replacement A0 portrait sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A1_LANDSCAPE_ID, "A1 Sheet Format", "The replacement A1 landscape sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A1_PORTRAIT_ID, "A1 Portrait Sheet Format", "The replacement A1 portrait sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A2_LANDSCAPE_ID, "A2 Sheet Format", "The replacement A2 landscape sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A2_PORTRAIT_ID, "A2 Portrait Sheet Format", "The replacement A2 portrait sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A3_LANDSCAPE_ID, "A3 Sheet Format", "The replacement A3 landscape sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A3_PORTRAIT_ID, "A3 Portrait Sheet Format", "The replacement A3 portrait sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A4_LANDSCAPE_ID, "A4 Sheet Format", "The replacement A4 landscape sheet format file.", sheetFormatFileFilter));
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(SHEET_FORMAT_FILE_A4_PORTRAIT_ID, "A4 Portrait Sheet Format", "The replacement A4 portrait sheet format file.", sheetFormatFileFilter));
#endregion Parameters
        }

        /// <summary>
        /// Only drawing documents are accepted, because the task works on the drawing's sheets.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocDRAWING };

        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var currentSpecialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

            // Each path is evaluated against the current document's variables, so one
            // configuration can point to different files for different drawings.
            var a0LandscapeSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A0_LANDSCAPE_ID).GetEvaluatedString(currentSpecialVariables);
            var a0PortraitSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A0_PORTRAIT_ID).GetEvaluatedString(currentSpecialVariables);

            var a1LandscapeSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A1_LANDSCAPE_ID).GetEvaluatedString(currentSpecialVariables);
            var a1PortraitSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A1_PORTRAIT_ID).GetEvaluatedString(currentSpecialVariables);

            var a2LandscapeSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A2_LANDSCAPE_ID).GetEvaluatedString(currentSpecialVariables);
            var a2PortraitSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A2_PORTRAIT_ID).GetEvaluatedString(currentSpecialVariables);

            var a3LandscapeSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A3_LANDSCAPE_ID).GetEvaluatedString(currentSpecialVariables);
            var a3PortraitSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A3_PORTRAIT_ID).GetEvaluatedString(currentSpecialVariables);

            var a4LandscapeSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A4_LANDSCAPE_ID).GetEvaluatedString(currentSpecialVariables);
            var a4PortraitSheetFormatFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(SHEET_FORMAT_FILE_A4_PORTRAIT_ID).GetEvaluatedString(currentSpecialVariables);

            // If all ten paths are blank, the task stops before the drawing is opened as a model.
            // A single non-blank path is enough to continue, and sheets of other sizes are then
            // skipped one by one below.
            if (
                string.IsNullOrWhiteSpace(a0LandscapeSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a0PortraitSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a1LandscapeSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a1PortraitSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a2LandscapeSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a2PortraitSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a3LandscapeSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a3PortraitSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a4LandscapeSheetFormatFilePath) &&
                string.IsNullOrWhiteSpace(a4PortraitSheetFormatFilePath)
            )
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No replacement sheet format files have been specified."));
                return;
            }

            var model = new Model(file.ModelDoc);
            var drawing = model.AsDrawing();

            // Captured before the loop because ActivateSheet changes the current sheet for each
            // processed sheet, and it is used to restore the view afterwards.
            var originalSheet = drawing.GetCurrentSheet();

            foreach (var sheet in drawing.GetSheets())
            {
                // Properties are read once per sheet and reused in both SetupSheet calls. Scale,
                // projection angle, paper size and dimensions are passed back unchanged, so only
                // the format file differs.
                var sheetProps = sheet.GetProperties();
                swDwgPaperSizes_e paperSize = sheetProps.PaperSize;
                double paperHeight = sheetProps.PaperHeight;
                double paperWidth = sheetProps.PaperWidth;
                

                // Null here means no size branch matched; a matched size whose configured path is
                // blank is told apart from this further down.
                string? replacementSheetFormatFilePath = null;
                string? replacementSheetFormatName = null;
                // Width and height pairs for the landscape A sizes; each is the portrait pair of
                // the same size swapped, e.g. A3 landscape is 0.42 by 0.297 and A3 portrait is
                // 0.297 by 0.42.
                const double A0_LANDSCAPE_WIDTH = 1.189;
                const double A0_LANDSCAPE_HEIGHT = 0.841;
                const double A1_LANDSCAPE_WIDTH = 0.841;
                const double A1_LANDSCAPE_HEIGHT = 0.594;
                const double A2_LANDSCAPE_WIDTH = 0.594;
                const double A2_LANDSCAPE_HEIGHT = 0.42;
                const double A3_LANDSCAPE_WIDTH = 0.42;
                const double A3_LANDSCAPE_HEIGHT = 0.297;
                const double A4_LANDSCAPE_WIDTH = 0.297;
                const double A4_LANDSCAPE_HEIGHT = 0.21;
                // Either the paper-size enum value alone or an exact double match of both
                // dimensions selects a size. For example, a custom 0.42 by 0.297 sheet classifies
                // as A3 Landscape, while 0.4200001 by 0.297 matches no landscape branch.
                if (paperSize == swDwgPaperSizes_e.swDwgPaperA0size ||
                    (paperWidth == A0_LANDSCAPE_WIDTH && paperHeight == A0_LANDSCAPE_HEIGHT))
                {
                    replacementSheetFormatFilePath = a0LandscapeSheetFormatFilePath;
                    replacementSheetFormatName = "A0 Landscape";
                }
                else if (paperSize == swDwgPaperSizes_e.swDwgPaperA1size ||
                    (paperWidth == A1_LANDSCAPE_WIDTH && paperHeight == A1_LANDSCAPE_HEIGHT))
                {
                    replacementSheetFormatFilePath = a1LandscapeSheetFormatFilePath;
                    replacementSheetFormatName = "A1 Landscape";
                }
                else if (paperSize == swDwgPaperSizes_e.swDwgPaperA2size ||
                    (paperWidth == A2_LANDSCAPE_WIDTH && paperHeight == A2_LANDSCAPE_HEIGHT))
                {
                    replacementSheetFormatFilePath = a2LandscapeSheetFormatFilePath;
                    replacementSheetFormatName = "A2 Landscape";
                }
                else if (paperSize == swDwgPaperSizes_e.swDwgPaperA3size ||
                    (paperWidth == A3_LANDSCAPE_WIDTH && paperHeight == A3_LANDSCAPE_HEIGHT))
                {
                    replacementSheetFormatFilePath = a3LandscapeSheetFormatFilePath;
                    replacementSheetFormatName = "A3 Landscape";
                }
                else if (paperSize == swDwgPaperSizes_e.swDwgPaperA4size ||
                    (paperWidth == A4_LANDSCAPE_WIDTH && paperHeight == A4_LANDSCAPE_HEIGHT))
                {
                    replacementSheetFormatFilePath = a4LandscapeSheetFormatFilePath;
                    replacementSheetFormatName = "A4 Landscape";
                }

                // This chain runs after the landscape chain rather than as an else branch, so a
                // portrait match overrides a landscape choice. For example, a sheet reporting the
                // A2 enum with width 0.42 and height 0.594 ends up as A2 Portrait.
                const double A0_PORTRAIT_WIDTH = 0.841;
                const double A0_PORTRAIT_HEIGHT = 1.189;
                const double A1_PORTRAIT_WIDTH = 0.594;
                const double A1_PORTRAIT_HEIGHT = 0.841;
                const double A2_PORTRAIT_WIDTH = 0.42;
                const double A2_PORTRAIT_HEIGHT = 0.594;
                const double A3_PORTRAIT_WIDTH = 0.297;
                const double A3_PORTRAIT_HEIGHT = 0.42;
                const double A4_PORTRAIT_WIDTH = 0.21;
                const double A4_PORTRAIT_HEIGHT = 0.297;
                // A0 to A3 portrait are recognised only by their dimensions, because their
                // paper-size enum values are taken by the landscape chain.
                if (paperHeight == A0_PORTRAIT_HEIGHT && paperWidth == A0_PORTRAIT_WIDTH)
                {
                    replacementSheetFormatFilePath = a0PortraitSheetFormatFilePath;
                    replacementSheetFormatName = "A0 Portrait";
                }
                else if (paperHeight == A1_PORTRAIT_HEIGHT && paperWidth == A1_PORTRAIT_WIDTH)
                {
                    replacementSheetFormatFilePath = a1PortraitSheetFormatFilePath;
                    replacementSheetFormatName = "A1 Portrait";
                }
                else if (paperHeight == A2_PORTRAIT_HEIGHT && paperWidth == A2_PORTRAIT_WIDTH)
                {
                    replacementSheetFormatFilePath = a2PortraitSheetFormatFilePath;
                    replacementSheetFormatName = "A2 Portrait";
                }
                else if (paperHeight == A3_PORTRAIT_HEIGHT && paperWidth == A3_PORTRAIT_WIDTH)
                {
                    replacementSheetFormatFilePath = a3PortraitSheetFormatFilePath;
                    replacementSheetFormatName = "A3 Portrait";
                }
                else if (paperSize == swDwgPaperSizes_e.swDwgPaperA4sizeVertical ||
                    (paperHeight == A4_PORTRAIT_HEIGHT && paperWidth == A4_PORTRAIT_WIDTH))
                {
                    // A4 portrait is the only portrait size that is also recognised by an enum
                    // value, the vertical A4 one.
                    replacementSheetFormatFilePath = a4PortraitSheetFormatFilePath;
                    replacementSheetFormatName = "A4 Portrait";
                }

                // Reached when neither chain matched, i.e. any size other than the ten listed
                // above.
                if (replacementSheetFormatFilePath == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The sheet '{sheet.Name}' was of an unsupported sheet size for this task and will not be modified"));
                    continue;
                }

                // The size matched but its parameter was blank, e.g. an A1 portrait sheet when
                // only landscape files were configured.
                if (string.IsNullOrWhiteSpace(replacementSheetFormatFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"No replacement sheet was specified that matched the size ({replacementSheetFormatName}) of sheet '{sheet.Name}', this sheet will not be modified"));
                    continue;
                }

                // Each sheet is activated before being set up; if activation fails, the sheet is
                // skipped and the loop moves on.
                var result = drawing.ActivateSheet(sheet);
                if (!result)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to activate sheet '{sheet.Name}', this sheet will not be modified"));
                    continue;
                }

                //Setup the sheet to use the replacment sheet format, this will update the sheet params
                drawing.SetupSheet(sheet.Name, sheetProps.PaperSize, swDwgTemplates_e.swDwgTemplateNone, sheetProps.ScaleNumerator, sheetProps.ScaleDenominator, sheetProps.FirstAngle, replacementSheetFormatFilePath, sheetProps.PaperWidth, sheetProps.PaperHeight, sheet.CustomPropertyView, true);

                //Set the sheet format so that it will update the sheet border
                if (drawing.SetupSheet(sheet.Name, sheetProps.PaperSize, swDwgTemplates_e.swDwgTemplateCustom, sheetProps.ScaleNumerator, sheetProps.ScaleDenominator, sheetProps.FirstAngle, replacementSheetFormatFilePath, sheetProps.PaperWidth, sheetProps.PaperHeight, sheet.CustomPropertyView, true))
                {
                    // Success is judged from the second SetupSheet call only; the result of the
                    // first call is not checked.
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully updated sheet format ({replacementSheetFormatName}) for sheet '{sheet.Name}'"));
                }
                else
                {
                    // The failure is logged and the loop continues, so the remaining sheets are
                    // still processed.
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to update sheet format ({replacementSheetFormatName}) for sheet '{sheet.Name}'"));
                }

            }

            //Reset back to the original sheet
            drawing.ActivateSheet(originalSheet);

        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Available to Professional and every tier ordered above it.
            return tier >= SolidQueueTierE.Professional;
        }
    }
}
