/*
 * Deletes notes whose text matches a search string, using one of four case-insensitive conditions,
 * from chosen sheets of a drawing. The constructor registers the parameters under the ID
 * constants. RegisterParameterEvents enables the sheet-name field only for the specific-sheets
 * option. Execute validates the search text and resolves the target sheets the same way the
 * note-adding task does. It then activates each sheet, optionally drops template-owned notes,
 * filters by the condition and deletes each match through selection. It logs per-sheet counts and
 * failures, warns when nothing matched anywhere, and reactivates the originally active sheet.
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
using System.Linq;
using System.Threading.Tasks;

namespace SolidQueue
{
    /// <summary>
    /// The attribute supplies the task's display name, embedded icon resource path, category and
    /// description; the task accepts only drawing documents.
    /// </summary>
    [SolidQueueTask("Delete Note(s)", "SolidQueue.Tasks.Icons.DeleteNotes-20x20.png", "Drawing",
        "Deletes notes that match the search pattern", "")]
    public class DeleteNotes : SolidQueueTask
    {
        #region Task parameters

        /// <summary>
        /// These IDs key both registration in the constructor and the lookups in Execute and
        /// RegisterParameterEvents, so they must stay in step.
        /// </summary>
        internal const string SEARCH_CONDITION_PARAM_ID = "SearchCondition";
        internal const string NOTE_TEXT_PARAM_ID = "NoteText";
        internal const string INCLUDE_TEMPLATE_NOTES_PARAM_ID = "IncludeTemplateNotes";
        internal const string SHEETS_TO_PROCESS_OPTION_PARAM_ID = "SheetsToProcess";
        internal const string SHEET_NAMES_PARAM_ID = "SheetNames";

        /// <summary>
        /// All four conditions compare with OrdinalIgnoreCase in Execute, e.g. searching "rev" with
        /// StartsWith matches "REV A" but not "Old Rev".
        /// </summary>
        internal enum SearchConditionE
        {
            [Description("Exact match")]
            IsEqual, 
            [Description("Contains")]
            Contains,
            [Description("Starts with")]
            StartsWith,
            [Description("Ends with")]
            EndsWith,
        }

        /// <summary>
        /// Only CustomSheets reads SheetNames; the others take sheets from the drawing's own order.
        /// </summary>
        internal enum SheetsToProcessE
        {
            [Description("First Sheet")] FirstSheet,
            [Description("Last Sheet")] LastSheet,
            [Description("All Sheets")] AllSheets,
            [Description("Specific Sheet(s)")] CustomSheets,
        }

        #endregion

        #region Constructor

        public DeleteNotes()
            : base(null)
        {
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SearchConditionE>(SEARCH_CONDITION_PARAM_ID, "Search condition", "The search method to utilise to identify notes to delete (all case insensitive)", SearchConditionE.IsEqual));
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(NOTE_TEXT_PARAM_ID, "Note text", "The note text to use in conjunction with the search condition to identify notes to delete", "Note Text"));
            // Defaults to false, so notes owned by the drawing template are kept unless the user
            // opts in.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(INCLUDE_TEMPLATE_NOTES_PARAM_ID, "Include template notes", "Specify whether notes on the drawing template should be considered for deletion", false));

            var cpSheetSettings = "Sheet Settings";
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SheetsToProcessE>(SHEETS_TO_PROCESS_OPTION_PARAM_ID, "Sheets to remove notes from", "The sheet(s) to remove notes from", SheetsToProcessE.AllSheets) { Category = cpSheetSettings });
            // Pipe-delimited list, read only when the sheet option is CustomSheets.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(SHEET_NAMES_PARAM_ID, "Sheet Names", "The names of specific sheets on which to remove notes from (pipe bar delimited list)", "Sheet1|Sheet2") { Category = cpSheetSettings });
        }

        #endregion

        #region Properties
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocDRAWING };
        public override bool SupportsSolidX => true;

        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;
        #endregion

        protected override void RegisterParameterEvents()
        {
            var sheetsToProcessOptionParam = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_PARAM_ID);
            var sheetNamesParam = TaskParameters.GetSingleParameter(SHEET_NAMES_PARAM_ID);

            sheetsToProcessOptionParam.PropertyChanged += SheetsToProcessOptionParam_PropertyChanged;

            // Syncs the field with the current option at registration, since the handler only
            // reacts to later changes.
            UpdateSheetNamesParamEnabledState();

            void SheetsToProcessOptionParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Only changes to the selected value toggle the field; other notifications are
                // ignored.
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
            SheetsToProcessE sheetsToProcess = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_PARAM_ID).Value;
            string textToSearchFor = TaskParameters.GetParameter<SolidQueueStringParameter>(NOTE_TEXT_PARAM_ID).Value;
            SearchConditionE searchCondition = TaskParameters.GetParameter<SolidQueueEnumParameter<SearchConditionE>>(SEARCH_CONDITION_PARAM_ID).Value;
            var includeTemplateNotes = TaskParameters.GetParameter<SolidQueueBooleanParameter>(INCLUDE_TEMPLATE_NOTES_PARAM_ID).Value;

            // Rejecting empty or whitespace-only text before any sheet is touched prevents
            // Contains, StartsWith or EndsWith with an empty string, which would match every note.
            if (string.IsNullOrWhiteSpace(textToSearchFor))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "'Text to search for' was not specified"));
                return;
            }

            // Remembered so the user's active sheet can be restored after the loop switches
            // sheets.
            var originalSheet = drawing.GetCurrentSheet();

            var allSheetNames = drawing.GetSheetNames();
            var sheetsToUpdate = new List<string>();

            // First and Last throw on an empty sheet list; an unknown enum value throws in the
            // default branch.
            switch (sheetsToProcess)
            {
                case SheetsToProcessE.FirstSheet:
                    sheetsToUpdate.Add(allSheetNames.First());
                    break;
                case SheetsToProcessE.LastSheet:
                    sheetsToUpdate.Add(allSheetNames.Last());
                    break;
                case SheetsToProcessE.AllSheets:
                    sheetsToUpdate = allSheetNames;
                    break;
                case SheetsToProcessE.CustomSheets:
                    var customSheetNames = TaskParameters.GetParameter<SolidQueueStringParameter>(SHEET_NAMES_PARAM_ID).Value;
                    // Whitespace-only entries are removed and exact duplicates collapsed, e.g.
                    // "A||A" becomes just "A"; entries are not trimmed.
                    var customSheetNamesList = string.IsNullOrWhiteSpace(customSheetNames) ? new List<string>() : customSheetNames.Split('|').Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();
                    // Case-insensitive match against existing sheets, kept in the drawing's order.
                    var matchingSheetNames = allSheetNames.Where(name => customSheetNamesList.Contains(name, StringComparer.OrdinalIgnoreCase)).ToList();
                    if (!matchingSheetNames.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "The specified sheets were not found in the drawing document. The drawing contains the following sheets: " + string.Join(", ", allSheetNames)));
                        // Leaving here precedes any activation, so the original sheet is still
                        // active.
                        return;
                    }
                    // Unknown names are only warned about; the sheets that were found are still
                    // processed.
                    var missingSheetNames = customSheetNamesList.Where(n => !matchingSheetNames.Contains(n, StringComparer.OrdinalIgnoreCase));
                    if (missingSheetNames.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Did not find the following specified sheet names in the drawing document: " + string.Join(", ", missingSheetNames)));
                    }
                    sheetsToUpdate = matchingSheetNames;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetsToProcess));
            }

            // Tracks whether any sheet had matching notes, even if their deletion later failed, so
            // the final warning means nothing matched at all.
            var anyMatches = false;

            foreach (var sheetName in sheetsToUpdate)
            {
                var sheet = drawing.Sheet(sheetName);
                // Notes are read from the current sheet, so the sheet must be activated before the
                // query.
                drawing.ActivateSheet(sheet);
                var notes = drawing.GetCurrentSheetNotes(true);

                if (!includeTemplateNotes)
                {
                    // Filtering on the annotation owner removes notes that belong to the sheet
                    // template.
                    notes = notes.Where(n => n.GetAnnotation().OwnerType != swAnnotationOwner_e.swAnnotationOwnerDrawingTemplate).ToList();
                }

                List<ModelNote> matchingNotes;
                switch (searchCondition)
                {
                    case SearchConditionE.IsEqual:
                        matchingNotes = notes.Where(note => note.GetText().Equals(textToSearchFor, StringComparison.OrdinalIgnoreCase)).ToList();
                        break;
                    case SearchConditionE.Contains:
                        matchingNotes = notes.Where(note => note.GetText().Contains(textToSearchFor, StringComparison.OrdinalIgnoreCase)).ToList();
                        break;
                    case SearchConditionE.StartsWith:
                        matchingNotes = notes.Where(note => note.GetText().StartsWith(textToSearchFor, StringComparison.OrdinalIgnoreCase)).ToList();
                        break;
                    case SearchConditionE.EndsWith:
                        matchingNotes = notes.Where(note => note.GetText().EndsWith(textToSearchFor, StringComparison.OrdinalIgnoreCase)).ToList();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(searchCondition));
                }

                // Sheets with no matches produce no log entry of their own.
                if (matchingNotes.Any())
                {
                    anyMatches = true;

                    var deletedNotesCount =0;
                    foreach (var note in matchingNotes)
                    {
                        // A note counts as deleted only when both selection and deletion report
                        // success; otherwise an error naming its text is logged and the loop moves
                        // on.
                        if (note.GetAnnotation().Select(false) && swModel.Extension.DeleteSelection(0))
                        {
                            deletedNotesCount++;
                            continue;
                        }

                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to delete note '{note.GetText()}'"));
                    }

                    // With three matches and one failure this logs "Deleted 2 notes"; the plural
                    // suffix is used only for counts above one.
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Deleted {deletedNotesCount} note{(deletedNotesCount > 1 ? "s":"")} from sheet '{sheetName}'"));
                }
            }

            // Emitted once for the whole drawing, after every target sheet was checked.
            if (!anyMatches)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"No notes deleted as no matching notes were found in the drawing"));
            }

            // Restores the sheet that was active before processing.
            drawing.ActivateSheet(originalSheet);
        }

        /// <summary>
        /// Uses the enum order, so Professional and any higher tier include this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Professional;
        }
        #endregion
    }
}
