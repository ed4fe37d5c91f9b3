/*
 * Places one text note on chosen sheets of a drawing document. The constructor registers the note
 * text, colour, font size, origin corner, margins and sheet selection as parameters, and
 * RegisterParameterEvents ties the sheet-names field's enabled state to the sheet selection.
 * Execute reads those parameters, rejects blank text and resolves the list of sheets. For each
 * sheet it then activates the sheet, computes an anchor point from the chosen corner and margins,
 * and creates and styles the note. The sheet that was active at the start is reactivated once the
 * loop ends.
 */
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using Geo.NET.Units;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace SolidQueue.Tasks;

/// <summary>
/// The attribute supplies the task's display name, the path of its embedded icon resource, its
/// category and its description.
/// </summary>
[SolidQueueTask("Add Note",
                @"SolidQueue.Tasks.Icons.AddNote-20x20.png",
                "Drawing",
                "Adds a note to selected sheet(s) in a drawing document.")]
public class AddNote : SolidQueueTask
{
    #region Fields

    /// <summary>
    /// These IDs are used when registering parameters in the constructor and again when looking
    /// them up in RegisterParameterEvents and Execute, so each registration and its lookups must
    /// use the same constant.
    /// </summary>
    internal const string NOTE_TEXT_PARAM_ID = "NoteText";
    internal const string TEXT_COLOUR_PARAM_ID = "TextColour";
    internal const string FONT_SIZE_PARAM_ID = "FontSize";
    internal const string ORIGIN_PARAM_ID = "Origin";
    internal const string HORIZONTAL_OFFSET_PARAM_ID = "HorizontalOffset";
    internal const string VERTICAL_OFFSET_PARAM_ID = "VerticalOffset";
    internal const string SHEETS_TO_PROCESS_OPTION_PARAM_ID = "SheetsToProcess";
    internal const string SHEET_NAMES_PARAM_ID = "SheetNames";

    #endregion

    /// <summary>
    /// Every parameter is registered here, so the full parameter set exists before
    /// RegisterParameterEvents or Execute looks any of them up by ID.
    /// </summary>
    public AddNote() : base(null)
    {
        this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(NOTE_TEXT_PARAM_ID, "Note text", "The text of the note", "Note Text"));

        this.TaskParameters.RegisterParameter(new SolidQueueColourPickerParameter(TEXT_COLOUR_PARAM_ID, "Text colour", "The colour of the text", false, Color.Black));

        this.TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<int>(FONT_SIZE_PARAM_ID,
                                                                                        "Text font size (pt)",
                                                                                        "Note font size in typographic points (e.g. 8, 12, 14)",
                                                                                        0,
                                                                                        1000,
                                                                                        1,
                                                                                        100));

        // This local name is shared by the origin parameter and both margin parameters so that all
        // three are grouped under one category.
        string NOTE_LOCATION_CATEGORY_NAME = "Note Location";
        // The ID is also passed as the display name, so this parameter appears as "Origin".
        this.TaskParameters.RegisterParameter(new SolidQueueEnumParameter<DrawingOriginE>(ORIGIN_PARAM_ID,
                                                                                          ORIGIN_PARAM_ID,
                                                                                          "The location at which to consider the origin on the drawing to define the note position")
        {
            Category = NOTE_LOCATION_CATEGORY_NAME
        });
        // Margins are entered in millimetres and divided by 1000 in Execute before they are used
        // as sheet coordinates.
        this.TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(HORIZONTAL_OFFSET_PARAM_ID,
                                                                                           "Horizontal margin (mm)",
                                                                                           "The horizontal margin between the text and the selected origin",
                                                                                           0,
                                                                                           double.MaxValue,
                                                                                           1,
                                                                                           0)
        {
            Category = NOTE_LOCATION_CATEGORY_NAME
        });
        this.TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(VERTICAL_OFFSET_PARAM_ID,
                                                                                           "Vertical margin (mm)",
                                                                                           "The vertical margin between the text and the selected origin",
                                                                                           0,
                                                                                           double.MaxValue,
                                                                                           1,
                                                                                           0)
        {
            Category = NOTE_LOCATION_CATEGORY_NAME
        });

        string SHEET_SETTINGS_CATEGORY_NAME = "Sheet Settings";
        // The selection defaults to every sheet, and only the CustomSheets choice makes Execute
        // read the sheet-names parameter below.
        this.TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SheetsToProcessE>(SHEETS_TO_PROCESS_OPTION_PARAM_ID,
                                                                                            "Sheets to add note to",
                                                                                            "The sheet(s) to add the note to",
                                                                                            defaultValue: SheetsToProcessE.AllSheets)
        {
            Category = SHEET_SETTINGS_CATEGORY_NAME
        });

        // The default value shows the pipe-delimited format that Execute splits on.
        this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(SHEET_NAMES_PARAM_ID,
                                                                            "Sheet Names",
                                                                            "The names of specific sheets on which to add the note to (pipe bar delimited list)",
                                                                            "Sheet1|Sheet2")
        {
            Category = SHEET_SETTINGS_CATEGORY_NAME
        });
    }

    /// <summary>
    /// The sheet names are only read for "Specific Sheet(s)", so they are enabled only then.
    /// </summary>
    protected override void RegisterParameterEvents()
    {
        // Both parameters are looked up once here and captured by the local functions below.
        var sheetsToProcessOptionParam = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_PARAM_ID);
        var sheetNamesParam = TaskParameters.GetSingleParameter(SHEET_NAMES_PARAM_ID);

        // PropertyChanged fires for any property, so the handler reacts only when the name of the
        // changed property is Value.
        sheetsToProcessOptionParam.PropertyChanged += SheetsToProcessOptionParam_PropertyChanged;

        // This sets the initial enabled state to match the current selection, because no change
        // event has fired yet.
        UpdateSheetNamesParamEnabledState();

        void SheetsToProcessOptionParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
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

    #region Execute

    /// <summary>
    /// Only drawing documents are accepted, and Execute converts the model to a drawing straight
    /// away.
    /// </summary>
    public override List<swDocumentTypes_e> SupportedDocumentTypes =>
    [
        swDocumentTypes_e.swDocDRAWING
    ];

    public override bool SupportsSolidTask => true;

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        Model model             = new(file.ModelDoc);
        Drawing drawing         = model.AsDrawing();
        string text             = this.TaskParameters.GetParameter<SolidQueueStringParameter>(NOTE_TEXT_PARAM_ID).Value;
        Color textColour        = this.TaskParameters.GetParameter<SolidQueueColourPickerParameter>(TEXT_COLOUR_PARAM_ID).Value;
        int fontSize            = this.TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<int>>(FONT_SIZE_PARAM_ID).Value;
        DrawingOriginE origin   = this.TaskParameters.GetParameter<SolidQueueEnumParameter<DrawingOriginE>>(ORIGIN_PARAM_ID).Value;
        // Get the horizontal and vertical offset converting from mm to meters (SOLIDWORKS uses meters for length)
        double horizontalOffset = this.TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(HORIZONTAL_OFFSET_PARAM_ID).Value / 1000;
        // For example, a 10 mm margin becomes 0.01.
        double verticalOffset   = this.TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(VERTICAL_OFFSET_PARAM_ID).Value / 1000;

        // The check runs before any sheet is activated, so a blank note leaves the drawing
        // untouched and only logs an error.
        if (string.IsNullOrWhiteSpace(text))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "'Text' was not specified"));
            return;
        }

        // The current sheet is captured before the loop activates other sheets, so it can be
        // reactivated at the end.
        DrawingSheet currentSheet        = drawing.GetCurrentSheet();
        List < string > sheetNames       = drawing.GetSheetNames();
        List<string> sheetNamesToProcess = [];

        SheetsToProcessE sheetsToProcessOption = this.TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_PARAM_ID).Value;

        switch (sheetsToProcessOption)
        {
            case SheetsToProcessE.FirstSheet:
                // Only one name is taken here, and First and Last throw if the drawing reports no
                // sheets.
                sheetNamesToProcess.Add(sheetNames.First());
                break;
            case SheetsToProcessE.LastSheet:
                sheetNamesToProcess.Add(sheetNames.Last());
                break;
            case SheetsToProcessE.AllSheets:
                // The drawing's own list is used as it is, in the order GetSheetNames returns.
                sheetNamesToProcess = sheetNames;
                break;
            case SheetsToProcessE.CustomSheets:
                string customSheetNamesString      = this.TaskParameters.GetParameter<SolidQueueStringParameter>(SHEET_NAMES_PARAM_ID).Value;
                // Entries are split on '|', blank entries are dropped and exact duplicates are
                // removed. Entries are not trimmed, so " Sheet1" does not match "Sheet1". Distinct
                // compares case-sensitively, so "Sheet1|sheet1" keeps both entries.
                List<string> customSheetNamesList = string.IsNullOrWhiteSpace(customSheetNamesString) ? [] : [.. customSheetNamesString.Split('|').Where(n => !string.IsNullOrWhiteSpace(n)).Distinct()];
                // Filtering the drawing's names rather than the entered list keeps the drawing's
                // sheet order and yields each sheet at most once, even if it was entered in two
                // casings.
                List<string> matchingSheetNames    = [.. sheetNames.Where(name => customSheetNamesList.Contains(name, StringComparer.OrdinalIgnoreCase))];

                // When nothing matches, the method returns before touching any sheet, and the
                // warning lists the names that do exist.
                if (!matchingSheetNames.Any())
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The specified sheets were not found in the drawing document. The drawing contains the following sheets: {string.Join(", ", sheetNames)}"));
                    return;
                }

                // For example, the input "Sheet1||Detail" against sheets Sheet1 and Sheet2 gives
                // the entered list [Sheet1, Detail] and the matches [Sheet1]. Detail is then
                // reported as missing and only Sheet1 gets the note.
                IEnumerable<string> missingSheetNames = customSheetNamesList.Where(n => !matchingSheetNames.Contains(n, StringComparer.OrdinalIgnoreCase));

                if (missingSheetNames.Any())
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Did not find the following specified sheet names in the drawing document: {string.Join(", ", missingSheetNames)}"));

                sheetNamesToProcess = matchingSheetNames;
                break;
            default:
                // This is reached only for a value outside the four enum members.
                throw new ArgumentOutOfRangeException("sheetsToProcess");
        }

        foreach (string sheetName in sheetNamesToProcess)
        {
            DrawingSheet sheet = drawing.Sheet(sheetName);

            // Activation happens before the outline is read, and CreateNote is called on the
            // drawing with no sheet argument.
            drawing.ActivateSheet(sheet);

            Rectangle2D sheetRectangle = sheet.Outline();

            bool originBottom = origin is DrawingOriginE.BottomLeft or DrawingOriginE.BottomRight;
            // originLeft is true for the left-hand origins; it means the text
            // extends to the right of the anchor point. The offset sign and justification below
            // depend on this meaning.
            bool originLeft  = origin is DrawingOriginE.BottomLeft or DrawingOriginE.TopLeft;

            // The corner comes from the outline's extent: x is 0 or DeltaX, and y is 0 or DeltaY.
            double xOrigin = originLeft ? 0 : sheetRectangle.DeltaX;
            double yOrigin = originBottom ? 0 : sheetRectangle.DeltaY;

            // The margins always move the point inward from the chosen corner. For example,
            // TopRight on a 0.42 by 0.297 outline with 10 mm and 5 mm margins makes both flags
            // false. The point is then (0.41, 0.292), with right and top justification.
            Point2D point                       = new(xOrigin + (horizontalOffset * (originLeft ? 1 : -1)), yOrigin + (verticalOffset * (originBottom ? 1 : -1)));
            swTextJustification_e horizontalAlign  = originLeft ? swTextJustification_e.swTextJustificationLeft : swTextJustification_e.swTextJustificationRight;
            swTextAlignmentVertical_e verticalAlign = originBottom ? swTextAlignmentVertical_e.swTextAlignmentBottom : swTextAlignmentVertical_e.swTextAlignmentTop;

            ModelNote note = drawing.CreateNote(text, point, 1.0 / 1000 /* 1 mm */, (Angle)0.0);

            // A null note logs an error for that sheet, and the loop continues with the next sheet
            // instead of stopping.
            if (note != null)
            {
                // Styling is applied after the note is created; the height is the whole-point
                // value of the font-size parameter.
                note.SetHeightInPoints(fontSize);
                note.GetAnnotation().Colour = textColour;
                note.SetTextHorizontalJustification(horizontalAlign);
                note.SetTextVerticalJustification(verticalAlign);

                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully added note '{text}' to sheet '{sheetName}'"));
            }
            else
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to add note '{text}' to sheet '{sheetName}'"));
        }

        // Finished processing, reset the sheet to the one it was on at the start
        drawing.ActivateSheet(currentSheet);
    }

    /// <summary>
    /// The task is offered in the Standard tier and in any tier ordered above it.
    /// </summary>
    public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard;

    #endregion

    #region Helpers

    /// <summary>
    /// Drawings for this task are opened in the Resolved mode.
    /// </summary>
    public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

    #endregion

    #region Enum Definitions    

    /// <summary>
    /// The Description attributes hold each choice's display text. Execute reduces the chosen value
    /// to two flags, bottom versus top and left versus right.
    /// </summary>
    internal enum DrawingOriginE
    {
        [Description("Bottom Left")]
        BottomLeft,
        [Description("Bottom Right")]
        BottomRight,
        [Description("Top Left")]
        TopLeft,
        [Description("Top Right")]
        TopRight
    }

    /// <summary>
    /// Execute maps each member to a list of sheet names and throws for any other value.
    /// </summary>
    internal enum SheetsToProcessE
    {
        [Description("First Sheet")]
        FirstSheet,
        [Description("Last Sheet")]
        LastSheet,
        [Description("All Sheets")]
        AllSheets,
        [Description("Specific Sheet(s)")]
        CustomSheets
    }
    #endregion
}
