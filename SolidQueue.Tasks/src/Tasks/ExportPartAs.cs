/*
 * Exports an open part document to one of 26 formats as a SolidQueue task. The constructor
 * registers a file-type choice and extends the inherited save-file-name template. The visibility
 * method shows or hides the inherited per-format option parameters from the chosen type, the
 * override flag and the license tier. Execute builds the target path, optionally swaps the
 * application's export settings for this task's values, saves a copy in the chosen format, and
 * registers the result. The original settings are captured before the swap and put back in a
 * finally block, so the two calls to SetExportOptions must stay in that order.
 */
using SolidQueue;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using PrivaLor.SolidWorks;
using System.ComponentModel;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Export Part As", "SolidQueue.Tasks.Icons.Save-20x20.png", "Part", "Exports the part to a different format")]
    public class ExportPartAs : ExportAsTask
    {
        public ExportPartAs(IApplicationData applicationData) : base(applicationData)
        {
            // Groups the new file-type parameter under its own category in the task's parameter
            // list.
            string optionsCategory = "Export Options";

            // The default type is STL, so a new task exports STL until the user picks another
            // entry; each enum member's Description is the text the user sees.
            var exportTypeParam = new SolidQueueEnumParameter<PartExportFileTypeE>(FILE_TYPE_PARAM_ID, "Export File Type", "The file type to export", PartExportFileTypeE.STL);
            exportTypeParam.Category = optionsCategory;
            TaskParameters.RegisterParameter(exportTypeParam);
            // SortOrder is set after registration on the same object reference, so it still
            // applies to the registered parameter.
            exportTypeParam.SortOrder = 1;

            // Fetches the file-name parameter registered by the base class and appends to the
            // items already in it. For a configuration named A, the tail of the resulting name
            // becomes " (A)".
            var fileNameParam = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(SAVE_FILE_NAME_PARAM_ID);
            // Items with SpecialVariableE.None carry literal text; the middle item is filled with
            // the active configuration name at run time.
            fileNameParam.Value.Add(new SpecialVariableItem(SpecialVariableE.None, " ("));
            fileNameParam.Value.Add(new SpecialVariableItem(SpecialVariableE.ActiveConfigurationName, ""));
            fileNameParam.Value.Add(new SpecialVariableItem(SpecialVariableE.None, ")"));
        }

        /// <summary>
        /// Members double as the extension source in Execute, where the lower-cased name is used
        /// unless mapped there. A new member needs cases in the three switches below, or it will
        /// fall to the defaults.
        /// </summary>
        public enum PartExportFileTypeE
        {
            [Description("Part Template (*.prtdot)")] PRTDOT,
            [Description("Form Tool (*.sldftp)")] SLDFTP,
            [Description("Parasolid Text (*.x_t)")] X_T,
            [Description("Parasolid Binary (*.x_b)")] X_B,
            [Description("IGES (*.igs)")] IGS,
            [Description("STEP AP203 (*.step)")] STEP_AP203,
            [Description("STEP AP214 (*.step)")] STEP_AP214,
            [Description("IFC (*.ifc)")] IFC,
            [Description("ACIS (*.sat)")] SAT,
            [Description("VDAFS (*.vda)")] VDA,
            [Description("VRML (*.wrl)")] WRL,
            [Description("STL (*.stl)")] STL,
            [Description("eDrawings Part (*.eprt)")] EPRT,
            [Description("3D XML (*.3dxml)")] XML3D,
            [Description("Microsoft XAML (*.xaml)")] XAML,
            [Description("CATIA Graphics (*.cgr)")] CGR,
            [Description("ProE / Creo Part (*.prt)")] PRT,
            [Description("HCG (*.hcg)")] HCG,
            [Description("HOOPS HSF (*.hsf)")] HSF,
            [Description("Adobe Portable Document Format (*.pdf)")] PDF,
            [Description("3D Adobe Portable Document Format (*.pdf)")] PDF3D,
            [Description("Adobe Photoshop Files (*.psd)")] PSD,
            [Description("Adobe Illustrator Files (*.ai)")] AI,
            [Description("JPEG (*.jpg)")] JPG,
            [Description("Portable Network Graphics (*.png)")] PNG,
            [Description("TIF (*.tif)")] TIF,
        }

        /// <summary>
        /// Only part documents are accepted by this task.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocPART };
        public override bool SupportsSolidTask => true;
        /// <summary>
        /// No save is needed afterwards because the export writes a separate file rather than
        /// changing the model.
        /// </summary>
        public override bool RequiresSaveAfterExecution => false;
        public override bool SupportsRunOnAllConfigurations => true;
        protected override void SetExportOptionParameterVisibility()
        {
            // Reads the current file type and override flag so that visibility always reflects the
            // parameters as they stand now.
            PartExportFileTypeE exportType = TaskParameters.GetParameter<SolidQueueEnumParameter<PartExportFileTypeE>>(FILE_TYPE_PARAM_ID).Value;
            var overrideExportOptions = TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERRIDE_EXPORT_SETTINGS_PARAM_ID);
            // Re-enables the override checkbox first, because a previous call may have disabled it
            // for a type without options.
            overrideExportOptions.Enabled = true;
            // The flag is read before the switch may clear it, but types that clear it leave
            // paramsToEnable empty, so their option parameters still end up hidden.
            bool exportVisible = overrideExportOptions.Value;

            // Every option parameter id across all formats is collected so that each one is
            // explicitly shown or hidden, not only those of the chosen type.
            var onVisibleParams = ParasolidExportOptionParamIds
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
                .Concat(TifExportOptionParamIds);
            List<string> paramsToEnable = new List<string>();

            switch (exportType)
            {
                case PartExportFileTypeE.X_T:
                case PartExportFileTypeE.X_B:
                    // Both Parasolid variants share one set of option parameters, as do the two
                    // STEP variants below.
                    paramsToEnable = ParasolidExportOptionParamIds;
                    break;
                case PartExportFileTypeE.IGS:
                    paramsToEnable = IgesExportOptionParamIds;
                    break;
                case PartExportFileTypeE.STEP_AP203:
                case PartExportFileTypeE.STEP_AP214:
                    paramsToEnable = StepExportOptionParamIds;
                    break;
                case PartExportFileTypeE.IFC:
                    paramsToEnable = IfcExportOptionParamIds;
                    break;
                case PartExportFileTypeE.SAT:
                    paramsToEnable = AcisExportOptionParamIds;
                    break;
                case PartExportFileTypeE.WRL:
                    paramsToEnable = VrmlExportOptionParamIds;
                    break;
                case PartExportFileTypeE.STL:
                    paramsToEnable = StlExportOptionParamIds;
                    break;
                case PartExportFileTypeE.EPRT:
                    paramsToEnable = EDrawingExportOptionParamIds;
                    break;
                case PartExportFileTypeE.PDF:
                    paramsToEnable = PdfExportOptionParamIds;
                    break;
                case PartExportFileTypeE.PDF3D:
                    paramsToEnable = Pdf3DExportOptionParamIds;
                    break;
                case PartExportFileTypeE.PSD:
                // PNG reuses the PSD option set, while JPG and TIF below add their own ids on top
                // of that shared set.
                case PartExportFileTypeE.PNG:
                    paramsToEnable = PsdExportOptionParamIds;
                    break;
                case PartExportFileTypeE.JPG:
                    paramsToEnable = PsdExportOptionParamIds.Concat(JpgExportOptionParamIds).ToList();
                    break;
                case PartExportFileTypeE.TIF:
                    paramsToEnable = PsdExportOptionParamIds.Concat(TifExportOptionParamIds).ToList();
                    break;
                case PartExportFileTypeE.PRTDOT:
                case PartExportFileTypeE.SLDFTP:
                case PartExportFileTypeE.VDA:
                case PartExportFileTypeE.XML3D:
                case PartExportFileTypeE.XAML:
                case PartExportFileTypeE.CGR:
                case PartExportFileTypeE.PRT:
                case PartExportFileTypeE.HCG:
                case PartExportFileTypeE.HSF:
                case PartExportFileTypeE.AI:
                    // These types have no option set, so the override is forced off and locked,
                    // and Execute will then keep the application's current settings.
                    overrideExportOptions.Value = false;
                    overrideExportOptions.Enabled = false;
                    break;
            }

            // Overrides are allowed at Professional tier or higher by comparing the enums' integer
            // values, or otherwise when IsLicensed() reports true.
            bool licensed = (int)ApplicationData.Tier >= (int)SolidQueueTierE.Professional || IsLicensed();
            if (!licensed)
            {
                // Without a license the override checkbox is hidden and cleared, so Execute also
                // sees it as false.
                overrideExportOptions.Enabled = false;
                overrideExportOptions.Value = false;
                overrideExportOptions.Visible = false;
            }

            foreach (string paramId in onVisibleParams)
            {
                // A parameter is visible only if all three conditions hold. For example, with STL
                // selected, the override on and a license, only the STL ids show and the Parasolid
                // ids are hidden.
                TaskParameters.GetSingleParameter(paramId).Visible = (licensed && exportVisible && paramsToEnable.Contains(paramId));
            }
        }
        /// <summary>
        /// Returns the options object that holds this task's parameter values, and through
        /// existingOptions a snapshot of the application's current settings for the same format.
        /// Both are null for types without an option class.
        /// </summary>
        protected IExportOptions? GetTaskExportOptions(PartExportFileTypeE exportType, SolidWorksApplication solidworksApplication, out IExportOptions? existingOptions)
        {
            IExportOptions? newExportOptions;

            switch (exportType)
            {
                case PartExportFileTypeE.EPRT:
                    newExportOptions = new ExportAsTask.EDrawingsExportOptions();
                    break;
                case PartExportFileTypeE.X_T:
                case PartExportFileTypeE.X_B:
                    newExportOptions = new ExportAsTask.ParasolidExportOptions();
                    break;
                case PartExportFileTypeE.IGS:
                    newExportOptions = new ExportAsTask.IGESExportOptions();
                    break;
                case PartExportFileTypeE.STEP_AP203:
                case PartExportFileTypeE.STEP_AP214:
                    newExportOptions = new ExportAsTask.STEPExportOptions();
                    break;
                case PartExportFileTypeE.IFC:
                    newExportOptions = new ExportAsTask.IFCExportOptions();
                    break;
                case PartExportFileTypeE.SAT:
                    newExportOptions = new ExportAsTask.ACISExportOptions();
                    break;
                case PartExportFileTypeE.WRL:
                    newExportOptions = new ExportAsTask.VRMLExportOptions();
                    break;
                case PartExportFileTypeE.STL:
                    newExportOptions = new ExportAsTask.STLExportOptions();
                    break;
                case PartExportFileTypeE.PDF:
                    newExportOptions = new ExportAsTask.PDFExportOptions();
                    break;
                case PartExportFileTypeE.PDF3D:
                    newExportOptions = new ExportAsTask.PDF3DExportOptions();
                    break;
                case PartExportFileTypeE.PSD:
                case PartExportFileTypeE.PNG:
                    newExportOptions = new ExportAsTask.PSDPNGExportOptions();
                    break;
                case PartExportFileTypeE.JPG:
                    newExportOptions = new ExportAsTask.JPGExportOptions();
                    break;
                case PartExportFileTypeE.TIF:
                    newExportOptions = new ExportAsTask.TIFExportOptions();
                    break;
                default:
                    // The out parameter must be assigned on every path, so it is set to null
                    // before the early return.
                    existingOptions = null;
                    return null;
            }

            // The snapshot is taken here, before Execute applies the new values, so the finally
            // block can restore what the application had.
            existingOptions = newExportOptions.GetExportOptions(solidworksApplication);
            // Passing this task lets the options object read its values from the task's
            // parameters.
            return newExportOptions.GetExportOptions(this);
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            PartExportFileTypeE exportType = TaskParameters.GetParameter<SolidQueueEnumParameter<PartExportFileTypeE>>(FILE_TYPE_PARAM_ID).Value;

            // Most extensions are the lower-cased member name, for example X_T gives "x_t" and
            // PRTDOT gives "prtdot". XML3D is mapped because its name would give "xml3d", and
            // PDF3D and both STEP variants map to their shared file extensions.
            string extension = exportType switch
            {
                PartExportFileTypeE.XML3D => "3dxml",
                PartExportFileTypeE.PDF3D => "pdf",
                PartExportFileTypeE.STEP_AP203 => "step",
                PartExportFileTypeE.STEP_AP214 => "step",
                _ => exportType.ToString().ToLower(),
            };
            string dot_extension = "." + extension;

            // Builds the full output path from the directory, file-name template, extension and
            // overwrite setting; on false the task stops before touching any settings.
            if (!ValidateSavePath(SAVE_DIRECTORY_PATH_PARAM_ID, SAVE_FILE_NAME_PARAM_ID, dot_extension, OVERWRITE_PARAM_ID, file.ModelDoc, logger, out string path, out ValidateSavePathResultE result))
            {
                return;
            }

            SolidWorksApplication swApp = new SolidWorksApplication(file.Sldworks);
            Model modelDoc = new Model(file.ModelDoc);

            bool overrideOptions = TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERRIDE_EXPORT_SETTINGS_PARAM_ID).Value;
            IExportOptions? existingExportOptions = null;

            if (overrideOptions)
            {
                // Fills existingExportOptions with the snapshot that the finally block uses to
                // restore the settings.
                var exportOptions = GetTaskExportOptions(exportType, swApp, out existingExportOptions);
                if (exportOptions == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to determine the export options to set"));
                    // This return comes before the try block, so no restore runs, and none is
                    // needed because nothing has been changed yet.
                    return;
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Overwriting system export options to user defined values"));
                // Writes the task's values into the application-wide settings, which stay changed
                // until the restore below.
                exportOptions.SetExportOptions(swApp);
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Exporting with existing system export options"));
            }

            try
            {
                bool success;
                swFileSaveError_e saveErrors;
                swFileSaveWarning_e saveWarnings;

                // Every declared enum member is covered by a case, so only a value outside those
                // members reaches the default branch.
                switch (exportType)
                {
                    case PartExportFileTypeE.PRTDOT:
                    case PartExportFileTypeE.SLDFTP:
                    case PartExportFileTypeE.X_T:
                    case PartExportFileTypeE.X_B:
                    case PartExportFileTypeE.IGS:
                    case PartExportFileTypeE.STEP_AP203:
                    case PartExportFileTypeE.PRT:
                        // The application-wide STEP AP preference is set to 203 before these saves
                        // and to 214 in the next case. Because the preference is not reset
                        // afterwards, it persists after the task.
                        swApp.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swStepAP, 203);
                        // Silent suppresses dialogs, and Copy writes the export without changing
                        // the path of the open document.
                        success = modelDoc.Extension.SaveAs(path, out saveErrors, out saveWarnings, swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy);
                        break;
                    case PartExportFileTypeE.STEP_AP214:
                        swApp.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swStepAP, 214);
                        success = modelDoc.Extension.SaveAs(path, out saveErrors, out saveWarnings, swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy);
                        break;
                    case PartExportFileTypeE.IFC:
                    case PartExportFileTypeE.SAT:
                    case PartExportFileTypeE.VDA:
                    case PartExportFileTypeE.WRL:
                    case PartExportFileTypeE.STL:
                    case PartExportFileTypeE.EPRT:
                    case PartExportFileTypeE.XML3D:
                    case PartExportFileTypeE.XAML:
                    case PartExportFileTypeE.CGR:
                    case PartExportFileTypeE.HCG:
                    case PartExportFileTypeE.HSF:
                    case PartExportFileTypeE.PSD:
                    case PartExportFileTypeE.AI:
                    case PartExportFileTypeE.JPG:
                    case PartExportFileTypeE.PNG:
                    case PartExportFileTypeE.TIF:
                        success = modelDoc.Extension.SaveAs(path, out saveErrors, out saveWarnings, swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy);
                        break;
                    case PartExportFileTypeE.PDF:
                    case PartExportFileTypeE.PDF3D:
                        // PDF output goes through the application's PDF export data object, which
                        // selects between 2D and 3D output and is passed to SaveAs.
                        var exportData = swApp.GetExportFileData(swExportDataFileType_e.swExportPdfData);
                        exportData.ExportAs3D = (exportType == PartExportFileTypeE.PDF3D);
                        // Keeps a viewer from opening after each file in an unattended run.
                        exportData.ViewPdfAfterSaving = false;
                        success = modelDoc.Extension.SaveAs(path, out saveErrors, out saveWarnings, swSaveAsOptions_e.swSaveAsOptions_Silent, exportData);
                        break;
                    default:
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Export file type '{exportType}' was not known"));
                        return;
                }

                if (success)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Successfully exported the part as '" + exportType.GetEnumDescription() + "'"));
                    // Only a successful save registers the output file, linking it to this task
                    // and the source file.
                    DocumentManager.RegisterExportFile(path, this, file.File, logger);
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to export the part as '" + exportType.GetEnumDescription() + "'"));
                }

                // Errors and warnings are bit flags reported even when SaveAs succeeded, and each
                // set bit is turned into its own message.
                if (saveErrors != 0)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Save error(s): " + String.Join(", ", ErrorChecking.GetFileSaveErrorMessages(saveErrors))));
                }

                if (saveWarnings != 0)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Save warning(s): " + String.Join(", ", ErrorChecking.GetFileSaveWarningMessages(saveWarnings))));
                }
            }
            catch
            {
                // Rethrows the original exception unchanged, so the finally block still restores
                // the settings before the exception propagates.
                throw;
            }
            finally
            {
                //Reset export options back to what they were before the task was performed
                if (overrideOptions && existingExportOptions != null)
                {
                    // Restores the snapshot even when the save failed or threw, so later tasks see
                    // the application's original export settings.
                    existingExportOptions.SetExportOptions(swApp);
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Reset system export options to original values"));
                }
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Available at Standard tier and every higher tier, by enum order.
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
