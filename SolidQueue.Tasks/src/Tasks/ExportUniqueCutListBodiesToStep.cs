/*
 * Exports one STEP file for each cut list folder of a part, using only the first body in each
 * folder, so identical bodies grouped into one folder produce a single file. The constructor
 * registers the user options, and Execute reads them back by the same ids. Execute takes a
 * snapshot of the application's STEP preferences through STEPExportOptions, applies the task's own
 * STEP settings, and restores the snapshot in a finally block. For each folder, the body is
 * isolated with a keep-body feature, the part is saved as a STEP copy, and the feature is deleted
 * afterwards. Weldment bodies can optionally go into sub-folders named after their profile.
 */
using System.ComponentModel;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

// ReSharper disable InconsistentNaming
[SolidQueueTask(
    name: "Export Unique Cut List Bodies to STEP",
    image: "SolidQueue.Tasks.Icons.ExportUniqueCutListBodiesToStep-20x20.png",
    category: "Part",
    description: "Exports all unique cut list bodies to STEP file")]
// ReSharper restore InconsistentNaming
public class ExportUniqueCutListBodiesToStep : SolidQueueTask
{
    /// <summary>
    /// These ids are the keys for both registration in the constructor and the lookups in Execute,
    /// so each pair must match exactly.
    /// </summary>
    protected const string _saveDirectoryPathParamId = "SaveFolder";
    protected const string _overwriteParamId = "Overwrite";
    protected const string _sheetMetalBodiesParamId = "SheetMetalBodies";
    protected const string _solidBodiesParamId = "SolidBodies";
    protected const string _weldmentBodiesParamId = "WeldmentBodies";
    protected const string _groupWeldmentBodiesParamId = "GroupWeldmentBodies";

    /// <summary>
    /// These ids are read back only inside STEPExportOptions.GetExportOptions(task), which needs
    /// access to them from the nested class.
    /// </summary>
    private const string _fileTypeParamId = "FileType";
    private const string _stepGeometryTypeParamId = "Step.GeometryType";
    private const string _stepSetSTEPConfigurationData = "Step.SetStepConfigurationData";
    private const string _stepExportFaceEdgePropertiesParamId = "Step.ExportFaceEdgeProperties";
    private const string _stepSplitPeriodicFacesParamId = "Step.SplitPeriodicFaces";
    private const string _stepExport3DCurvesParamId = "Step.Export3DCurves";

    /// <summary>
    /// Offers three geometry choices, each pairing a SolidWorks enum value with the label the combo
    /// box shows.
    /// </summary>
    private readonly List<ComboBoxSourceData<swAcisOutputGeometryPreference_e>> _stepGeometryTypeComboBoxSource =
    [
        new(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreferenceSolidSurface, "Solid / Surface geometry"),
        new(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreferenceWireframe, "Wireframe"),
        new(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreferenceWireframeSketch, "Wireframe and sketch entities")
    ];

    /// <summary>
    /// Execute turns the chosen value into the swStepAP preference: 203 for STEP_AP203 and 214
    /// otherwise.
    /// </summary>
    public enum STEPExportTypeE
    {
        [Description("STEP AP203 (*.step)")]
        STEP_AP203,

        [Description("STEP AP214 (*.step)")]
        STEP_AP214
    }

    public ExportUniqueCutListBodiesToStep() : base(null)
    {
        // The default folder is the FileDirectory special variable; Execute evaluates it against
        // the current file's variables.
        TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(
            id: _saveDirectoryPathParamId,
            title: "Export Folder",
            description: "The folder to export the file to",
            defaultDirectory: new List<SpecialVariableItem>
            {
                new(SpecialVariableE.FileDirectory, string.Empty)
            }));

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _overwriteParamId,
            title: _overwriteParamId,
            description: "If checked then any existing file will be overwritten",
            defaultValue: false));

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _sheetMetalBodiesParamId,
            title: "Sheet Metal Bodies",
            description: "If checked then sheet metal bodies will be exported",
            defaultValue: true));

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _solidBodiesParamId,
            title: "Solid Bodies",
            description: "If checked then solid bodies will be exported",
            defaultValue: true));

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _weldmentBodiesParamId,
            title: "Weldment Bodies",
            description: "If checked then weldment bodies will be exported",
            defaultValue: true));

        // Grouping takes effect only for weldment cut lists, and only when a profile name can be
        // found; otherwise weldment files go to the main folder.
        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _groupWeldmentBodiesParamId,
            title: "Group Weldment Bodies",
            description: "If checked then weldment bodies will grouped into folders with the weldment profile name",
            defaultValue: false));

        // Every STEP-specific option shares this category so that they appear together.
        var stepCategory = "STEP Export Options";

        var exportSTEPFileTypeParam = new SolidQueueEnumParameter<STEPExportTypeE>(
            id: _fileTypeParamId,
            title: "Export File Type",
            description: "The file type to export",
            defaultValue: STEPExportTypeE.STEP_AP203)
        {
            Category = stepCategory,
        };
        TaskParameters.RegisterParameter(exportSTEPFileTypeParam);

        TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swAcisOutputGeometryPreference_e>(
            id: _stepGeometryTypeParamId,
            title: "Output as",
            description: "The geometry to export",
            source: _stepGeometryTypeComboBoxSource,
            defaultValue: swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreferenceSolidSurface)
        {
            Category = stepCategory,
        });

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _stepSetSTEPConfigurationData,
            title: "Set STEP configuration data",
            description: "Specifies whether to export STEP configuration data",
            defaultValue: false)
        {
            Category = stepCategory,
        });

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _stepExportFaceEdgePropertiesParamId,
            title: "Export face / edge properties",
            description: "Specifies whether to export face and edge properties",
            defaultValue: true)
        {
            Category = stepCategory,
        });

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _stepSplitPeriodicFacesParamId,
            title: "Split periodic faces",
            description: "Specifies whether to split periodic faces on export",
            defaultValue: true)
        {
            Category = stepCategory,
        });

        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _stepExport3DCurvesParamId,
            title: "Export 3D Curve features",
            description: "Specifies whether to include 3D curve features in the exported file",
            defaultValue: true)
        {
            Category = stepCategory,
        });
    }

    /// <summary>
    /// Only native parts are accepted, since the export depends on cut list folders and part
    /// features.
    /// </summary>
    public override List<swDocumentTypes_e> SupportedDocumentTypes => new()
    {
        swDocumentTypes_e.swDocPART
    };

    /// <summary>
    /// The task writes only STEP copies and deletes its temporary isolation feature, so the model
    /// itself needs no save.
    /// </summary>
    public override bool RequiresSaveAfterExecution => false;

    /// <summary>
    /// Ties the grouping option's Enabled state to the weldment option whenever the weldment value
    /// changes.
    /// </summary>
    protected override void RegisterParameterEvents()
    {
        // This lookup uses the typed accessor because its Value is read in the handler; the
        // grouping parameter only needs its Enabled flag.
        var weldmentBodiesParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_weldmentBodiesParamId);
        var groupWeldmentBodiesParam = TaskParameters.GetSingleParameter(_groupWeldmentBodiesParamId);

        weldmentBodiesParam.ValueChanged += (sender, newValue) =>
        {
            groupWeldmentBodiesParam.Enabled = weldmentBodiesParam.Value;
        };
    }

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

        var savePathParam = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(_saveDirectoryPathParamId);
        var overwrite = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_overwriteParamId).Value;
        var sheetMetalBodies = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_sheetMetalBodiesParamId).Value;
        var solidBodies = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_solidBodiesParamId).Value;
        var weldmentBodies = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_weldmentBodiesParamId).Value;
        var groupWeldmentBodies = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_groupWeldmentBodiesParamId).Value;

        // With no body type selected, nothing could be exported, so the task stops before it
        // touches any SolidWorks preference.
        if (!sheetMetalBodies && !solidBodies && !weldmentBodies)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No types of body to export were selected, please select at least one type of body to export."));
            return;
        }

        // The selected types become a whitelist; each folder's cut list type is checked against it
        // inside the loop.
        var cutListTypesToProcess = new List<swCutListType_e>();
        if (sheetMetalBodies)
        {
            cutListTypesToProcess.Add(swCutListType_e.swSheetmetalCutlist);
        }

        if (solidBodies)
        {
            cutListTypesToProcess.Add(swCutListType_e.swSolidBodyCutList);
        }

        if (weldmentBodies)
        {
            cutListTypesToProcess.Add(swCutListType_e.swWeldmentCutlist);
        }
        
        var solidworksApplication = new PrivaLor.SolidWorks.SolidWorksApplication(file.Sldworks);
        var part = new PrivaLor.SolidWorks.Model(file.ModelDoc);
        
        var saveDir = savePathParam.GetEvaluatedString(specialVariables);

        // First, get all the cut list bodies in the model
        var cutListBodyFolders = part.FeatureManager.GetSpecificFeatures<BodyFolder, PrivaLor.SolidWorks.PartBodyFolder>(topLevelOnly: false);
        // This is only a warning: the loop then runs zero times, and the STEP preferences are
        // still set and then restored.
        if (!cutListBodyFolders.Any())
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No cut list bodies found in model"));
        }

        var stepExportType = TaskParameters.GetParameter<SolidQueueEnumParameter<STEPExportTypeE>>(_fileTypeParamId).Value;

        var systemOptions = new STEPExportOptions();

        // Get the existing STEP export options
        var currentExportOptions = systemOptions.GetExportOptions(solidworksApplication);

        // And also get the new options to be set, if any
        var setExportOptions = systemOptions.GetExportOptions(this);
        if (setExportOptions == null)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to determine the export options to set"));
            return;
        }
        // This is applied once, before the loop; the AP version is set separately on each pass.
        setExportOptions.SetExportOptions(solidworksApplication);

        // Shared across all iterations; each ValidateSavePath call sets it for the file at hand.
        ValidateSavePathResultE validateSavePathResult = default;
        
        try
        {
            // Each pass handles one cut list folder and either skips it or exports its first body
            // to its own file.
            foreach (var cutListBody in cutListBodyFolders)
            {
                var cutListType = cutListBody.GetCutListType();
                if (!cutListTypesToProcess.Contains(cutListType))
                {
                    // This cut list body does not match one of the types to process, so skip it
                    continue;
                }

                // Only the first body is exported. An empty folder has nothing to isolate, so it
                // is skipped with no message.
                var firstBody = cutListBody.GetBodies().FirstOrDefault();
                if (firstBody == null)
                {
                    continue;
                }
                
                var feature = cutListBody.GetFeature();
                var featureName = feature.Name;

                // The file name comes from the CutlistID custom property, or from the folder's
                // feature name when that property is missing or blank.
                var idCustomProp = feature.CustomPropertyManager.Get("CutlistID")?.Value;
                if (string.IsNullOrWhiteSpace(idCustomProp))
                {
                    idCustomProp = featureName;
                }
                
                // Remove characters that can't be added to the save path
                foreach (var invalidChar in Path.GetInvalidFileNameChars())
                {
                    idCustomProp = idCustomProp.Replace(invalidChar, '-');
                }

                var exportFolder = saveDir;
                if (cutListType == swCutListType_e.swWeldmentCutlist && groupWeldmentBodies)
                {
                    var weldmentProfileName = string.Empty;
                    // The search looks through the first body's features and stops at the first
                    // one whose definition reads as structural member data.
                    foreach (PrivaLor.SolidWorks.ModelFeature featureItem in firstBody.GetFeatures())
                    {
                        var structuralMemberFeatureData = featureItem.GetDefinition<StructuralMemberFeatureData>();
                        if (structuralMemberFeatureData != null)
                        {
                            // The profile file name without its extension becomes the folder name;
                            // for example, ".../50 x 50 x 5.sldlfp" gives "50 x 50 x 5".
                            weldmentProfileName = Path.GetFileNameWithoutExtension(structuralMemberFeatureData.WeldmentProfilePath ?? string.Empty);
                            break;
                        }
                    }
                    
                    // If the weldment profile name was not obtained successfully, then try to get the
                    // "Details" or "Description" custom properties
                    if (string.IsNullOrEmpty(weldmentProfileName))
                    {
                        // The fallback order is profile path, then the Details property, then the
                        // Description property; the first non-empty value wins.
                        weldmentProfileName = feature.CustomPropertyManager?.Get("Details")?.Value ?? string.Empty;
                    }

                    if (string.IsNullOrEmpty(weldmentProfileName))
                    {
                        weldmentProfileName = feature.CustomPropertyManager?.Get("Description")?.Value ?? string.Empty;
                    }

                    // If the weldment profile name has been determined then export to a folder with this name,
                    // otherwise just export to the standard folder and don't group into sub-folders
                    if (!string.IsNullOrEmpty(weldmentProfileName))
                    {
                        exportFolder = Path.Combine(saveDir, weldmentProfileName);
                        // Invalid path characters are replaced rather than invalid file name
                        // characters, because the combined value already contains directory
                        // separators.
                        foreach (var invalidChar in Path.GetInvalidPathChars())
                        {
                            exportFolder = exportFolder.Replace(invalidChar, '-');
                        }
                    }
                    else
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to identify the weldment profile for '{featureName}'"));
                    }
                }
                
                var residualSavePath = Path.Combine(exportFolder, $"{idCustomProp}.step");
                // The path is passed by ref and may be rewritten. A failed check skips this body
                // before the model has been changed.
                if (!ValidateSavePath(ref residualSavePath, overwrite, logger, out validateSavePathResult))
                {
                    continue;
                }

                // Selecting the body with append false replaces any earlier selection, so only
                // this body is the target of the keep-body feature.
                firstBody.Select(false);
                // With KeepBodies true, the inserted Delete/Keep Body feature keeps the selected
                // body and removes every other body from the part.
                var deleteBodyFeature = part.FeatureManager.COMObject.InsertDeleteBody2(true);
                var newFeature = deleteBodyFeature == null ? null : new PrivaLor.SolidWorks.ModelFeature(deleteBodyFeature);
                if (newFeature == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to isolate cut list item '{featureName}' to be saved as '{idCustomProp}'"));
                    continue;
                }

                // Clearing the selection leaves nothing selected when the part is saved to STEP.
                part.ClearAllSelections();

                // Set the STEP FileType user preference
                solidworksApplication.SetUserPreferenceIntegerValue(
                    swUserPreferenceIntegerValue_e.swStepAP,
                    stepExportType == STEPExportTypeE.STEP_AP203 ? 203 : 214);

                // The Copy option writes the STEP file while the open document stays tied to its
                // original file; the Silent option suppresses dialogs.
                if (!part.Extension.SaveAs(residualSavePath, out var saveError, out var saveWarning, swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to export the cut list item '{featureName}'"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully exported the cut list item '{featureName}'"));

                    // The file is registered only after a successful save.
                    DocumentManager.RegisterExportFile(residualSavePath, this, file.File, logger);
                }

                // Error and warning codes are logged separately from the success or failure
                // message, even when the save reported success.
                if (saveError != 0)
                {
                    logger.Log(
                        new ReportEntry(ReportEntryTypeE.Error,
                            $"Save error(s): {string.Join(", ", PrivaLor.SolidWorks.ErrorChecking.GetFileSaveErrorMessages(saveError))}"));
                }

                if (saveWarning != 0)
                {
                    logger.Log(
                        new ReportEntry(ReportEntryTypeE.Warning,
                            $"Save warning(s): {string.Join(", ", PrivaLor.SolidWorks.ErrorChecking.GetFileSaveWarningMessages(saveWarning))}"));
                }

                // Selecting and deleting the temporary keep-body feature brings back the bodies it
                // removed before the next folder is processed.
                newFeature.Select(false, 0);
                part.Extension.DeleteSelection(0);
            }
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            // Set the original STEP export properties back
            currentExportOptions.SetExportOptions(solidworksApplication);
            logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Reset system STEP export options to original values"));
        }
    }

    /// <summary>
    /// The task is available only at Premium tier or higher, and only when the license check also
    /// passes.
    /// </summary>
    public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Premium && IsLicensed();

    /// <summary>
    /// This blocks on the asynchronous license query by reading .Result, and a returned license
    /// file counts as licensed.
    /// </summary>
    public override bool IsLicensed() =>
        new PrivaLor.Licensing.Client.ApplicationLicensing().IsFixedProductLicensedAsync("SolidQueue-ExportUniqueCutListBodiesToStep").Result.LicenseFile != null;

    /// <summary>
    /// Holds a snapshot of five STEP export preferences. The two GetExportOptions overloads build
    /// one either from the task's parameters or from the live application, and SetExportOptions
    /// writes one back.
    /// </summary>
    protected class STEPExportOptions
    {
        /// <summary>
        /// An instance made with this constructor only serves to call the GetExportOptions
        /// factories; its own properties hold enum and bool defaults.
        /// </summary>
        public STEPExportOptions()
        {
        }

        private STEPExportOptions(

            // ReSharper disable InconsistentNaming
            swAcisOutputGeometryPreference_e geometryType,
            bool setSTEPConfigurationData,
            bool exportFaceEdgeProperties,
            bool splitPeriodicFaces,
            bool export3DCurves)
        // ReSharper restore InconsistentNaming
        {
            GeometryType = geometryType;
            SetSTEPConfigurationData = setSTEPConfigurationData;
            ExportFaceEdgeProperties = exportFaceEdgeProperties;
            SplitPeriodicFaces = splitPeriodicFaces;
            Export3DCurves = export3DCurves;
        }

        public swAcisOutputGeometryPreference_e GeometryType { get; }
        
        public bool SetSTEPConfigurationData { get; }
        
        public bool ExportFaceEdgeProperties { get; }
        
        public bool SplitPeriodicFaces { get; }
        
        public bool Export3DCurves { get; }

        /// <summary>
        /// Reads the five STEP options the user chose in the task's parameters.
        /// </summary>
        public STEPExportOptions GetExportOptions(ExportUniqueCutListBodiesToStep task)
        {
            return new STEPExportOptions(
                geometryType: task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swAcisOutputGeometryPreference_e>>(_stepGeometryTypeParamId).Value,
                setSTEPConfigurationData: task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stepSetSTEPConfigurationData).Value,
                exportFaceEdgeProperties: task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stepExportFaceEdgePropertiesParamId).Value,
                splitPeriodicFaces: task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stepSplitPeriodicFacesParamId).Value,
                export3DCurves: task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stepExport3DCurvesParamId).Value);
        }

        /// <summary>
        /// Reads the application's current STEP preferences. The geometry type is stored as an
        /// integer and cast back to the enum.
        /// </summary>
        public STEPExportOptions GetExportOptions(PrivaLor.SolidWorks.SolidWorksApplication solidworksApplication)
        {
            return new STEPExportOptions(
                geometryType: (swAcisOutputGeometryPreference_e) solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swStepExportAs),
                setSTEPConfigurationData: solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportSTEPConfigurationData),
                exportFaceEdgeProperties: solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportFaceEdgeProps),
                splitPeriodicFaces: solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportSplitPeriodic),
                export3DCurves: solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExport3DCurveFeatures));
        }

        /// <summary>
        /// Writes all five preferences to the application. SetExportOptions is used both to apply
        /// the task's choices and to restore the earlier snapshot.
        /// </summary>
        public void SetExportOptions(PrivaLor.SolidWorks.SolidWorksApplication solidworksApplication)
        {
            solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swStepExportAs, (int) GeometryType);
            solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportSTEPConfigurationData, SetSTEPConfigurationData);
            solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportFaceEdgeProps, ExportFaceEdgeProperties);
            solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportSplitPeriodic, SplitPeriodicFaces);
            solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExport3DCurveFeatures, Export3DCurves);
        }
    }
}
