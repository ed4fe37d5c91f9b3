/*
 * Deletes drawing notes whose text matches a search string under a chosen condition, on the first,
 * last, all or named sheets. Execute reads the parameters registered in the constructor and builds
 * a list of sheet names. It then activates each sheet in turn, gathers its notes, optionally drops
 * template-owned ones, filters the rest by text and deletes each by selecting it and deleting the
 * selection. RegisterParameterEvents keeps the sheet names field enabled only when specific sheets
 * are chosen. The sheet active before the run is activated again at the end.
 */
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.ComponentModel;
using ISldWorks = SolidWorks.Interop.sldworks.ISldWorks;

namespace SolidQueue.Tasks;

[SolidQueueTaskAttribute("Delete Note(s)", "SolidQueue.Tasks.Icons.DeleteNotes-20x20.png", "Drawing", "Deletes notes that match the search pattern", "")]
public class DeleteNotes : SolidQueueTask
{
    internal const string SEARCH_CONDITION_PARAM_ID = "SearchCondition";
    internal const string NOTE_TEXT_PARAM_ID = "NoteText";
    /// <summary>
    /// Groups the text and condition parameters; Execute reads the two inner parameters by their
    /// own ids rather than through this id.
    /// </summary>
    private const string NOTE_TEXT_MULTI_PARAM_ID = "NoteText.Multi";
    internal const string INCLUDE_TEMPLATE_NOTES_PARAM_ID = "IncludeTemplateNotes";

    internal const string SHEETS_TO_PROCESS_OPTION_PARAM_ID = "SheetsToProcess";
    /// <summary>
    /// Decides how Execute picks sheets; CustomSheets is the only choice that reads the sheet names
    /// parameter.
    /// </summary>
    internal enum SheetsToProcessE
    {
        [Description("First Sheet")] FirstSheet,
        [Description("Last Sheet")] LastSheet,
        [Description("All Sheets")] AllSheets,
        [Description("Specific Sheet(s)")] CustomSheets
    }

    internal const string SHEET_NAMES_PARAM_ID = "SheetNames";

    /// <summary>
    /// Initialises a new <see cref="DeleteNotes"/>.
    /// </summary>
    public DeleteNotes() : base()
    {
        var noteTextParam = new SolidQueueStringParameter(NOTE_TEXT_PARAM_ID, "Note text",
            "The note text to use in conjunction with the search condition to identify notes to delete", null);
        var conditionParam = new SolidQueueEnumParameter<SearchConditionE>(SEARCH_CONDITION_PARAM_ID, "Search condition",
            "The search method to utilise to identify notes to delete (all case insensitive)", SearchConditionE.IsEqual);

        // The text and condition parameters are registered only as items of this multi parameter,
        // not on their own.
        TaskParameters.RegisterParameter(new SolidQueueMultiParameter(NOTE_TEXT_MULTI_PARAM_ID, "Note text",
            "Options to match a note by it's text",
            new SolidQueueMultiParameterItem(noteTextParam, "*"),
            new SolidQueueMultiParameterItem(conditionParam, "Auto")));

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(INCLUDE_TEMPLATE_NOTES_PARAM_ID,
            "Include template notes", "Specify whether notes on the drawing template should be considered for deletion", false));

        const string sheetSettingsCategory = "Sheet Settings";

        TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SheetsToProcessE>(SHEETS_TO_PROCESS_OPTION_PARAM_ID,
                "Sheets to remove notes from", "The sheet(s) to remove notes from", SheetsToProcessE.AllSheets)
            { Category = sheetSettingsCategory });

        // The default shows the pipe-delimited form that Execute splits on, e.g. "Sheet1|Sheet2"
        // gives two names.
        TaskParameters.RegisterParameter(new SolidQueueStringParameter(SHEET_NAMES_PARAM_ID,
                "Sheet Names", "The names of specific sheets on which to remove notes from (pipe bar delimited list)", "Sheet1|Sheet2")
            { Category = sheetSettingsCategory });
    }

    /// <summary>
    /// Links the sheets option to the sheet names field; the direct call sets the enabled state for
    /// the current value before any change event fires.
    /// </summary>
    protected override void RegisterParameterEvents()
    {
        var sheetsToProcessOptionParam = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_PARAM_ID);
        var sheetNamesParam = TaskParameters.GetSingleParameter(SHEET_NAMES_PARAM_ID);

        sheetsToProcessOptionParam.PropertyChanged += SheetsToProcessOptionParam_PropertyChanged;

        UpdateSheetNamesParamEnabledState();

        void SheetsToProcessOptionParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Value matter; other property notifications are ignored.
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


    /// <inheritdoc/>
    public override List<swDocumentTypes_e> SupportedDocumentTypes =>
        new List<swDocumentTypes_e> { swDocumentTypes_e.swDocDRAWING };

    /// <inheritdoc/>
    public override bool SupportsSolidTask => true;

    public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

    /// <inheritdoc/>
    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        var drawingModel = new Model(file.ModelDoc);
        var drawingDoc = drawingModel.AsDrawing();

        var sheetsToProcessOption = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_PARAM_ID).Value;

        string searchText = TaskParameters.GetParameter<SolidQueueStringParameter>(NOTE_TEXT_PARAM_ID).Value;
        var searchCondition = TaskParameters.GetParameter<SolidQueueEnumParameter<SearchConditionE>>(SEARCH_CONDITION_PARAM_ID).Value;
        bool deleteTemplateNotes = TaskParameters.GetParameter<SolidQueueBooleanParameter>(INCLUDE_TEMPLATE_NOTES_PARAM_ID).Value;

        // Empty or whitespace text stops the task before any sheet is activated or any note
        // deleted.
        if (string.IsNullOrWhiteSpace(searchText))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "'Text to search for' was not specified"));
            return;
        }

        // Remembered so the loop's sheet activations can be undone at the end.
        var originalActiveSheet = drawingDoc.GetCurrentSheet();
        var allSheetNames = drawingDoc.GetSheetNames();

        List<string> sheetsToRemoveNotesFrom = new List<string>();
        switch (sheetsToProcessOption)
        {
            case SheetsToProcessE.FirstSheet:
                // Enumerable.First and Last throw on an empty name list; the drawing's own sheet
                // order decides which sheet is picked.
                sheetsToRemoveNotesFrom.Add(allSheetNames.First());
                break;
            case SheetsToProcessE.LastSheet:
                sheetsToRemoveNotesFrom.Add(allSheetNames.Last());
                break;
            case SheetsToProcessE.AllSheets:
                sheetsToRemoveNotesFrom = allSheetNames;
                break;
            case SheetsToProcessE.CustomSheets:
                string customSheetNames = TaskParameters.GetParameter<SolidQueueStringParameter>(SHEET_NAMES_PARAM_ID).Value;

                // Splits on the pipe and drops blank entries and exact duplicates, e.g.
                // "Sheet1||sheet1|Sheet1" gives Sheet1 and sheet1, both kept because Distinct is
                // case sensitive.
                var customSheetNamesList = string.IsNullOrWhiteSpace(customSheetNames) ? new List<string>() :
                    customSheetNames.Split('|').Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();

                // Matches come from the drawing's list, compared ignoring case, so the result
                // follows drawing order and uses the drawing's spelling, e.g. "sheet1" selects
                // Sheet1.
                var matchingSheetNames = allSheetNames.Where(name => customSheetNamesList.Contains(name, StringComparer.OrdinalIgnoreCase)).ToList();
                if (!matchingSheetNames.Any())
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "The specified sheets were not found in the drawing document. The drawing contains the following sheets: " + string.Join(", ", allSheetNames)));
                    return;
                }

                // Requested names with no case-insensitive match are reported, but processing
                // continues with the sheets that were found.
                var missingSheetNames = customSheetNamesList.Where(n => !matchingSheetNames.Contains(n, StringComparer.OrdinalIgnoreCase));
                if (missingSheetNames.Any())
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Did not find the following specified sheet names in the drawing document: " + string.Join(", ", missingSheetNames)));
                }

                sheetsToRemoveNotesFrom = matchingSheetNames;
                break;
            default:
                throw new ArgumentOutOfRangeException("sheetsToProcess");
        }

        bool deletedNotesFromAtLeastOneSheet = false;

        foreach (string sheetName in sheetsToRemoveNotesFrom)
        {
            DrawingSheet sheet = drawingDoc.Sheet(sheetName);
            // Activation is needed because notes are read from, and deleted on, the current sheet.
            drawingDoc.ActivateSheet(sheet);

            var allSheetNotes = drawingDoc.GetCurrentSheetNotes(true);

            if (!deleteTemplateNotes)
            {
                // Unless template notes are included, notes owned by the drawing template are
                // dropped before text matching.
                allSheetNotes = allSheetNotes.Where(n => n.GetAnnotation().OwnerType != swAnnotationOwner_e.swAnnotationOwnerDrawingTemplate).ToList();
            }

            var notesToDelete = SearchConditionExtensions.FilterBasedOnSearchString(searchCondition, searchText, allSheetNotes, n => n.GetText()).ToList();

            if (notesToDelete.Any())
            {
                // Set as soon as any note matches, even if every deletion then fails, so the
                // closing warning covers only the no-match case.
                deletedNotesFromAtLeastOneSheet = true;
                int deletedNotesCount = 0;
                foreach (var note in notesToDelete)
                {
                    // Selecting without appending leaves this note alone in the selection, so
                    // DeleteSelection removes just it; a failed select skips the delete through
                    // short-circuiting.
                    if (note.GetAnnotation().Select(false) && drawingModel.Extension.DeleteSelection(0))
                    {
                        deletedNotesCount++;
                    }
                    else
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to delete note '" + note.GetText() + "'"));
                    }
                }

                // Pluralises only above one, e.g. "1 note" and "2 notes"; if every deletion fails
                // the count is 0 and the message reads "0 note".
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Deleted {deletedNotesCount} note{(deletedNotesCount > 1 ? "s" : "")} from sheet '{sheetName}'"));
            }
        }

        if (!deletedNotesFromAtLeastOneSheet)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No notes deleted as no matching notes were found in the drawing"));
        }

        // Runs after all sheets are processed; the earlier returns happen before any sheet is
        // activated, so they need no restore.
        drawingDoc.ActivateSheet(originalActiveSheet);
    }

    /// <inheritdoc/>
    public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;
}
