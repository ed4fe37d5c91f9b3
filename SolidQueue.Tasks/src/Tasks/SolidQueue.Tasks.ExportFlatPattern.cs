/*
 * Defines a queue task that writes the flat pattern of a sheet metal part to a DXF or DWG file.
 * The constructor registers the output folder, file name, file type and overwrite flag, plus a
 * group of export option checkboxes in which Geometry enables or disables three of the others.
 * Execute maps the file type to an extension and stops with a warning if the part has no sheet
 * metal solid body; otherwise it hands over to ExportActiveConfiguration. That method collects
 * FlatPattern features, builds and validates the output paths, creates the folder and picks an
 * alignment for a single pattern. It then exports using options from GetSheetMetalOptions and
 * registers the written files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Geo.NET.Geometry;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Export Flat Pattern",
        "SolidQueue.Tasks.Icons.DXFFlatPattern-20x20.png",
        "Part", "Exports a sheet metal part as a flat pattern in DXF or DWG format (in the active configuration).", "")]
    public class ExportFlatPattern : SolidQueueTask
    {
        private const string _saveDirectoryPathParamId = "SaveFolder";
        private const string _saveFileNameParamId = "SaveFileName";
        private const string _saveFileTypeParamId = "SaveType";
        private const string _overwriteParamId = "Overwrite";
        private const string _exportGeometryParamId = "ExportGeometry";
        private const string _exportHiddenEdgesParamId = "ExportHiddenEdges";
        private const string _exportBendLinesParamId = "ExportBendLines";
        private const string _exportSketchesParamId = "ExportSketches";
        private const string _exportLibraryFeaturesParamId = "ExportLibraryFeatures";
        private const string _exportFormingToolsParamId = "ExportFormingTools";
        private const string _exportBoundingBoxParamId = "ExportBoundingBox";

        public ExportFlatPattern() : base(null)
        {
            // The default folder is the processed file's own folder, given as a special variable
            // that is evaluated for each file.
            TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(
                _saveDirectoryPathParamId,
                "Export Folder",
                "The folder to export the file to",
                null, null, new List<SpecialVariableItem>
                {
                    new SpecialVariableItem(SpecialVariableE.FileDirectory, string.Empty),
                }));

            // The default name is the source file name followed by a unique number in brackets,
            // for example a name of the form "Name (n)".
            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(
                _saveFileNameParamId,
                "Export File Name",
                "The file name to export the file as - will automatically be prefixed with the flat pattern feature name for multi bodies, in such cases the unique number special variable does not guarantee a unique file path",
                null, new List<SpecialVariableItem>
                {
                    new SpecialVariableItem(SpecialVariableE.FileName, string.Empty),
                    new SpecialVariableItem(SpecialVariableE.None, " ("),
                    new SpecialVariableItem(SpecialVariableE.UniqueNumber, string.Empty),
                    new SpecialVariableItem(SpecialVariableE.None, ")"),
                })
            {
                AllowUniqueNumber = true
            });

            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SaveTypeE>(
                _saveFileTypeParamId,
                "Export File Type",
                "The type of file to export",
                SaveTypeE.Dxf));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                _overwriteParamId,
                _overwriteParamId,
                "If checked then any existing file will be overwritten",
                false));

            // All seven option checkboxes share this category, so they appear grouped together.
            var optionsCategory = "Export Options";

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_exportGeometryParamId, "Geometry", 
                "Export flat-pattern geometry", 
                true) { Category = optionsCategory });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_exportHiddenEdgesParamId, "Hidden Edges", 
                "Include hidden edges", 
                false) { Category = optionsCategory });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_exportBendLinesParamId, "Bend Lines", 
                "Export bend lines", 
                false) { Category = optionsCategory });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_exportSketchesParamId, "Sketches", 
                "Include sketches", 
                false) { Category = optionsCategory });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_exportLibraryFeaturesParamId, "Library Features", 
                "Export library features", 
                false) { Category = optionsCategory });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_exportFormingToolsParamId, "Forming Tools", 
                "Export forming tools", 
                false) { Category = optionsCategory });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_exportBoundingBoxParamId, "Bounding Box", 
                "Export bounding box", 
                false) { Category = optionsCategory });

            // Geometry is fetched as the concrete boolean type because the handler reads its
            // Value. The three dependants only have their Enabled flag set, so the interface type
            // is enough for them.
            SolidQueueBooleanParameter exportGeometryParam = TaskParameters
                .GetParameter<SolidQueueBooleanParameter>(_exportGeometryParamId);

            ISolidQueueParameter exportHiddenEdgesParam = TaskParameters
                .GetParameter<SolidQueueBooleanParameter>(_exportHiddenEdgesParamId);

            ISolidQueueParameter exportLibraryFeaturesParam = TaskParameters
                .GetParameter<SolidQueueBooleanParameter>(_exportLibraryFeaturesParamId);

            ISolidQueueParameter exportFormingToolsParam = TaskParameters
                .GetParameter<SolidQueueBooleanParameter>(_exportFormingToolsParamId);

            // Unchecking Geometry disables hidden edges, library features and forming tools, while
            // bend lines, sketches and bounding box stay independent. Because GetSheetMetalOptions
            // honours Enabled, a disabled box is left out of the export even if it is still
            // checked.
            exportGeometryParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    exportHiddenEdgesParam.Enabled = exportGeometryParam.Value;
                    exportLibraryFeaturesParam.Enabled = exportGeometryParam.Value;
                    exportFormingToolsParam.Enabled = exportGeometryParam.Value;
                }
            };
        }

        private enum SaveTypeE
        {
            [Description("DXF")]
            Dxf,

            [Description("DWG")]
            Dwg
        }

        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes
        {
            get => new List<SolidWorks.Interop.swconst.swDocumentTypes_e>
            {
                SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART
            };
        }

        public override bool SupportsSolidTask => true;

        public override bool RequiresSaveAfterExecution
        {
            get => false;
        }

        /// <summary>
        /// ExportActiveConfiguration works on whichever configuration is active when it runs.
        /// </summary>
        public override bool SupportsRunOnAllConfigurations
        {
            get => true;
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // The default branch catches any SaveTypeE value other than the two named members,
            // such as an out-of-range integer cast; it logs an error and exports nothing.
            SaveTypeE saveType = TaskParameters.GetSingleParameter(_saveFileTypeParamId).GetValue<SaveTypeE>();

            string fileExtension;
            switch (saveType)
            {
                case SaveTypeE.Dxf:
                    fileExtension = ".dxf";
                    break;
                case SaveTypeE.Dwg:
                    fileExtension = ".dwg";
                    break;
                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The file save type '{saveType}' was not recognised"));
                    return;
            }

            PrivaLor.SolidWorks.Part part = new PrivaLor.SolidWorks.Model(file.ModelDoc).AsPart();

            // One sheet metal solid body is enough to go on; a part with none is reported as a
            // warning, not an error.
            if (!part.GetBodies(SolidWorks.Interop.swconst.swBodyType_e.swSolidBody, true).Any(b => b.IsSheetMetal()))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "This part does not contain any sheet metal bodies"));
                return;
            }

            ExportActiveConfiguration(part, file.File, fileExtension, logger);
        }

        private void ExportActiveConfiguration(PrivaLor.SolidWorks.Part part, IFile file, string fileExtension, IReportLogger logger)
        {
            // Special variables are resolved once from the model and reused for both the full file
            // path and the folder path below.
            var specialVariables = SpecialVariables.GetSpecialVariables(part.Model.COMObject, logger);

            SolidQueueSpecialVariableParameter saveDirectoryPathParam = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(
                _saveDirectoryPathParamId);
            bool overwrite = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_overwriteParamId).Value;

            var flatPatterns = new List<PrivaLor.SolidWorks.ModelFeature>();
            // This walks the feature tree from the first feature through GetNextFeature until
            // null. It keeps features whose type name is FlatPattern in any letter case, and their
            // count decides single-body or multi-body handling below.
            for (PrivaLor.SolidWorks.ModelFeature feature = part.FirstFeature(); feature != null; feature = feature.GetNextFeature())
            {
                if (feature.GetFeatureTypeName().Equals("FlatPattern", StringComparison.OrdinalIgnoreCase))
                    flatPatterns.Add(feature);
            }

            if (!flatPatterns.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No flat pattern features were identified for export"));
                return;
            }

            // The path is built from the folder and file name parameters with the chosen
            // extension. In the multi-body case only its file name part is reused.
            var filePath = GetFilePath
            (
                _saveDirectoryPathParamId,
                _saveFileNameParamId,
                fileExtension,
                specialVariables
            );
            var fileName = Path.GetFileName(filePath);

            // The folder is evaluated on its own because it is needed for combining multi-body
            // paths and for creating the directory.
            string evaluatedDirectoryPath = saveDirectoryPathParam.GetEvaluatedString(specialVariables);

            List<string> exportedFilePaths = new List<string>();

            bool multiBody = flatPatterns.Count > 1;

            ValidateSavePathResultE validateResult = default;

            if (multiBody)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"A total of {flatPatterns.Count} flat patterns were identified for export"));

                // This keeps the text from the last "- " onward, minus the dash. For example,
                // "Bracket - Part.dxf" becomes " Part.dxf", and a name without "- " such as
                // "Bracket.dxf" becomes " Bracket.dxf". Both start with a space to follow the dash
                // added below.
                if(fileName.Contains("- "))
                    fileName = fileName.Substring(fileName.LastIndexOf("- ") + 1);
                else
                    fileName = $" {fileName}";

                foreach (PrivaLor.SolidWorks.ModelFeature flatPattern in flatPatterns)
                {
                    // Each feature gets its own file, for example "Flat-Pattern1 - Part.dxf" from
                    // the name above, so names differ only by feature name and the unique number
                    // does not separate them.
                    var exportFilePath = Path.Combine(evaluatedDirectoryPath, $"{flatPattern.Name} -{fileName}");

                    exportedFilePaths.Add(exportFilePath);

                    // Any rejected path ends the whole method before the export call, so nothing
                    // is written unless every target passes.
                    if (!ValidateSavePath(ref exportFilePath, overwrite, logger, out validateResult))
                        return;
                }
            }
            else
            {
                // For a single pattern the full path from GetFilePath is validated and may be
                // updated through ref before it is used in the export.
                if (!ValidateSavePath(ref filePath, overwrite, logger, out validateResult))
                    return;
            }

            // The folder is created only after all validation has passed, so a rejected export
            // leaves no new directory behind.
            if (!Directory.Exists(evaluatedDirectoryPath))
            {
                Directory.CreateDirectory(evaluatedDirectoryPath);
            }

            // Options and alignment are both prepared before the single export call, which serves
            // DXF and DWG alike; only the extension chosen in Execute differs.
            var sheetMetalOptions = GetSheetMetalOptions();

            CoordinateSystem3D exportCoordinateSystem = null;
            // Alignment is worked out only for a single flat pattern; with several patterns the
            // alignment stays null.
            if (!multiBody)
            {
                // The flat pattern definition's fixed face supplies the normal that the exported
                // view is aligned to.
                var flatPatternFace = new PrivaLor.SolidWorks.ModelFace((SolidWorks.Interop.sldworks.Face2)flatPatterns.Single().GetDefinition<SolidWorks.Interop.sldworks.FlatPatternFeatureData>().FixedFace2);
                var flatPatternFaceNormal = flatPatternFace.Normal;

                try
                {
                    // If the global Y axis lies in the face plane, it becomes the Y direction with
                    // the face normal as Z; otherwise the X axis is tried the same way. If neither
                    // is perpendicular, or construction throws, exportCoordinateSystem stays null
                    // and is passed as null.
                    if (Vector3D.YAxis.IsPerpendicularTo(flatPatternFaceNormal))
                    {
                        exportCoordinateSystem = CoordinateSystem3D.CreateFromYZ(Point3D.Origin, Vector3D.YAxis, flatPatternFaceNormal);
                    }
                    else if (Vector3D.XAxis.IsPerpendicularTo(flatPatternFaceNormal))
                    {
                        exportCoordinateSystem = CoordinateSystem3D.CreateFromXZ(Point3D.Origin, Vector3D.XAxis, flatPatternFaceNormal);
                    }
                }
                catch (Exception ) { }
            }

            // The options come from the enabled checkboxes.
            if (part.ExportToDWG(filePath, SolidWorks.Interop.swconst.swExportToDWG_e.swExportToDWG_ExportSheetMetal,
                sheetMetalOptions, alignment: exportCoordinateSystem))
            {
                // On success, each collected path is logged in one entry and registered as an
                // export of the source file.
                if (multiBody)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
                        "Successfully exported flat patterns:" + Environment.NewLine +
                        string.Join(Environment.NewLine, exportedFilePaths)));

                    foreach (var exportedFilePath in exportedFilePaths)
                        DocumentManager.RegisterExportFile(exportedFilePath, this, file, logger);
                }
                else
                {
                    // The single case reports and registers the validated filePath.
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully exported flat pattern '{filePath}'"));
                    DocumentManager.RegisterExportFile(filePath, this, file, logger);
                }
            }
            else
            {
                // A failure is reported once for the whole call, with a plural wording when there
                // are several patterns, and no file is registered.
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to export flat pattern" + (multiBody ? "s" : "")));
            }
        }

        /// <summary>
        /// Builds the export flags from the current checkbox states and is read fresh on every
        /// export.
        /// </summary>
        private PrivaLor.SolidWorks.SheetMetalOptionsE GetSheetMetalOptions()
        {
            var exportGeometryControl = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_exportGeometryParamId);
            var exportHiddenEdgesControl = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_exportHiddenEdgesParamId);
            var exportBendLinesControl = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_exportBendLinesParamId);
            var exportSketchesControl = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_exportSketchesParamId);
            var exportLibraryFeaturesControl = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_exportLibraryFeaturesParamId);
            var exportFormingToolsControl = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_exportFormingToolsParamId);
            var exportBoundingBoxControl = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_exportBoundingBoxParamId);

            // Geometry is read from Value alone, since no handler disables it.
            bool exportGeometry = exportGeometryControl.Value;
            // Every other option counts only when its box is both enabled and checked. A box
            // disabled by unchecking Geometry therefore drops out regardless of its own value.
            bool exportHiddenEdges = exportHiddenEdgesControl.Enabled && exportHiddenEdgesControl.Value;
            bool exportBendLines = exportBendLinesControl.Enabled && exportBendLinesControl.Value;
            bool exportSketches = exportSketchesControl.Enabled && exportSketchesControl.Value;
            bool exportLibraryFeatures = exportLibraryFeaturesControl.Enabled && exportLibraryFeaturesControl.Value;
            bool exportFormingTools = exportFormingToolsControl.Enabled && exportFormingToolsControl.Value;
            bool exportBoundingBox = exportBoundingBoxControl.Enabled && exportBoundingBoxControl.Value;

            // This starts from the zero value and ORs in one flag per chosen option. For example,
            // Geometry plus Bend Lines gives Geometry | BendLines, and with nothing chosen the
            // zero value is returned.
            PrivaLor.SolidWorks.SheetMetalOptionsE optionsValue = default;
            if (exportGeometry)
                optionsValue |= PrivaLor.SolidWorks.SheetMetalOptionsE.Geometry;
            if (exportHiddenEdges)
                optionsValue |= PrivaLor.SolidWorks.SheetMetalOptionsE.HiddenEdges;
            if (exportBendLines)
                optionsValue |= PrivaLor.SolidWorks.SheetMetalOptionsE.BendLines;
            if (exportSketches)
                optionsValue |= PrivaLor.SolidWorks.SheetMetalOptionsE.Sketches;
            if (exportLibraryFeatures)
                optionsValue |= PrivaLor.SolidWorks.SheetMetalOptionsE.LibraryFeatures;
            if (exportFormingTools)
                optionsValue |= PrivaLor.SolidWorks.SheetMetalOptionsE.FormingTools;
            if (exportBoundingBox)
                optionsValue |= PrivaLor.SolidWorks.SheetMetalOptionsE.BoundingBox;

            return optionsValue;
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // The task is offered for any tier whose enum value is Standard or higher.
            return tier >= SolidQueueTierE.Standard;
        }
        
        public override bool IsLicensed()
        {
            // This blocks on the asynchronous licence check through Result. The task counts as
            // licensed when a licence file comes back for this product id.
            return new PrivaLor.Licensing.Client.ApplicationLicensing().IsFixedProductLicensedAsync("SolidQueue-ExportFlatPattern").Result.LicenseFile != null;
        }
    }
}
