/*
 * Runs a configurable set of quality checks on a part or assembly and adds one colour-coded row of
 * results per model to an Excel workbook. The constructor registers an export path, an overwrite
 * flag and twelve grouped check settings. In each group the enable toggle is item 0, the allowed
 * count is item 1 and, for some groups, a threshold is item 2. RegisterParameterEvents links each
 * toggle to the other settings in its group, and Execute reads the groups by those positions.
 * Execute runs the rebuild check for any model, then the body, face and add-in geometry checks for
 * parts only, and stores each count and Pass or Fail in a QualityCheckExportData. Once the
 * workbook exists, every return path calls Export to write the row, unless a check throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.Utilities;
using SolidWorks.Interop.gtswutilities;
using Geo.NET.Units;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Quality Check", "SolidQueue.Tasks.Icons.QualityCheck-20x20.png", "Model", "Performs a number of checks and reports the results", "")]
    public class QualityCheck : SolidQueueTask
    {
        /// <summary>
        /// These IDs are the keys used to register parameters and to read them back through
        /// GetSingleParameter or GetMultiParameter, so each one must stay unique and match the ID
        /// used in Execute.
        /// </summary>
        internal const string EXPORT_FILE_PATH_PARAM_ID = "ExportFilePath";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";
        
        #region Multi param 1 - Rebuild Errors
        /// <summary>
        /// Each check has a .Multi ID for the group and IDs for its children. Execute fetches only
        /// the group by its .Multi ID and reaches the children by position, so the order of the
        /// children in the constructor matters more than these child IDs.
        /// </summary>
        internal const string REBUILD_ERRORS_MULTI_PARAM_ID = "RebuildErrors.Multi";
        internal const string REBUILD_ERRORS_PARAM_ID = "RebuildErrors";
        internal const string REBUILD_ERRORS_COUNT_PARAM_ID = "RebuildErrors.Count";
        #endregion

        #region Multi param 2 - Geometry Checks (part level only)
        /// <summary>
        /// These four checks use the part's feature, body and face APIs. Assemblies never reach
        /// them because Execute returns right after the rebuild check when the model is not a part.
        /// </summary>
        internal const string IMPORTED_BODY_FEAT_MULTI_PARAM_ID = "ImportedBodyFeat.Multi";
        internal const string IMPORTED_BODY_FEAT_PARAM_ID = "ImportedBodyFeat";
        internal const string IMPORTED_BODY_FEAT_COUNT_PARAM_ID = "ImportedBodyFeat.Count";

        internal const string GAPS_IN_BODIES_MULTI_PARAM_ID = "GapsInBodies.Multi";
        internal const string GAPS_IN_BODIES_PARAM_ID = "GapsInBodies";
        internal const string GAPS_IN_BODIES_COUNT_PARAM_ID = "GapsInBodies.Count";

        internal const string INVALID_BODIES_MULTI_PARAM_ID = "InvalidBodies.Multi";
        internal const string INVALID_BODIES_PARAM_ID = "InvalidBodies";
        internal const string INVALID_BODIES_COUNT_PARAM_ID = "InvalidBodies.Count";

        internal const string INVALID_FACES_MULTI_PARAM_ID = "InvalidFaces.Multi";
        internal const string INVALID_FACES_PARAM_ID = "InvalidFaces";
        internal const string INVALID_FACES_COUNT_PARAM_ID = "InvalidFaces.Count";
        #endregion

        #region Multi param 3 - Geometry Analysis (insignificant geometry)
        /// <summary>
        /// The .Length and .Width values are entered in millimetres and form the third child of
        /// their group. Execute reads them at index 2 and divides them by 1000 before passing them
        /// to the geometry analysis.
        /// </summary>
        internal const string SHORT_EDGES_MULTI_PARAM_ID = "ShortEdges.Multi";
        internal const string SHORT_EDGES_PARAM_ID = "ShortEdges";
        internal const string SHORT_EDGES_COUNT_PARAM_ID = "ShortEdges.Count";
        internal const string SHORT_EDGES_LENGTH_PARAM_ID = "ShortEdges.Length";

        internal const string SMALL_FACES_MULTI_PARAM_ID = "SmallFaces.Multi";
        internal const string SMALL_FACES_PARAM_ID = "SmallFaces";
        internal const string SMALL_FACES_COUNT_PARAM_ID = "SmallFaces.Count";
        internal const string SMALL_FACES_LENGTH_PARAM_ID = "SmallFaces.Length";

        internal const string SLIVER_FACES_MULTI_PARAM_ID = "SliverFaces.Multi";
        internal const string SLIVER_FACES_PARAM_ID = "SliverFaces";
        internal const string SLIVER_FACES_COUNT_PARAM_ID = "SliverFaces.Count";
        internal const string SLIVER_FACES_WIDTH_PARAM_ID = "SliverFaces.Width";
        #endregion

        #region Multi param 4 - Geometry Analysis (sharp angle)
        /// <summary>
        /// The angle values are entered in degrees and passed on through Angle.FromDegrees. Unlike
        /// the length thresholds, they are not scaled by hand.
        /// </summary>
        internal const string KNIFE_EDGES_MULTI_PARAM_ID = "KnifeEdges.Multi";
        internal const string KNIFE_EDGES_PARAM_ID = "KnifeEdges";
        internal const string KNIFE_EDGES_COUNT_PARAM_ID = "KnifeEdges.Count";
        internal const string KNIFE_EDGES_FACE_ANGLE_PARAM_ID = "KnifeEdges.FaceAngle";

        internal const string KNIFE_VERTICES_MULTI_PARAM_ID = "KnifeVertices.Multi";
        internal const string KNIFE_VERTICES_PARAM_ID = "KnifeVertices";
        internal const string KNIFE_VERTICES_COUNT_PARAM_ID = "KnifeVertices.Count";
        internal const string KNIFE_VERTICES_EDGE_ANGLE_PARAM_ID = "KnifeVertices.EdgeAngle";
        #endregion

        #region Multi param 5 - Geometry Analysis (discontinuous geometry)
        /// <summary>
        /// The discontinuous checks have only a toggle and a count, because their geometry analysis
        /// calls take no threshold.
        /// </summary>
        internal const string DISCONTINUOUS_FACES_MULTI_PARAM_ID = "DiscontinuousFaces.Multi";
        internal const string DISCONTINUOUS_FACES_PARAM_ID = "DiscontinuousFaces";
        internal const string DISCONTINUOUS_FACES_COUNT_PARAM_ID = "DiscontinuousFaces.Count";

        internal const string DISCONTINUOUS_EDGES_MULTI_PARAM_ID = "DiscontinuousEdges.Multi";
        internal const string DISCONTINUOUS_EDGES_PARAM_ID = "DiscontinuousEdges";
        internal const string DISCONTINUOUS_EDGES_COUNT_PARAM_ID = "DiscontinuousEdges.Count";
        #endregion

        /// <summary>
        /// Passes null to the base constructor and registers every setting up front. The order of
        /// the items inside each multi-parameter decides what Execute and SetEnabledState find at
        /// indexes 0, 1 and 2.
        /// </summary>
        public QualityCheck() : base(null)
        {
            // Limits the save dialog to .xlsx files and gives a default path. ValidateSavePath in
            // Execute reads this parameter together with the overwrite flag.
            TaskParameters.RegisterParameter(new SolidQueueSaveFileBrowserParameter(
                EXPORT_FILE_PATH_PARAM_ID,
                "Export File Path",
                "The file path to export the file to",
                ".xlsx",
                "Excel Spreadsheet(*.xlsx)|*.xlsx",
                @"C:\Reports\Report.xlsx"));

            // Execute uses the overwrite flag twice: ValidateSavePath receives its ID, and its
            // value is also passed to DocumentManager.GetDocument to say whether an existing
            // workbook may be replaced.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERWRITE_PARAM_ID, OVERWRITE_PARAM_ID, "If checked then any existing file will be overwritten", false));

            #region Multi param 1 - Rebuild Errors
            // multiCategory is reassigned before each block, so every multi-parameter carries the
            // heading of the block it was built in.
            string multiCategory = "Rebuild Errors";
            // The rebuild group passes its two parameters directly rather than wrapping them in
            // SolidQueueMultiParameterItem. The toggle is still item 0 and the allowed count item
            // 1, which is what Execute and SetEnabledState index into.
            var rebuildErrorsParameter = new SolidQueueBooleanParameter(REBUILD_ERRORS_PARAM_ID, "Rebuild Errors", "Checks and reports the 'what's wrong' information", true);
            // Allowed counts are integers compared as found <= allowed, so a value of 0 passes
            // only when nothing at all is found.
            var rebuildErrorsCountParameter = new SolidQueueNumericUpDownParameter<int>(REBUILD_ERRORS_COUNT_PARAM_ID, "Allowable rebuild errors", "The maximum number of rebuild errors allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "rebuild errors"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(REBUILD_ERRORS_MULTI_PARAM_ID, "Rebuild Errors", "Checks and reports the 'what's wrong' information", rebuildErrorsParameter, rebuildErrorsCountParameter)
            {
                Category = multiCategory
            });
            #endregion

            #region Multi param 2 - Part Geometry
            // From here on, each child is wrapped in a SolidQueueMultiParameterItem with a second
            // argument. The positions still follow the same pattern: toggle first, allowed count
            // second.
            multiCategory = "Geometry Checks (part level only)";
            var importedBodyFeatureParameter = new SolidQueueBooleanParameter(IMPORTED_BODY_FEAT_PARAM_ID, "Imported Bodies", "Check the number of imported body features in the model", true);
            var importedBodyCountParameter = new SolidQueueNumericUpDownParameter<int>(IMPORTED_BODY_FEAT_COUNT_PARAM_ID, "Allowable imported bodies", "The maximum number of imported body features allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "imported bodies"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(IMPORTED_BODY_FEAT_MULTI_PARAM_ID, "Imported Bodies", "Checks the number of imported body features in the model", 
                                            new SolidQueueMultiParameterItem(importedBodyFeatureParameter, "Auto"), 
                                            new SolidQueueMultiParameterItem(importedBodyCountParameter, "*"))
            {
                Category = multiCategory
            });
            
            // For gaps, the allowed count is compared with the largest gap count found in any
            // single body, not with the total over all bodies.
            var gapsParameter = new SolidQueueBooleanParameter(GAPS_IN_BODIES_PARAM_ID, "Gaps in Bodies", "Check the number of gaps in bodies", true);
            var gapsCountParameter = new SolidQueueNumericUpDownParameter<int>(GAPS_IN_BODIES_COUNT_PARAM_ID, "Allowable gaps in a single body", "The maximum number of gaps in a single body allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "gaps"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(GAPS_IN_BODIES_MULTI_PARAM_ID, "Gaps in Bodies", "Checks the number of gaps in any body",
                                            new SolidQueueMultiParameterItem(gapsParameter, "Auto"),
                                            new SolidQueueMultiParameterItem(gapsCountParameter, "*"))
            {
                Category = multiCategory
            });
            
            // Invalid bodies are counted per body, so one body with several faults still counts
            // once against this limit.
            var invalidBodiesParameter = new SolidQueueBooleanParameter(INVALID_BODIES_PARAM_ID, "Invalid Bodies", "Check the number of invalid bodies", true);
            var invalidBodiesCountParameter = new SolidQueueNumericUpDownParameter<int>(INVALID_BODIES_COUNT_PARAM_ID, "Allowable invalid bodies", "The maximum number of invalid bodies allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "invalid bodies"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(INVALID_BODIES_MULTI_PARAM_ID, "Invalid Bodies", "Checks the number of invalid bodies in the model",
                                            new SolidQueueMultiParameterItem(invalidBodiesParameter, "Auto"),
                                            new SolidQueueMultiParameterItem(invalidBodiesCountParameter, "*"))
            {
                Category = multiCategory
            });
            
            // Invalid faces are totalled over every face of every body, so this limit applies to
            // the part as a whole.
            var invalidFacesParameter = new SolidQueueBooleanParameter(INVALID_FACES_PARAM_ID, "Invalid Faces", "Check the number of invalid faces", true);
            var invalidFacesCountParameter = new SolidQueueNumericUpDownParameter<int>(INVALID_FACES_COUNT_PARAM_ID, "Allowable invalid faces", "The maximum number of invalid faces allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "invalid faces"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(INVALID_FACES_MULTI_PARAM_ID, "Invalid Faces", "Checks the number of invalid faces in the model",
                                            new SolidQueueMultiParameterItem(invalidFacesParameter, "Auto"),
                                            new SolidQueueMultiParameterItem(invalidFacesCountParameter, "*"))
            {
                Category = multiCategory
            });
            #endregion

            #region Multi param 3 - Geometry Analysis - Insignificant geometry
            // Groups in this category add a third child: a double in millimetres that Execute
            // reads at index 2 and converts to metres.
            multiCategory = "Geometry Analysis - Insignificant geometry";
            var shortEdgesParameter = new SolidQueueBooleanParameter(SHORT_EDGES_PARAM_ID, "Short Edges", "Check the number of short edges", true);
            var shortEdgesCountParameter = new SolidQueueNumericUpDownParameter<int>(SHORT_EDGES_COUNT_PARAM_ID, "Allowable short edges", "The maximum number of short edges allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "short edges"
            };
            // Execute divides this value by 1000, so the 0.1 shown here reaches GetShortEdgesCount
            // as 0.0001.
            var shortEdgesLengthParameter = new SolidQueueNumericUpDownParameter<double>(SHORT_EDGES_LENGTH_PARAM_ID, "Short edge length", "The edge length (mm)", 0.00001, 20000000, 0.1, 0.1, false)
            {
                UnitLabel = "mm"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(SHORT_EDGES_MULTI_PARAM_ID, "Short Edges", "Checks the number of short edges in the model",
                                             new SolidQueueMultiParameterItem(shortEdgesParameter, "Auto"),
                                             new SolidQueueMultiParameterItem(shortEdgesCountParameter, "*"),
                                             new SolidQueueMultiParameterItem(shortEdgesLengthParameter, "*"))
            {
                Category = multiCategory
            });
           
            // As with short edges, this value sits at index 2 and is converted from millimetres to
            // metres before GetSmallFacesCount is called.
            var smallFacesParameter = new SolidQueueBooleanParameter(SMALL_FACES_PARAM_ID, "Small Faces", "Check the number of small faces", true);
            var smallFacesCountParameter = new SolidQueueNumericUpDownParameter<int>(SMALL_FACES_COUNT_PARAM_ID, "Allowable small faces", "The maximum number of small faces allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "small faces"
            };
            var smallFacesLengthParameter = new SolidQueueNumericUpDownParameter<double>(SMALL_FACES_LENGTH_PARAM_ID, "Small face edge lengths", "The edge length (mm)", 0.00001, 20000000, 0.1, 0.1, false)
            {
                UnitLabel = "mm"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(SMALL_FACES_MULTI_PARAM_ID, "Small Faces", "Checks the number of small faces in the model",
                                             new SolidQueueMultiParameterItem(smallFacesParameter, "Auto"),
                                             new SolidQueueMultiParameterItem(smallFacesCountParameter, "*"),
                                             new SolidQueueMultiParameterItem(smallFacesLengthParameter, "*"))
            {
                Category = multiCategory
            });
            
            // The sliver width uses the same index-2 position and the same millimetre-to-metre
            // division as the other two thresholds in this category.
            var sliverFacesParameter = new SolidQueueBooleanParameter(SLIVER_FACES_PARAM_ID, "Sliver Faces", "Check the number of sliver faces", true);
            var sliverFacesCountParameter = new SolidQueueNumericUpDownParameter<int>(SLIVER_FACES_COUNT_PARAM_ID, "Allowable sliver faces", "The maximum number of sliver faces allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "sliver faces"
            };
            var sliverFacesWidthParameter = new SolidQueueNumericUpDownParameter<double>(SLIVER_FACES_WIDTH_PARAM_ID, "Sliver face width", "The face width (mm)", 0.00001, 20000000, 0.1, 0.1, false)
            {
                UnitLabel = "mm"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(SLIVER_FACES_MULTI_PARAM_ID, "Sliver Faces", "Checks the number of sliver faces in the model",
                                             new SolidQueueMultiParameterItem(sliverFacesParameter, "Auto"),
                                             new SolidQueueMultiParameterItem(sliverFacesCountParameter, "*"),
                                             new SolidQueueMultiParameterItem(sliverFacesWidthParameter, "*"))
            {
                Category = multiCategory
            });
            #endregion

            #region Multi param 4 - Geometry Analysis - Sharp angle
            // Groups in this category take their third child in degrees. Execute wraps it with
            // Angle.FromDegrees instead of dividing it.
            multiCategory = "Geometry Analysis - Sharp angle";
            var knifeEdgesParameter = new SolidQueueBooleanParameter(KNIFE_EDGES_PARAM_ID, "Knife Edges", "Check the number of knife edges", true);
            var knifeEdgesCountParameter = new SolidQueueNumericUpDownParameter<int>(KNIFE_EDGES_COUNT_PARAM_ID, "Allowable knife edges", "The maximum number of knife edges allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "knife edges"
            };
            var knifeEdgesAngleParameter = new SolidQueueNumericUpDownParameter<double>(KNIFE_EDGES_FACE_ANGLE_PARAM_ID, "Knife edge face angle", "The face angle (deg)", 0.0001, 180d, 1d, 5d, false)
            {
                UnitLabel = "deg"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(KNIFE_EDGES_MULTI_PARAM_ID, "Knife Edges", "Checks the number of knife edges in the model",
                                             new SolidQueueMultiParameterItem(knifeEdgesParameter, "Auto"),
                                             new SolidQueueMultiParameterItem(knifeEdgesCountParameter, "*"),
                                             new SolidQueueMultiParameterItem(knifeEdgesAngleParameter, "*"))
            {
                Category = multiCategory
            });
   
            // Same layout as knife edges. The angle read at index 2 is passed to
            // GetKnifeVerticesCount.
            var knifeVerticesParameter = new SolidQueueBooleanParameter(KNIFE_VERTICES_PARAM_ID, "Knife Vertices", "Check the number of knife vertices", true);
            var knifeVerticesCountParameter = new SolidQueueNumericUpDownParameter<int>(KNIFE_VERTICES_COUNT_PARAM_ID, "Allowable knife vertices", "The maximum number of knife vertices allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "knife vertices"
            };
            var knifeVerticesAngleParameter = new SolidQueueNumericUpDownParameter<double>(KNIFE_VERTICES_EDGE_ANGLE_PARAM_ID, "Knife vertices edge angle", "The edge angle (deg)", 0.0001, 180d, 1d, 5d, false)
            {
                UnitLabel = "deg"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(KNIFE_VERTICES_MULTI_PARAM_ID, "Knife Vertices", "Checks the number of knife vertices in the model",
                                             new SolidQueueMultiParameterItem(knifeVerticesParameter, "Auto"),
                                             new SolidQueueMultiParameterItem(knifeVerticesCountParameter, "*"),
                                             new SolidQueueMultiParameterItem(knifeVerticesAngleParameter, "*"))
            {
                Category = multiCategory
            });
            #endregion

            #region Multi param 5 - Geometry Analysis - Discontinuous geometry
            // Groups in this category have only two children, so Execute never reads index 2 for
            // them.
            multiCategory = "Geometry Analysis - Discontinuous geometry";
            var discontinuousFacesParameter = new SolidQueueBooleanParameter(DISCONTINUOUS_FACES_PARAM_ID, "Discontinuous Faces", "Check the number of imported discontinuous faces in the model", true);
            var discontinuousFacesCountParameter = new SolidQueueNumericUpDownParameter<int>(DISCONTINUOUS_FACES_COUNT_PARAM_ID, "Allowable discontinuous faces", "The maximum number of discontinuous faces allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "discontinuous faces"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(DISCONTINUOUS_FACES_MULTI_PARAM_ID, "Discontinuous Faces", "Checks the number of discontinuous faces in the model",
                                             new SolidQueueMultiParameterItem(discontinuousFacesParameter, "Auto"),
                                             new SolidQueueMultiParameterItem(discontinuousFacesCountParameter, "*"))
            {
                Category = multiCategory
            });
           
            var discontinuousEdgesParameter = new SolidQueueBooleanParameter(DISCONTINUOUS_EDGES_PARAM_ID, "Discontinuous Edges", "Check the number of imported discontinuous edges in the model", true);
            var discontinuousEdgesCountParameter = new SolidQueueNumericUpDownParameter<int>(DISCONTINUOUS_EDGES_COUNT_PARAM_ID, "Allowable discontinuous faces", "The maximum number of discontinuous edges allowed to be considered a pass", 0, 999, 1, 0, true)
            {
                UnitLabel = "discontinuous edges"
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(DISCONTINUOUS_EDGES_MULTI_PARAM_ID, "Discontinuous Edges", "Checks the number of discontinuous edges in the model",
                                             new SolidQueueMultiParameterItem(discontinuousEdgesParameter, "Auto"),
                                             new SolidQueueMultiParameterItem(discontinuousEdgesCountParameter, "*"))
            {
                Category = multiCategory
            });
            #endregion
        }

        /// <summary>
        /// Overrides the base hook for parameter events. It links every check group so that the
        /// group's toggle controls the enabled state of that group's count and threshold.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            // The list must name every .Multi ID registered in the constructor. A group left out
            // here gets no link between its toggle and its other settings.
            foreach (var paramId in new List<string> {
                         REBUILD_ERRORS_MULTI_PARAM_ID,
                         IMPORTED_BODY_FEAT_MULTI_PARAM_ID, GAPS_IN_BODIES_MULTI_PARAM_ID, INVALID_BODIES_MULTI_PARAM_ID, INVALID_FACES_MULTI_PARAM_ID,
                         SHORT_EDGES_MULTI_PARAM_ID, SMALL_FACES_MULTI_PARAM_ID, SLIVER_FACES_MULTI_PARAM_ID,
                         KNIFE_EDGES_MULTI_PARAM_ID, KNIFE_VERTICES_MULTI_PARAM_ID,
                         DISCONTINUOUS_FACES_MULTI_PARAM_ID, DISCONTINUOUS_EDGES_MULTI_PARAM_ID })
            {
                SetEnabledState(paramId);
            }
        }

        /// <summary>
        /// Looks up the group, treats item 0 as the controlling toggle and hands the parameters of
        /// all later items to RegisterEnabledStateParameterEvent.
        /// </summary>
        private void SetEnabledState(string multiParamId)
        {
            ISolidQueueMultiParameter multiParam = TaskParameters.GetMultiParameter(multiParamId);
            // The pattern match binds only when item 0 is a SolidQueueBooleanParameter. Any other
            // type in that position leaves the group unlinked instead of throwing.
            if ((multiParam[0].Parameter as SolidQueueBooleanParameter) is { } parameter)
            {
                // Skip(1) keeps the toggle itself out of the set of parameters it controls, so
                // only the count and any threshold are linked to it.
                RegisterEnabledStateParameterEvent(parameter, false, multiParam.Parameters.Skip(1).Select(p => p.Parameter).ToArray());
            }
        }

        /// <summary>
        /// A new list is built on every read. Parts and assemblies are both accepted, but
        /// assemblies only get the rebuild-error check.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>
        {
            swDocumentTypes_e.swDocPART,
            swDocumentTypes_e.swDocASSEMBLY
        };

        /// <summary>
        /// Execute writes its findings only to the workbook, so the task requests no model save
        /// afterwards.
        /// </summary>
        public override bool RequiresSaveAfterExecution => false;
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// Handles one model: it opens or creates the shared workbook, runs the enabled checks in a
        /// fixed order and adds one row. An early return before the workbook exists writes nothing.
        /// Every later return calls Export first, so each model that gets past workbook setup adds
        /// exactly one row unless a check throws.
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            #region Create export file
            // ValidateSavePath fills both out values. A false return ends the task before any
            // workbook is opened or any check runs.
            ValidateSavePathResultE savePathResult = default;
            string saveFilePath = null;
            if (!ValidateSavePath(EXPORT_FILE_PATH_PARAM_ID, OVERWRITE_PARAM_ID, file.ModelDoc, logger, out saveFilePath, out savePathResult))
                return;
            bool overwriteExistingFile = TaskParameters.GetSingleParameter(OVERWRITE_PARAM_ID).GetValue<bool>();

            // register an ExcelDocument with the DocumentManager
            string docName = "QualityCheck.Report1";
            // The workbook is looked up by this task and docName. The lambda builds a new workbook
            // with a header row when one has to be created, and existedAlready reports whether an
            // existing one was returned. Because Export appends at CurrentRow, rows from
            // successive models go into the same sheet.
            var document = DocumentManager.GetDocument(this, docName, saveFilePath, overwriteExistingFile, () =>
            {
                var document = new ExcelDocument(this, docName, saveFilePath, "CAD Quality Check");
           
                // Headers go across row 1 starting at column 1, in the same order Export fills the
                // data cells. Header column n therefore names column n of every result row.
                int column = 1;
                foreach (string column_name in QualityCheckExportData.Headers)
                {
                    document.Worksheet.Cells[1, column].Value = column_name;
                    column++;
                }
                // Data starts in row 2, under the headers. Export increments CurrentRow after each
                // model, so the next model is written one row lower.
                document.CurrentRow = 2;
                return document;
            }, out bool existedAlready);

            // A null document is treated as the existing file not being replaceable. The task logs
            // an error and stops before running any check.
            if (document is null) // couldn't overwrite the file
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to delete existing report file (could not be overwritten)"));
                return;
            }
            #endregion

            // application is used only to reach the Utilities add-in. model serves the rebuild and
            // feature checks and is converted to a part further down.
            SolidWorksApplication application = new SolidWorksApplication(file.Sldworks);
            Model model = new Model(file.ModelDoc);

            // this will be populated with the results of the quality checks so we can export it at the end
            QualityCheckExportData exportData = new QualityCheckExportData(model.FilePath);

            #region Rebuild error checks
            // Each check reads its group by position: [0] toggle, [1] allowed count, [2] threshold
            // where there is one. A disabled check leaves its result at NotRun, which appears as
            // 'Not Run' in the row.
            ISolidQueueMultiParameter rebuildErrorParameters = TaskParameters.GetMultiParameter(REBUILD_ERRORS_MULTI_PARAM_ID);
            if (rebuildErrorParameters[0].Parameter.GetValue<bool>())
            {
                int allowedErrorsCount = rebuildErrorParameters[1].Parameter.GetValue<int>();
                // This is the only check that reads from the model extension rather than from part
                // geometry, which is why it can run before the part-only gate below.
                int actualErrorsCount = model.Extension.GetWhatsWrongCount();
                // A check passes when found <= allowed. With 2 allowed, 2 errors pass and 3 fail.
                // Every check below uses the same comparison.
                bool logAsPassed = actualErrorsCount <= allowedErrorsCount;

                // Write the result to the export data so we can export it later if we need to
                exportData.RebuildErrorResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                exportData.RebuildErrorsFound = actualErrorsCount;
                
                // A pass is logged as KeyInformation and a failure as Error, with the count and
                // the Pass or Fail word in the message text.
                logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error, $"Found {actualErrorsCount} rebuild error(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
            }
            #endregion

            // Everything after this needs a part, because it uses the body list, the face list and
            // the geometry analysis. An assembly exports now with only the rebuild column filled,
            // and the other eleven result columns show Not Run.
            if (!model.IsPart)
            {
                exportData.Export(document);
                return; // no more checks can be performed
            }

            // AsPart gives the part wrapper used for GetBodies. The feature check still goes
            // through model.FeatureManager.
            Part part = model.AsPart();

            #region Imported body features check
            ISolidQueueMultiParameter importedBodyFeatureParameters = TaskParameters.GetMultiParameter(IMPORTED_BODY_FEAT_MULTI_PARAM_ID);
            if (importedBodyFeatureParameters[0].Parameter.GetValue<bool>())
            {
                int allowedImportedBodyFeaturesCount = importedBodyFeatureParameters[1].Parameter.GetValue<int>();
                // Imported features are counted from two feature types: every 'Imported' feature,
                // plus each 'BaseBody' feature that has no ExtrudeFeatureData2 behind it. For
                // example, 2 Imported features and 3 BaseBody features, one of which is an
                // extrude, give 2 + 2 = 4.
                int actualImportedBodyFeaturesCount = model.FeatureManager.GetAllFeatures(true, "Imported", false).Count;
                int actualImportedBodyFeaturesCountAlt = model.FeatureManager.GetAllFeatures(true, "BaseBody", false).Count(f => f.GetSpecificFeature<ExtrudeFeatureData2>() is null);
                actualImportedBodyFeaturesCount += actualImportedBodyFeaturesCountAlt;
                bool logAsPassed = actualImportedBodyFeaturesCount <= allowedImportedBodyFeaturesCount;

                // Write the result to the export data so we can export it later if we need to
                exportData.ImportedBodyFeaturesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                exportData.ImportedBodyFeaturesFound = actualImportedBodyFeaturesCount;
                
                logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error, $"Found {actualImportedBodyFeaturesCount} import body feature(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
            }
            #endregion

            #region Invalid geometry checks
            // invalid bodies
            ISolidQueueMultiParameter invalidBodiesParameters = TaskParameters.GetMultiParameter(INVALID_BODIES_MULTI_PARAM_ID);
            if (invalidBodiesParameters[0].Parameter.GetValue<bool>())
            {
                int allowedInvalidBodies = invalidBodiesParameters[1].Parameter.GetValue<int>();
                // A body counts as invalid when its Check collection holds any entry, however
                // many. Three bodies with 5, 0 and 1 entries count as 2.
                int actualInvalidBodies = part.GetBodies(swBodyType_e.swAllBodies, false).Count(b => b.Check.Count > 0);
                bool logAsPassed = actualInvalidBodies <= allowedInvalidBodies;

                // Write the result to the export data so we can export it later if we need to
                exportData.InvalidBodiesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                exportData.InvalidBodiesFound = actualInvalidBodies;
                
                logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error, $"Found {actualInvalidBodies} invalid body(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
            }
            
            // gaps in bodies
            ISolidQueueMultiParameter gapsInBodiesParameters = TaskParameters.GetMultiParameter(GAPS_IN_BODIES_MULTI_PARAM_ID);
            if (gapsInBodiesParameters[0].Parameter.GetValue<bool>())
            {
                int allowedGapsInBody = gapsInBodiesParameters[1].Parameter.GetValue<int>();
                // Diagnose runs on each body's underlying COM object, and the highest gap count
                // across bodies is kept. DefaultIfEmpty(0) turns a part with no bodies into 0
                // instead of letting Max throw on an empty sequence. Gaps of 0, 3 and 1 give 3,
                // which fails when 2 are allowed.
                int actualGapsMax = part.GetBodies(swBodyType_e.swAllBodies, false).Select(b => b.COMObject.Diagnose().GetGapsCount()).DefaultIfEmpty(0).Max();
                bool logAsPassed = actualGapsMax <= allowedGapsInBody;

                // Write the result to the export data so we can export it later if we need to
                exportData.GapsInBodiesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                exportData.GapsInBodiesFound = actualGapsMax;
                
                logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error, $"Found {actualGapsMax} gaps in a single body [{(logAsPassed ? "Pass" : "Fail")}]"));
            }
            
            // invalid faces
            ISolidQueueMultiParameter invalidFacesParameters = TaskParameters.GetMultiParameter(INVALID_FACES_MULTI_PARAM_ID);
            if (invalidFacesParameters[0].Parameter.GetValue<bool>())
            {
                int allowedInvalidFaces = invalidFacesParameters[1].Parameter.GetValue<int>();
                // The faces of all bodies are flattened into one sequence, and each face with a
                // non-empty Check collection adds one. The result is a total for the whole part.
                int actualInvalidFaces = part.GetBodies(swBodyType_e.swAllBodies, false).SelectMany(b => b.GetFaces()).Count(f => f.Check.Count > 0);
                bool logAsPassed = actualInvalidFaces <= allowedInvalidFaces;

                // Write the result to the export data so we can export it later if we need to
                exportData.InvalidFacesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                exportData.InvalidFacesFound = actualInvalidFaces;
                
                logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error, $"Found {actualInvalidFaces} invalid face(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
            }
            #endregion

            #region Insignificant geometry checks
            // need to collect up which bits of the Geometry Analysis we need to perform
            ISolidQueueMultiParameter shortEdgesParameters = TaskParameters.GetMultiParameter(SHORT_EDGES_MULTI_PARAM_ID);
            // Only the seven toggles are read here. The counts and thresholds are read inside each
            // branch, after the analysis has been initialised.
            bool doShortEdges = shortEdgesParameters[0].Parameter.GetValue<bool>();
            
            ISolidQueueMultiParameter smallFacesParameters = TaskParameters.GetMultiParameter(SMALL_FACES_MULTI_PARAM_ID);
            bool doSmallFaces = smallFacesParameters[0].Parameter.GetValue<bool>();
            
            ISolidQueueMultiParameter sliverFacesParameters = TaskParameters.GetMultiParameter(SLIVER_FACES_MULTI_PARAM_ID);
            bool doSliverFaces = sliverFacesParameters[0].Parameter.GetValue<bool>();
            
            ISolidQueueMultiParameter knifeEdgesParameters = TaskParameters.GetMultiParameter(KNIFE_EDGES_MULTI_PARAM_ID);
            bool doKnifeEdges = knifeEdgesParameters[0].Parameter.GetValue<bool>();
            
            ISolidQueueMultiParameter knifeVerticesParameters = TaskParameters.GetMultiParameter(KNIFE_VERTICES_MULTI_PARAM_ID);
            bool doKnifeVertices = knifeVerticesParameters[0].Parameter.GetValue<bool>();
            
            ISolidQueueMultiParameter discontinuousEdgesParameters = TaskParameters.GetMultiParameter(DISCONTINUOUS_EDGES_MULTI_PARAM_ID);
            bool doDiscontinuousEdges = discontinuousEdgesParameters[0].Parameter.GetValue<bool>();
            
            ISolidQueueMultiParameter discontinuousFacesParameters = TaskParameters.GetMultiParameter(DISCONTINUOUS_FACES_MULTI_PARAM_ID);
            bool doDiscontinuousFaces = discontinuousFacesParameters[0].Parameter.GetValue<bool>();
            
            // if none of them are being done, that's fine, but we definitely don't need to load the Add-In
            bool[] checksToDo = new List<bool>
                { doShortEdges, doSmallFaces, doSliverFaces, doKnifeEdges, doKnifeVertices, doDiscontinuousEdges, doDiscontinuousFaces }.ToArray();
            // All(check => !check) is true only when every toggle is off. The row is then exported
            // with the seven analysis columns at Not Run, and the add-in is never touched.
            if (checksToDo.All(check => !check))
            {
                exportData.Export(document);
                return; // no more checks can be performed
            }

            // assuming we're doing some of the other checks, we should load the SolidWorks Utilities Add-In
            GeometryAnalysis geometryAnalysis = UtilitiesAddIn.GetUtilitiesAddin(application)?.GeometryAnalysis;
            // The null-conditional makes a missing add-in and a null GeometryAnalysis end the same
            // way. The analysis checks are skipped, but the results gathered so far are still
            // exported.
            if (geometryAnalysis is null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Could not load the 'SolidWorks Utilities' Add-in, no Geometry Analysis checks can be performed"));
                exportData.Export(document);
                return;
            }
            
            // Init must return gtNOErr before any count is requested. Any other code ends the run
            // with an export of the earlier results.
            if (geometryAnalysis.Init() != gtError_e.gtNOErr)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to initialise geometry analysis, no checks can be performed"));
                exportData.Export(document);
                return;
            }

            // Once Init has succeeded, the finally block makes Close run whether the checks finish
            // or throw. An exception still propagates out of Execute, so the Export call at the
            // end is skipped and this model adds no row.
            try
            {
                if (doShortEdges)
                {
                    int allowedShortEdgesCount = shortEdgesParameters[1].Parameter.GetValue<int>();
                    // For this one, chances are they will have opted to use the MM to set the allowable length (from the QC PCD, not the CAD specification),
                    // whereas the API wants it in metres (despite the SWU's interface showing MM!)
                    double allowableLength = shortEdgesParameters[2].Parameter.GetValue<double>() / 1000;
                    // The out value is discarded and only the returned count is compared. With 0.1
                    // mm entered, 0.0001 is passed in, and a returned count of 4 fails against an
                    // allowed count of 3.
                    int actualShortEdgesCount = geometryAnalysis.GetShortEdgesCount(allowableLength, out var _);
                    bool logAsPassed = actualShortEdgesCount <= allowedShortEdgesCount;

                    // Write the result to the export data so we can export it later if we need to
                    exportData.ShortEdgesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                    exportData.ShortEdgesFound = actualShortEdgesCount;

                    logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"Found {actualShortEdgesCount} short edge(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
                }
                
                if (doSmallFaces)
                {
                    int allowedSmallFacesCount = smallFacesParameters[1].Parameter.GetValue<int>();
                    // For this one, chances are they will have opted to use the MM to set the allowable width (from the QC PCD, not the CAD specification),
                    // whereas the API wants it in metres (despite the SWU's interface showing MM!)
                    double allowableWidth = smallFacesParameters[2].Parameter.GetValue<double>() / 1000;
                    // Same pattern as short edges: the converted value goes in, the out value is
                    // dropped and only the returned count is judged.
                    int actualSmallFacesCount = geometryAnalysis.GetSmallFacesCount(allowableWidth, out var _);
                    bool logAsPassed = actualSmallFacesCount <= allowedSmallFacesCount;

                    // Write the result to the export data so we can export it later if we need to
                    exportData.SmallFacesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                    exportData.SmallFacesFound = actualSmallFacesCount;

                    logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"Found {actualSmallFacesCount} small face(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
                }
                
                if (doSliverFaces)
                {
                    int allowedSliverFacesCount = sliverFacesParameters[1].Parameter.GetValue<int>();
                    // For this one, chances are they will have opted to use the MM to set the allowable width (from the QC PCD, not the CAD specification),
                    // whereas the API wants it in metres (despite the SWU's interface showing MM!)
                    double allowableWidth = sliverFacesParameters[2].Parameter.GetValue<double>() / 1000;
                    int actualSliverFacesCount = geometryAnalysis.GetSliverFacesCount(allowableWidth, out var _);
                    bool logAsPassed = actualSliverFacesCount <= allowedSliverFacesCount;

                    // Write the result to the export data so we can export it later if we need to
                    exportData.SliverFacesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                    exportData.SliverFacesFound = actualSliverFacesCount;

                    logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"Found {actualSliverFacesCount} sliver face(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
                }
                
                if (doKnifeEdges)
                {
                    int allowedKnifeEdgesCount = knifeEdgesParameters[1].Parameter.GetValue<int>();
                    double allowableAngle = knifeEdgesParameters[2].Parameter.GetValue<double>();
                    // The degree setting is wrapped with Angle.FromDegrees, so a setting of 5 is
                    // passed as a 5-degree angle with no further scaling.
                    int actualKnifeEdgesCount = geometryAnalysis.GetKnifeEdgesCount(Angle.FromDegrees(allowableAngle), out var _);
                    bool logAsPassed = actualKnifeEdgesCount <= allowedKnifeEdgesCount;

                    // Write the result to the export data so we can export it later if we need to
                    exportData.KnifeEdgesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                    exportData.KnifeEdgesFound = actualKnifeEdgesCount;

                    logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"Found {actualKnifeEdgesCount} knife edge(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
                }
                
                if (doKnifeVertices)
                {
                    int allowedKnifeVerticesCount = knifeVerticesParameters[1].Parameter.GetValue<int>();
                    double allowableAngle = knifeVerticesParameters[2].Parameter.GetValue<double>();
                    // Same as knife edges, except that the angle comes from the knife-vertices
                    // group.
                    int actualKnifeVerticesCount = geometryAnalysis.GetKnifeVerticesCount(Angle.FromDegrees(allowableAngle), out var _);
                    bool logAsPassed = actualKnifeVerticesCount <= allowedKnifeVerticesCount;

                    // Write the result to the export data so we can export it later if we need to
                    exportData.KnifeVerticesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                    exportData.KnifeVerticesFound = actualKnifeVerticesCount;

                    logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"Found {actualKnifeVerticesCount} knife vertice(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
                }
                
                if (doDiscontinuousEdges)
                {
                    int allowedDiscontinuousEdgesCount = discontinuousEdgesParameters[1].Parameter.GetValue<int>();
                    // There is no threshold for this check, so only the allowed count at index 1
                    // is read.
                    int actualDiscontinuousEdgesCount = geometryAnalysis.GetDiscontinuousEdgesCount(out var _);
                    bool logAsPassed = actualDiscontinuousEdgesCount <= allowedDiscontinuousEdgesCount;

                    // Write the result to the export data so we can export it later if we need to
                    exportData.DiscontinuousEdgesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                    exportData.DiscontinuousEdgesFound = actualDiscontinuousEdgesCount;

                    logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"Found {actualDiscontinuousEdgesCount} discontinuous edge(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
                }
                
                if (doDiscontinuousFaces)
                {
                    int allowedDiscontinuousFacesCount = discontinuousFacesParameters[1].Parameter.GetValue<int>();
                    // Results are only stored in exportData at this point. Nothing reaches the
                    // workbook until Export runs after the finally block.
                    int actualDiscontinuousFacesCount = geometryAnalysis.GetDiscontinuousFacesCount(out var _);
                    bool logAsPassed = actualDiscontinuousFacesCount <= allowedDiscontinuousFacesCount;

                    // Write the result to the export data so we can export it later if we need to
                    exportData.DiscontinuousFacesResult = logAsPassed ? QualityCheckResultE.Pass : QualityCheckResultE.Fail;
                    exportData.DiscontinuousFacesFound = actualDiscontinuousFacesCount;

                    logger.Log(new ReportEntry(logAsPassed ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"Found {actualDiscontinuousFacesCount} discontinuous face(s) [{(logAsPassed ? "Pass" : "Fail")}]"));
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Pairs with the successful Init above and runs even when a check throws.
                geometryAnalysis.Close();
            }
            #endregion
            
            // The normal end of a part run. Because this comes after the finally block, the
            // analysis is closed before the row is written.
            exportData.Export(document);
        }

        /// <summary>
        /// Relies on the ordering of the tier enum: Premium, and every tier that compares greater
        /// than Premium, includes this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Premium;

        /// <summary>
        /// Holds one model's findings between the checks and Export. Every Result property starts
        /// at NotRun, because that member is 0 and 0 is the default value of an unset enum. A check
        /// that never runs therefore needs no extra code to appear as Not Run.
        /// </summary>
        private class QualityCheckExportData
        {
            public QualityCheckExportData(string modelFilePath)
            {
                ModelFilePath = modelFilePath;
            }

            /// <summary>
            /// Set once by the constructor and written unchanged into column 2 of the row.
            /// </summary>
            public string ModelFilePath { get; }
            /// <summary>
            /// Each check has a Result property and a Found property. Found stays 0 when the check
            /// does not run, and Export then ignores it and shows 'Not Run'.
            /// </summary>
            public QualityCheckResultE RebuildErrorResult { get; set; }
            public int RebuildErrorsFound { get; set; }
            public QualityCheckResultE ImportedBodyFeaturesResult { get; set; }
            public int ImportedBodyFeaturesFound { get; set; }
            public QualityCheckResultE GapsInBodiesResult { get; set; }
            public int GapsInBodiesFound { get; set; }
            public QualityCheckResultE InvalidBodiesResult { get; set; }
            public int InvalidBodiesFound { get; set; }
            public QualityCheckResultE InvalidFacesResult { get; set; }
            public int InvalidFacesFound { get; set; }
            public QualityCheckResultE ShortEdgesResult { get; set; }
            public int ShortEdgesFound { get; set; }
            public QualityCheckResultE SmallFacesResult { get; set; }
            public int SmallFacesFound { get; set; }
            public QualityCheckResultE SliverFacesResult { get; set; }
            public int SliverFacesFound { get; set; }
            public QualityCheckResultE KnifeEdgesResult { get; set; }
            public int KnifeEdgesFound { get; set; }
            public QualityCheckResultE KnifeVerticesResult { get; set; }
            public int KnifeVerticesFound { get; set; }
            public QualityCheckResultE DiscontinuousEdgesResult { get; set; }
            public int DiscontinuousEdgesFound { get; set; }
            public QualityCheckResultE DiscontinuousFacesResult { get; set; }
            public int DiscontinuousFacesFound { get; set; }

            /// <summary>
            /// Returns a new list on every read. Its order defines the sheet columns, and from
            /// index 2 onwards it must follow the order of allResults in Export, because both are
            /// written from left to right.
            /// </summary>
            public static List<string> Headers
            {
                get
                {
                    return new List<string>
                    {
                        "Overall Result", "File", "Rebuild Errors", "Imported Body Features", "Gaps In Bodies", "Invalid Bodies", "Invalid Faces", 
                        "Short Edges", "Small Faces", "Sliver Faces", "Knife Edges", "Knife Vertices", "Discontinuous Edges", "Discontinuous Faces"
                    };
                }
            }

            /// <summary>
            /// Writes one row at document.CurrentRow and then moves to the next row. It must be
            /// called once per model, after all checks, because it reads every property at the
            /// moment it is called.
            /// </summary>
            public void Export(ExcelDocument document)
            {
                // The order of this tuple list is the column order from column 3 onwards. Adding a
                // check means adding a property pair, a tuple here and a header at the matching
                // position.
                var allResults = new List<(int FoundCount, QualityCheckResultE Result)>
                {
                    (RebuildErrorsFound, RebuildErrorResult),
                    (ImportedBodyFeaturesFound, ImportedBodyFeaturesResult),
                    (GapsInBodiesFound, GapsInBodiesResult),
                    (InvalidBodiesFound, InvalidBodiesResult),
                    (InvalidFacesFound, InvalidFacesResult),
                    (ShortEdgesFound, ShortEdgesResult),
                    (SmallFacesFound, SmallFacesResult),
                    (SliverFacesFound, SliverFacesResult),
                    (KnifeEdgesFound, KnifeEdgesResult),
                    (KnifeVerticesFound, KnifeVerticesResult),
                    (DiscontinuousEdgesFound, DiscontinuousEdgesResult),
                    (DiscontinuousFacesFound, DiscontinuousFacesResult),
                };
                // One failed check makes the overall result Fail, while NotRun counts as a pass.
                // Eleven checks at Pass or NotRun plus one Fail give Fail. A row where every check
                // is NotRun is an overall Pass.
                var overallResult = allResults.All(r =>
                    r.Result == QualityCheckResultE.Pass || r.Result == QualityCheckResultE.NotRun)
                        ? QualityCheckResultE.Pass
                        : QualityCheckResultE.Fail;

                // These local functions map each result to the text and fill colours used for both
                // the overall cell and the result cells. A value outside the three enum members
                // throws ArgumentOutOfRangeException.
                System.Drawing.Color GetTextColour(QualityCheckResultE result)
                {
                    switch (result)
                    {
                        case QualityCheckResultE.NotRun: return System.Drawing.Color.FromArgb(156, 87, 0);
                        case QualityCheckResultE.Pass: return System.Drawing.Color.FromArgb(0, 97, 0);
                        case QualityCheckResultE.Fail: return System.Drawing.Color.FromArgb(156, 0, 6);
                        default: throw new ArgumentOutOfRangeException(nameof(result));
                    }
                }
                System.Drawing.Color GetBackgroundColour(QualityCheckResultE result)
                {
                    switch (result)
                    {
                        case QualityCheckResultE.NotRun: return System.Drawing.Color.FromArgb(255, 235, 156);
                        case QualityCheckResultE.Pass: return System.Drawing.Color.FromArgb(198, 239, 206);
                        case QualityCheckResultE.Fail: return System.Drawing.Color.FromArgb(255, 199, 206);
                        default: throw new ArgumentOutOfRangeException(nameof(result));
                    }
                }
               
                // Column 1 receives the overall result enum value itself, not the formatted text
                // used for the result cells.
                var overallResultCell = document.Worksheet.Cells[document.CurrentRow, 1];
                overallResultCell.Value = overallResult;
                // EPPlus requires a fill pattern before a fill colour can be set, so Solid is set
                // first.
                overallResultCell.Style.Fill.PatternType = ExcelFillStyle.Solid;
                overallResultCell.Style.Fill.BackgroundColor.SetColor(GetBackgroundColour(overallResult));
                overallResultCell.Style.Font.Color.SetColor(GetTextColour(overallResult));
                
                int column = 2;
                // add the model file path to the export document
                document.Worksheet.Cells[document.CurrentRow, column].Value = ModelFilePath;
                // The positions are fixed: the file path goes in column 2, then the twelve results
                // fill columns 3 to 14, which lines up with the 14 headers.
                column = 3;
                // add all the result values to the export document
                foreach ((int foundCount, QualityCheckResultE result) in allResults)
                {
                    var resultCell = document.Worksheet.Cells[document.CurrentRow, column];
                    // A check that ran shows its count and result, for example '3 [Fail]' or '0
                    // [Pass]'. NotRun hides the count.
                    resultCell.Value = result == QualityCheckResultE.NotRun ? "Not Run" : $"{foundCount} [{result}]";
                    resultCell.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    resultCell.Style.Fill.BackgroundColor.SetColor(GetBackgroundColour(result));
                    resultCell.Style.Font.Color.SetColor(GetTextColour(result));
                    
                    column++;
                }
                // move to the next row in the export spreadsheet
                document.CurrentRow++;
                // Columns are refitted after every row, so their widths follow the longest text
                // written so far.
                document.Worksheet.Cells.AutoFitColumns();
            }
        }

        /// <summary>
        /// Outcome of a single check. NotRun must stay 0 because QualityCheckExportData relies on
        /// default values to mark checks that did not run.
        /// </summary>
        private enum QualityCheckResultE
        {
            NotRun = 0,
            Pass = 1,
            Fail = 2
        }
    }
}
