/*
 * Renders the open part or assembly to an image file with the PhotoView 360 ray tracer. The
 * constructor registers seven parameters (folder, file name, overwrite, format, height, width and
 * quality) under the ID constants, and Execute reads each one back by the same ID. Execute expands
 * the folder and name templates for the processed file and builds the output path with
 * GetFileExtension. It skips the file if the image already exists and overwrite is off. It then
 * loads the add-in, configures the renderer, renders, registers the output and closes the render
 * windows. Each failure along the way is logged and ends the run for that file.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System.IO;
using ErrorChecking = PrivaLor.SolidWorks.ErrorChecking;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Renders the active model to an image file with the PhotoView 360 ray tracer, using the
    /// chosen format, size and quality.
    /// </summary>
    [SolidQueueTask("Render Model",
        "SolidQueue.Tasks.Icons.RenderModel-20x20.png",
        "Visual",
        "Renders a model using PhotoView 360. This requires the PhotoView 360 to be included in the SolidWorks package")]
    public class RenderModelPhotoView360 : SolidQueueTask
    {
        /// <summary>
        /// Each ID is both the key the constructor registers a parameter under and the key Execute
        /// looks it up by, so the two uses must stay identical.
        /// </summary>
        internal const string DIRECTORY_PARAM_ID = "SaveFolder";
        internal const string FILE_NAME_PARAM_ID = "FileName";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";
        internal const string IMAGE_HEIGHT_PARAM_ID = "ImageHeight";
        internal const string IMAGE_WIDTH_PARAM_ID = "ImageWidth";
        internal const string IMAGE_FORMAT_PARAM_ID = "ImageFormat";
        internal const string RENDER_QUALITY_PARAM_ID = "RenderQuality";

        /// <summary>
        /// The labels shown in the combo box must agree with the extensions returned by
        /// GetFileExtension, since that method decides the actual file name.
        /// </summary>
        internal readonly List<ComboBoxSourceData<swRayTraceRenderImageFormat_e>> ImageFormatSourceData = new List<ComboBoxSourceData<swRayTraceRenderImageFormat_e>>()
        {
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatFlexibleFramebufferFile, "Flexible Precision (*.flx)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatxHDR, "Radiance High Dynamic Range (*.hdr)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatJPEG, "JPEG (*.jpg)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatJPEG2000, "JPEG 2000 (*.jpg)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatJPEG2000_16bit, "JPEG 2000 16-bit (*.jpg)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatJPEG2000_16bitLossless, "JPEG 2000 16-bit Lossless (*.jpg)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatOpenEXRHalf16bit, "OpenEXR Half 16-bit (*.exr)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatOpenEXRFlat32bit, "OpenEXR Flat 32-bit (*.exr)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatOpenEXRTiledHalf16bit, "OpenEXR Tiled Half 16-bit (*.exr)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatOpenEXRTiledFlat32bit, "OpenEXR Tiled Flat 32-bit (*.exr)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatPNG, "Portable Network Graphic (*.png)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatPNG16bit, "16-bit Portable Network Graphic (*.png)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatSGI, "SGI RGB (*.sgi)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatTarga, "Targa (*.tga)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatTIFF, "Tagged Image File Format (*.tif)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatTIFF16bit, "16-bit Tagged Image File Format (*.tif)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatTIFF16bitUncompressed, "16-bit uncompressed Tagged Image File format (*.tif)"),
            new ComboBoxSourceData<swRayTraceRenderImageFormat_e>(swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatWindowsBMP, "Windows Bitmap (*.bmp)"),
        };

        /// <summary>
        /// These are the quality levels offered to the user. The chosen one becomes only the final
        /// render quality, while the preview quality is set separately in Execute.
        /// </summary>
        internal readonly List<ComboBoxSourceData<swRayTraceRenderQuality_e>> RenderQualitySourceData = new List<ComboBoxSourceData<swRayTraceRenderQuality_e>>()
        {
            new ComboBoxSourceData<swRayTraceRenderQuality_e>(swRayTraceRenderQuality_e.swRayTraceRenderQualityGood, "Good"),
            new ComboBoxSourceData<swRayTraceRenderQuality_e>(swRayTraceRenderQuality_e.swRayTraceRenderQualityBetter, "Better"),
            new ComboBoxSourceData<swRayTraceRenderQuality_e>(swRayTraceRenderQuality_e.swRayTraceRenderQualityBest, "Best"),
            new ComboBoxSourceData<swRayTraceRenderQuality_e>(swRayTraceRenderQuality_e.swRayTraceRenderQualityMax, "Maximum"),
        };

        /// <summary>
        /// The constructor only registers parameters and touches no document. Values are resolved
        /// per file later, when Execute evaluates them.
        /// </summary>
        public RenderModelPhotoView360() : base(null)
        {
            // The default folder is a single FileDirectory token with an empty argument. It stays
            // unresolved until Execute evaluates it against the current file's special variables.
            TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(
                    DIRECTORY_PARAM_ID,
                    "Export Folder",
                    "The folder in which to save the rendered image",
                    defaultDirectory: new List<SpecialVariableItem>()
                    {
                        new SpecialVariableItem(SpecialVariableE.FileDirectory, string.Empty)
                    })
                );

            // The default name is a single FileName token. If a template expands to blank text,
            // Execute logs an error and renders nothing.
            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(
                    FILE_NAME_PARAM_ID,
                    "Export File Name",
                    "The file name to use for the rendered image (do not include the file extension)",
                    defaultValue: new List<SpecialVariableItem>()
                    {
                        new SpecialVariableItem(SpecialVariableE.FileName, string.Empty)
                    })
                );

            // Defaults to false, so an existing image at the output path causes the file to be
            // skipped unless the user opts in.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                  OVERWRITE_PARAM_ID,
                  OVERWRITE_PARAM_ID,
                  "Overwrites an existing file",
                  false));

            // Only the four render parameters below get this category. The folder, name and
            // overwrite parameters above are registered without one.
            const string RENDER_SETTINGS_CATEGORY = "Render Settings";
            // The defaults give a PNG at 1080 x 720 with "Better" quality. Height and width step
            // by 10 and stay within 1 to int.MaxValue.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swRayTraceRenderImageFormat_e>(
                    IMAGE_FORMAT_PARAM_ID,
                    "Image Format",
                    "The file format of the image",
                    ImageFormatSourceData,
                    defaultValue: swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatPNG)
                { Category = RENDER_SETTINGS_CATEGORY });

            // Height and width go to the renderer unchanged, so this range of 1 to int.MaxValue is
            // the only bound the code puts on them.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<int>(
                    IMAGE_HEIGHT_PARAM_ID,
                    "Image Height",
                    "The height of the image in pixels",
                    1,
                    int.MaxValue,
                    10,
                    720)
                { Category = RENDER_SETTINGS_CATEGORY });

            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<int>(
                    IMAGE_WIDTH_PARAM_ID,
                    "Image Width",
                    "The width of the image in pixels",
                    1,
                    int.MaxValue,
                    10,
                    1080)
                { Category = RENDER_SETTINGS_CATEGORY });

            // The selected value is copied to FinalRenderQuality in Execute. It has no effect on
            // the preview quality.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swRayTraceRenderQuality_e>(
                    RENDER_QUALITY_PARAM_ID,
                    "Render Quality",
                    "The quality of the render",
                    RenderQualitySourceData,
                    defaultValue: swRayTraceRenderQuality_e.swRayTraceRenderQualityBetter)
                { Category = RENDER_SETTINGS_CATEGORY });
        }

        // As defined in 'https://help.solidworks.com/legacy/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.rayttracerenderoptions~imageformat_1.html'
        private string GetFileExtension(swRayTraceRenderImageFormat_e imageFormat)
        {
            // Several encodings share one extension. For example, all JPEG 2000 variants write
            // ".jpg" and all OpenEXR variants write ".exr".
            switch (imageFormat)
            {
                // These cases cover the same eighteen formats as ImageFormatSourceData, so any
                // format picked from the combo box yields a non-empty extension. A format added to
                // that list also needs a case here.
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatFlexibleFramebufferFile: return ".flx";
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatTarga: return ".tga";
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatWindowsBMP: return ".bmp";
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatxHDR: return ".hdr";
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatJPEG:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatJPEG2000:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatJPEG2000_16bit:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatJPEG2000_16bitLossless: return ".jpg";
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatPNG:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatPNG16bit: return ".png";
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatSGI: return ".sgi";
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatTIFF:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatTIFF16bit:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatTIFF16bitUncompressed: return ".tif";
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatOpenEXRHalf16bit:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatOpenEXRFlat32bit:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatOpenEXRTiledHalf16bit:
                case swRayTraceRenderImageFormat_e.swRayTraceRenderImageFormatOpenEXRTiledFlat32bit: return ".exr";
            }

            // A format not listed above yields no extension, so the file is written under the bare
            // file name.
            return string.Empty;
        }

        /// <summary>
        /// Only parts and assemblies are listed, so this task declares no support for drawings.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>()
        {
            swDocumentTypes_e.swDocASSEMBLY,
            swDocumentTypes_e.swDocPART
        };

        /// <summary>
        /// Execute writes only the image file and makes no edits to the model, so no save is
        /// requested afterwards.
        /// </summary>
        public override bool RequiresSaveAfterExecution => false;

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// The checks come in a fixed order: the names, then the existing file, then the add-in
        /// load, then the renderer. Each failed check logs an entry and returns before any later
        /// step runs.
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // The special variables are computed once from the model. The same set is then used to
            // evaluate both the folder and the file name templates.
            var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

            // The folder parameter is read as a special-variable parameter so that tokens such as
            // the source folder are expanded for this file.
            var saveFolderParam =
                (SolidQueueSpecialVariableParameter)TaskParameters.GetParameter<SolidQueueFolderBrowserParameter>(DIRECTORY_PARAM_ID);

            // For example, a folder default of one FileDirectory token evaluates to that file's
            // folder. A template that resolves to nothing gives an empty string, which the check
            // below rejects.
            var saveFolder = saveFolderParam.GetEvaluatedString(specialVariables);

            var fileNameParam = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(FILE_NAME_PARAM_ID);

            var fileName = fileNameParam.GetEvaluatedString(specialVariables);

            // Both names are checked only after evaluation, since a template can expand to an
            // empty string.
            if (string.IsNullOrWhiteSpace(saveFolder))
            {
                // Returning here leaves nothing on disk and loads no add-in. The same holds for
                // the file name check below.
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No save folder was specified."));
                return;
            }
            if (string.IsNullOrWhiteSpace(fileName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No file name was specified"));
                return;
            }

            // The format is read once here and used twice: for the output extension and for
            // renderOptions.ImageFormat. This keeps the file name and the encoding consistent.
            var imageFormat = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swRayTraceRenderImageFormat_e>>(IMAGE_FORMAT_PARAM_ID).Value;

            var fileExtension = GetFileExtension(imageFormat);

            // The extension is appended here, which is why the file name parameter must not
            // include one. For example, "Part1" with PNG gives "Part1.png".
            var exportPath = Path.Combine(saveFolder, fileName + fileExtension);

            // The flag is read here because it matters only when the target file already exists.
            var overwrite = TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERWRITE_PARAM_ID).Value;

            // The existence check runs before the add-in is loaded, so skipped files cost no
            // render setup.
            if (File.Exists(exportPath))
            {
                // With overwrite on, the run continues to the render and records a warning that
                // names the path.
                if (overwrite)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"File will be overwritten: '{exportPath}'"));
                }
                else
                {
                    // A skip because of an existing file is logged as Information rather than
                    // Error. This separates it from real failures in the report.
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"File exists and overwrite is unchecked so the render will not be processed: '{exportPath}'"));
                    return;
                }
            }

            // Both sizes are read just before loading the add-in. They are assigned to the
            // renderer options only after a renderer has been obtained.
            var imageHeight = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<int>>(IMAGE_HEIGHT_PARAM_ID).Value;
            var imageWidth = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<int>>(IMAGE_WIDTH_PARAM_ID).Value;

            var renderQuality = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swRayTraceRenderQuality_e>>(RENDER_QUALITY_PARAM_ID).Value;

            // The wrapper is built from the processing file's application object. It serves both
            // the add-in load and the renderer lookup that follows.
            var swApplication = new SolidWorksApplication(file.Sldworks);

            // Both a fresh load and an add-in that was already loaded count as success. Any other
            // result is reported and ends the task.
            var loadAddinResult = swApplication.LoadAddIn("PhotoView 360");

            // Only the two success results reach the render. Every other load result falls to the
            // default branch, which loads no renderer and creates no folder.
            switch (loadAddinResult)
            {
                case swLoadAddinError_e.swLoadAddinError_NoError:
                case swLoadAddinError_e.swApplicationAlreadyLoaded:

                    // The renderer is requested by the PhotoView 360 type, the same add-in that
                    // was just loaded.
                    var rayTraceRenderer = swApplication.GetRayTraceRenderer(swRendererType_e.swRtRendererPhotoView360);
                    // A successful load does not guarantee a renderer, so a null renderer is
                    // treated as a failure.
                    if (rayTraceRenderer == null)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to communicate with PhotoView 360, although SolidWorks reported that it was loaded"));
                        return;
                    }

                    // The four user settings and the fixed preview quality are all assigned to
                    // this options object before RenderToFile is called.
                    var renderOptions = rayTraceRenderer.RayTraceRendererOptions;

                    renderOptions.ImageHeight = imageHeight;
                    renderOptions.ImageWidth = imageWidth;
                    renderOptions.ImageFormat = imageFormat;
                    renderOptions.FinalRenderQuality = renderQuality;
                    // Only the final quality comes from the user; the preview is fixed at the
                    // lowest level.
                    renderOptions.PreviewRenderQuality = swRayTraceRenderQuality_e.swRayTraceRenderQualityGood;

                    // The folder is created only after the renderer is ready, so a failed load
                    // leaves no empty folder behind.
                    if (!Directory.Exists(saveFolder))
                    {
                        Directory.CreateDirectory(saveFolder);
                    }

                    const int TIMEOUT_IN_MS = 0; // This value calls the API's method for single-thred applications
                    const int STATUS = 0; // This value calls the API's method for single-thred applications
                    // The boolean result of RenderToFile alone decides between an error entry and
                    // the success path, which logs and registers the export.
                    if (!rayTraceRenderer.RenderToFile(exportPath, TIMEOUT_IN_MS, STATUS))
                    {
                        // On failure the output is not registered, but the close step below still
                        // runs.
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to render the image to '{exportPath}'"));
                    }
                    else
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully rendered the image to '{exportPath}'"));
                        // Only a successful render registers the output file with the document
                        // manager.
                        DocumentManager.RegisterExportFile(exportPath, this, file.File, logger);
                    }

                    // The render windows are closed after both success and failure, and a failed
                    // close is logged as a separate error.
                    if (!rayTraceRenderer.CloseRayTraceRender())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to close the render window(s)"));
                    }

                    // Once the render windows are closed, Execute has no more work for this file.
                    break;

                default:
                    // The message includes the text that ErrorChecking.GetLoadAddinError returns
                    // for the load result, so the report shows why the load failed.
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to load PhotoView 360 add-in. Error message: " + ErrorChecking.GetLoadAddinError(loadAddinResult)));
                    break;
            }
        }

        /// <summary>
        /// The task is gated by enum ordering, so any tier whose value is at least Professional
        /// includes it.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;
    }
}
