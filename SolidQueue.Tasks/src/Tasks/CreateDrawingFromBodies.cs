/*
 * Turns a multi-body part into a new drawing with one labelled view for each distinct body, an
 * optional flat pattern view for each sheet metal body and an optional indented bill of materials
 * on its own sheet. The constructor registers every setting under the ID constants, and
 * RegisterParameterEvents links checkboxes to the fields they enable. Execute reads those
 * settings, resolves the save path and both template paths, and collects the bodies. It then
 * builds the drawing in a fixed order: sheet copy, views with labels and balloons, one BOM table,
 * then view layout. Finally it saves the drawing and always closes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using SolidWorks.Interop.swconst;
using PrivaLor.SolidWorks;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Task that works only on part documents, as SupportedDocumentTypes shows. Its settings are
    /// registered once in the constructor and read back by ID each time Execute runs.
    /// </summary>
    [SolidQueueTask("Create Drawing from Bodies", "SolidQueue.Tasks.Icons.CreateDrawingFromModel-20x20.png",
        "Drawing",
        "Creates a drawing containing a view for each body in a multi body part (including optional sheet metal flat pattern views) with descriptive labels.", "")]
    public class CreateDrawingFromBodies : SolidQueueTask
    {
        /// <summary>
        /// Each ID is the key passed to RegisterParameter and then looked up again in
        /// RegisterParameterEvents and Execute. Both sides use these constants, so a value can
        /// change only if every lookup still refers to the constant.
        /// </summary>
        internal const string SAVE_DIRECTORY_PATH_PARAM_ID = "SaveFolder";
        internal const string SAVE_FILE_NAME_PARAM_ID = "SaveFileName";
        internal const string OVERWRITE_PARAM_ID = "OverwriteFile";
        internal const string SCALE_MULTI_PARAM_ID = "Scale.Multi";
        internal const string SCALE_NUMERATOR_PARAM_ID = "Scale.Numerator";
        internal const string SCALE_DENOMINATOR_PARAM_ID = "Scale.Denominator";
        internal const string VIEW_MARGIN_SHEET_TOP_PARAM_ID = "Margins.Sheet.Top";
        internal const string VIEW_MARGIN_SHEET_BOTTOM_PARAM_ID = "Margins.Sheet.Bottom";
        internal const string VIEW_MARGIN_SHEET_LEFT_PARAM_ID = "Margins.Sheet.Left";
        internal const string VIEW_MARGIN_SHEET_RIGHT_PARAM_ID = "Margins.Sheet.Right";
        internal const string VIEW_MARGIN_HORIZONTAL_PADDING_PARAM_ID = "Margins.View.Horizontal";
        internal const string VIEW_MARGIN_VERTICAL_PADDING_PARAM_ID = "Margins.View.Vertical";
        internal const string ADD_SHEET_METAL_FLAT_PATTERN_VIEW_PARAM_ID = "SheetMetal.AddFlatPatternView";
        internal const string ADD_BOM_SHEET_PARAM_ID = "BillOfMaterials.AddBillOfMaterialsSheet";
        internal const string CUSTOM_DRAWING_TEMPLATE_MULTI_PARAM_ID = "CustomDrawingTemplate.Multi";
        internal const string USE_CUSTOM_DRAWING_TEMPLATE_PARAM_ID = "CustomDrawingTemplate.Selected";
        internal const string CUSTOM_DRAWING_TEMPLATE_PARAM_ID = "CustomDrawingTemplate.FilePath";
        internal const string CUSTOM_BOM_TEMPLATE_MULTI_PARAM_ID = "CustomBOMTemplate.Multi";
        internal const string USE_CUSTOM_BOM_TEMPLATE_PARAM_ID = "CustomBOMTemplate.Selected";
        internal const string CUSTOM_BOM_TEMPLATE_PATH_PARAM_ID = "CustomBOMTemplate.FilePath";
        internal const string INDENTED_NUMBERING_TYPE_PARAM_ID = "IndentedNumberingType";

        /// <summary>
        /// Pairs each indented numbering type with the text shown in the combo box. Choosing None
        /// also turns off the BOM balloons in Execute.
        /// </summary>
        internal readonly List<ComboBoxSourceData<swNumberingType_e>> IndentedNumberingTypeComboBoxSource = new List<ComboBoxSourceData<swNumberingType_e>>
        {
            new ComboBoxSourceData<swNumberingType_e>(swNumberingType_e.swNumberingType_Detailed, "Detailed"),
            new ComboBoxSourceData<swNumberingType_e>(swNumberingType_e.swNumberingType_Flat, "Flat"),
            new ComboBoxSourceData<swNumberingType_e>(swNumberingType_e.swNumberingType_None, "None"),
        };

        /// <summary>
        /// Registers the parameters in display order and groups them by Category. The scale, custom
        /// drawing template and custom BOM template settings are each wrapped in a multi parameter,
        /// so their child parameters are built first as locals.
        /// </summary>
        public CreateDrawingFromBodies()
        {
            TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(SAVE_DIRECTORY_PATH_PARAM_ID, "Export Folder",
                "The folder to create the drawing in", null, null, new List<SpecialVariableItem>
                {
                    new SpecialVariableItem(SpecialVariableE.FileDirectory, "")
                }));
            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(SAVE_FILE_NAME_PARAM_ID, "Export File Name",
                "The file name to use for the created drawing", null, new List<SpecialVariableItem>
                {
                    new SpecialVariableItem(SpecialVariableE.FileName, "")
                }) { AllowUniqueNumber = true });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERWRITE_PARAM_ID, "Overwrite",
                "If checked then any existing file will be overwritten", false));

            const string drawingSettingsCategory = "Drawing Settings";

            // Numerator and denominator are decimals here; Execute converts them to double before
            // writing them into the sheet properties.
            var scaleNumeratorParameter = new SolidQueueNumericUpDownParameter<decimal>(SCALE_NUMERATOR_PARAM_ID, "Scale (Numerator)", "The scale numerator", 1M, int.MaxValue, 1M, 1M, true)
            {
                Category = drawingSettingsCategory
            };
            var scaleDenominatorParameter = new SolidQueueNumericUpDownParameter<decimal>(SCALE_DENOMINATOR_PARAM_ID, "Scale (Denominator)", "The scale denominator", 1M, int.MaxValue, 1M, 1M, true)
            {
                Category = drawingSettingsCategory
            };

            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(SCALE_MULTI_PARAM_ID, "Scale", "The scale to use", new ISolidQueueParameter[]
            {
                scaleNumeratorParameter,
                scaleDenominatorParameter
            })
            {
                Category = drawingSettingsCategory
            });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(ADD_SHEET_METAL_FLAT_PATTERN_VIEW_PARAM_ID, "Add flat pattern view (sheet metal)", "If checked then an additional flat pattern drawing view is added for each unique sheet metal body", false)
            {
                Category = drawingSettingsCategory
            });
            // The four sheet margins and two paddings are doubles and are passed unchanged to the
            // view positioner at the end of Execute.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(VIEW_MARGIN_SHEET_TOP_PARAM_ID, "Sheet Margin - Top (mm)", "The top sheet margin (mm)", 0, int.MaxValue, 1, 10, true)
            {
                Category = drawingSettingsCategory
            });
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(VIEW_MARGIN_SHEET_BOTTOM_PARAM_ID, "Sheet Margin - Bottom (mm)", "The bottom sheet margin (mm)", 0, int.MaxValue, 1, 10, true)
            {
                Category = drawingSettingsCategory
            });
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(VIEW_MARGIN_SHEET_LEFT_PARAM_ID, "Sheet Margin - Left (mm)", "The left sheet margin (mm)", 0, int.MaxValue, 1, 10, true)
            {
                Category = drawingSettingsCategory
            });
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(VIEW_MARGIN_SHEET_RIGHT_PARAM_ID, "Sheet Margin - Right (mm)", "The right sheet margin (mm)", 0, int.MaxValue, 1, 10, true)
            {
                Category = drawingSettingsCategory
            });
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(VIEW_MARGIN_HORIZONTAL_PADDING_PARAM_ID, "View Horizontal Padding (mm)", "The horizontal padding between drawing views (mm)", 0, int.MaxValue, 1, 10, true)
            {
                Category = drawingSettingsCategory
            });
            // Vertical padding is registered with 30 where the other margin and padding settings
            // use 10, leaving more room between rows of views for the labels that LabelView places
            // under each view.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(VIEW_MARGIN_VERTICAL_PADDING_PARAM_ID, "View Vertical Padding (mm)", "The vertical padding between drawing views (mm)", 0, int.MaxValue, 1, 30, true)
            {
                Category = drawingSettingsCategory
            });

            // The checkbox and the file path are grouped as one setting. RegisterParameterEvents
            // lets the checkbox enable the path field, and TryGetDrawingTemplatePath reads the
            // checkbox to pick between this path and the SOLIDWORKS default.
            var useCustomDrawingTemplateParameter = new SolidQueueBooleanParameter(USE_CUSTOM_DRAWING_TEMPLATE_PARAM_ID, "Use Custom Drawing Template", "If checked a custom drawing template should be specified, otherwise the default drawing template in SOLIDWORKS will be used", false)
            {
                Category = drawingSettingsCategory
            };
            var customDrawingTemplateFilePathParameter = new SolidQueueOpenFileBrowserParameter(CUSTOM_DRAWING_TEMPLATE_PARAM_ID, "Custom Drawing Template", "The custom drawing template file to use", "SOLIDWORKS Drawing Template (*.drwdot)|*.drwdot")
            {
                Category = drawingSettingsCategory
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(CUSTOM_DRAWING_TEMPLATE_MULTI_PARAM_ID, "Custom Drawing Template", "The custom drawing template", new[]
            {
                new SolidQueueMultiParameterItem(useCustomDrawingTemplateParameter, "Auto"),
                new SolidQueueMultiParameterItem(customDrawingTemplateFilePathParameter, "*")
            })
            {
                Category = drawingSettingsCategory
            });

            const string bomTableSettingsCategory = "BOM Table Settings";

            // The BOM sheet is on by default. It also controls whether balloons are added,
            // together with the numbering type below.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(ADD_BOM_SHEET_PARAM_ID, "Add bill of materials", "If checked then an additional sheet is added containing the bill of materials", true)
            {
                Category = bomTableSettingsCategory
            });
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swNumberingType_e>(INDENTED_NUMBERING_TYPE_PARAM_ID, "Indented numbering type", "Specifies the numbering type for the indented BOM table", IndentedNumberingTypeComboBoxSource, swNumberingType_e.swNumberingType_Detailed)
            {
                Category = bomTableSettingsCategory
            });
            // Same checkbox-plus-path pattern as the drawing template. TryGetBomTemplatePath falls
            // back to bom-standard.sldbomtbt when the checkbox is clear.
            var useCustomBomTemplateParameter = new SolidQueueBooleanParameter(USE_CUSTOM_BOM_TEMPLATE_PARAM_ID, "Use custom BOM template", "If checked the BOM table will be created with a user defined template, otherwise will default to bom-standard.sldbomtbt template", false)
            {
                Category = bomTableSettingsCategory
            };
            var customBomTemplateFilePathParameter = new SolidQueueOpenFileBrowserParameter(CUSTOM_BOM_TEMPLATE_PATH_PARAM_ID, "Custom BOM template", "The custom BOM template file to use", "SOLIDWORKS BOM Template (*.sldbomtbt)|*.sldbomtbt")
            {
                Category = bomTableSettingsCategory
            };
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(CUSTOM_BOM_TEMPLATE_MULTI_PARAM_ID, "Custom BOM template", "The custom BOM template", new[]
            {
                new SolidQueueMultiParameterItem(useCustomBomTemplateParameter, "Auto"),
                new SolidQueueMultiParameterItem(customBomTemplateFilePathParameter, "*")
            })
            {
                Category = bomTableSettingsCategory
            });
        }

        /// <summary>
        /// Links three checkboxes to the parameters they enable. The links are looked up by the
        /// same ID constants used at registration, so both places must agree.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            var useCustomDrawingTemplateParameter = TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_CUSTOM_DRAWING_TEMPLATE_PARAM_ID);
            var customDrawingTemplateFilePathParameter = TaskParameters.GetSingleParameter(CUSTOM_DRAWING_TEMPLATE_PARAM_ID);
            RegisterEnabledStateParameterEvent(useCustomDrawingTemplateParameter, false, customDrawingTemplateFilePathParameter);

            var addBillOfMaterialsSheetParameter = TaskParameters.GetParameter<SolidQueueBooleanParameter>(ADD_BOM_SHEET_PARAM_ID);
            var indentedNumberingTypeParameter = TaskParameters.GetSingleParameter(INDENTED_NUMBERING_TYPE_PARAM_ID);
            var customBomTemplateFilePathParameter = TaskParameters.GetMultiParameter(CUSTOM_BOM_TEMPLATE_MULTI_PARAM_ID);
            // The BOM checkbox controls both the numbering type and the whole custom BOM template
            // group. The third link then controls only the path inside that group.
            RegisterEnabledStateParameterEvent(addBillOfMaterialsSheetParameter, false, indentedNumberingTypeParameter, customBomTemplateFilePathParameter);

            var useCustomBomTemplateParameter = TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_CUSTOM_BOM_TEMPLATE_PARAM_ID);
            var customBomTemplateFilePathSingleParameter = TaskParameters.GetSingleParameter(CUSTOM_BOM_TEMPLATE_PATH_PARAM_ID);
            RegisterEnabledStateParameterEvent(useCustomBomTemplateParameter, false, customBomTemplateFilePathSingleParameter);
        }

        /// <summary>
        /// Only parts are accepted. Execute relies on this when it calls AsPart on the model.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e> { swDocumentTypes_e.swDocPART };

        /// <summary>
        /// Runs the whole conversion for one file. Every early return before CreateModel leaves no
        /// drawing open. Once the drawing exists, the finally block closes it, whether saving
        /// succeeds or fails.
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var solidworksApplication = new PrivaLor.SolidWorks.SolidWorksApplication(file.Sldworks);

            var model = new Model(file.ModelDoc);
            var part = model.AsPart();

            // Get directory path and file name to save the drawing to
            var specialVariables = SpecialVariables.GetSpecialVariables(model.COMObject, logger);

            string derivedExportFilePath = default;
            ValidateSavePathResultE validateSavePathResult = default;
            // ValidateSavePath combines folder, file name and the .slddrw extension with the
            // overwrite flag. When it returns false, the task stops before any drawing is made;
            // otherwise derivedExportFilePath is the path used by SaveAs.
            if (!ValidateSavePath(SAVE_DIRECTORY_PATH_PARAM_ID, SAVE_FILE_NAME_PARAM_ID, ".slddrw",
                    OVERWRITE_PARAM_ID, file.ModelDoc, logger,
                    out derivedExportFilePath, out validateSavePathResult, null))
            {
                return;
            }

            decimal scaleNumerator = TaskParameters.GetSingleParameter(SCALE_NUMERATOR_PARAM_ID).GetValue<decimal>();
            decimal scaleDenominator = TaskParameters.GetSingleParameter(SCALE_DENOMINATOR_PARAM_ID).GetValue<decimal>();
            bool addFlatPatternView = TaskParameters.GetParameter<SolidQueueBooleanParameter>(ADD_SHEET_METAL_FLAT_PATTERN_VIEW_PARAM_ID).Value;
            bool addBOMTable = TaskParameters.GetParameter<SolidQueueBooleanParameter>(ADD_BOM_SHEET_PARAM_ID).Value;

            // Both template paths are resolved before any drawing is created, so a missing
            // template ends the task with nothing to clean up.
            if (!TryGetDrawingTemplatePath(solidworksApplication, specialVariables, logger, out var templateFilePath))
            {
                return;
            }

            // This lookup runs whether or not a BOM sheet was requested, so an unresolved BOM
            // template stops the task even when addBOMTable is false.
            if (!TryGetBomTemplatePath(solidworksApplication, specialVariables, logger, out var bomTableFilePath))
            {
                return;
            }

            var indentedNumberingType = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swNumberingType_e>>(INDENTED_NUMBERING_TYPE_PARAM_ID).Value;

            // Computed once, before the loop clears addBOMTable. Balloons therefore go on every
            // base view, not only the one that carries the BOM table.
            bool addBalloons = addBOMTable && indentedNumberingType != swNumberingType_e.swNumberingType_None;

            // visibleOnly is false, so a hidden sheet metal body also switches the task to
            // cut-list grouping.
            var hasSheetMetalBody = part.GetBodies(swBodyType_e.swSolidBody, visibleOnly: false)
                .Any(body => body.IsSheetMetal());

            List<(PartBody Body, string Label)> partBodies;
            // Weldments and parts with sheet metal are grouped by cut-list folders and get labels
            // built from cut-list properties. Other parts are grouped by geometric match and get
            // labels listing body names.
            if (part.IsWeldment() || hasSheetMetalBody)
            {
                partBodies = GetUniqueCutListBodies(model);
            }
            else
            {
                partBodies = GetUniqueBodies(part);
            }

            // Covers both a null and an empty result. The warning ends the task before a drawing
            // document is created.
            if (partBodies == null || !partBodies.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No bodies present in the part"));
                return;
            }

            // The A size and the two zeros are passed with the template. A null result is the only
            // failure checked here.
            var drawingModel = solidworksApplication.CreateModel(templateFilePath, swDwgPaperSizes_e.swDwgPaperAsize, 0, 0);
            if (drawingModel == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to create drawing using the specified template"));
                return;
            }

            // Everything after the document is created sits inside this try, so the finally block
            // always turns performance mode off and closes the drawing.
            try
            {
                drawingModel.PerformanceMode(true);

                var drawing = drawingModel.AsDrawing();
                var currentSheet = drawing.GetCurrentSheet();

                var sheetProperties = currentSheet.GetProperties();
                // The scale is set before the sheet is copied below, so the copy is taken from the
                // already-scaled sheet.
                sheetProperties.ScaleNumerator = (double)scaleNumerator;
                sheetProperties.ScaleDenominator = (double)scaleDenominator;
                currentSheet.SetProperties(sheetProperties);

                // The sheet list is captured before the copy so that the sheet added by Paste can
                // be found by set difference.
                List<DrawingSheet> oldDrawingSheets = drawing.GetSheets();

                drawing.Model.ClearAllSelections(false);
                DrawingSheet bomSheet = null;
                if (addBOMTable)
                {
                    // Selecting the sheet and doing copy then paste duplicates it while it still
                    // has no views. This gives the BOM sheet the same format with an empty page.
                    drawing.Model.Extension.SelectByID(currentSheet.Name, "SHEET", Point3D.Origin, false, 0, null, 0);
                    drawing.Model.EditCopy();
                    drawing.Model.Paste();

                    // Except against the captured list leaves just the pasted sheet. It is then
                    // moved ahead of the main sheet and renamed BOM.
                    bomSheet = drawing.GetSheets().Except(oldDrawingSheets).SingleOrDefault();
                    drawing.ReorderSheets(new[] { bomSheet, currentSheet });
                    bomSheet.Name = "BOM";
                }

                var drawingViews = new List<DrawingView>();
                // Each entry makes one base view. If a view cannot be created, the error is logged
                // and that body is skipped, so it gets no label, flat pattern or BOM table.
                foreach ((PartBody partBody, string label) in partBodies)
                {
                    var baseView = CreateView(drawing, model, partBody);
                    if (baseView == null)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to create a view for body '{partBody.Name}'"));
                        continue;
                    }

                    drawingViews.Add(baseView);

                    // Runs while the main sheet is active, before any switch to the BOM sheet.
                    LabelView(drawing, baseView, label, addBalloons);

                    // A flat pattern is added only when the setting is on and this representative
                    // body is sheet metal. It goes into drawingViews so the positioner lays it out
                    // with the base views.
                    if (addFlatPatternView && partBody.IsSheetMetal())
                    {
                        var flatPatternView = drawing.CreateFlatPatternViewFromModelView(model.FilePath, string.Empty, Point3D.Origin, false, false);
                        if (flatPatternView != null)
                        {
                            // Restricts the flat pattern view to this one body. Balloons are never
                            // requested for it.
                            flatPatternView.Bodies = new List<PartBody> { partBody };
                            drawingViews.Add(flatPatternView);

                            LabelView(drawing, flatPatternView, $"Flat Pattern for {label}", false);
                        }
                        else
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to add flat pattern view for sheet metal body '{partBody.Name}'"));
                        }
                    }

                    if (addBOMTable)
                    {
                        // Clearing the flag means the BOM table is inserted once, from the first
                        // body whose base view was created. Later iterations skip this block.
                        addBOMTable = false; // Only allow a single BOM table

                        // The table is inserted while the BOM sheet is active. The main sheet is
                        // activated again straight after, so later views and notes land on it.
                        drawing.ActivateSheet(bomSheet);

                        var insertedBomTable = baseView.InsertBomTable(
                            swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_TopLeft,
                            swBomType_e.swBomType_Indented, bomTableFilePath, true, null, false,
                            indentedNumberingType);

                        if (insertedBomTable != null)
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Successfully added BOM table"));
                        }
                        else
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to add BOM table"));
                        }

                        drawing.ActivateSheet(currentSheet);
                    }
                }

                double marginTop = TaskParameters.GetSingleParameter(VIEW_MARGIN_SHEET_TOP_PARAM_ID).GetValue<double>();
                double marginBottom = TaskParameters.GetSingleParameter(VIEW_MARGIN_SHEET_BOTTOM_PARAM_ID).GetValue<double>();
                double marginLeft = TaskParameters.GetSingleParameter(VIEW_MARGIN_SHEET_LEFT_PARAM_ID).GetValue<double>();
                double marginRight = TaskParameters.GetSingleParameter(VIEW_MARGIN_SHEET_RIGHT_PARAM_ID).GetValue<double>();
                double horizontalPadding = TaskParameters.GetSingleParameter(VIEW_MARGIN_HORIZONTAL_PADDING_PARAM_ID).GetValue<double>();
                double verticalPadding = TaskParameters.GetSingleParameter(VIEW_MARGIN_VERTICAL_PADDING_PARAM_ID).GetValue<double>();

                // The constructor arguments are followed by all six margin and padding properties,
                // set from the values read just above.
                var positioner = new DrawingViewPositioner(drawingViews, new ViewPositioningMargins(10, 10)
                {
                    TopSheetMargin = marginTop,
                    BottomSheetMargin = marginBottom,
                    LeftSheetMargin = marginLeft,
                    RightSheetMargin = marginRight,
                    HorizontalPadding = horizontalPadding,
                    VerticalPadding = verticalPadding
                });

                // Lays out all base and flat pattern views on the main sheet only; createNewSheets
                // is false.
                positioner.PositionViews(drawing, currentSheet, createNewSheets: false);

                // On success the file is registered as an export of the source file. On failure
                // the save error codes are turned into readable messages and joined with commas.
                if (drawingModel.Extension.SaveAs(derivedExportFilePath, out var errors, out var warnings))
                {
                    DocumentManager.RegisterExportFile(derivedExportFilePath, this, file.File, logger);
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Drawing created successfully"));
                }
                else
                {
                    string errorMessage = string.Join(", ", ErrorChecking.GetFileSaveErrorMessages(errors));
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to save the drawing. File save error message: {errorMessage}"));
                }
            }
            finally
            {
                // Runs after success, failure or an exception, so the drawing never stays open in
                // SOLIDWORKS.
                drawingModel.PerformanceMode(false);
                solidworksApplication.CloseDoc(drawingModel);
            }
        }

        /// <summary>
        /// Returns false and logs why when no usable drawing template is found. A blank custom path
        /// is logged as Information and a missing file as Error; both stop the task.
        /// </summary>
        private bool TryGetDrawingTemplatePath(SolidWorksApplication solidworksApplication, ISpecialVariables specialVariables, IReportLogger logger, out string templateFilePath)
        {
            var shouldUseCustomTemplate = TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_CUSTOM_DRAWING_TEMPLATE_PARAM_ID).Value;
            if (shouldUseCustomTemplate)
            {
                templateFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(CUSTOM_DRAWING_TEMPLATE_PARAM_ID).GetEvaluatedString(specialVariables);
                if (string.IsNullOrWhiteSpace(templateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, "The custom drawing template file was not specified"));
                    return false;
                }

                if (!File.Exists(templateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The custom drawing template file '{templateFilePath}' does not exist"));
                    return false;
                }
            }
            else
            {
                // Without a custom template, the path comes from the SOLIDWORKS user preference
                // for the default drawing template. It must be set and must exist.
                templateFilePath = solidworksApplication.GetUserPreferenceStringValue(swUserPreferenceStringValue_e.swDefaultTemplateDrawing);
                if (string.IsNullOrWhiteSpace(templateFilePath) || !File.Exists(templateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The default drawing template file was not found, or does not exist"));
                    return false;
                }
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Using the {(shouldUseCustomTemplate ? "custom" : "default")} drawing template file '{templateFilePath}'"));
            return true;
        }

        /// <summary>
        /// Same flow as TryGetDrawingTemplatePath, but for the BOM table template. The custom path
        /// is evaluated with the same special variables.
        /// </summary>
        private bool TryGetBomTemplatePath(SolidWorksApplication solidworksApplication, ISpecialVariables specialVariables, IReportLogger logger, out string templateFilePath)
        {
            var shouldUseCustomBOMTemplate = TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_CUSTOM_BOM_TEMPLATE_PARAM_ID).Value;
            if (shouldUseCustomBOMTemplate)
            {
                templateFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(CUSTOM_BOM_TEMPLATE_PATH_PARAM_ID).GetEvaluatedString(specialVariables);
                if (string.IsNullOrWhiteSpace(templateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, "The custom BOM template file was not specified"));
                    return false;
                }

                if (!File.Exists(templateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The custom BOM template file '{templateFilePath}' does not exist"));
                    return false;
                }
            }
            else
            {
                // The default is bom-standard.sldbomtbt under lang\english, inside the path
                // returned by GetExecutablePath.
                templateFilePath = Path.Combine(solidworksApplication.GetExecutablePath(), @"lang\english\bom-standard.sldbomtbt");
                if (string.IsNullOrWhiteSpace(templateFilePath) || !File.Exists(templateFilePath))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The default BOM template file was not found, or does not exist"));
                    return false;
                }
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Using the {(shouldUseCustomBOMTemplate ? "custom" : "default")} BOM template file '{templateFilePath}'"));
            return true;
        }

        /// <summary>
        /// Returns one entry per non-empty cut-list folder. The entry holds that folder's first
        /// body and a label built from its Material, Description and Sheet Metal Thickness
        /// properties and its body count.
        /// </summary>
        private List<(PartBody Body, string Label)> GetUniqueCutListBodies(Model model)
        {
            var uniqueCutListBodies = new List<(PartBody Body, string Label)>();

            var bodyFolders = model.FeatureManager.GetSpecificFeatures<SolidWorks.Interop.sldworks.BodyFolder, PartBodyFolder>(topLevelOnly: true);
            var firstBodyFolder = bodyFolders.FirstOrDefault();
            // Automatic update is switched off on the first top-level folder and the cut list is
            // refreshed once. The setting is restored before returning.
            bool originalSetting = firstBodyFolder.GetAutomaticUpdate();
            firstBodyFolder.SetAutomaticUpdate(false);

            firstBodyFolder.UpdateCutList();

            // Walks the sub-features of each top-level body folder. Sub-features that are not body
            // folders, or that hold no bodies, add nothing.
            foreach (var bodyFolder in bodyFolders)
            {
                var subFeature = bodyFolder.GetFeature().GetFirstSubFeature();
                while (subFeature != null)
                {
                    var subBodies = subFeature.GetSpecificFeature<SolidWorks.Interop.sldworks.BodyFolder, PartBodyFolder>()?.GetBodies();
                    if (subBodies != null && subBodies.Any())
                    {
                        string material = subFeature.CustomPropertyManager.Get("Material")?.Value;
                        string description = subFeature.CustomPropertyManager.Get("Description")?.Value;
                        string thickness = subFeature.CustomPropertyManager.Get("Sheet Metal Thickness")?.Value;

                        int quantity = subBodies.Count;
                        // The thickness line appears only when thickness is non-blank. For
                        // description Plate, material Steel, thickness 3 and two bodies, the label
                        // is four lines: Plate, Material: Steel, Thickness: 3, Quantity: 2.
                        string bodyLabel =
                            $"{description}{Environment.NewLine}Material: {material}{Environment.NewLine}{(string.IsNullOrWhiteSpace(thickness) ? "" : "Thickness: " + thickness + Environment.NewLine)}Quantity: {quantity}";

                        uniqueCutListBodies.Add((subBodies.First(), bodyLabel));
                    }

                    subFeature = subFeature.GetNextSubFeature();
                }
            }

            firstBodyFolder?.SetAutomaticUpdate(originalSetting);

            return uniqueCutListBodies;
        }

        /// <summary>
        /// Groups solid bodies that GetCoincidenceTransform2 reports as matching. The first body of
        /// each group is kept, with a label listing the names in the group. Every body is compared
        /// with every other, so the work grows with the square of the body count.
        /// </summary>
        private List<(PartBody Body, string Label)> GetUniqueBodies(Part part)
        {
            var allBodies = part.GetBodies(swBodyType_e.swSolidBody, visibleOnly: false);

            var uniqueBodies = new List<(PartBody Body, string Label)>();
            foreach (var body in allBodies)
            {
                // Includes every body that the check pairs with the current one, hidden bodies
                // too, since visibleOnly is false.
                var allMatchedBodies = allBodies.Where(
                    otherBody => otherBody.COMObject.GetCoincidenceTransform2(body.COMObject, out _)).ToList();

                // If any body in this match group is already recorded, the group was handled
                // earlier. For example, with A matching B, A's pass records A and B's pass is
                // skipped.
                if (uniqueBodies.Any(x => allMatchedBodies.Contains(x.Body)))
                {
                    continue;
                }

                var names = allMatchedBodies.Select(b => b.Name).ToList();
                int quantity = allMatchedBodies.Count;

                // Uses "Body Names" with the plural only when quantity is above 1. The A and B
                // example gives Body Names: A, B and Quantity: 2.
                string label =
                    $"Body Name{(quantity > 1 ? "s" : "")}: {string.Join(", ", names)}{Environment.NewLine}Quantity: {quantity}";

                uniqueBodies.Add((body, label));
            }

            return uniqueBodies;
        }

        /// <summary>
        /// Orients the view from the body's planar faces. Returns null when the body has no planar
        /// face, and Execute then logs an error and skips the body.
        /// </summary>
        private DrawingView CreateView(Drawing drawing, Model model, PartBody body)
        {
            var targetFaces = body.GetFaces()
                .Where(f => f.IsPlanar());

            if (!targetFaces.Any())
            {
                return null;
            }

            // Keeps whichever face has the larger area in each comparison, so the largest planar
            // face wins. On a tie the later face is kept.
            var largestFace = targetFaces.Aggregate((f1, f2) =>
                f1.GetArea() > f2.GetArea() ? f1 : f2);

            var normal = largestFace.Normal;
            // Normalises the face normal to unit length; for example (0, 0, 2) has magnitude 2 and
            // becomes (0, 0, 1). The unit vector is used in the fallback plane test below.
            double magnitude = Math.Sqrt(normal.I * normal.I +
                                         normal.J * normal.J +
                                         normal.K * normal.K);
            normal /= magnitude;

            // The same select data object is reused with marks 1, 2 and 4. These tag the first
            // reference, the second reference and the body in one selection, which the relative
            // view call below works from.
            var selectData = model.SelectionManager.CreateSelectData(1, null, null, default);
            largestFace.ModelEntity.Select(false, selectData);

            // This keeps faces whose normals are not parallel to the main face;
            // one of them is needed as a second reference to fix the view's rotation.
            var nonParallelFaces = targetFaces
                .Except(new List<ModelFace> { largestFace }).Where(f => !f.Normal.IsParallelTo(largestFace.Normal));

            // The second reference is the largest planar face not parallel to the first one. A
            // second parallel face could not fix the view's rotation.
            if (nonParallelFaces.Any())
            {
                var secondaryFace = nonParallelFaces.Aggregate((f1, f2) => f1.GetArea() > f2.GetArea() ? f1 : f2);

                selectData.Mark = 2;
                secondaryFace.ModelEntity.Select(true, selectData);
            }
            else
            {
                // With no usable face, a standard plane is used instead. The front plane replaces
                // the top plane when the top plane lies parallel to the main face.
                var (frontPlane, sidePlane, topPlane) = model.GetStandardPlanes();

                var planeToUse = !topPlane.GetPlane(inMillimetres: false).Normal.IsParallelTo(normal) ? topPlane : frontPlane;

                planeToUse.ModelFeature.Select(true, 2);
            }

            // The body is added to the existing selection rather than replacing it, because the
            // first argument is true.
            selectData.Mark = 4;
            body.Select(true, selectData);

            // No entities are passed to this call; it relies on the pre-selection above, with the
            // first reference facing front and the second facing left.
            var view = drawing.CreateRelativeView(model.FilePath, Point2D.Origin, swRelativeViewCreationDirection_e.swRelativeViewCreationDirection_FRONT,
                swRelativeViewCreationDirection_e.swRelativeViewCreationDirection_LEFT);
            if (view == null)
            {
                return null;
            }

            return view;
        }

        /// <summary>
        /// Adds a note holding the label under the view and, when asked, a BOM item balloon at the
        /// view's left side. Both positions come from the view outline, read once at the start.
        /// </summary>
        private void LabelView(Drawing drawing, DrawingView view, string label, bool addBalloon)
        {
            var outline = view.Outline();

            var labelModelNote = drawing.Model.InsertNote(label);

            if (labelModelNote != null)
            {
                labelModelNote.SetTextHorizontalJustification(swTextJustification_e.swTextJustificationRight);
                labelModelNote.SetTextVerticalJustification(swTextAlignmentVertical_e.swTextAlignmentTop);

                var noteAnnotation = labelModelNote.GetAnnotation();

                if (noteAnnotation != null)
                {
                    // Anchors the note at the outline's horizontal centre and bottom edge. With
                    // top vertical alignment, the text sits below the view.
                    var desiredLocation = new Point3D(outline.Center().X, outline.LowerLeft().Y, 0);
                    noteAnnotation.SetPosition(desiredLocation);
                }
            }

            if (addBalloon)
            {
                var extension = drawing.Model.Extension;

                var balloonOptions = extension.CreateBalloonOptions();
                balloonOptions.UpperTextContent = swBalloonTextContent_e.swBalloonTextItemNumber;

                // The first visible edge of the view is selected so the BOM balloon has an entity
                // to attach to. If there are no visible edges, the balloon is inserted with
                // nothing selected.
                var visibleEntities = view.GetVisibleEntities<SolidWorks.Interop.sldworks.Edge, FaceEdge>(view.ReferencedModel.ConfigurationManager.ActiveConfiguration.GetRootComponent(true));
                if (visibleEntities.Any())
                {
                    view.SelectEntity(visibleEntities.First().ModelEntity, false);
                }

                var balloonNote = extension.InsertBomBalloon(balloonOptions);
                if (balloonNote != null)
                {
                    var balloonAnnotation = balloonNote.GetAnnotation();
                    if (balloonAnnotation != null)
                    {
                        // Places the balloon at mid-height, 0.005 sheet units left of the
                        // outline's left edge.
                        var desiredLocation = new Point3D(outline.UpperLeft().X - 0.005, outline.Center().Y, 0);
                        balloonAnnotation.SetPosition(desiredLocation);

                        // Removes the leader, so the balloon sits beside the view as a plain item
                        // number.
                        balloonAnnotation.SetLeader(
                            swLeaderStyle_e.swNO_LEADER, swLeaderSide_e.swLS_LEFT, false, false, false, false,
                            out int _);
                    }
                }
            }
        }

        /// <summary>
        /// Both properties are fixed at true for this task.
        /// </summary>
        public override bool RequiresSaveAfterExecution => true;

        public override bool SupportsSolidTask => true;

        /// <summary>
        /// Compares enum values, so every tier whose value is at least Premium gets this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Premium;
        }
    }
}
