/*
 * Builds a drawing task that inserts model annotations into the views of selected sheets. The
 * constructor registers every task parameter: sheet selection, three dimension options, and one
 * boolean per annotation type, each paired with its swInsertAnnotation_e flag in
 * _annotationTypeParameters. Execute reads those parameters back by the same IDs and ORs the
 * checked flags into one mask. It stops with an error if the mask is empty, then works out the
 * sheets to process, either all of them or a pipe-delimited list matched without regard to case.
 * It activates each sheet in turn, imports items of the masked types from the entire model into
 * all views, logs each sheet's outcome and finally reactivates the sheet that was active at the
 * start.
 */
using SolidWorks.Interop.swconst;
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// A drawing-only task whose parameter set is fixed once, at construction, and read back on
    /// every Execute call; the attribute carries the name, icon resource, category and description
    /// registered for it.
    /// </summary>
    [SolidQueueTask(name: "Insert Model Items",
                    image: @"SolidQueue.Tasks.Icons.InsertModelItems-20x20.png",
                    category: "Drawing",
                    description: "Imports model annotations to all views of the drawing on the specified sheet(s)")]
    public class InsertModelItems : SolidQueueTask
    {
        #region parameter IDs

        /// <summary>
        /// These IDs are the keys for both RegisterParameter in the constructor and GetParameter in
        /// Execute, so a registration and its lookup must use the same constant; changing a value
        /// changes the key on both sides at once.
        /// </summary>
        internal const string SHEETS_TO_PROCESS_OPTION_ID = "SheetsToProcessOption";
        internal const string SHEET_NAMES_ID = "SheetNames";
        internal const string REMOVE_DUPLICATE_DIMENSIONS_ID = "RemoveDuplicateDimensions";
        internal const string INSERT_HIDDEN_FEATURE_DIMENSIONS_ID = "InsertHiddenFeatureDimensions";
        internal const string USE_SKETCH_DIMENSIONS_PLACEMENT_ID = "UseSketchDimensionsPlacement";

        #endregion

        /// <summary>
        /// Pairs each annotation flag with the ID of the boolean parameter that enables it. Execute
        /// walks this list to build the combined flag mask, so an annotation type is only inserted
        /// if it has an entry here and its parameter is checked.
        /// </summary>
        private readonly List<(swInsertAnnotation_e type, string paramId)> _annotationTypeParameters;

        /// <summary>
        /// Registers all parameters and fills _annotationTypeParameters; the Category strings group
        /// them, e.g. the seven annotation flags under "Dimensions", nine under "Annotations" and
        /// six under "Reference Geometry".
        /// </summary>
        public InsertModelItems() : base()
        {
            // Local function to register parameter and return its ID.
            string RegisterParameterAndReturnId(ISolidQueueParameterRow parameterRow)
            {
                // Registering and returning the ID in one call lets each annotation parameter be
                // created inline inside the tuple list below, so its ID string is written only
                // once and the tuple cannot point at an unregistered parameter.
                TaskParameters.RegisterParameter(parameterRow);
                return parameterRow.Id;
            }

            // Register sheet processing selection parameters.
            string sheetsCategory = "Sheets to process";
            // Defaults to AllSheets, so the SheetNames value below is only consulted once the
            // option is switched to SpecificSheets.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SheetsToProcessE>(
                id: SHEETS_TO_PROCESS_OPTION_ID,
                title: "Sheets to process",
                description: "The sheets on which to add model items to the views",
                defaultValue: SheetsToProcessE.AllSheets)
            { Category = sheetsCategory });
            // Execute splits this on '|', e.g. the default "Sheet1|Sheet2" becomes two names;
            // blank pieces are dropped and repeated names collapse.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(
                id: SHEET_NAMES_ID,
                title: "Sheet Names",
                description: "The names of specific sheets on which to add model items (pipe bar delimited list)",
                defaultValue: "Sheet1|Sheet2")
            { Category = sheetsCategory });

            // Register dimension insertion options parameters.
            string generalOptionsCategory = "Dimension Options";
            // This and the next two booleans are passed unchanged to InsertModelAnnotations as
            // removeDuplicateDimensions, hiddenFeatureDimensions and usePlacementInSketch, and
            // they apply to every sheet processed.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                id: REMOVE_DUPLICATE_DIMENSIONS_ID,
                title: "Eliminate duplicate dimensions",
                description: "If checked then removes duplicate dimensions",
                defaultValue: true)
            { Category = generalOptionsCategory });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                id: INSERT_HIDDEN_FEATURE_DIMENSIONS_ID,
                title: "Insert hidden feature dimensions",
                description: "If checked then inserts dimensions from features that are hidden",
                defaultValue: false)
            { Category = generalOptionsCategory });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                id: USE_SKETCH_DIMENSIONS_PLACEMENT_ID,
                title: "Use dimension placement in sketch",
                description: "If checked then inserts dimensions as they were placed in the sketch",
                defaultValue: false)
            { Category = generalOptionsCategory });
            
            // Register annotation type parameters.
            string dimensionsCategory = "Dimensions";
            string annotationsCategory = "Annotations";
            string referenceGeometryCategory = "Reference Geometry";

            // Each tuple registers its boolean parameter through the local function and records
            // the matching flag, 22 entries in all. Only "Dimensions marked for drawing" defaults
            // to true, so with untouched settings the task inserts only those dimensions; turning
            // that one off with no other box checked makes Execute stop with an error.
            _annotationTypeParameters = new List<(swInsertAnnotation_e type, string paramId)>
            {
                // Dimensions
                (
                    swInsertAnnotation_e.swInsertAnnotation_Dimensions,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.DimensionsMarkedForDrawing",
                        title: "Dimensions marked for drawing",
                        description: "The dimensions marked for drawing",
                        defaultValue: true)
                    { Category = dimensionsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_DimensionsForSketchItems,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.DimensionsNotMarkedForDrawing",
                        title: "Dimensions not marked for drawing",
                        description: "The dimensions that have not been marked for drawing",
                        defaultValue: false)
                    { Category = dimensionsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_InstanceCounts,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.InstanceCounts",
                        title: "Instance / revolution counts",
                        description: "The number of instances for patterns",
                        defaultValue: false)
                    { Category = dimensionsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_TolerancedDims,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.TolerancedDims",
                        title: "Toleranced dimensions",
                        description: "The dimensions configured with a tolerance",
                        defaultValue: false)
                    { Category = dimensionsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_HoleWizardProfileDimensions,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.HoleWizardProfileDimensions",
                        title: "Hole wizard profiles",
                        description: "The hole wizard profile dimensions",
                        defaultValue: false)
                    { Category = dimensionsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_HoleWizardLocationDimensions,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.HoleWizardLocationDimensions",
                        title: "Hole wizard locations",
                        description: "The hole wizard location dimensions",
                        defaultValue: false)
                    { Category = dimensionsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_HoleCallout,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.HoleCallout",
                        title: "Hole callouts",
                        description: "The hole callouts",
                        defaultValue: false)
                    { Category = dimensionsCategory })
                ),

                // Annotations
                (
                    swInsertAnnotation_e.swInsertAnnotation_Notes,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Notes",
                        title: "Notes",
                        description: "The notes",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_SFSymbols,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.SFSymbols",
                        title: "Surface finish symbols",
                        description: "The surface finish symbols",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_GTols,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.GTols",
                        title: "Geometric tolerances",
                        description: "The geometric tolerance symbols",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_Datums,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Datums",
                        title: "Datums",
                        description: "The datums",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_DatumTargets,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.DatumTargets",
                        title: "Datum targets",
                        description: "The datum targets",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_Welds,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Welds",
                        title: "Weld symbols",
                        description: "The weld symbols",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_WeldBeads,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.WeldBeads",
                        title: "Caterpillar",
                        description: "The weld beads (caterpillar)",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_WeldBeadET,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.WeldBeadET",
                        title: "End Treatment",
                        description: "The weld beads (end treatment)",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_CThreads,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.CThreads",
                        title: "Cosmetic threads",
                        description: "The cosmetic threads",
                        defaultValue: false)
                    { Category = annotationsCategory })
                ),

                // Reference geometry
                (
                    swInsertAnnotation_e.swInsertAnnotation_Planes,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Planes",
                        title: "Planes",
                        description: "The planes",
                        defaultValue: false)
                    { Category = referenceGeometryCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_Axes,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Axes",
                        title: "Axis",
                        description: "The axes",
                        defaultValue: false)
                    { Category = referenceGeometryCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_Origins,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Origins",
                        title: "Origins",
                        description: "The origins",
                        defaultValue: false)
                    { Category = referenceGeometryCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_Points,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Points",
                        title: "Points",
                        description: "The points",
                        defaultValue: false)
                    { Category = referenceGeometryCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_Surfaces,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Surfaces",
                        title: "Surfaces",
                        description: "The surfaces",
                        defaultValue: false)
                    { Category = referenceGeometryCategory })
                ),
                (
                    swInsertAnnotation_e.swInsertAnnotation_Curves,
                    RegisterParameterAndReturnId(new SolidQueueBooleanParameter(
                        id: "AnnotationType.Curves",
                        title: "Curves",
                        description: "The curves",
                        defaultValue: false)
                    { Category = referenceGeometryCategory })
                )
            };
        }
        
        /// <summary>
        /// Only drawings are listed, matching Execute, which converts the model to a Drawing and
        /// works sheet by sheet.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => [swDocumentTypes_e.swDocDRAWING];

        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

        /// <summary>
        /// Reports problems through the logger rather than by throwing, except for an unrecognised
        /// sheet option. Every early return happens before any sheet is activated, so the active
        /// sheet only changes in the loop, which restores it at the end.
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Get dimension options once to avoid repeated retrieval in loops
            var removeDuplicateDimensions = TaskParameters.GetParameter<SolidQueueBooleanParameter>(REMOVE_DUPLICATE_DIMENSIONS_ID).Value;
            var insertHiddenDimensions = TaskParameters.GetParameter<SolidQueueBooleanParameter>(INSERT_HIDDEN_FEATURE_DIMENSIONS_ID).Value;
            var useSketchDimensionsPlacement = TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_SKETCH_DIMENSIONS_PLACEMENT_ID).Value;
            
            // Determine which annotation types to insert based on the parameters.
            swInsertAnnotation_e annotationsToInsert = 0;
            // Builds one bitmask from all checked types, e.g. with marked dimensions and notes
            // checked the mask holds both flags. A single InsertModelAnnotations call per sheet
            // then imports every selected type together.
            foreach (var (type, paramId) in _annotationTypeParameters)
            {
                // The lookup uses the ID captured when the parameter was registered, so every
                // paramId in the list has a matching registration.
                var parameter = TaskParameters.GetParameter<SolidQueueBooleanParameter>(paramId);
                if (parameter.Value)
                    annotationsToInsert |= type;
            }

            // A zero mask means every annotation checkbox is off. The task logs an error and ends
            // before opening the drawing wrapper, so nothing in the document changes.
            if (annotationsToInsert == 0)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No annotation type(s) selected"));
                return;
            }

            // Get drawing document and get sheet names collection.
            Drawing drawing = new Model(file.ModelDoc).AsDrawing();
            // Captured before any ActivateSheet call so the loop can end by reactivating the sheet
            // the user had open.
            var currentSheet = drawing.GetCurrentSheet();
            // The drawing's full sheet list serves as the AllSheets result, as the pool that
            // SpecificSheets names are matched against, and as the list shown in the warning when
            // nothing matches.
            var sheetNames = drawing.GetSheetNames();
            
            // Determine which sheets to process.
            var sheetsToProcess = new List<string>();
            var sheetsToProcessOption = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_OPTION_ID).Value;
            switch (sheetsToProcessOption)
            {
                // Processes the sheets in the order GetSheetNames returns them.
                case SheetsToProcessE.AllSheets:
                    // Use all sheets in the drawing document.
                    sheetsToProcess = sheetNames;
                    break;
                case SheetsToProcessE.SpecificSheets:
                    // Use user-provided sheet names.
                    string customSheetNames = TaskParameters.GetParameter<SolidQueueStringParameter>(SHEET_NAMES_ID).Value;
                    // A null, empty or blank setting gives an empty list. Otherwise the string is
                    // split on '|', whitespace-only pieces are removed, and Distinct drops exact
                    // repeats only, so "Sheet1|sheet1| |Sheet2" keeps Sheet1, sheet1 and Sheet2.
                    List<string> customSheetNamesList = string.IsNullOrWhiteSpace(customSheetNames) 
                        ? [] 
                        : customSheetNames.Split('|')
                            .Where(n => !string.IsNullOrWhiteSpace(n))
                            .Distinct()
                            .ToList();
                    
                    // Find sheets that match the names specified (case insensitive)
                    var matchingSheetNames = sheetNames.Where(name => 
                        customSheetNamesList.Contains(name, StringComparer.OrdinalIgnoreCase)).ToList();
                    
                    // The matches are filtered from sheetNames, so they keep the drawing's own
                    // spelling and order and hold each sheet once even if the user repeated it in
                    // another case. An empty result, which includes the case of a blank name list,
                    // ends the task with a warning listing the sheets that do exist.
                    if (!matchingSheetNames.Any())
                    {
                        logger.Log(new ReportEntry(
                            ReportEntryTypeE.Warning, 
                            $"The specified sheets were not found in the drawing document. The drawing contains the following sheets: {string.Join(", ", sheetNames)}"));
                        return;
                    }
                    
                    // Identify which specified sheets weren't found
                    var missingSheets = customSheetNamesList.Where(n => 
                        !matchingSheetNames.Contains(n, StringComparer.OrdinalIgnoreCase)).ToList();
                    
                    // The comparison ignores case, so "sheet1" counts as found when the drawing
                    // has "Sheet1". Missing names only produce a warning and the matched sheets
                    // are still processed; e.g. "Sheet1|Detail" against sheets Sheet1 and Sheet2
                    // processes Sheet1 and reports Detail as missing.
                    if (missingSheets.Any())
                    {
                        logger.Log(new ReportEntry(
                            ReportEntryTypeE.Warning, 
                            $"Did not find the following specified sheet names in the drawing document: {string.Join(", ", missingSheets)}"));
                    }
                    
                    // Replaces the empty list set before the switch; only the matched names go on
                    // to the loop.
                    sheetsToProcess = matchingSheetNames;
                    break;
                // Reached only if the option holds a value other than the two enum members, and it
                // throws instead of logging.
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetsToProcess));
            }
            
            // Loop through the current sheets names list to insert annotations on those sheets.
            foreach (var sheetName in sheetsToProcess)
            {
                // Activate the sheet.
                if (!drawing.ActivateSheet(sheetName))
                {
                    // The import targets the active sheet, so a sheet that cannot be activated is
                    // logged as an error and skipped while the remaining sheets still run.
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to activate sheet '{sheetName}'"));
                    continue;
                }

                // Insert any any available model items for the entire drawing onto the active sheet and check that items were successfully added onto the sheet.
                List<ModelAnnotation> importedAnnotations = drawing.InsertModelAnnotations(
                    sourceOption: swImportModelItemsSource_e.swImportModelItemsFromEntireModel,
                    annotationTypes: annotationsToInsert,
                    allViews: true,
                    removeDuplicateDimensions: removeDuplicateDimensions,
                    hiddenFeatureDimensions: insertHiddenDimensions,
                    usePlacementInSketch: useSketchDimensionsPlacement);
                
                // A null return counts as a failed import for this sheet and is logged as an
                // error, whereas an empty list means the call ran but found nothing of the
                // selected types; either way the loop moves on to the next sheet.
                if (importedAnnotations == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to import model items on sheet '{sheetName}'"));
                    continue;
                }

                // Success and "nothing found" are both logged as KeyInformation, so neither counts
                // as an error for the sheet.
                if (importedAnnotations.Any())
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Model items were successfully added to the sheet '{sheetName}'"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"No model items found to insert on sheet '{sheetName}'"));
                }
            }
            // Reactivate the sheet that was active before processing
            drawing.ActivateSheet(currentSheet);
        }

        /// <summary>
        /// Compares SolidQueueTierE values numerically, so any tier whose value is at least
        /// Professional's includes this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;

        /// <summary>
        /// Private sheet-selection choices. The Description attributes hold each member's display
        /// text, and the explicit numbers 0 and 1 fix the values the enum parameter holds.
        /// </summary>
        private enum SheetsToProcessE
        {
            [Description("All Sheets")]
            AllSheets = 0,
            [Description("Specific Sheet(s)")]
            SpecificSheets = 1,
        }
    }
}
