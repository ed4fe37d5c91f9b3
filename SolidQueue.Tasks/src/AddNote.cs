/*
 * Adds one text note to each chosen sheet of a drawing, placed relative to a chosen corner of the
 * sheet outline. The constructor registers the user-facing parameters under the ID constants.
 * RegisterParameterEvents ties the sheet-name field's enabled state to the sheet option. Execute
 * reads every parameter, resolves the list of target sheets, then activates each sheet in turn,
 * creates and styles the note, and logs the outcome. The sheet that was active on entry is
 * reactivated at the end, so the caller's view of the document is left as it was.
 */
using Geo.NET.Shapes;
using SolidQueue;
using SolidQueue.Tasks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using PrivaLor.SolidWorks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace SolidQueue
{
    /// <summary>
    /// The attribute supplies the task's display name, embedded icon resource path, category and
    /// description, and the task declares drawings as its only supported document type.
    /// </summary>
    [SolidQueueTask("Add Note", "SolidQueue.Tasks.Icons.AddNote-20x20.png", "Drawing",
        "Adds a note to selected sheet(s) in a drawing document.", "")]
    public class AddNote : SolidQueueTask
    {
        #region Task parameters

        /// <summary>
        /// These IDs are the keys shared by registration in the constructor and by the lookups in
        /// Execute and RegisterParameterEvents, so a rename must stay consistent across all three.
        /// </summary>
        internal const string NOTE_TEXT_PARAM_ID = "NoteText";
        internal const string TEXT_COLOUR_PARAM_ID = "TextColour";
        internal const string FONT_SIZE_PARAM_ID = "FontSize";
        internal const string ORIGIN_PARAM_ID = "Origin";
        internal const string HORIZONTAL_OFFSET_PARAM_ID = "HorizontalOffset";
        internal const string VERTICAL_OFFSET_PARAM_ID = "VerticalOffset";
        internal const string SHEETS_TO_PROCESS_OPTION_PARAM_ID = "SheetsToProcess";
        internal const string SHEET_NAMES_PARAM_ID = "SheetNames";

        /// <summary>
        /// Execute splits the chosen corner into two flags, left/right and bottom/top, which drive
        /// the origin, the offset direction and the text justification together.
        /// </summary>
        internal enum DrawingOriginE
        {
            [Description("Bottom Left")]BottomLeft,
            [Description("Bottom Right")]BottomRight,
            [Description("Top Left")]TopLeft,
            [Description("Top Right")]TopRight,
        }

        /// <summary>
        /// Only CustomSheets reads the SheetNames parameter; the other three values derive the
        /// target list from the drawing's own sheet order.
        /// </summary>
        internal enum SheetsToProcessE
        {
            [Description("First Sheet")]FirstSheet,
            [Description("Last Sheet")]LastSheet,
            [Description("All Sheets")]AllSheets,
            [Description("Specific Sheet(s)")]CustomSheets,
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Each parameter is registered with its ID, label, tooltip and default; the Category
        /// values group the location and sheet settings separately in the parameter UI.
        /// </summary>
        public AddNote()
            : base(null)
        {
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(NOTE_TEXT_PARAM_ID, "Note text", "The text of the note", "Note Text"));
            TaskParameters.RegisterParameter(new SolidQueueColourPickerParameter(TEXT_COLOUR_PARAM_ID, "Text colour", "The colour of the text", false, Color.Black));
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<int>(FONT_SIZE_PARAM_ID, "Text font size (pt)", "Note font size in typographic points (e.g. 8, 12, 14)", 0, 1000, 1, 100, true));

            var cpNoteLocation = "Note Location";
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<DrawingOriginE>(ORIGIN_PARAM_ID, ORIGIN_PARAM_ID, "The location at which to consider the origin on the drawing to define the note position", DrawingOriginE.BottomLeft) { Category = cpNoteLocation });
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(HORIZONTAL_OFFSET_PARAM_ID, "Horizontal margin (mm)", "The horizontal margin between the text and the selected origin", 0, double.MaxValue, 1, 0, false) { Category = cpNoteLocation });
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(VERTICAL_OFFSET_PARAM_ID, "Vertical margin (mm)", "The vertical margin between the text and the selected origin", 0, double.MaxValue, 1, 0, false) { Category = cpNoteLocation });

            var cpSheetSettings = "Sheet Settings";
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SheetsToProcessE>(SHEETS_TO_PROCESS_OPTION_PARAM_ID, "Sheets to add note to", "The sheet(s) to add the note to", SheetsToProcessE.AllSheets) { Category = cpSheetSettings });
            // The default is a pipe-delimited example and is only read when the sheet option is
            // CustomSheets.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(SHEET_NAMES_PARAM_ID, "Sheet Names", "The names of specific sheets on which to add the note to (pipe bar delimited list)", "Sheet1|Sheet2") { Category = cpSheetSettings });
        }

        #endregion

        #region Properties
        /// <summary>
        /// A new list is built on each access, containing only the drawing document type.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocDRAWING };
        public override bool SupportsSolidX => true;
        #endregion

        protected override void RegisterParameterEvents()
        {
            var sheetsToProcessOptionParam = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_PARAM_ID);
            var sheetNamesParam = TaskParameters.GetSingleParameter(SHEET_NAMES_PARAM_ID);

            sheetsToProcessOptionParam.PropertyChanged += SheetsToProcessOptionParam_PropertyChanged;

            // The handler fires only on later changes, so this first call syncs the field to the
            // current value; with the default AllSheets the sheet-name field starts disabled.
            UpdateSheetNamesParamEnabledState();

            void SheetsToProcessOptionParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Other property notifications from the parameter are ignored, so only a change of
                // the selected value toggles the field.
                if (e.PropertyName == nameof(SolidQueueEnumParameter<SheetsToProcessE>.Value))
                {
                    UpdateSheetNamesParamEnabledState();
                }
            }

            void UpdateSheetNamesParamEnabledState()
            {
                sheetNamesParam.Enabled = sheetsToProcessOptionParam.Value == SheetsToProcessE.CustomSheets;
            }
        }

        #region Overrides

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            //get solidworks model and check it is the correct type
            Model swModel = new Model(file.ModelDoc);
            Drawing drawing = swModel.AsDrawing();

            // checks complete, assign parameter values to variables
            string noteText = TaskParameters.GetParameter<SolidQueueStringParameter>(NOTE_TEXT_PARAM_ID).Value;

            Color textColour = TaskParameters.GetParameter<SolidQueueColourPickerParameter>(TEXT_COLOUR_PARAM_ID).Value;

            int fontSize = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<int>>(FONT_SIZE_PARAM_ID).Value;

            DrawingOriginE drawingOrigin = TaskParameters.GetParameter<SolidQueueEnumParameter<DrawingOriginE>>(ORIGIN_PARAM_ID).Value;
            // Dividing by 1000 turns the millimetre entries into metres, e.g. 15 mm becomes 0.015,
            // matching the unit of the outline extents used below.
            double horizontalOffset = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(HORIZONTAL_OFFSET_PARAM_ID).Value / 1000;
            double verticalOffset = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(VERTICAL_OFFSET_PARAM_ID).Value / 1000;

            // This check runs before any sheet is activated, so an empty or whitespace-only note
            // text leaves the document untouched.
            if (string.IsNullOrWhiteSpace(noteText))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "'Text' was not specified"));
                return;
            }

            // Captured before the loop switches sheets so it can be reactivated once all notes are
            // added.
            var originalSheet = drawing.GetCurrentSheet();

            var allSheetNames = drawing.GetSheetNames();
            var matchingSheetNames = new List<string>();

            var sheetsToProcess = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_PARAM_ID).Value;
            // First and Last throw if GetSheetNames returns an empty list; an unknown enum value
            // reaches the default branch and throws.
            switch (sheetsToProcess)
            {
                case SheetsToProcessE.FirstSheet:
                    matchingSheetNames.Add(allSheetNames.First());
                    break;
                case SheetsToProcessE.LastSheet:
                    matchingSheetNames.Add(allSheetNames.Last());
                    break;
                case SheetsToProcessE.AllSheets:
                    matchingSheetNames = allSheetNames;
                    break;
                case SheetsToProcessE.CustomSheets:
                    var customSheetNames = TaskParameters.GetParameter<SolidQueueStringParameter>(SHEET_NAMES_PARAM_ID).Value;
                    // Empty or whitespace-only entries are dropped and exact duplicates removed,
                    // e.g. "Sheet1||Sheet1| " yields just "Sheet1"; entries are not trimmed, so "
                    // Sheet2" keeps its space.
                    var customSheetNamesList = string.IsNullOrWhiteSpace(customSheetNames) ? new List<string>() : customSheetNames.Split('|').Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();
                    // Matching is case-insensitive and the result keeps the drawing's sheet order,
                    // not the order typed by the user.
                    var matchingExistingSheetNames = allSheetNames.Where(name => customSheetNamesList.Contains(name, StringComparer.OrdinalIgnoreCase)).ToList();
                    // Returning here happens before any sheet is activated, so no restore of the
                    // original sheet is needed.
                    if (!matchingExistingSheetNames.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "The specified sheets were not found in the drawing document. The drawing contains the following sheets: " + string.Join(", ", allSheetNames)));
                        return;
                    }
                    // Names that matched nothing are reported as a warning while the found sheets
                    // are still processed.
                    var missingSheetNames = customSheetNamesList.Where(n => !matchingExistingSheetNames.Contains(n, StringComparer.OrdinalIgnoreCase));
                    if (missingSheetNames.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Did not find the following specified sheet names in the drawing document: " + string.Join(", ", missingSheetNames)));
                    }
                    matchingSheetNames = matchingExistingSheetNames;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetsToProcess));
            }

            foreach (var sheetName in matchingSheetNames)
            {
                // add note
                var sheet = drawing.Sheet(sheetName);
                drawing.ActivateSheet(sheet);

                var outline = sheet.Outline();

                // Together these flags map each of the four corners, e.g. TopRight gives isLeft
                // false and isBottom false.
                var isLeft = drawingOrigin == DrawingOriginE.BottomLeft || drawingOrigin == DrawingOriginE.TopLeft;
                var isBottom = drawingOrigin == DrawingOriginE.BottomLeft || drawingOrigin == DrawingOriginE.BottomRight;

                // The origin is 0 on the near edge or the outline extent on the far edge, taken
                // per sheet because sheets can differ in size.
                var xOrigin = isLeft ? 0 : outline.DeltaX;
                var yOrigin = isBottom ? 0 : outline.DeltaY;

                // Offsets point inward from the chosen corner; for TopRight with extents 0.42 by
                // 0.297 and margins 10 mm and 5 mm, the position is (0.41, 0.292).
                var position = new Geo.NET.Geometry.Point2D(xOrigin + (horizontalOffset * (isLeft ? 1 : -1)),
                    yOrigin + (verticalOffset * (isBottom ? 1 : -1)));

                // Anchoring the text to the same corner makes it grow away from the sheet edge
                // rather than past it.
                var horizontalJustification = isLeft ? swTextJustification_e.swTextJustificationLeft : swTextJustification_e.swTextJustificationRight;
                var verticalJustification = isBottom ? swTextAlignmentVertical_e.swTextAlignmentBottom : swTextAlignmentVertical_e.swTextAlignmentTop;

                // Font size is applied afterwards in points, so the fixed height given here is
                // replaced when creation succeeds.
                var note = drawing.CreateNote(noteText, position, 0.001, (Geo.NET.Units.Angle)0d);

                // A null note is logged as an error for that sheet and the loop continues with the
                // next one.
                if (note != null)
                {
                    note.SetHeightInPoints(fontSize);
                    note.GetAnnotation().Colour = textColour;

                    note.SetTextHorizontalJustification(horizontalJustification);
                    note.SetTextVerticalJustification(verticalJustification);

                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully added note '{noteText}' to sheet '{sheetName}'"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to add note '{noteText}' to sheet '{sheetName}'"));
                }
            }

            // Reactivates the sheet captured on entry, after all target sheets were visited.
            drawing.ActivateSheet(originalSheet);
        }

        /// <summary>
        /// Relies on the enum's ordering, so Professional and any tier declared above it include
        /// this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Professional;
        }

        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;
        #endregion
    }
}
