/*
 * Adds a Bill of Materials table to the sheets of a drawing as a queue task. The constructor
 * registers the user-facing parameters in categories. Execute reads those parameters back through
 * the same ID constants, resolves the BOM template file, and works out which sheets to process.
 * For each of those sheets it picks a reference view and inserts the table, placing it either at
 * the sheet format's BOM anchor or at XY offsets. Processing activates each sheet in turn, and the
 * sheet that was active at the start is activated again when the loop ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Geo.NET.Geometry;
using System.IO;
using Point2D = Geo.NET.Geometry.Point2D;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Insert BOM Table", "SolidQueue.Tasks.Icons.InsertBOMTable-20x20.png", "Drawing", "Adds a Bill of Materials table to the drawing.", "")]
    public class InsertBOMTable : SolidQueueTask
    {
        /// <summary>
        /// Registers every parameter the task reads in Execute. The combo box source lists are
        /// instance field initializers, which C# runs before this constructor body, so they are
        /// already populated when passed here.
        /// </summary>
        public InsertBOMTable() : base()
        {
            const string SHEET_SETTINGS_CATEGORY = "Sheet Settings";
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SheetsToProcessE>(SHEETS_TO_PROCESS_ID, "Sheets to add BOM to", "The sheets to which add BOM Table to", SheetsToProcessE.AllSheets) { Category = SHEET_SETTINGS_CATEGORY });
            // Only read when the CustomSheets option is chosen. Execute splits the value on '|'
            // and keeps only names that exist in the drawing.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(SHEET_NAMES_ID, "Sheet Names", "The names of specific sheets on which to add model items (pipe bar delimited list)", "Sheet1|Sheet2") { Category = SHEET_SETTINGS_CATEGORY });

            const string BOM_TEMPLATE_CATEGORY = "Template Settings";
            // When false, Execute uses bom-standard.sldbomtbt from the lang\english folder under
            // the application's executable path, and the custom path parameter is ignored.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(USE_CUSTOM_BOM_TEMPLATE_ID, "Use custom BOM template", "If checked the BOM table will be created with a user defined template, otherwise will default to bom-standard.sldbomtbt template", false) { Category = BOM_TEMPLATE_CATEGORY });
            // Execute evaluates the stored string against the model's special variables before
            // checking that the file exists.
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(CUSTOM_BOM_TEMPLATE_PATH_ID, "Custom BOM Template", "The custom BOM template file to use", "SOLIDWORKS BOM Template (*.sldbomtbt)|*.sldbomtbt") { Category = BOM_TEMPLATE_CATEGORY });

            const string BOM_POSITION_CATEGORY = "BOM Position Settings";
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swBOMConfigurationAnchorType_e>(TABLE_ANCHOR_POINT_ID, "Table anchor type", "The corner of the BOM table that will be positioned to the specified anchor point", TableAnchorPointComboBoxSource, swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_TopLeft) { Category = BOM_POSITION_CATEGORY });
            // If this is true but a sheet has no BOM anchor, that sheet falls back to the X/Y
            // offsets and a warning is logged.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(USE_ANCHOR_POINT_ID, "Use sheet anchor point", "If checked the BOM table will be place on the anchor point defined in the sheet format", true) { Category = BOM_POSITION_CATEGORY });
            // Entered in millimetres and divided by 1000 in Execute. The X and Y offsets only
            // apply when the anchor point is not used.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(BOM_POSITION_X_OFFSET_ID, "BOM Position X offset (mm)", "The horizontal offset from the left edge of the sheet to the table anchor", 0, double.MaxValue, 1.0, 0) { Category = BOM_POSITION_CATEGORY });
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(BOM_POSITION_Y_OFFSET_ID, "BOM Position Y offset (mm)", "The vertical offset from the bottom edge of the sheet to the table anchor", 0, double.MaxValue, 1.0, 0) { Category = BOM_POSITION_CATEGORY });

            const string BOM_TABLE_CATEGORY = "BOM Table Settings";
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swBomType_e>(BOM_TYPE_PARAM_ID, "BOM Type", "Specifies the type of the Bill of Materials table", BomTypeComboBoxSource, swBomType_e.swBomType_Indented) { Category = BOM_TABLE_CATEGORY });
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swNumberingType_e>(INDENTED_NUMBERING_TYPE_PARAM_ID, "Indented numbering type", "Specifies the numbering type for the indented BOM table", IndentedNumberingTypeComboBoxSource, swNumberingType_e.swNumberingType_Detailed) { Category = BOM_TABLE_CATEGORY });
            // Passed unchanged to InsertBomTable for every processed sheet.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(DETAILED_CUTLIST_PARAM_ID, "Detailed cut list", "If checked the indented BOM table will be include cut-list items of weldments or multi-body sheet metal parts", false) { Category = BOM_TABLE_CATEGORY });
        }

        /// <summary>
        /// Each ID is used both when registering a parameter and when fetching it in Execute, so
        /// both sides must use the same constant.
        /// </summary>
        internal const string SHEETS_TO_PROCESS_ID = "SheetsToProcess";
        internal const string SHEET_NAMES_ID = "SheetNames";

        internal const string USE_CUSTOM_BOM_TEMPLATE_ID = "UseCustomBOMTemplate";
        internal const string CUSTOM_BOM_TEMPLATE_PATH_ID = "CustomBOMTemplatePath";

        internal const string USE_ANCHOR_POINT_ID = "UseAnchorPoint";
        internal const string BOM_POSITION_X_OFFSET_ID = "BOMPosition.XOffset";
        internal const string BOM_POSITION_Y_OFFSET_ID = "BOMPosition.YOffset";
        internal const string TABLE_ANCHOR_POINT_ID = "TableAnchorPoint";

        internal const string BOM_TYPE_PARAM_ID = "BOMType";
        internal const string INDENTED_NUMBERING_TYPE_PARAM_ID = "IndentedNumberingType";
        internal const string DETAILED_CUTLIST_PARAM_ID = "DetailedCutList";

        /// <summary>
        /// Chooses which sheets Execute processes. The constructor registers AllSheets as the
        /// default, and Execute throws for any value outside these four members.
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

        /// <summary>
        /// Items for the BOM type combo box. The constructor default, Indented, is the first entry;
        /// the other two lists below likewise start with their defaults.
        /// </summary>
        internal readonly List<ComboBoxSourceData<swBomType_e>> BomTypeComboBoxSource = new List<ComboBoxSourceData<swBomType_e>>()
        {
            new ComboBoxSourceData<swBomType_e>(swBomType_e.swBomType_Indented,   "Indented"      ),    
            new ComboBoxSourceData<swBomType_e>(swBomType_e.swBomType_PartsOnly,   "Parts Only"    ),
            new ComboBoxSourceData<swBomType_e>(swBomType_e.swBomType_TopLevelOnly,"Top Level Only")
        };

        internal readonly List<ComboBoxSourceData<swNumberingType_e>> IndentedNumberingTypeComboBoxSource = new List<ComboBoxSourceData<swNumberingType_e>>()
        {
            new ComboBoxSourceData<swNumberingType_e>(swNumberingType_e.swNumberingType_Detailed, "Detailed"),
            new ComboBoxSourceData<swNumberingType_e>(swNumberingType_e.swNumberingType_Flat,     "Flat"    ),
            new ComboBoxSourceData<swNumberingType_e>(swNumberingType_e.swNumberingType_None,     "None"    ),
        };

        internal readonly List<ComboBoxSourceData<swBOMConfigurationAnchorType_e>> TableAnchorPointComboBoxSource = new List<ComboBoxSourceData<swBOMConfigurationAnchorType_e>>()
        {
            new ComboBoxSourceData<swBOMConfigurationAnchorType_e>(swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_TopLeft,     "Top-Left"),
            new ComboBoxSourceData<swBOMConfigurationAnchorType_e>(swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_TopRight,    "Top-Right"),
            new ComboBoxSourceData<swBOMConfigurationAnchorType_e>(swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_BottomLeft,  "Bottom-Left"), 
            new ComboBoxSourceData<swBOMConfigurationAnchorType_e>(swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_BottomRight, "Bottom-Right")
        };

        /// <summary>
        /// Returns a new list on each access, containing drawings only.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() 
        { 
            swDocumentTypes_e.swDocDRAWING 
        };

        /// <summary>
        /// Drawings are requested resolved; Execute reads each view's referenced model, its type
        /// and its feature tree.
        /// </summary>
        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Only used to locate the default template under the executable path.
            var app = new SolidWorksApplication(file.Sldworks);

            var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);
            // These special variables are used only to evaluate the custom template path.
            var specVars = SpecialVariables.GetSpecialVariables(model.COMObject, logger);

            bool useCustomBOMTemplate = TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_CUSTOM_BOM_TEMPLATE_ID).Value;

            string bomTemplateFilePath;

            // A blank custom path ends the task with a key-information entry rather than an error.
            // A path to a missing file ends it with an error. In both cases the drawing is not
            // changed.
            if(useCustomBOMTemplate)
            {
                var customBOMTemplateParam = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(CUSTOM_BOM_TEMPLATE_PATH_ID);
                bomTemplateFilePath = customBOMTemplateParam.GetEvaluatedString(specVars);

                if (string.IsNullOrWhiteSpace(bomTemplateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "The custom BOM template file was not specified"));
                    return;
                }
                else if (!File.Exists(bomTemplateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The custom BOM template file '{bomTemplateFilePath}' does not exist"));
                    return;
                }
            }
            else
            {
                // The default template path is fixed to the english language folder, so it is
                // found only if that file exists under the executable path.
                bomTemplateFilePath = Path.Combine(app.GetExecutablePath(), "lang\\english\\bom-standard.sldbomtbt");

                if (string.IsNullOrWhiteSpace(bomTemplateFilePath) || !File.Exists(bomTemplateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The default BOM template file was not found, or does not exist"));
                    return;
                }
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Using the {(useCustomBOMTemplate ? "custom" : "default")} BOM template file '{bomTemplateFilePath}'"));

            var drawing = model.AsDrawing();
            // Saved so it can be reactivated after the loop, which activates each processed sheet
            // in turn.
            DrawingSheet originalActiveSheet = drawing.GetCurrentSheet();
            var sheetNames = drawing.GetSheetNames();
            var sheetsToProcess = new List<string>();

            SheetsToProcessE sheetsToProcessOption = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(SHEETS_TO_PROCESS_ID).Value;

            switch (sheetsToProcessOption)
            {
                case SheetsToProcessE.FirstSheet:
                    // First and Last throw if the drawing reports no sheet names.
                    sheetsToProcess = new List<string>() { sheetNames.First() };
                    break;
                case SheetsToProcessE.LastSheet:
                    sheetsToProcess = new List<string>() { sheetNames.Last() };
                    break;
                case SheetsToProcessE.AllSheets:
                    // Uses the drawing's sheet list directly, in the drawing's own order.
                    sheetsToProcess = sheetNames;
                    break;
                case SheetsToProcessE.CustomSheets:
                    string sheetNamesString = TaskParameters.GetParameter<SolidQueueStringParameter>(SHEET_NAMES_ID).Value;
                    // Blank and whitespace-only entries and duplicates are dropped, but names are
                    // not trimmed. For example, "Sheet1||Sheet1| Sheet3" yields ["Sheet1", "
                    // Sheet3"], and the leading space stops " Sheet3" from matching.
                    List<string> customSheetNamesList = string.IsNullOrWhiteSpace(sheetNamesString) ? new List<string>() :
                        sheetNamesString.Split(new char[] { '|' }).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();

                    // Keeps the drawing's sheet order and matches case-sensitively. For example,
                    // with sheets Sheet1, Sheet2, Sheet3 and input "Sheet3|Sheet1|Sheet9", this
                    // gives [Sheet1, Sheet3] and a warning for Sheet9.
                    List<string> matchingSheetNames = sheetNames.Where(name => customSheetNamesList.Contains(name)).ToList();

                    // With no matches, sheetsToProcess becomes empty, so the loop does nothing and
                    // only the final reactivation runs.
                    if (!matchingSheetNames.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"No custom sheet names found in the drawing document. The drawing contains the following sheet names: {string.Join(", ", sheetNames)}"));
                    }
                    else
                    {
                        var nonMatchingSheetNames = customSheetNamesList.Where(n => !matchingSheetNames.Contains(n));

                        if (nonMatchingSheetNames.Any())
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Did not find the following custom sheet names in the drawing document: {string.Join(", ", nonMatchingSheetNames)}"));
                        }
                    }

                    sheetsToProcess = matchingSheetNames;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetsToProcess));
            }

  
            bool useAnchorPoint = TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_ANCHOR_POINT_ID).Value;
            // For example, 25 mm becomes 0.025 m.
            double bomPositionXOffset = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(BOM_POSITION_X_OFFSET_ID).Value / 1000;   // Convert mm to meters;
            double bomPositionYOffset = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(BOM_POSITION_Y_OFFSET_ID).Value / 1000;   // Convert mm to meters;
            // These settings are read once and apply to every sheet. Per-sheet changes go into the
            // adjusted copies below, so one sheet's fallback never carries over to the next.
            swBOMConfigurationAnchorType_e tableAnchorPoint = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swBOMConfigurationAnchorType_e>>(TABLE_ANCHOR_POINT_ID).Value;

            swBomType_e bomType = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swBomType_e>>(BOM_TYPE_PARAM_ID).Value;
            swNumberingType_e indentedNumberingType = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swNumberingType_e>>(INDENTED_NUMBERING_TYPE_PARAM_ID).Value;
            bool detailedCutlist = TaskParameters.GetParameter<SolidQueueBooleanParameter>(DETAILED_CUTLIST_PARAM_ID).Value;


            foreach (var sheetName in sheetsToProcess)
            {
                DrawingSheet sheet = drawing.Sheet(sheetName);
                // The sheet is activated before its views are read and the table is inserted.
                drawing.ActivateSheet(sheet);

                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Processing sheet '{sheetName}'"));

                var views = sheet.GetViews();

                // A sheet without views is skipped with an error logged. The original sheet is
                // reactivated before moving on.
                if(!views.Any())
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The sheet '{sheetName}' does not contain any views. This sheet will be skipped."));
                    drawing.ActivateSheet(originalActiveSheet);
                    continue;
                }

                // Assembly views are preferred as the BOM source. Except removes them from the
                // full list, leaving the remaining views as part views.
                List<DrawingView> assemblyViews = views.Where(view => view.ReferencedModel.IsAssembly).ToList();
                List<DrawingView> partViews = views.Except(assemblyViews).ToList();

                // Uses the first assembly view if there is one, otherwise the first part view.
                // Because views is non-empty here, partViews has an element whenever there are no
                // assembly views.
                DrawingView refView = assemblyViews.FirstOrDefault() ?? partViews.First();

                // A per-sheet copy, so a Top Level Only to Parts Only swap on one sheet doesn't
                // affect later sheets.
                swBomType_e adjustedBOMtype = bomType;

                Model refModel = refView.ReferencedModel;

                if(refModel.IsPart)
                {
                    // The part counts as having a cut list if any of its features has the type
                    // name "CutListFolder".
                    bool isPartCutlist = refModel.FeatureManager.GetAllFeatures(false).Where(f => f.GetFeatureTypeName() == "CutListFolder").Any();
 
                    // Only a part with a cut list has Top Level Only replaced with Parts Only. A
                    // part without a cut list keeps whatever type was chosen.
                    if (bomType == swBomType_e.swBomType_TopLevelOnly && isPartCutlist)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"'Top Level Only' BOM is not valid for a drawing of a part, 'Parts Only' will therefore be used"));
                        adjustedBOMtype = swBomType_e.swBomType_PartsOnly;
                    }
                }
                    
                bool adjustedUseAnchorPoint = useAnchorPoint;
                // Falls back to offsets when the sheet format defines no Bill of Materials table
                // anchor.
                if (adjustedUseAnchorPoint && sheet.GetTableAnchor(swTableAnnotationType_e.swTableAnnotation_BillOfMaterials) == null)
                {
                    adjustedUseAnchorPoint = false;
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The sheet '{sheetName}' does not contain a BOM anchor point. The table will be positioned using XY offset values."));
                }

                // This stays null when the anchor point is used. Otherwise it holds the offsets in
                // metres, so 10 mm and 20 mm become (0.01, 0.02).
                var propertiesPoint = default(Point2D?);

                if (!adjustedUseAnchorPoint)
                {
                    propertiesPoint = new Geo.NET.Geometry.Point2D(bomPositionXOffset, bomPositionYOffset);
                }

                // The BOM is built for the configuration that the reference view shows.
                string? referencedConfigurationName = refView.ReferencedConfigurationName;

                // The table corner, BOM type, template, cut-list flag, numbering type and optional
                // position all come from the values resolved above.
                var bomTableAnnotation = refView.InsertBomTable(tableAnchorPoint, adjustedBOMtype, bomTemplateFilePath, detailedCutlist, referencedConfigurationName, false, indentedNumberingType, propertiesPoint);

                // A null result is logged as an error and the loop continues with the next sheet.
                if (bomTableAnnotation != null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully added BOM table to sheet '{sheetName}' using view '{refView.Name}'"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to add BOM table to sheet '{sheetName}' using view '{refView.Name}'"));
                }
            }

            // Restores the sheet that was active before processing.
            drawing.ActivateSheet(originalActiveSheet);

        }

        /// <summary>
        /// Relies on the enum's ordering: Standard and every tier above it include this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }
    }    
}
