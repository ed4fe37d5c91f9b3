/*
 * Exports an open assembly to one of the formats in AssemblyExportFileTypeE, building on the
 * shared ExportAsTask parameters, save path validation and export option classes. The file type
 * parameter drives three things: the open mode reported by SupportedOpenAssemblyMode, which export
 * option parameters SetExportOptionParameterVisibility shows, and which save branch Execute takes.
 * When the override toggle is on, Execute reads the current application export settings, applies
 * the task's own values, saves a copy, and restores the earlier settings in a finally block.
 * SLDPRT adds its own option class and two parameters on top of the shared ones.
 */
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.Utilities;
using SolidWorks.Interop.swconst;
using System.ComponentModel;

namespace SolidQueue.Tasks;

[SolidQueueTask(name: "Export Assembly As",
                image: "SolidQueue.Tasks.Icons.Save-20x20.png",
                category: AssemblyCategory,
                description: "Exports the assembly to a different format")]
public class ExportAssemblyAs : ExportAsTask
{
    #region Enums

    /// <summary>
    /// Each member's Description text appears in the success and failure log entries via
    /// GetEnumDescription; the member name, lowercased, also becomes the file extension in Execute
    /// unless it is remapped there (XML3D, PDF3D and both STEP members).
    /// </summary>
    public enum AssemblyExportFileTypeE
    {
        [Description("SolidWorks Part (*.sldprt)")]
        SLDPRT,
        [Description("Parasolid Text (*.x_t)")]
        X_T,
        [Description("Parasolid Binary (*.x_b)")]
        X_B,
        [Description("IGES (*.igs)")]
        IGS,
        [Description("STEP AP203 (*.step)")]
        STEP_AP203,
        [Description("STEP AP214 (*.step)")]
        STEP_AP214,
        [Description("IFC (*.ifc)")]
        IFC,
        [Description("ACIS (*.sat)")]
        SAT,
        [Description("STL (*.stl)")]
        STL,
        [Description("VRML (*.wrl)")]
        WRL,
        [Description("eDrawings Assembly (*.easm)")]
        EASM,
        [Description("3D XML (*.3dxml)")]
        XML3D,
        [Description("CATIA Graphics (*.cgr)")]
        CGR,
        [Description("ProE / Creo Assembly (*.asm)")]
        ASM,
        [Description("HCG (*.hcg)")]
        HCG,
        [Description("HOOPS HSF (*.hsf)")]
        HSF,
        [Description("Adobe Portable Document Format (*.pdf)")]
        PDF,
        [Description("3D Adobe Portable Document Format (*.pdf)")]
        PDF3D,
        [Description("Adobe Photoshop Files (*.psd)")]
        PSD,
        [Description("Adobe Illustrator Files (*.ai)")]
        AI,
        [Description("JPEG (*.jpg)")]
        JPG,
        [Description("Portable Network Graphics (*.png)")]
        PNG,
        [Description("TIF (*.tif)")]
        TIF
    }

#endregion

#region Constants

    /// <summary>
    /// Types for which SupportedOpenAssemblyMode requests a resolved assembly; any type not listed,
    /// such as SLDPRT or PDF, is reported as lightweight.
    /// </summary>
    internal static AssemblyExportFileTypeE[] ResolvedOnlyOptions = new[]
    {
        AssemblyExportFileTypeE.X_T,
        AssemblyExportFileTypeE.STEP_AP203,
        AssemblyExportFileTypeE.STEP_AP214,
        AssemblyExportFileTypeE.SAT,
        AssemblyExportFileTypeE.STL,
        AssemblyExportFileTypeE.WRL,
        AssemblyExportFileTypeE.CGR,
        AssemblyExportFileTypeE.HCG,
        AssemblyExportFileTypeE.HSF,
        AssemblyExportFileTypeE.IFC,
        AssemblyExportFileTypeE.IGS,
        AssemblyExportFileTypeE.X_B
    };
    /// <summary>
    /// Ids of the two SLDPRT parameters; they are registered in the constructor, shown or hidden
    /// through SolidworksPartExportOptionParamIds, and read back by
    /// SolidWorksPartExportOptions.GetExportOptions.
    /// </summary>
    internal const string SLDPRT_GEOMETRY_TO_SAVE = "Sldprt.GeometryToSave";
    internal const string SLDPRT_PRESERVE_GEOMETRY_REFERENCES = "Sldprt.PreserveGeometryReferences";
#endregion

    /// <summary>
    /// Pairs each save-as-part geometry choice with the label shown in the combo box; the selected
    /// enum value is later written to the application as an integer user preference.
    /// </summary>
    readonly List<ComboBoxSourceData<swSaveAsmAsPartOptions_e>> _sldprtGeometryToSaveComboBoxSource = new()
    {
        new(swSaveAsmAsPartOptions_e.swSaveAsmAsPartAllComponents, "All components"),
        new(swSaveAsmAsPartOptions_e.swSaveAsmAsPartExteriorFaces, "Exterior faces"),
        new(swSaveAsmAsPartOptions_e.swSaveAsmAsPartExteriorComponents, "Exterior components")
    };

    /// <summary>
    /// Registers the file type and SLDPRT parameters, then extends the save file name pattern; the
    /// save file name parameter is read here without being registered in this class, so it must
    /// already exist by the time this body runs.
    /// </summary>
    public ExportAssemblyAs(IApplicationData applicationData)
        : base(applicationData)
    {
        string category;

        category = "Export Options";
        // STL is the default and is in ResolvedOnlyOptions, so a newly created task asks for a
        // resolved assembly until another type is chosen.
        SolidQueueEnumParameter<AssemblyExportFileTypeE> fileTypeParameter = new SolidQueueEnumParameter<AssemblyExportFileTypeE>(id: FILE_TYPE_PARAM_ID,
                                                                                                                       title: "Export File Type",
                                                                                                                       description: "The file type to export",
                                                                                                                       defaultValue: AssemblyExportFileTypeE.STL)
        {
            Visible = false,
            Category = category
        };
        TaskParameters.RegisterParameter(fileTypeParameter);
        fileTypeParameter.SortOrder = 1;

        category = "SolidWorks Part Export Options";
        // Starts hidden; SetExportOptionParameterVisibility shows it only when SLDPRT is selected
        // and overriding is both allowed and switched on.
        TaskParameters!.RegisterParameter(new SolidQueueComboBoxParameter<swSaveAsmAsPartOptions_e>(id: SLDPRT_GEOMETRY_TO_SAVE,
                                                                                              title: "Geometry to save",
                                                                                              description: "The geometry to export",
                                                                                              source: _sldprtGeometryToSaveComboBoxSource,
                                                                                              defaultValue: swSaveAsmAsPartOptions_e.swSaveAsmAsPartAllComponents)
        {
            Visible = false,
            Category = category,
        });
        // Unlike the combo box this one does not set Visible here; its visibility is decided by
        // SetExportOptionParameterVisibility in the same way.
        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(id: SLDPRT_PRESERVE_GEOMETRY_REFERENCES,
                                                                  title: "Preserve geometry references",
                                                                  description: "If checked then geometry references are preserved in the exported part",
                                                                  defaultValue: false)
        {
            Category = category,
        });


        SolidQueueSpecialVariableParameter saveFileNameParam = TaskParameters!.GetParameter<SolidQueueSpecialVariableParameter>(SAVE_FILE_NAME_PARAM_ID);
        // Appends a literal ' (', the ActiveConfigurationName variable and a closing ')' after
        // whatever tokens the name pattern already holds, so the configuration name ends up in
        // parentheses at the end of the output name.
        saveFileNameParam.Value.Add(new(SpecialVariableE.None, " ("));
        saveFileNameParam.Value.Add(new(SpecialVariableE.ActiveConfigurationName, ""));
        saveFileNameParam.Value.Add(new(SpecialVariableE.None, ")"));
    }

    /// <summary>
    /// Returns a new list on every read; it serves both as part of the full set of ids that may be
    /// hidden and as the visible set when SLDPRT is chosen.
    /// </summary>
    private List<string> SolidworksPartExportOptionParamIds => new() { SLDPRT_GEOMETRY_TO_SAVE, SLDPRT_PRESERVE_GEOMETRY_REFERENCES };

    public override List<swDocumentTypes_e> SupportedDocumentTypes => new()
    {
        swDocumentTypes_e.swDocASSEMBLY
    };

    /// <summary>
    /// Evaluated from the file type parameter each time it is read, so the answer follows the
    /// user's current choice: STEP_AP214 gives Resolved, while SLDPRT or PDF gives Lightweight.
    /// </summary>
    public override OpenAssemblyModeE SupportedOpenAssemblyMode
    {
        get
        {
            AssemblyExportFileTypeE exportType = TaskParameters.GetParameter<SolidQueueEnumParameter<AssemblyExportFileTypeE>>(FILE_TYPE_PARAM_ID).Value;

            return ResolvedOnlyOptions.Contains(exportType) ? OpenAssemblyModeE.Resolved : OpenAssemblyModeE.Lightweight;
        }
    }

    public override bool SupportsSolidTask => true;

    public override bool RequiresSaveAfterExecution => false;

    public override bool SupportsRunOnAllConfigurations => true;

    /// <summary>
    /// Recomputes which export option parameters are shown for the selected file type. Each id from
    /// the shared lists plus the SLDPRT list is hidden unless overriding is allowed by tier or
    /// license, the override toggle is on, and the id belongs to the current type's list.
    /// </summary>
    protected override void SetExportOptionParameterVisibility()
    {
        AssemblyExportFileTypeE exportType = TaskParameters.GetParameter<SolidQueueEnumParameter<AssemblyExportFileTypeE>>(FILE_TYPE_PARAM_ID).Value;
        SolidQueueBooleanParameter overrideExportSettingsParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERRIDE_EXPORT_SETTINGS_PARAM_ID);
        // Re-enabled at the start of every call so that switching from a type that locks the
        // toggle (such as CGR) back to a configurable type makes it usable again.
        overrideExportSettingsParam.Enabled = true;

        // Captured before the switch may force the toggle off; for those types the id list stays
        // empty, so the captured value cannot make anything visible.
        bool showOverrideExportSettings = overrideExportSettingsParam.Value;

        // Union of every option id this task can show; each one gets an explicit visibility on
        // every call, so options belonging to a previously selected type are hidden again.
        IEnumerable<string> allExportOptionParamIds = ParasolidExportOptionParamIds
                                               .Concat(IgesExportOptionParamIds)
                                               .Concat(StepExportOptionParamIds)
                                               .Concat(IfcExportOptionParamIds)
                                               .Concat(AcisExportOptionParamIds)
                                               .Concat(VrmlExportOptionParamIds)
                                               .Concat(StlExportOptionParamIds)
                                               .Concat(EDrawingExportOptionParamIds)
                                               .Concat(PdfExportOptionParamIds)
                                               .Concat(Pdf3DExportOptionParamIds)
                                               .Concat(PsdExportOptionParamIds)
                                               .Concat(JpgExportOptionParamIds)
                                               .Concat(TifExportOptionParamIds)
                                               .Concat(SolidworksPartExportOptionParamIds);
        // Stays empty for types with no configurable options, which hides every option parameter.
        List<string> currentExportOptionParamIds = new();

        switch (exportType)
        {
            case AssemblyExportFileTypeE.X_T:
            case AssemblyExportFileTypeE.X_B:
                currentExportOptionParamIds = ParasolidExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.IGS:
                currentExportOptionParamIds = IgesExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.STEP_AP203:
            case AssemblyExportFileTypeE.STEP_AP214:
                currentExportOptionParamIds = StepExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.IFC:
                currentExportOptionParamIds = IfcExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.SAT:
                currentExportOptionParamIds = AcisExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.WRL:
                currentExportOptionParamIds = VrmlExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.STL:
                currentExportOptionParamIds = StlExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.EASM:
                currentExportOptionParamIds = EDrawingExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.PDF:
                currentExportOptionParamIds = PdfExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.PDF3D:
                currentExportOptionParamIds = Pdf3DExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.PSD:
            // PNG shares the PSD option set; JPG and TIF further down add their own ids on top of
            // it.
            case AssemblyExportFileTypeE.PNG:
                currentExportOptionParamIds = PsdExportOptionParamIds;
                break;
            case AssemblyExportFileTypeE.SLDPRT:
                currentExportOptionParamIds = SolidworksPartExportOptionParamIds;
                break;
            // These types have no option class in GetTaskExportOptions, so the toggle is cleared
            // and locked; if it stayed on, Execute would log a failure to determine export options
            // and stop.
            case AssemblyExportFileTypeE.XML3D:
            case AssemblyExportFileTypeE.CGR:
            case AssemblyExportFileTypeE.ASM:
            case AssemblyExportFileTypeE.HCG:
            case AssemblyExportFileTypeE.HSF:
            case AssemblyExportFileTypeE.AI:
                overrideExportSettingsParam.Value = false;
                overrideExportSettingsParam.Enabled = false;
                break;
            case AssemblyExportFileTypeE.JPG:
                currentExportOptionParamIds = PsdExportOptionParamIds.Concat(JpgExportOptionParamIds).ToList();
                break;
            case AssemblyExportFileTypeE.TIF:
                currentExportOptionParamIds = PsdExportOptionParamIds.Concat(TifExportOptionParamIds).ToList();
                break;
        }

        // && binds before ||, so this is (application data present and Professional tier or
        // higher) or the license check; for example, Standard tier without a license hides,
        // disables and clears the toggle.
        bool allowOverrideExportSettings = ApplicationData != null && ApplicationData.Tier >= SolidQueueTierE.Professional
                                                                ||
                                                                IsLicensed();

        if (!allowOverrideExportSettings)
        {
            overrideExportSettingsParam.Enabled = false;
            overrideExportSettingsParam.Value = false;
            overrideExportSettingsParam.Visible = false;
        }

        // Example: JPG at Professional tier with the toggle on shows the PSD and JPG ids and hides
        // all others; with the toggle off, every id is hidden.
        foreach (string paramId in allExportOptionParamIds)
        {
            TaskParameters.GetSingleParameter(paramId).Visible = allowOverrideExportSettings && showOverrideExportSettings &&
                                                                 currentExportOptionParamIds.Contains(paramId);
        }
    }


    /// <summary>
    /// Converts the two SLDPRT settings between task parameters and application user preferences;
    /// the parameterless constructor leaves both properties at their defaults, and such an instance
    /// is used to call the GetExportOptions methods, which return filled copies.
    /// </summary>
    protected class SolidWorksPartExportOptions : IExportOptions
    {
        public SolidWorksPartExportOptions()
        { }

        private SolidWorksPartExportOptions(swSaveAsmAsPartOptions_e geometryToSave
                                , bool preserveGeometryReferences)
        {
            this.GeometryToSave = geometryToSave;
            this.PreserveGeometryReferences = preserveGeometryReferences;
        }

        public swSaveAsmAsPartOptions_e GeometryToSave
        {
            get;
        }

        public bool PreserveGeometryReferences
        {
            get;
        }

        public IExportOptions GetExportOptions(ExportAsTask task)
        {
            return new SolidWorksPartExportOptions(
                task.TaskParameters!.GetParameter<SolidQueueComboBoxParameter<swSaveAsmAsPartOptions_e>>(SLDPRT_GEOMETRY_TO_SAVE).Value,
                task.TaskParameters!.GetParameter<SolidQueueBooleanParameter>(SLDPRT_PRESERVE_GEOMETRY_REFERENCES).Value
            );
        }

        /// <summary>
        /// Reads the current application settings, which GetTaskExportOptions keeps for restoring
        /// later. The application stores a save-as-dumb-geometry toggle, so it is negated: toggle
        /// true means references are not preserved.
        /// </summary>
        public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
        {
            return new SolidWorksPartExportOptions(
                (swSaveAsmAsPartOptions_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPartSaveAsAssemblyOption),
                !solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swSaveGeometryAndDatumAxissAsDumbGeometry)
            );
        }

        /// <summary>
        /// Mirrors the reader: the geometry choice is written as its integer value and the preserve
        /// flag is negated back into the dumb geometry toggle, so reading and then setting leaves
        /// the preferences unchanged.
        /// </summary>
        public void SetExportOptions(SolidWorksApplication solidworksApplication)
        {
            solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPartSaveAsAssemblyOption,
                (int)GeometryToSave
            );
            solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swSaveGeometryAndDatumAxissAsDumbGeometry,
                !PreserveGeometryReferences
            );
        }
    }


    /// <summary>
    /// Picks the option class for the export type, returns the values configured on this task, and
    /// passes out through existingOptions the values currently set in the application. Types
    /// without an option class (XML3D, CGR, ASM, HCG, HSF, AI) give null for both.
    /// </summary>
    protected ExportAsTask.IExportOptions GetTaskExportOptions(AssemblyExportFileTypeE exportType,
                                                                      SolidWorksApplication solidworksApplication,
                                                                      out ExportAsTask.IExportOptions existingOptions)
    {
        ExportAsTask.IExportOptions exportOptions;

        switch (exportType)
        {
            case AssemblyExportFileTypeE.SLDPRT:
                exportOptions = new SolidWorksPartExportOptions();
                break;
            case AssemblyExportFileTypeE.EASM:
                exportOptions = new ExportAsTask.EDrawingsExportOptions();
                break;
            case AssemblyExportFileTypeE.X_T:
            case AssemblyExportFileTypeE.X_B:
                exportOptions = new ExportAsTask.ParasolidExportOptions();
                break;
            case AssemblyExportFileTypeE.IGS:
                exportOptions = new ExportAsTask.IGESExportOptions();
                break;
            case AssemblyExportFileTypeE.STEP_AP203:
            case AssemblyExportFileTypeE.STEP_AP214:
                exportOptions = new ExportAsTask.STEPExportOptions();
                break;
            case AssemblyExportFileTypeE.IFC:
                exportOptions = new ExportAsTask.IFCExportOptions();
                break;
            case AssemblyExportFileTypeE.SAT:
                exportOptions = new ExportAsTask.ACISExportOptions();
                break;
            case AssemblyExportFileTypeE.WRL:
                exportOptions = new ExportAsTask.VRMLExportOptions();
                break;
            case AssemblyExportFileTypeE.STL:
                exportOptions = new ExportAsTask.STLExportOptions();
                break;
            case AssemblyExportFileTypeE.PDF:
                exportOptions = new ExportAsTask.PDFExportOptions();
                break;
            case AssemblyExportFileTypeE.PDF3D:
                exportOptions = new ExportAsTask.PDF3DExportOptions();
                break;
            case AssemblyExportFileTypeE.PSD:
            case AssemblyExportFileTypeE.PNG:
                exportOptions = new ExportAsTask.PSDPNGExportOptions();
                break;
            case AssemblyExportFileTypeE.JPG:
                exportOptions = new ExportAsTask.JPGExportOptions();
                break;
            case AssemblyExportFileTypeE.TIF:
                exportOptions = new ExportAsTask.TIFExportOptions();
                break;
            default:
                existingOptions = null;
                return null;
        }

        // Has to run before the caller applies the returned options; otherwise the finally block
        // in Execute would restore the new values instead of the originals.
        existingOptions = exportOptions.GetExportOptions(
            solidworksApplication
        );

        return exportOptions.GetExportOptions(this);
    }

    /// <summary>
    /// Builds and checks the target path, optionally swaps in the task's export settings, saves a
    /// copy of the model in the chosen format, logs the outcome, registers the exported file on
    /// success, and restores any overridden settings.
    /// </summary>
    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        AssemblyExportFileTypeE exportType = TaskParameters.GetParameter<SolidQueueEnumParameter<AssemblyExportFileTypeE>>(FILE_TYPE_PARAM_ID).Value;
        // Worked examples: X_T becomes 'x_t' via ToLower, STEP_AP214 becomes 'step', XML3D becomes
        // '3dxml', giving paths ending in '.x_t', '.step' or '.3dxml'.
        string extension = exportType switch
        {
            AssemblyExportFileTypeE.XML3D => "3dxml",
            AssemblyExportFileTypeE.PDF3D => "pdf",
            AssemblyExportFileTypeE.STEP_AP203 => "step",
            AssemblyExportFileTypeE.STEP_AP214 => "step",
            _ => exportType.ToString().ToLower()
        };
        string saveFileExtensionWithSeperator = "." + extension;
        string savePath;

        // If validation fails, the method returns before any export setting is touched, so nothing
        // needs restoring; no log entry is written at this point.
        if (!ValidateSavePath(SAVE_DIRECTORY_PATH_PARAM_ID,
                              SAVE_FILE_NAME_PARAM_ID,
                              saveFileExtensionWithSeperator,
                              OVERWRITE_PARAM_ID,
                              file.ModelDoc,
                              logger
                              , out savePath
                              , out _
                             ))
        {
            return;
        }

        SolidWorksApplication solidworksApplication = new SolidWorksApplication(file.Sldworks);
        Model model = new Model(file.ModelDoc);

        bool shouldOverrideExportSettings = TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERRIDE_EXPORT_SETTINGS_PARAM_ID).Value;
        // Stays null when not overriding, so the finally block has nothing to restore in that
        // case.
        ExportAsTask.IExportOptions existingOptions = null;

        if (shouldOverrideExportSettings)
        {
            ExportAsTask.IExportOptions exportOptions = GetTaskExportOptions(exportType, solidworksApplication, out existingOptions);
            // Null only for types with no option class; SetExportOptionParameterVisibility forces
            // the toggle off for those types.
            if (exportOptions == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to determine the export options to set"));
                return;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Overwriting system export options to user defined values"));
            // Applied before the try block, so the settings are in place when SaveAs runs; the
            // restore in finally then covers the save and the logging that follows it.
            exportOptions.SetExportOptions(solidworksApplication);
        }
        else
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Exporting with existing system export options"));
        }

        try
        {
            bool result;
            swFileSaveError_e fileSaveError;
            swFileSaveWarning_e fileSaveWarning;

            switch (exportType)
            {
                case AssemblyExportFileTypeE.SLDPRT:
                    result = model.Extension.SaveAs(savePath, out fileSaveError, out fileSaveWarning, swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy);

                    if (result)
                    {
                        result = model.Extension.SaveAs(savePath, out fileSaveError, out fileSaveWarning, swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy);
                    }
                    break;
                case AssemblyExportFileTypeE.X_T:
                case AssemblyExportFileTypeE.X_B:
                case AssemblyExportFileTypeE.IGS:
                case AssemblyExportFileTypeE.STEP_AP203:
                case AssemblyExportFileTypeE.ASM:
                    solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swStepAP, 203);
                    result = model.Extension.SaveAs(
                        savePath,
                        out fileSaveError,
                        out fileSaveWarning,
                        swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy
                    );
                    break;
                case AssemblyExportFileTypeE.STEP_AP214:
                    // The STEP protocol is a global user preference, so AP214 is set immediately
                    // before saving; both STEP variants write a '.step' file.
                    solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swStepAP, 214);
                    result = model.Extension.SaveAs(
                        savePath,
                        out fileSaveError,
                        out fileSaveWarning,
                        swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy
                        );
                    break;
                case AssemblyExportFileTypeE.IFC:
                case AssemblyExportFileTypeE.SAT:
                case AssemblyExportFileTypeE.STL:
                case AssemblyExportFileTypeE.WRL:
                case AssemblyExportFileTypeE.EASM:
                case AssemblyExportFileTypeE.XML3D:
                case AssemblyExportFileTypeE.CGR:
                case AssemblyExportFileTypeE.HCG:
                case AssemblyExportFileTypeE.HSF:
                case AssemblyExportFileTypeE.PSD:
                case AssemblyExportFileTypeE.AI:
                case AssemblyExportFileTypeE.JPG:
                case AssemblyExportFileTypeE.PNG:
                case AssemblyExportFileTypeE.TIF:
                    result = model.Extension.SaveAs(
                        savePath,
                        out fileSaveError,
                        out fileSaveWarning,
                        swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy
                        );
                    break;
                case AssemblyExportFileTypeE.PDF:
                case AssemblyExportFileTypeE.PDF3D:
                    // PDF output needs an export data object: ExportAs3D is set only for PDF3D,
                    // and viewing after saving is turned off. This branch passes only the Silent
                    // option, without Copy.
                    SolidWorksExportPdfData exportData = solidworksApplication.GetExportFileData(swExportDataFileType_e.swExportPdfData);
                    exportData.ExportAs3D = exportType == AssemblyExportFileTypeE.PDF3D;
                    exportData.ViewPdfAfterSaving = false;
                    result = model.Extension.SaveAs(
                        savePath,
                        out fileSaveError,
                        out fileSaveWarning,
                        swSaveAsOptions_e.swSaveAsOptions_Silent,
                        exportData
                        );
                    break;
                // Every enum member has a case above, so this is reached only for a value outside
                // the enum; the return still runs the finally block.
                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Export file type '{exportType}' was not known"));
                    return;
            }

            if (result)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Successfully exported the part as '" + ((Enum)exportType).GetEnumDescription() + "'"));

                // Only successful exports are passed to DocumentManager, together with the source
                // file and this task.
                DocumentManager.RegisterExportFile(savePath, this, file.File, logger);
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to export the part as '" + ((Enum)exportType).GetEnumDescription() + "'"));
            }

            // Checked regardless of result, so a save that succeeded can still log warnings;
            // non-zero codes are expanded into messages by ErrorChecking.
            if (fileSaveError != 0)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Save error(s): " + string.Join(", ", ErrorChecking.GetFileSaveErrorMessages(fileSaveError))));
            }
            if (fileSaveWarning != 0)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Save warning(s): " + string.Join(", ", ErrorChecking.GetFileSaveWarningMessages(fileSaveWarning))));
            }
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            // Restores the settings read before overriding, including when SaveAs throws or the
            // unknown-type branch returns early.
            if (shouldOverrideExportSettings)
            {
                if (existingOptions != null)
                {
                    existingOptions.SetExportOptions(solidworksApplication);
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Reset system export options to original values"));
                }
            }
        }
    }

    /// <summary>
    /// Available at Standard tier and above; overriding export settings also needs Professional
    /// tier or a license, as checked in SetExportOptionParameterVisibility.
    /// </summary>
    public override bool IsIncludedInTier(SolidQueueTierE tier)
    {
        return tier >= SolidQueueTierE.Standard;
    }
}
