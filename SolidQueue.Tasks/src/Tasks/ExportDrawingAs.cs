/*
 * Saves an open drawing as another file type (detached drawing, DXF, DWG, eDrawings, PDF, PSD, AI,
 * JPG, PNG or TIF) into a folder and file name taken from task parameters. The constructor
 * registers every parameter. RegisterParameterEvents then ties changes of the file type and of the
 * override switch to SetExportOptionParameterVisibility, which shows only the option group for the
 * chosen format. At run time Execute validates the target path and, if the override is on,
 * snapshots the application's export user preferences through an IExportOptions implementation and
 * writes the task's values in their place. It then saves the document and restores the snapshot in
 * a finally block. Each nested IExportOptions class maps one group of task parameters to and from
 * the matching SOLIDWORKS user preferences.
 */
using PrivaLor.Licensing.Client;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Exports a drawing as a DXF, DWG or PDF
    /// </summary>
    [SolidQueueTask(
        name : "Export Drawing As",
        image : "SolidQueue.Tasks.Icons.Save-20x20.png",
        category : "Drawing",
        description : "Exports the drawing to a different format" )]
    public partial class ExportDrawingAs : SolidQueueTask
    {
        #region Enums

        /// <summary>
        /// The available drawing file types that a model can be exported to
        /// </summary>
        public enum DrawingExportFileTypeE
        {
            /// <summary>
            /// Each Description text is what GetEnumDescription returns for the success and failure
            /// log lines in Execute. Every member name except DetachedDrawing is lowercased to
            /// become the output file extension there, so renaming a member changes the extension
            /// of the file written: PDF gives .pdf, but a member named AdobePdf would give
            /// .adobepdf.
            /// </summary>
            [Description("Detached Drawing (*.slddrw)")]
            DetachedDrawing,

            /// <summary>
            /// DXF and DWG share DXFDWGExportOptions and the same visible parameter group; only the
            /// extension that Execute builds from the member name tells the two saves apart.
            /// </summary>
            [Description("Dxf (*.dxf)")]
            DXF,

            [Description("Dwg (*.dwg)")]
            DWG,

            /// <summary>
            /// EDRW options go through EDrawingsExportOptions; the save call itself passes no
            /// export data object for this type.
            /// </summary>
            [Description("eDrawings (*.edrw)")]
            EDRW,

            /// <summary>
            /// PDF is the task's default file type and the only type whose save passes an export
            /// data object, which carries the sheet selection.
            /// </summary>
            [Description("Adobe Portable Document Format (*.pdf)")]
            PDF,

            /// <summary>
            /// PSD and PNG share PSDPNGExportOptions, whose nine image fields JPG and TIF inherit
            /// and extend.
            /// </summary>
            [Description("Adobe Photoshop Files (*.psd)")]
            PSD,

            /// <summary>
            /// AI has no option class: GetTaskExportOptions returns null for it, and the visibility
            /// logic clears and disables the override switch when it is chosen.
            /// </summary>
            [Description("Adobe Illustrator Files (*.ai)")]
            AI,

            /// <summary>
            /// JPG adds one compression value on top of the shared image options.
            /// </summary>
            [Description("JPEG (*.jpg)")]
            JPG,

            [Description("Portable Network Graphics (*.png)")]
            PNG,

            /// <summary>
            /// TIF adds one compression scheme on top of the shared image options.
            /// </summary>
            [Description("Tif (*.tif)")]
            TIF
        }

        /// <summary>
        /// Values are cast straight to and from the integer swDxfOutputFonts preference, so
        /// declaration order matters here: AutoCAD is 0 and TrueType is 1.
        /// </summary>
        internal enum DXFDWGFontE
        {
            [Description("AutoCAD STANDARD only")]
            AutoCAD,

            TrueType
        }

        /// <summary>
        /// Cast by ordinal to and from the integer swDxfOutputLineStyles preference: AutoCAD is 0
        /// and SOLIDWORKSCustomStyles is 1, so reordering the members changes what gets written.
        /// </summary>
        internal enum DXFDWGLineStyleE
        {
            [Description("AutoCAD Standard Styles")]
            AutoCAD,

            [Description("SOLIDWORKS Custom Styles")]
            SOLIDWORKSCustomStyles
        }

        /// <summary>
        /// Stored in SOLIDWORKS as the boolean swDxfExportSplinesAsSplines toggle, with Splines
        /// mapped to true and Polylines to false, so member order does not affect what is written.
        /// </summary>
        internal enum ExportSplineOptionsE
        {
            [Description("Export all splines as splines")]
            Splines,

            [Description("Export all splines as polylines")]
            Polylines
        }

        /// <summary>
        /// Maps to the boolean swEDrawingsSaveAnimationToAllConfigs toggle: AllConfigs is true and
        /// LastCalculatedOnly is false, in both directions.
        /// </summary>
        internal enum EDrawingsSaveAnimationToAllConfigsE
        {
            [Description("Save each motion study in every configuration")]
            AllConfigs,

            [Description("Save only in last calculated configuration")]
            LastCalculatedOnly
        }

        /// <summary>
        /// Cast by ordinal to and from the integer swTiffScreenOrPrintCapture preference:
        /// ScreenCapture is 0 and PrintCapture is 1.
        /// </summary>
        internal enum TifScreenPrintCaptureE
        {
            [Description("Screen capture")]
            ScreenCapture,

            [Description("Print capture")]
            PrintCapture
        }

        #endregion

        #region Parameters

        // General
        internal const string SAVE_DIRECTORY_PATH_PARAM_ID = "SaveFolder";
        /// <summary>
        /// Each ID is the key given to RegisterParameter in the constructor and to every later
        /// GetParameter or GetSingleParameter lookup, so both sides must use the same constant for
        /// a lookup to find the registered parameter.
        /// </summary>
        internal const string SAVE_FILE_NAME_PARAM_ID = "SaveFileName";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";
        /// <summary>
        /// This one value drives three places: the option group shown in the user interface, the
        /// option class chosen in GetTaskExportOptions, and the save branch taken in Execute.
        /// </summary>
        internal const string DRAWING_FILE_TYPE_PARAM_ID = "FileType";

        /// <summary>
        /// When false, Execute exports with whatever user preferences SOLIDWORKS already holds, and
        /// every format option group except the PDF sheet pair stays hidden.
        /// </summary>
        internal const string OVERRIDE_EXPORT_SETTINGS_PARAM_ID = "OverrideExportSettings";

        // DXF DWG
        internal const string DXFDWG_FORMAT_PARAM_ID = "DxfDwg.Format";

        /// <summary>
        /// The DXF/DWG IDs are listed again in dxfDwgParamIds inside
        /// SetExportOptionParameterVisibility; a new ID added to this group must also be added
        /// there to be shown and hidden with it.
        /// </summary>
        internal const string DXFDWG_FONT_PARAM_ID = "DxfDwg.Font";

        internal const string DXFDWG_LINE_STYLES_PARAM_ID = "DxfDwg.LineStyles";

        internal const string DXFDWG_END_POINT_MERGING_PARAM_ID = "DxfDwg.EndPointMerging";

        internal const string DXFDWG_END_POINT_MERGING_TOLERANCE_PARAM_ID = "DxfDwg.EndPointMergingTolerance";

        internal const string DXFDWG_HIGH_QUALITY_EXPORT_PARAM_ID = "DxfDwg.HighQualityExport";

        internal const string DXFDWG_EXPORT_SPLINES_AS_PARAM_ID = "DxfDwg.ExportSlinesAs";

        internal const string DXFDWG_MULTI_SHEET_OPTION_PARAM_ID = "DxfDwg.MultiSheetOption";

        internal const string DXFDWG_EXPORT_TO_PAPER_SPACE_OPTION_PARAM_ID = "DxfDwg.ExportToPaperSpaceOption";

        // PDF
        private const string PDF_WHICH_SHEETS_TO_EXPORT_PARAM_ID = "Pdf.WhichSheetsToExport";
        /// <summary>
        /// This ID and the sheet selector above are read directly in Execute and applied through
        /// the PDF export data, not through PDFExportOptions, so they take effect even when the
        /// override is off.
        /// </summary>
        private const string PDF_EXPORT_SHEET_NAMES_PARAM_ID = "Pdf.ExportSheetNames";
        private const string PDF_IN_COLOUR_PARAM_ID = "Pdf.InColour";
        private const string PDF_EMBED_FONTS_PARAM_ID = "Pdf.EmbedFonts";
        private const string PDF_HIGH_QUALITY_LINES_PARAM_ID = "Pdf.HighQualityLines";
        private const string PDF_SHADED_GEOMETRY_DPI_PARAM_ID = "Pdf.ShadedGeoemtryDpi";
        private const string PDF_SHARPENED_OLE_DPI_PARAM_ID = "Pdf.SharpenedOleDpi";
        private const string PDF_PRINT_HEADER_AND_FOOTER_PARAM_ID = "Pdf.PrintHeaderAndFooter";        
        private const string PDF_USE_SPECIFIED_PRINTER_LINE_WEIGHTS_PARAM_ID = "Pdf.UseSpecifiedPrintLineWeights";
        private const string PDF_INCLUDE_LAYERS_SET_TO_NOT_PRINT_PARAM_ID = "Pdf.IncludeLayersSetToNotPrint";

        // eDrawings
        internal const string EDRAWINGS_ALLOW_MEASURE_PARAM_ID = "eDrawings.AllowMeasure";

        /// <summary>
        /// Like the BOM and motion study switches, this parameter is registered with Enabled set to
        /// false, yet EDrawingsExportOptions still reads and writes its value.
        /// </summary>
        internal const string EDRAWINGS_ALLOW_STL_PARAM_ID = "eDrawings.AllowSTL";
                
        internal const string EDRAWINGS_SAVE_SHADED_DATA_IN_DRAWINGS_PARAM_ID = "eDrawings.SaveShadedDataInDrawings";
        
        internal const string EDRAWINGS_SAVE_BOM_PARAM_ID = "eDrawings.SaveBom";
        
        internal const string EDRAWINGS_SAVE_ANIMATION_PARAM_ID = "eDrawings.SaveAnimation";
        
        internal const string EDRAWINGS_SAVE_ANIMATION_TO_ALL_CONFIGS_PARAM_ID = "eDrawings.SaveAnimationToAllConfigs";
        
        internal const string EDRAWINGS_RECALCULATE_ANIMATION_PARAM_ID = "eDrawings.RecalculateAnimation";
        
        internal const string EDRAWINGS_INCLUDE_LAYERS_SET_NOT_TO_PRINT_PARAM_ID = "eDrawings.IncludeLayersSetNotToPrint";

        // TIF
        internal const string TIF_IMAGE_TYPE_PARAM_ID = "TifImage.Type";

        /// <summary>
        /// The image IDs from here to the scale factor are shared by PSD, PNG, JPG and TIF exports
        /// and are all read by PSDPNGExportOptions.
        /// </summary>
        internal const string TIF_PRINT_CAPTURE_PARAM_ID = "TifImage.PrintCapture";

        internal const string TIF_INCLUDE_LAYERS_SET_TO_NOT_PRINT_PARAM_ID = "TifImage.IncludeLayersSetToNotPrint";

        internal const string TIF_PRINT_CAPTURE_DPI_PARAM_ID = "TifImage.PrintCapture.Dpi";

        internal const string TIF_PRINT_CAPTURE_PAPER_SIZE_PARAM_ID = "TifImage.PrintCapture.PaperSize";

        /// <summary>
        /// Width and height are held in millimetres in the task; PSDPNGExportOptions converts them
        /// when moving values to and from SOLIDWORKS.
        /// </summary>
        internal const string TIF_PRINT_CAPTURE_PAPER_WIDTH_PARAM_ID = "TifImage.PrintCapture.PaperWidth";

        internal const string TIF_PRINT_CAPTURE_PAPER_HEIGHT_PARAM_ID = "TifImage.PrintCapture.PaperHeight";

        internal const string TIF_PRINT_CAPTURE_SCALE_TO_FIT_PARAM_ID = "TifImage.CaptureScaleToFit";

        internal const string TIF_PRINT_CAPTURE_SCALE_FACTOR_PARAM_ID = "TifImage.CaptureScaleFactor";

        // JPG
        internal const string JPG_COMPRESSION_PARAM_ID = "Jpg.Compression";

        //TIF
        internal const string TIF_COMPRESSION_SCHEME_PARAM_ID = "Tif.CompressionScheme";

        /// <summary>
        /// A list of file types that must be at least resolved in order for the option to be exported
        /// </summary>
        internal static DrawingExportFileTypeE[] MustBeAtleastResolvedOptions = new DrawingExportFileTypeE[]
        {
        };

        /// <summary>
        /// A list of file types that must be at least lightweight in order for the option to be exported
        /// </summary>
        internal static DrawingExportFileTypeE[] MustBeAtleastLightweightOptions = new DrawingExportFileTypeE[]
        {
        };

        /// <summary>
        /// Available DXF DWG format options
        /// </summary>
        internal readonly List<ComboBoxSourceData<swDxfFormat_e>> DxfFormatComboBoxSource = new()
        {
            new ComboBoxSourceData<swDxfFormat_e>(swDxfFormat_e.swDxfFormatR12   , "R12"),
            new ComboBoxSourceData<swDxfFormat_e>(swDxfFormat_e.swDxfFormatR13   , "R13"),
            new ComboBoxSourceData<swDxfFormat_e>(swDxfFormat_e.swDxfFormatR14   , "R14"),
            new ComboBoxSourceData<swDxfFormat_e>(swDxfFormat_e.swDxfFormatR2000 , "R2000-2002"),
            new ComboBoxSourceData<swDxfFormat_e>(swDxfFormat_e.swDxfFormatR2004 , "R2004-2006"),
            new ComboBoxSourceData<swDxfFormat_e>(swDxfFormat_e.swDxfFormatR2007 , "R2007-2009"),
            new ComboBoxSourceData<swDxfFormat_e>(swDxfFormat_e.swDxfFormatR2010 , "R2010"),
            new ComboBoxSourceData<swDxfFormat_e>(swDxfFormat_e.swDxfFormatR2013 , "R2013"),
        };

        /// <summary>
        /// Available DXF DWG multi sheet options
        /// </summary>
        internal readonly List<ComboBoxSourceData<swDxfMultisheet_e>> DxfMultiSheetDrawingComboBoxSource = new() 
        {
            new ComboBoxSourceData<swDxfMultisheet_e>(swDxfMultisheet_e.swDxfActiveSheetOnly  , "Export active sheet only"),
            new ComboBoxSourceData<swDxfMultisheet_e>(swDxfMultisheet_e.swDxfSeparateSheets   , "Export all sheets to separate files"),
            new ComboBoxSourceData<swDxfMultisheet_e>(swDxfMultisheet_e.swDxfMultiSheet       , "Export all sheets to one file")
        };

        /// <summary>
        /// Available PDF sheets to export options
        /// </summary>
        internal readonly List<ComboBoxSourceData<swExportDataSheetsToExport_e>> PdfSheetsToExportComboBoxSourceData = new()
        {
            new ComboBoxSourceData<swExportDataSheetsToExport_e>(swExportDataSheetsToExport_e.swExportData_ExportAllSheets     , "All Sheets"),
            new ComboBoxSourceData<swExportDataSheetsToExport_e>(swExportDataSheetsToExport_e.swExportData_ExportCurrentSheet  , "Current Sheet"),
            new ComboBoxSourceData<swExportDataSheetsToExport_e>(swExportDataSheetsToExport_e.swExportData_ExportSpecifiedSheets, "Specified Sheets"),
        };

        /// <summary>
        /// Available paper sizes options
        /// </summary>
        internal readonly List<ComboBoxSourceData<swDwgPaperSizes_e>> PaperSizesComboBoxSourceData = new()
        {                                                                                        
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperAsize         , "A - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperAsizeVertical , "A - Portrait"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperBsize         , "B - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperCsize         , "C - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperDsize         , "D - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperEsize         , "E - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA4size        , "A4 - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA4sizeVertical, "A4 - Portrait"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA3size        , "A3 - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA2size        , "A2 - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA1size        , "A1 - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA0size        , "A0 - Landscape"),
            new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPapersUserDefined  , "User Defined"),
        };

        /// <summary>
        /// Available Tif image type options
        /// </summary>
        internal readonly List<ComboBoxSourceData<swTiffImageType_e>> TifImageTypeComboBoxSourceData = new()
        {                                                                                        
            new ComboBoxSourceData<swTiffImageType_e>(swTiffImageType_e.swTiffImageType_BlackWhite, "Black & white (bilevel)"),
            new ComboBoxSourceData<swTiffImageType_e>(swTiffImageType_e.swTiffImageType_RgbFullColor       , "RGB full colour"),
            new ComboBoxSourceData<swTiffImageType_e>(swTiffImageType_e.swTiffImageType_GrayScale , "Gray scale"),
        };

        /// <summary>
        /// Available Tif compression scheme options
        /// </summary>
        internal readonly List<ComboBoxSourceData<swTiffCompressionScheme_e>> TifCompressionSchemeComboBoxSourceData = new()
        {                                                                                        
            new ComboBoxSourceData<swTiffCompressionScheme_e>(swTiffCompressionScheme_e.swTiffCompressionScheme_Uncompressed        , "Uncompressed"),
            new ComboBoxSourceData<swTiffCompressionScheme_e>(swTiffCompressionScheme_e.swTiffCompressionScheme_Packbits , "Packbits"),
            new ComboBoxSourceData<swTiffCompressionScheme_e>(swTiffCompressionScheme_e.swTiffCompressionScheme_Group4, "Group 4 Fax"),
        };
        #endregion

        /// <summary>
        /// Registers every parameter in a fixed order. The exportOptionsCategory variable is
        /// reassigned before each group, and each object initializer reads it at that moment, so a
        /// parameter lands in whichever category was current when it was registered. No visibility
        /// is set here; RegisterParameterEvents applies it once all parameters exist.
        /// </summary>
        public ExportDrawingAs(IApplicationData applicationData) : base(applicationData)
        {
            #region General
            // Defaults to the directory of the file being processed through the FileDirectory
            // special variable.
            TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(
                SAVE_DIRECTORY_PATH_PARAM_ID,
                "Export Folder",
                "The folder to export the file to",
                defaultDirectory: new List<SpecialVariableItem>(){ new SpecialVariableItem(SpecialVariableE.FileDirectory)}));

            // Defaults to the processed file's own name; Execute adds the extension itself, which
            // is why the description asks for none.
            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(
                SAVE_FILE_NAME_PARAM_ID,
                "Export File Name",
                "The file name to export the file as (do not include the file extension)",
                defaultValue : new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileName) })
            {
                AllowUniqueNumber = true,
            });

            // Passed by ID to ValidateSavePath in Execute, together with the folder and file name
            // IDs.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                OVERWRITE_PARAM_ID,
                OVERWRITE_PARAM_ID,
                "If checked then any existing file will be overwritten"));


            // Category string for the general export parameters below; it is reassigned before
            // each later format group.
            var exportOptionsCategory = "Export Options";

            // PDF is the default, so a new task shows the PDF sheet parameters and, when the
            // override is on and allowed, the PDF option group.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<DrawingExportFileTypeE>(
                DRAWING_FILE_TYPE_PARAM_ID,
                "Export File Type",
                "The file type to export",
                DrawingExportFileTypeE.PDF)
            {
                Category = exportOptionsCategory
            });

            // Registered under the general category rather than PDF Export Options. It is shown
            // whenever PDF is the chosen type, even without the override, because Execute applies
            // the sheet choice on every PDF export.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swExportDataSheetsToExport_e>(
                PDF_WHICH_SHEETS_TO_EXPORT_PARAM_ID,
                "Export All Sheets",
                "If checked exports all sheets",
                PdfSheetsToExportComboBoxSourceData,
                swExportDataSheetsToExport_e.swExportData_ExportAllSheets)
            {
                Category = exportOptionsCategory
            });

            // Used only when the selector above is Specified Sheets. Execute splits this text on
            // the bar character, so the default gives the two names Sheet1 and Sheet2.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(
                PDF_EXPORT_SHEET_NAMES_PARAM_ID,
                "Sheets To Export",
                "The names of sheets to export (pipe bar delimited list)",
                "Sheet1|Sheet2")
            {
                Category = exportOptionsCategory
            });

            // Defaults to false. SetExportOptionParameterVisibility hides, disables and clears it
            // when the tier is below Premium and IsLicensed is false. It disables and clears it
            // for detached drawing and AI exports.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                OVERRIDE_EXPORT_SETTINGS_PARAM_ID,
                "Override export settings",
                "If checked, allows for the existing Export Options in System Settings to be overridden during file export. Settings will be restored to their original selections once the export is completed. NOTE: This option is only available for the Professional version of SolidQueue or above.",
                false)
            {
                Category = exportOptionsCategory
            });

            // DXF DWG
            exportOptionsCategory = "DXF Export Options";

            // Defaults to the R2000 format; the choices come from DxfFormatComboBoxSource and are
            // written to the swDxfVersion preference as their integer values.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swDxfFormat_e>(
                DXFDWG_FORMAT_PARAM_ID,
                "DXF/DWG Version",
                "The format version to export as",
                DxfFormatComboBoxSource,
                swDxfFormat_e.swDxfFormatR2000) 
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<DXFDWGFontE>(
                DXFDWG_FONT_PARAM_ID,
                "Fonts",
                "The fonts to export with",
                DXFDWGFontE.AutoCAD)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<DXFDWGLineStyleE>(
                DXFDWG_LINE_STYLES_PARAM_ID,
                "Line Styles",
                "The line styles to export with",
                DXFDWGLineStyleE.AutoCAD)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                DXFDWG_END_POINT_MERGING_PARAM_ID,
                "Merge End Points",
                "If checked then end points of entities are merged. This helps to avoid gaps between model edges, but increases the export time.")
            {
                Category = exportOptionsCategory
            });

            // Written unchanged to swDxfMergingDistance; unlike the image paper width and height,
            // no unit conversion is applied to this value.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(
                DXFDWG_END_POINT_MERGING_TOLERANCE_PARAM_ID,
                "End Point Merging Distance",
                "The tolerance within which gaps between line endpoints are eliminated",
                minValue : 0d,
                maxValue : double.MaxValue,
                interval : 0.1d,
                defaultValue : 0d)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                DXFDWG_HIGH_QUALITY_EXPORT_PARAM_ID,
                "High Quality Export",
                "If checked then exports at a higher level of quality (with a possible increase in time to export), only valid if 'Merge End Points' is checked.")
            {
                Category = exportOptionsCategory
            });

            // The Splines default becomes a true swDxfExportSplinesAsSplines toggle when
            // DXFDWGExportOptions writes it.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<ExportSplineOptionsE>(
                DXFDWG_EXPORT_SPLINES_AS_PARAM_ID,
                "Spline Export Options",
                "Defines how splines should be exported to DXF / DWG",
                ExportSplineOptionsE.Splines)
            {
                Category = exportOptionsCategory
            });

            // Defaults to exporting all sheets to one file; the chosen value is stored as its
            // swDxfMultisheet_e integer.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swDxfMultisheet_e>(
                DXFDWG_MULTI_SHEET_OPTION_PARAM_ID,
                "Multiple Sheet Drawing Options",
                "Defines how multi sheet drawings should be exported",
                DxfMultiSheetDrawingComboBoxSource,
                swDxfMultisheet_e.swDxfMultiSheet)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                DXFDWG_EXPORT_TO_PAPER_SPACE_OPTION_PARAM_ID,
                "Export all drawing sheets to paper space",
                "If checked then all sheets are exported to paper space")
            {
                Category = exportOptionsCategory
            });

            // eDrawings
            exportOptionsCategory = "eDrawings Export Options";

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                EDRAWINGS_ALLOW_MEASURE_PARAM_ID,
                "Allow Measurement",
                "Enables measurement of the document in the eDrawings viewer",
                true) 
            {
                Category = exportOptionsCategory
            });

            // Registered disabled with a false default, but EDrawingsExportOptions still reads it,
            // so with the override on, STL export is switched off in SOLIDWORKS until the snapshot
            // is restored.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                EDRAWINGS_ALLOW_STL_PARAM_ID,
                "Allow Export To STL",
                "Enables export of the document to STL in the eDrawings viewer",
                false)
            {
                Category = exportOptionsCategory,
                Enabled = false
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                EDRAWINGS_SAVE_SHADED_DATA_IN_DRAWINGS_PARAM_ID,
                "Save Shaded Data",
                "If checked then include shaded information in the eDrawings document",
                true)
            {
                Category = exportOptionsCategory
            });

            // Also registered disabled; its true default is written to swEDrawingExportSaveBom
            // whenever the override is on.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                EDRAWINGS_SAVE_BOM_PARAM_ID,
                "Save Table Features",
                "If checked then includes table information (such as BOM) in the eDrawings document",
                true)
            {
                Category = exportOptionsCategory,
                Enabled = false
            });

            // Registered disabled as well; its true default is written to
            // swEDrawingExportSaveAnimation whenever the override is on.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                EDRAWINGS_SAVE_ANIMATION_PARAM_ID,
                "Save Motion Studies",
                "If checked then includes motion studies in the eDrawings document (this may increase file creation time and size)",
                true)
            {
                Category = exportOptionsCategory,
                Enabled = false
            });

            // The AllConfigs default writes true to swEDrawingsSaveAnimationToAllConfigs.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<EDrawingsSaveAnimationToAllConfigsE>(
                EDRAWINGS_SAVE_ANIMATION_TO_ALL_CONFIGS_PARAM_ID,
                "Motion Study Configurations",
                "Select if only the last calculated configuration, or all configurations should contain motion studies in the eDrawings document",
                EDrawingsSaveAnimationToAllConfigsE.AllConfigs)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                EDRAWINGS_RECALCULATE_ANIMATION_PARAM_ID,
                "Recalculate Motion Study",
                "If checked then recalculates the motion study if the results are out of date",
                false)
            {
                Category = exportOptionsCategory,
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                EDRAWINGS_INCLUDE_LAYERS_SET_NOT_TO_PRINT_PARAM_ID,
                "Include Layers Set to Not Print",
                "If checked then layers that are set to not print are included in the eDrawings document",
                false)
            {
                Category = exportOptionsCategory
            });

            // PDF
            exportOptionsCategory = "PDF Export Options";
            
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                PDF_IN_COLOUR_PARAM_ID,
                "Export PDF in Colour",
                "If checked the PDF is exported in colour",
                true)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                PDF_EMBED_FONTS_PARAM_ID,
                "Embed Fonts",
                "If checked fonts are embedded in the PDF document",
                true)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                PDF_HIGH_QUALITY_LINES_PARAM_ID,
                "High Quality Lines",
                "Specifies whether to save drawing documents in high quality when saving to PDF",
                false)
            {
                Category = exportOptionsCategory
            });

            // One source list feeds both PDF DPI combo boxes below. The DPI integers themselves
            // are the selectable values and are written to the preferences unchanged.
            var PdfDpiComboBoxSourceData = 
                ComboBoxSourceData<int>.GetSourceData(
                    new List<int>()
                    {
                        96,
                        200,
                        300,
                        600
                    });

            // The 96 default is the first entry of the shared DPI list; PDFExportOptions writes
            // the chosen value to swPdfExportShadedDrafDpi.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<int>(
                PDF_SHADED_GEOMETRY_DPI_PARAM_ID,
                "Shaded / Draft Geometry DPI",
                "Sets the dots per inch (DPI) setting for shaded and draft geometry. An increased value improves quality while increasing the file size and the time to save the file",
                PdfDpiComboBoxSourceData,
                96)
            {
                Category = exportOptionsCategory
            });

            // PDFExportOptions writes this value to swPdfExportSharpenedOleDpi.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<int>(
                PDF_SHARPENED_OLE_DPI_PARAM_ID,
                "Shaded / Draft Geometry DPI",
                "Sets the dots per inch (DPI) setting for object linking and embedding (OLE) objects. An increased value improves quality while increasing the file size and the time to save the file",
                PdfDpiComboBoxSourceData,
                96)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                PDF_PRINT_HEADER_AND_FOOTER_PARAM_ID,
                "Print Header and Footer",
                "Specifies whether to use the header and footer specified in File > Print > Header Footer when saving the PDF document",
                false)
            {
                Category = exportOptionsCategory
            });

            // PDFExportOptions writes this value to the swPdfExportUseCurrentPrintLineWeights
            // toggle.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                PDF_USE_SPECIFIED_PRINTER_LINE_WEIGHTS_PARAM_ID,
                "Use Specified Printer Line Weights",
                "Specifies whether to use the default printer line weights specified in File > Printer > Line Weights when saving the PDF document",
                true)
            {
                Category = exportOptionsCategory
            });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                PDF_INCLUDE_LAYERS_SET_TO_NOT_PRINT_PARAM_ID,
                "Include Layers Set to Not Print",
                "If checked then layers that are set to not print are included in the eDrawings document",
                false)
            {
                Category = exportOptionsCategory
            });

            // Image
            exportOptionsCategory = "Image Export Options";
            
            // This parameter and the others up to the scale factor form imageParamIds and apply to
            // PSD, PNG, JPG and TIF alike; the chosen image type is written by integer to
            // swTiffImageType.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swTiffImageType_e>(
                TIF_IMAGE_TYPE_PARAM_ID,
                "Image Type",
                "The type of image to export",
                TifImageTypeComboBoxSourceData,
                swTiffImageType_e.swTiffImageType_RgbFullColor)
            {
                Category = exportOptionsCategory
            });

            // ScreenCapture is the default; the chosen member is written by ordinal to
            // swTiffScreenOrPrintCapture.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<TifScreenPrintCaptureE>(
                TIF_PRINT_CAPTURE_PARAM_ID,
                "Capture Type",
                "The type of capture to export",
                TifScreenPrintCaptureE.ScreenCapture)
            {
                Category = exportOptionsCategory
            });

            // Read for every image type through PSDPNGExportOptions, not only for PSD.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                TIF_INCLUDE_LAYERS_SET_TO_NOT_PRINT_PARAM_ID,
                "Include Layers Set to Not Print",
                "If checked then layers that are set to not print are included in the PSD document",
                false)
            {
                Category = exportOptionsCategory
            });

            // Shown only for JPG; JPGExportOptions writes the slider value to swJPEGCompression as
            // is.
            TaskParameters.RegisterParameter(new SolidQueueSliderParameter<int>(
                JPG_COMPRESSION_PARAM_ID,
                "JPG Compression",
                "The compression to use. 1 is for lowest compression (highest quality), 100 is for the highest compression (lowest quality)",
                1,
                100,
                1,
                1)
            {
                Category = exportOptionsCategory
            });

            // Shown only for TIF; TIFExportOptions writes its integer value to
            // swTiffCompressionScheme.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swTiffCompressionScheme_e>(
                TIF_COMPRESSION_SCHEME_PARAM_ID,
                "Compression Scheme",
                "The compression scheme to use when saving the Tiff image",
                TifCompressionSchemeComboBoxSourceData,
                swTiffCompressionScheme_e.swTiffCompressionScheme_Uncompressed)
            {
                Category = exportOptionsCategory
            });

            // A separate DPI list for print capture; 50, its first entry, is the default of the
            // combo box below.
            var PrintCaptureDpiComboBoxSourceData =
                ComboBoxSourceData<int>.GetSourceData(
                    new List<int>()
                    {
                        50,
                        72,
                        100,
                        150,
                        200,
                        240,
                        300,
                        360,
                        400,
                        600,
                        720,
                        800,
                        1200,
                        1440,
                        2880,
                    });

            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<int>(
                TIF_PRINT_CAPTURE_DPI_PARAM_ID,
                "Print Capture DPI",
                "The dots per inch (DPI) at which to export the print capture",
                PrintCaptureDpiComboBoxSourceData,
                50)
            {
                Category = exportOptionsCategory
            });

            // Written as an integer to swTiffPrintPaperSize; the User Defined entry is offered
            // alongside the fixed sizes.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swDwgPaperSizes_e>(
                TIF_PRINT_CAPTURE_PAPER_SIZE_PARAM_ID,
                "Paper size",
                "The paper size at which to export the print capture",
                PaperSizesComboBoxSourceData,
                swDwgPaperSizes_e.swDwgPaperAsize)
            {
                Category = exportOptionsCategory
            });

            // Values here are millimetres: PSDPNGExportOptions divides by 1000 before writing, so
            // the 297 default reaches SOLIDWORKS as 0.297.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(
                TIF_PRINT_CAPTURE_PAPER_WIDTH_PARAM_ID,
                "Width",
                "The print capture width",
                1d,
                double.MaxValue,
                25d,
                297d,
                false)
            {
                Category = exportOptionsCategory
            });

            // Same millimetre handling as the width: 210 is written as 0.21.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(
                TIF_PRINT_CAPTURE_PAPER_HEIGHT_PARAM_ID,
                "Height",
                "The print capture height",
                1d,
                double.MaxValue,
                25d,
                210d,
                false)
            {
                Category = exportOptionsCategory
            });

            // Written to the swTiffPrintScaleToFit toggle.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                TIF_PRINT_CAPTURE_SCALE_TO_FIT_PARAM_ID,
                "Scale To Fit",
                "Scales the drawing to fit the page",
                true)
            {
                Category = exportOptionsCategory
            });

            // Integer factor written unchanged to swTiffPrintScaleFactor.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<int>(
                TIF_PRINT_CAPTURE_SCALE_FACTOR_PARAM_ID,
                "Scale Factor",
                "Specifies the scale factor",
                1,
                1000,
                10,
                100,
                false)
            {
                Category = exportOptionsCategory
            });
            #endregion
        }

        /// <summary>
        /// Supports drawings only
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>()
        {
            swDocumentTypes_e.swDocDRAWING
        };

        /// <summary>
        /// Returns the open drawing mode presently selected in the user interface
        /// </summary>
        public override OpenDrawingModeE SupportedOpenDrawingMode
        {
            get
            {
                // Both lists are currently empty, so every export type opens in Lightweight mode. If a
                // type is added to both lists, the resolved check wins because it is tested first.
                bool resolved = MustBeAtleastResolvedOptions.Contains(TaskParameters.GetParameter<SolidQueueEnumParameter<DrawingExportFileTypeE>>(DRAWING_FILE_TYPE_PARAM_ID).Value);
                bool lightweight = MustBeAtleastLightweightOptions.Contains(TaskParameters.GetParameter<SolidQueueEnumParameter<DrawingExportFileTypeE>>(DRAWING_FILE_TYPE_PARAM_ID).Value);

                if(resolved)
                    return OpenDrawingModeE.Resolved;

                if(lightweight)
                    return OpenDrawingModeE.Lightweight;

                // Lightweight is also the fallback, so a type found only in the lightweight list
                // and a type found in neither list open the same way.
                return OpenDrawingModeE.Lightweight;
            }
        }

        public override bool SupportsSolidTask => true;
        public override bool RequiresSaveAfterExecution => false;
        
        /// <summary>
        /// Sets the visibility of parameters that become active based on the document extension
        /// of the task selected save file type
        /// </summary>
        private void SetExportOptionParameterVisibility() 
        {
            // Everything is recomputed from the current parameter values on each call, so both
            // change handlers can call this repeatedly without tracking earlier state.
            var exportType = TaskParameters.GetParameter<SolidQueueEnumParameter<DrawingExportFileTypeE>>(DRAWING_FILE_TYPE_PARAM_ID).Value;
            
            var overrideExportOptionsParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERRIDE_EXPORT_SETTINGS_PARAM_ID);
            // Re-enabled on every pass so that switching away from detached drawing or AI, which
            // disable it below, makes it editable again; the tier check further down may disable
            // it once more.
            overrideExportOptionsParam.Enabled = true;
            // Captured before the switch may set the parameter to false. For detached drawing and
            // AI nothing is listed to display anyway, and when the tier is too low the allowed
            // flag already hides everything, so the loop gives the same result.
            var overrideExportOptions = overrideExportOptionsParam.Value;

            // Define parameter id groups for the different export types
            var dxfDwgParamIds = new List<string>()
            {
                DXFDWG_FORMAT_PARAM_ID,
                DXFDWG_FONT_PARAM_ID,
                DXFDWG_LINE_STYLES_PARAM_ID,
                DXFDWG_END_POINT_MERGING_PARAM_ID,
                DXFDWG_END_POINT_MERGING_TOLERANCE_PARAM_ID,
                DXFDWG_HIGH_QUALITY_EXPORT_PARAM_ID,
                DXFDWG_EXPORT_SPLINES_AS_PARAM_ID,
                DXFDWG_MULTI_SHEET_OPTION_PARAM_ID,
                DXFDWG_EXPORT_TO_PAPER_SPACE_OPTION_PARAM_ID,
            };

            var eDrawingsParamIds = new List<string>()
            {
                EDRAWINGS_ALLOW_MEASURE_PARAM_ID,
                EDRAWINGS_ALLOW_STL_PARAM_ID,
                EDRAWINGS_SAVE_SHADED_DATA_IN_DRAWINGS_PARAM_ID,
                EDRAWINGS_SAVE_BOM_PARAM_ID,
                EDRAWINGS_SAVE_ANIMATION_PARAM_ID,
                EDRAWINGS_SAVE_ANIMATION_TO_ALL_CONFIGS_PARAM_ID,
                EDRAWINGS_RECALCULATE_ANIMATION_PARAM_ID,
                EDRAWINGS_INCLUDE_LAYERS_SET_NOT_TO_PRINT_PARAM_ID
            };

            // PDF option IDs that map to PDFExportOptions; the sheet IDs sit in their own list
            // because their visibility follows a different rule in the loop.
            var pdfParamIds = new List<string>()
            {
                PDF_IN_COLOUR_PARAM_ID,
                PDF_EMBED_FONTS_PARAM_ID,
                PDF_HIGH_QUALITY_LINES_PARAM_ID,
                PDF_SHADED_GEOMETRY_DPI_PARAM_ID,
                PDF_SHARPENED_OLE_DPI_PARAM_ID,
                PDF_PRINT_HEADER_AND_FOOTER_PARAM_ID,
                PDF_USE_SPECIFIED_PRINTER_LINE_WEIGHTS_PARAM_ID,
                PDF_INCLUDE_LAYERS_SET_TO_NOT_PRINT_PARAM_ID,
            };

            var pdfSheetsToExportParamIds = new List<string>()
            {
                PDF_WHICH_SHEETS_TO_EXPORT_PARAM_ID,
                PDF_EXPORT_SHEET_NAMES_PARAM_ID,
            };

            // Shared by PSD, PNG, JPG and TIF; JPG and TIF each add one extra list below.
            var imageParamIds = new List<string>()
            {
                TIF_IMAGE_TYPE_PARAM_ID,
                TIF_PRINT_CAPTURE_PARAM_ID,
                TIF_INCLUDE_LAYERS_SET_TO_NOT_PRINT_PARAM_ID,
                TIF_PRINT_CAPTURE_DPI_PARAM_ID,
                TIF_PRINT_CAPTURE_PAPER_SIZE_PARAM_ID,
                TIF_PRINT_CAPTURE_PAPER_WIDTH_PARAM_ID,
                TIF_PRINT_CAPTURE_PAPER_HEIGHT_PARAM_ID,
                TIF_PRINT_CAPTURE_SCALE_TO_FIT_PARAM_ID,
                TIF_PRINT_CAPTURE_SCALE_FACTOR_PARAM_ID,
            };

            var jpgParamIds = new List<string>()
            {
                JPG_COMPRESSION_PARAM_ID,
            };

            var tifParamIds = new List<string>()
            {
                TIF_COMPRESSION_SCHEME_PARAM_ID,
            };

            // Every option ID from every group, so each pass walks all of them and hides those not
            // chosen; a parameter outside these lists is never touched here.
            var allParamIds =
                dxfDwgParamIds
                    .Concat(eDrawingsParamIds)
                    .Concat(pdfParamIds)
                    .Concat(pdfSheetsToExportParamIds)
                    .Concat(imageParamIds)
                    .Concat(jpgParamIds)
                    .Concat(tifParamIds);

            // Starts empty, so types with no group of their own (detached drawing and AI) end with
            // every listed parameter hidden.
            var parameterIdsToDisplay = new List<string>();

            switch (exportType)
            {
                case DrawingExportFileTypeE.DXF:
                case DrawingExportFileTypeE.DWG:
                    // Assigns the list itself rather than a copy; it is only read afterwards.
                    parameterIdsToDisplay = dxfDwgParamIds;
                    break;

                case DrawingExportFileTypeE.EDRW:
                    parameterIdsToDisplay = eDrawingsParamIds;
                    break;

                case DrawingExportFileTypeE.PDF:
                    // PDF gets both lists here, although the PDF check in the loop shows the sheet
                    // IDs regardless of this list.
                    parameterIdsToDisplay = pdfParamIds.Concat(pdfSheetsToExportParamIds).ToList();
                    break;

                case DrawingExportFileTypeE.PSD:
                case DrawingExportFileTypeE.PNG:
                    parameterIdsToDisplay = imageParamIds;
                    break;

                case DrawingExportFileTypeE.DetachedDrawing:
                case DrawingExportFileTypeE.AI:
                    // Execute logs an error and stops if the override is on for these types,
                    // because GetTaskExportOptions returns null for them; clearing and disabling
                    // the switch keeps that from being chosen here.
                    overrideExportOptionsParam.Value = false;
                    overrideExportOptionsParam.Enabled = false;
                    break;

                case DrawingExportFileTypeE.JPG:
                    parameterIdsToDisplay = imageParamIds.Concat(jpgParamIds).ToList();
                    break;

                case DrawingExportFileTypeE.TIF:
                    parameterIdsToDisplay = imageParamIds.Concat(tifParamIds).ToList();
                    break;
            }        

            // Premium tier or above allows the override outright. Below it, IsLicensed is
            // consulted, and because of the short-circuit operator the licence query runs only
            // when the tier check fails.
            var allowed = ((ApplicationData.Tier >= SolidQueueTierE.Premium) || (IsLicensed()));
            // If the tier is lower, hide the parameter, and ensure it is false
            if (!allowed)
            {
                overrideExportOptionsParam.Enabled = false;
                overrideExportOptionsParam.Value = false;
                // Hidden as well as cleared and disabled, so lower tiers without a licence never
                // see the switch.
                overrideExportOptionsParam.Visible = false;
            }

            foreach (var id in allParamIds)
            {
                // The PDF sheet parameters ignore both the override and the tier: they are shown
                // whenever PDF is the chosen type.
                var isPdfSheetsToExport = exportType == DrawingExportFileTypeE.PDF && pdfSheetsToExportParamIds.Contains(id);

                // Every other option is shown only when the override is allowed, turned on, and
                // belongs to the chosen type's group. Example: JPG with the override on at Premium
                // shows the nine image parameters plus the compression slider; turning the
                // override off hides all ten.
                var setVisible = isPdfSheetsToExport || (allowed && overrideExportOptions && parameterIdsToDisplay.Contains(id));

                // GetSingleParameter is used because only Visible is set here, not the typed
                // value.
                TaskParameters.GetSingleParameter(id).Visible = setVisible;
            }

        }

        /// <summary>
        /// Registers any events required when task parameters change value
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            // Re-evaluates visibility when the override switch's value changes. The name filter
            // ignores notifications for other properties such as Enabled or Visible, which
            // SetExportOptionParameterVisibility itself changes on this parameter.
            TaskParameters
                .GetSingleParameter(OVERRIDE_EXPORT_SETTINGS_PARAM_ID)
                .PropertyChanged += (sender, e) =>
                {
                    // nameof on the closed generic type yields just "Value", so this matches the
                    // Value notification regardless of the parameter's type argument.
                    if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                    {
                        SetExportOptionParameterVisibility();
                    }
                };

            // Changing the file type swaps the option group that is shown and may lock or unlock
            // the override switch.
            TaskParameters
                .GetSingleParameter(DRAWING_FILE_TYPE_PARAM_ID)
                .PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                    {
                        SetExportOptionParameterVisibility();
                    }
                };

            // Dxf Dwg
            SetupDXFDWGSpecificParameterEvents();

            // PDF
            SetupPDFSpecificParameterEvents();

            // eDrawings
            SetupEDrawingSpecificParameterEvents();

            // TIF
            SetupTIFSpecificParameterEvents();

            // Image
            SetupImageSpecificParameterEvents();


            // Run once after the handlers are attached so the initial visibility matches the
            // loaded parameter values before any change event fires.
            SetExportOptionParameterVisibility();
        }

        #region Export Options
        /// <summary>
        /// Returns the user specified task export options
        /// </summary>
        private IExportOptions? GetTaskExportOptions(DrawingExportFileTypeE exportType, SolidWorksApplication solidworksApplication, out IExportOptions? existingOptions)
        {
            // The instance created in the switch only serves as a factory: both GetExportOptions
            // calls below return new, filled instances and leave this one with default values.
            IExportOptions taskExportOptions;

            // The types listed here must match those the save dispatch in Execute can handle. A
            // type that falls to the default returns null, which Execute reports as an error when
            // the override is on.
            switch (exportType)
            {
                case DrawingExportFileTypeE.DXF:
                case DrawingExportFileTypeE.DWG:
                    taskExportOptions = new DXFDWGExportOptions();
                    break;

                case DrawingExportFileTypeE.EDRW:                
                    taskExportOptions = new EDrawingsExportOptions();
                    break;

                case DrawingExportFileTypeE.PDF:
                    taskExportOptions = new PDFExportOptions();
                    break;

                case DrawingExportFileTypeE.PSD:
                case DrawingExportFileTypeE.PNG:
                    taskExportOptions = new PSDPNGExportOptions();
                    break;

                case DrawingExportFileTypeE.JPG:
                    taskExportOptions = new JPGExportOptions();
                    break;

                case DrawingExportFileTypeE.TIF:
                    taskExportOptions = new TIFExportOptions();
                    break;

                case DrawingExportFileTypeE.DetachedDrawing:
                default:
                    // No specific export options, return null
                    existingOptions = null;
                    // existingOptions must be assigned on every path as an out parameter; null
                    // here tells Execute there is no snapshot to restore.
                    return null;
            }

            // Get the user preferences (before making our own changes)
            existingOptions = taskExportOptions.GetExportOptions(solidworksApplication);

            // And return the options from the the task
            return taskExportOptions.GetExportOptions(this);

        }

        /// <summary>
        /// Exports the drawing
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Read once; the same value selects the extension, the option class and the save
            // branch below.
            var exportType = TaskParameters.GetParameter<SolidQueueEnumParameter<DrawingExportFileTypeE>>(DRAWING_FILE_TYPE_PARAM_ID).Value;

            // Wraps the live application and document of the processing file; every preference
            // read and write below goes through solidworksApplication.
            var solidworksApplication = new SolidWorksApplication(file.Sldworks);
            var drawing = new Model(file.ModelDoc);

            // Check for any non-supported options
            if (exportType == DrawingExportFileTypeE.DetachedDrawing && solidworksApplication.GetSolidWorksVersion().Year >= 2023)
            {
                // Returns before the path is validated or any preference is changed, so nothing
                // needs restoring.
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "SOLIDWORKS 2023 and later no longer supports exporting detached drawings"));
                return;
            }

            // Get the file extension
            var extension = exportType == DrawingExportFileTypeE.DetachedDrawing ? ".slddrw" : $".{exportType.ToString().ToLower()}";

            // Get the export path
            string path = default;
            SolidQueueTask.ValidateSavePathResultE result = default;
            // ValidateSavePath receives the folder, file name and overwrite parameter IDs plus the
            // extension built above (PDF becomes ".pdf", EDRW ".edrw", DetachedDrawing ".slddrw")
            // and returns the target through path. A false result ends Execute before any
            // preference is touched.
            if (!ValidateSavePath(SAVE_DIRECTORY_PATH_PARAM_ID, SAVE_FILE_NAME_PARAM_ID, extension, OVERWRITE_PARAM_ID, file.ModelDoc, logger, out path, out result, null)) { return; }

            // Read from the stored value, whatever the visibility logic shows; a switch hidden and
            // left at false means no override.
            var overrideExportOptions = TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERRIDE_EXPORT_SETTINGS_PARAM_ID).Value;
            
            // Stays null when the override is off, which the finally block uses to skip restoring.
            IExportOptions existingOptions = null;
            if (overrideExportOptions)
            {
                // Snapshots the current SOLIDWORKS preferences into existingOptions before
                // anything changes, and returns a new options object built from the task
                // parameters.
                var taskExportOptions = GetTaskExportOptions(exportType, solidworksApplication, out existingOptions);
                // Null means the type has no option class (detached drawing or AI). The task stops
                // here, before the try block, with no preference changed and nothing to restore.
                if (taskExportOptions is null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to determine the export options to set"));
                    return;
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Overwriting system export options to user defined values"));

                // Apply the task options; the installed options are restored after the export has been completed
                taskExportOptions.SetExportOptions(solidworksApplication);
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Exporting with existing system export options"));
            }       
                        
            // The save and its reporting run inside try so the finally block can restore the
            // snapshot whether the save succeeds, fails, returns early or throws.
            try
            {
                // Left unassigned: every case that reaches the checks below assigns these through
                // SaveAs, and the default case returns first.
                bool success;
                swFileSaveError_e error;
                swFileSaveWarning_e warning;

                switch (exportType)
                {
                    // Save as a detached drawing
                    case DrawingExportFileTypeE.DetachedDrawing:                        
                        // The swSaveAsDetachedDrawing version argument, not the extension, is what
                        // makes this a detached save.
                        success = drawing.Extension.SaveAs(path, out error, out warning, swSaveAsOptions_e.swSaveAsOptions_Silent, null, swSaveAsVersion_e.swSaveAsDetachedDrawing);
                        break;

                    // No export data needed, get dispatched by extension
                    case DrawingExportFileTypeE.DXF:
                    case DrawingExportFileTypeE.DWG:
                    case DrawingExportFileTypeE.EDRW:
                    case DrawingExportFileTypeE.PSD:
                    case DrawingExportFileTypeE.AI:
                    case DrawingExportFileTypeE.JPG:
                    case DrawingExportFileTypeE.PNG:
                    case DrawingExportFileTypeE.TIF:                 
                        // Passes no export data and asks for the current version, so the output
                        // format comes from the extension on path.
                        success = drawing.Extension.SaveAs(path, out error, out warning, swSaveAsOptions_e.swSaveAsOptions_Silent, null, swSaveAsVersion_e.swSaveAsCurrentVersion);
                        break;

                    case DrawingExportFileTypeE.PDF:
                        // Get the applicationwide export data
                        var exportData = solidworksApplication.GetExportFileData(swExportDataFileType_e.swExportPdfData);
                        
                        // Always disable the view after saving as the processing will not work
                        exportData.ViewPdfAfterSaving = false;
                        
                        // The sheet selector and sheet names are applied on every PDF export,
                        // whether or not the override is on.
                        var sheetsToExport = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swExportDataSheetsToExport_e>>(PDF_WHICH_SHEETS_TO_EXPORT_PARAM_ID).Value;
                        var sheetNamesString = TaskParameters.GetParameter<SolidQueueStringParameter>(PDF_EXPORT_SHEET_NAMES_PARAM_ID).Value;
                        // Example: "Sheet1|Sheet2" becomes ["Sheet1", "Sheet2"], and a null string
                        // leaves sheetNames null. Names are not trimmed, so "Sheet1 | Sheet2"
                        // keeps the spaces, and an empty string gives one empty name.
                        var sheetNames = sheetNamesString?.Split("|").ToList();
                        
                        // Override export options if specified
                        if (sheetsToExport == swExportDataSheetsToExport_e.swExportData_ExportSpecifiedSheets)
                        {
                            exportData.SetSheets(swExportDataSheetsToExport_e.swExportData_ExportSpecifiedSheets, sheetNames);
                        }
                        else
                        {
                            // For All Sheets or Current Sheet no names are passed, even if the
                            // text parameter holds some.
                            exportData.SetSheets(sheetsToExport, sheetNames: null);
                        }
                        
                        // Specify that the PDF should be used for export data, otherwise it could just export as an Adobe part file (!)
                        success = drawing.Extension.SaveAs(path, out error, out warning, swSaveAsOptions_e.swSaveAsOptions_Silent, exportData, swSaveAsVersion_e.swSaveAsCurrentVersion);
                        break;

                    // No current enum member reaches this case. The return is inside try, so the
                    // finally block still restores any overridden preferences.
                    default:
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Export file type '{exportType}' was not known"));
                        return;
                }

                // Success is logged and the file registered only when SaveAs returns true; error
                // and warning codes are logged afterwards in either case.
                if (success)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Successfully exported the drawing as '" + exportType.GetEnumDescription() + "'"));

                    // Hands the exported path, this task and the source file to DocumentManager
                    // together with the logger; this happens only after a successful save.
                    DocumentManager.RegisterExportFile(
                        path,
                        this,
                        file.File,
                        logger);
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to export the drawing as '" + exportType.GetEnumDescription() + "'"));
                }

                // error and warning are flag values returned by SaveAs; any nonzero value is
                // turned into readable messages joined with commas.
                if (error != 0)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Save error(s): {string.Join(", ", ErrorChecking.GetFileSaveErrorMessages(error))}"));
                }

                if (warning != 0)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Save warning(s): {string.Join(", ", ErrorChecking.GetFileSaveWarningMessages(warning))}"));
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Writes back the preferences captured before the export, so the user's own
                // settings return after each file; it runs on every exit from the try block.
                if (overrideExportOptions && existingOptions is not null)
                {
                    existingOptions.SetExportOptions(solidworksApplication);
                    logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Reset system export options to original values"));
                }
            }
        }
        #endregion

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= 0;
        }

        /// <summary>
        /// Runs the licence query synchronously by waiting on the task's Result, which blocks the
        /// calling thread until it completes. The product counts as licensed when a licence file
        /// comes back. SetExportOptionParameterVisibility calls this whenever the tier is below
        /// Premium.
        /// </summary>
        public override bool IsLicensed()
        {            
            var result = new ApplicationLicensing().IsFixedProductLicensedAsync("SolidQueue-ExportDrawingAs").Result;
            return result.LicenseFile != null;
        }

        #region Export Option Types

        /// <summary>
        /// Export options that can be read from the task or the application and applied to the application
        /// </summary>
        private interface IExportOptions
        {
            /// <summary>
            /// Builds a new instance from the task parameters; the receiver's own property values
            /// are not used.
            /// </summary>
            IExportOptions GetExportOptions(ExportDrawingAs task);

            /// <summary>
            /// Builds a new instance from the current SOLIDWORKS user preferences; Execute uses
            /// this for the snapshot it restores afterwards.
            /// </summary>
            IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication);

            /// <summary>
            /// Writes this instance's values into the SOLIDWORKS user preferences; Execute calls it
            /// once with the task values and once with the snapshot.
            /// </summary>
            void SetExportOptions(SolidWorksApplication solidworksApplication);
        }

        /// <summary>
        /// DXF / DWG export options
        /// </summary>
        private class DXFDWGExportOptions : IExportOptions
        {
            /// <summary>
            /// Parameterless constructor used only to reach the two GetExportOptions factories; its
            /// properties keep default values.
            /// </summary>
            public DXFDWGExportOptions()
            {
            }

            /// <summary>
            /// Private, so a filled instance can only come from one of the two GetExportOptions
            /// methods.
            /// </summary>
            private DXFDWGExportOptions(
                swDxfFormat_e formatVersion,
                DXFDWGFontE font,
                DXFDWGLineStyleE lineStyle,
                bool mergeEndPoints,
                double mergeEndPointTolerance,
                bool highQualityExport,
                ExportSplineOptionsE splineExportOption,
                swDxfMultisheet_e multiSheetExportOption,
                bool exportToPaperSpace)
            {
                FormatVersion = formatVersion;
                Font = font;
                LineStyle = lineStyle;
                MergeEndPoints = mergeEndPoints;
                MergeEndPointTolerance = mergeEndPointTolerance;
                HighQualityExport = highQualityExport;
                SplineExportOption = splineExportOption;
                MultiSheetExportOption = multiSheetExportOption;
                ExportToPaperSpace = exportToPaperSpace;
            }

            public swDxfFormat_e FormatVersion { get; }
            public DXFDWGFontE Font { get; }
            public DXFDWGLineStyleE LineStyle { get; }
            public bool MergeEndPoints { get; }
            public double MergeEndPointTolerance { get; }
            public bool HighQualityExport { get; }
            public ExportSplineOptionsE SplineExportOption { get; }
            public swDxfMultisheet_e MultiSheetExportOption { get; }
            public bool ExportToPaperSpace { get; }

            /// <summary>
            /// Reads the nine DXF/DWG parameters positionally in constructor order. Three of them
            /// are booleans, so reordering either list would silently swap values of the same type.
            /// </summary>
            public IExportOptions GetExportOptions(ExportDrawingAs task)
            {
                var parameters = task.TaskParameters;

                return new DXFDWGExportOptions(
                    parameters.GetParameter<SolidQueueComboBoxParameter<swDxfFormat_e>>(DXFDWG_FORMAT_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueEnumParameter<DXFDWGFontE>>(DXFDWG_FONT_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueEnumParameter<DXFDWGLineStyleE>>(DXFDWG_LINE_STYLES_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(DXFDWG_END_POINT_MERGING_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(DXFDWG_END_POINT_MERGING_TOLERANCE_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(DXFDWG_HIGH_QUALITY_EXPORT_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueEnumParameter<ExportSplineOptionsE>>(DXFDWG_EXPORT_SPLINES_AS_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueComboBoxParameter<swDxfMultisheet_e>>(DXFDWG_MULTI_SHEET_OPTION_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(DXFDWG_EXPORT_TO_PAPER_SPACE_OPTION_PARAM_ID).Value);
            }

            public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
            {
                // The spline toggle is read first and turned into the enum: true means Splines,
                // false means Polylines.
                var splinesAsSplines = solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swDxfExportSplinesAsSplines);

                // Integer preferences are cast straight to the enums, the reverse of the int casts
                // in SetExportOptions, so a restore writes back exactly the integers that were
                // read.
                return new DXFDWGExportOptions(
                    (swDxfFormat_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swDxfVersion),
                    (DXFDWGFontE)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swDxfOutputFonts),
                    (DXFDWGLineStyleE)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swDxfOutputLineStyles),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swDxfEndPointMerge),
                    solidworksApplication.GetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swDxfMergingDistance),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swDXFHighQualityExport),
                    splinesAsSplines ? ExportSplineOptionsE.Splines : ExportSplineOptionsE.Polylines,
                    (swDxfMultisheet_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swDxfMultiSheetOption),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swDxfExportAllSheetsToPaperSpace));
            }

            public void SetExportOptions(SolidWorksApplication solidworksApplication)
            {
                // Each preference read in GetExportOptions is written back here one for one, so a
                // snapshot restore covers everything the task changed.
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swDxfVersion, (int)FormatVersion);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swDxfOutputFonts, (int)Font);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swDxfOutputLineStyles, (int)LineStyle);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swDxfEndPointMerge, MergeEndPoints);
                solidworksApplication.SetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swDxfMergingDistance, MergeEndPointTolerance);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swDXFHighQualityExport, HighQualityExport);
                // Example: Polylines writes false to swDxfExportSplinesAsSplines, which
                // GetExportOptions reads back as Polylines.
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swDxfExportSplinesAsSplines, SplineExportOption == ExportSplineOptionsE.Splines);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swDxfMultiSheetOption, (int)MultiSheetExportOption);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swDxfExportAllSheetsToPaperSpace, ExportToPaperSpace);
            }
        }

        /// <summary>
        /// eDrawings export options
        /// </summary>
        private class EDrawingsExportOptions : IExportOptions
        {
            /// <summary>
            /// Parameterless constructor used only to reach the GetExportOptions factories.
            /// </summary>
            public EDrawingsExportOptions()
            {
            }

            private EDrawingsExportOptions(
                bool allowMeasure,
                bool allowExportToSTL,
                bool saveShadedDataInDrawings,
                bool saveBom,
                bool saveAnimation,
                EDrawingsSaveAnimationToAllConfigsE saveAnimationToAllConfigs,
                bool recalculateAnimation,
                bool includeLayersSetNotToPrint)
            {
                AllowMeasure = allowMeasure;
                AllowExportToSTL = allowExportToSTL;
                SaveShadedDataInDrawings = saveShadedDataInDrawings;
                SaveBom = saveBom;
                SaveAnimation = saveAnimation;
                SaveAnimationToAllConfigs = saveAnimationToAllConfigs;
                RecalculateAnimation = recalculateAnimation;
                IncludeLayersSetNotToPrint = includeLayersSetNotToPrint;
            }

            public bool AllowMeasure { get; }
            public bool AllowExportToSTL { get; }
            public bool SaveShadedDataInDrawings { get; }
            public bool SaveBom { get; }
            public bool SaveAnimation { get; }
            public EDrawingsSaveAnimationToAllConfigsE SaveAnimationToAllConfigs { get; }
            public bool RecalculateAnimation { get; }
            public bool IncludeLayersSetNotToPrint { get; }

            /// <summary>
            /// Reads eight parameters positionally in the order of the private constructor; seven
            /// are booleans, so the two orders must match exactly.
            /// </summary>
            public IExportOptions GetExportOptions(ExportDrawingAs task)
            {
                var parameters = task.TaskParameters;

                return new EDrawingsExportOptions(
                    parameters.GetParameter<SolidQueueBooleanParameter>(EDRAWINGS_ALLOW_MEASURE_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(EDRAWINGS_ALLOW_STL_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(EDRAWINGS_SAVE_SHADED_DATA_IN_DRAWINGS_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(EDRAWINGS_SAVE_BOM_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(EDRAWINGS_SAVE_ANIMATION_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueEnumParameter<EDrawingsSaveAnimationToAllConfigsE>>(EDRAWINGS_SAVE_ANIMATION_TO_ALL_CONFIGS_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(EDRAWINGS_RECALCULATE_ANIMATION_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(EDRAWINGS_INCLUDE_LAYERS_SET_NOT_TO_PRINT_PARAM_ID).Value);
            }

            public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
            {
                // The all-configurations toggle becomes AllConfigs when true and
                // LastCalculatedOnly when false.
                var allConfigs = solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingsSaveAnimationToAllConfigs);

                return new EDrawingsExportOptions(
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportAllowMeasure),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportAllowSTLExport),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingsSaveShadedData),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveBom),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveAnimation),
                    allConfigs ? EDrawingsSaveAnimationToAllConfigsE.AllConfigs : EDrawingsSaveAnimationToAllConfigsE.LastCalculatedOnly,
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportRecalcMotionStudies),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingsExportIncludeLayersNotToPrint));
            }

            /// <summary>
            /// Writes all eight preferences that GetExportOptions reads, including those whose
            /// parameters are registered disabled.
            /// </summary>
            public void SetExportOptions(SolidWorksApplication solidworksApplication)
            {
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportAllowMeasure, AllowMeasure);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportAllowSTLExport, AllowExportToSTL);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingsSaveShadedData, SaveShadedDataInDrawings);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveBom, SaveBom);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveAnimation, SaveAnimation);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingsSaveAnimationToAllConfigs, SaveAnimationToAllConfigs == EDrawingsSaveAnimationToAllConfigsE.AllConfigs);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportRecalcMotionStudies, RecalculateAnimation);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingsExportIncludeLayersNotToPrint, IncludeLayersSetNotToPrint);
            }
        }

        /// <summary>
        /// PDF export options
        /// </summary>
        private class PDFExportOptions : IExportOptions
        {
            /// <summary>
            /// Parameterless constructor used only to reach the GetExportOptions factories.
            /// </summary>
            public PDFExportOptions()
            {
            }

            private PDFExportOptions(
                bool exportInColour,
                bool embedFonts,
                bool highQualityLines,
                int shadedGeometryDpi,
                int sharpenedOleDpi,
                bool printHeaderAndFooter,
                bool useSpecifiedPrinterLineWeights,
                bool includeLayersNotSetToPrint)
            {
                ExportInColour = exportInColour;
                EmbedFonts = embedFonts;
                HighQualityLines = highQualityLines;
                ShadedGeometryDPI = shadedGeometryDpi;
                SharpenedOLEDPI = sharpenedOleDpi;
                PrintHeaderAndFooter = printHeaderAndFooter;
                UseSpecifiedPrinterLineWeights = useSpecifiedPrinterLineWeights;
                IncludeLayersNotSetToPrint = includeLayersNotSetToPrint;
            }

            public bool ExportInColour { get; }
            public bool EmbedFonts { get; }
            public bool HighQualityLines { get; }
            public int ShadedGeometryDPI { get; }
            public int SharpenedOLEDPI { get; }
            public bool PrintHeaderAndFooter { get; }
            public bool UseSpecifiedPrinterLineWeights { get; }
            public bool IncludeLayersNotSetToPrint { get; }

            /// <summary>
            /// Reads eight values in constructor order; the two DPI values come from int combo
            /// boxes, the rest are booleans.
            /// </summary>
            public IExportOptions GetExportOptions(ExportDrawingAs task)
            {
                var parameters = task.TaskParameters;

                return new PDFExportOptions(
                    parameters.GetParameter<SolidQueueBooleanParameter>(PDF_IN_COLOUR_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(PDF_EMBED_FONTS_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(PDF_HIGH_QUALITY_LINES_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueComboBoxParameter<int>>(PDF_SHADED_GEOMETRY_DPI_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueComboBoxParameter<int>>(PDF_SHARPENED_OLE_DPI_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(PDF_PRINT_HEADER_AND_FOOTER_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(PDF_USE_SPECIFIED_PRINTER_LINE_WEIGHTS_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(PDF_INCLUDE_LAYERS_SET_TO_NOT_PRINT_PARAM_ID).Value);
            }

            /// <summary>
            /// DPI values are read as plain integers and kept as such, with no check against the
            /// combo box list, so a restore writes back whatever SOLIDWORKS held.
            /// </summary>
            public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
            {
                return new PDFExportOptions(
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportInColor),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportEmbedFonts),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportHighQualityLines),
                    solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdfExportShadedDrafDpi),
                    solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdfExportSharpenedOleDpi),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportHeaderFooter),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportUseCurrentPrintLineWeights),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportIncludeLayersNotToPrint));
            }

            /// <summary>
            /// Mirrors GetExportOptions one for one. Sheet selection is not part of this set
            /// because Execute applies it through the PDF export data.
            /// </summary>
            public void SetExportOptions(SolidWorksApplication solidworksApplication)
            {
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportInColor, ExportInColour);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportEmbedFonts, EmbedFonts);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportHighQualityLines, HighQualityLines);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdfExportShadedDrafDpi, ShadedGeometryDPI);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdfExportSharpenedOleDpi, SharpenedOLEDPI);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportHeaderFooter, PrintHeaderAndFooter);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportUseCurrentPrintLineWeights, UseSpecifiedPrinterLineWeights);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportIncludeLayersNotToPrint, IncludeLayersNotSetToPrint);
            }
        }

        /// <summary>
        /// PSD / PNG image export options, also the common part of the JPG and TIF options
        /// </summary>
        private class PSDPNGExportOptions : IExportOptions
        {
            /// <summary>
            /// Parameterless constructor used only to reach the GetExportOptions factories,
            /// directly for PSD and PNG and through the JPG and TIF subclasses.
            /// </summary>
            public PSDPNGExportOptions()
            {
            }

            /// <summary>
            /// Protected so JPGExportOptions and TIFExportOptions can pass an existing instance's
            /// nine shared values up through their own private constructors.
            /// </summary>
            protected PSDPNGExportOptions(
                swTiffImageType_e imageType,
                TifScreenPrintCaptureE captureType,
                bool includeLayersNotSetToPrint,
                int printCaptureDpi,
                swDwgPaperSizes_e printCapturePaperSize,
                double printCaptureWidth,
                double printCaptureHeight,
                bool printCaptureScaleToFit,
                int printCaptureScaleFactor)
            {
                ImageType = imageType;
                CaptureType = captureType;
                IncludeLayersNotSetToPrint = includeLayersNotSetToPrint;
                PrintCaptureDpi = printCaptureDpi;
                PrintCapturePaperSize = printCapturePaperSize;
                PrintCaptureWidth = printCaptureWidth;
                PrintCaptureHeight = printCaptureHeight;
                PrintCaptureScaleToFit = printCaptureScaleToFit;
                PrintCaptureScaleFactor = printCaptureScaleFactor;
            }

            public swTiffImageType_e ImageType { get; }
            public TifScreenPrintCaptureE CaptureType { get; }
            public bool IncludeLayersNotSetToPrint { get; }
            public int PrintCaptureDpi { get; }
            public swDwgPaperSizes_e PrintCapturePaperSize { get; }
            public double PrintCaptureWidth { get; }
            public double PrintCaptureHeight { get; }
            public bool PrintCaptureScaleToFit { get; }
            public int PrintCaptureScaleFactor { get; }

            /// <summary>
            /// Virtual so JPG and TIF can add their extra value and wrap the result. This base
            /// version returns a plain PSDPNGExportOptions, which they cast.
            /// </summary>
            public virtual IExportOptions GetExportOptions(ExportDrawingAs task)
            {
                var parameters = task.TaskParameters;

                return new PSDPNGExportOptions(
                    parameters.GetParameter<SolidQueueComboBoxParameter<swTiffImageType_e>>(TIF_IMAGE_TYPE_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueEnumParameter<TifScreenPrintCaptureE>>(TIF_PRINT_CAPTURE_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(TIF_INCLUDE_LAYERS_SET_TO_NOT_PRINT_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueComboBoxParameter<int>>(TIF_PRINT_CAPTURE_DPI_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueComboBoxParameter<swDwgPaperSizes_e>>(TIF_PRINT_CAPTURE_PAPER_SIZE_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(TIF_PRINT_CAPTURE_PAPER_WIDTH_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(TIF_PRINT_CAPTURE_PAPER_HEIGHT_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueBooleanParameter>(TIF_PRINT_CAPTURE_SCALE_TO_FIT_PARAM_ID).Value,
                    parameters.GetParameter<SolidQueueNumericUpDownParameter<int>>(TIF_PRINT_CAPTURE_SCALE_FACTOR_PARAM_ID).Value);
            }

            /// <summary>
            /// Example of the conversion: a stored width of 0.297 becomes 297 and a stored height
            /// of 0.21 becomes 210.
            /// </summary>
            public virtual IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
            {
                // Paper width and height are stored in metres, the task uses millimetres
                return new PSDPNGExportOptions(
                    (swTiffImageType_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffImageType),
                    (TifScreenPrintCaptureE)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffScreenOrPrintCapture),
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swTiffExportIncludeLayersNotToPrint),
                    solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintDPI),
                    (swDwgPaperSizes_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintPaperSize),
                    solidworksApplication.GetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swTiffPrintDrawingPaperWidth) * 1000d,
                    solidworksApplication.GetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swTiffPrintDrawingPaperHeight) * 1000d,
                    solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swTiffPrintScaleToFit),
                    solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintScaleFactor));
            }

            /// <summary>
            /// Enums are cast back to int and paper sizes divided by 1000, the inverse of
            /// GetExportOptions, so writing a snapshot back restores the original values up to
            /// floating-point rounding.
            /// </summary>
            public virtual void SetExportOptions(SolidWorksApplication solidworksApplication)
            {
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffImageType, (int)ImageType);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffScreenOrPrintCapture, (int)CaptureType);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swTiffExportIncludeLayersNotToPrint, IncludeLayersNotSetToPrint);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintDPI, PrintCaptureDpi);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintPaperSize, (int)PrintCapturePaperSize);
                solidworksApplication.SetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swTiffPrintDrawingPaperWidth, PrintCaptureWidth / 1000d);
                solidworksApplication.SetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swTiffPrintDrawingPaperHeight, PrintCaptureHeight / 1000d);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swTiffPrintScaleToFit, PrintCaptureScaleToFit);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintScaleFactor, PrintCaptureScaleFactor);
            }
        }

        /// <summary>
        /// JPG image export options
        /// </summary>
        private class JPGExportOptions : PSDPNGExportOptions
        {
            /// <summary>
            /// Parameterless constructor used only to reach the GetExportOptions overrides.
            /// </summary>
            public JPGExportOptions()
            {
            }

            /// <summary>
            /// Copies the nine shared image values from an already built PSDPNGExportOptions and
            /// adds the compression.
            /// </summary>
            private JPGExportOptions(int compression, PSDPNGExportOptions psdPngExportOptions)
                : base(
                    psdPngExportOptions.ImageType,
                    psdPngExportOptions.CaptureType,
                    psdPngExportOptions.IncludeLayersNotSetToPrint,
                    psdPngExportOptions.PrintCaptureDpi,
                    psdPngExportOptions.PrintCapturePaperSize,
                    psdPngExportOptions.PrintCaptureWidth,
                    psdPngExportOptions.PrintCaptureHeight,
                    psdPngExportOptions.PrintCaptureScaleToFit,
                    psdPngExportOptions.PrintCaptureScaleFactor)
            {
                Compression = compression;
            }

            public int Compression { get; }

            /// <summary>
            /// base.GetExportOptions is a non-virtual call to the PSD/PNG reader, which returns a
            /// plain PSDPNGExportOptions, so the cast holds. Calling the method without base would
            /// recurse into this override.
            /// </summary>
            public override IExportOptions GetExportOptions(ExportDrawingAs task)
            {
                var compression = task.TaskParameters.GetParameter<SolidQueueSliderParameter<int>>(JPG_COMPRESSION_PARAM_ID).Value;
                return new JPGExportOptions(compression, (PSDPNGExportOptions)base.GetExportOptions(task));
            }

            /// <summary>
            /// Same pattern for the snapshot: the compression from swJPEGCompression plus the
            /// shared image preferences read by the base.
            /// </summary>
            public override IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
            {
                var compression = solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swJPEGCompression);
                return new JPGExportOptions(compression, (PSDPNGExportOptions)base.GetExportOptions(solidworksApplication));
            }

            /// <summary>
            /// Writes the compression first, then the shared image preferences through the base
            /// method; restoring a snapshot follows the same order.
            /// </summary>
            public override void SetExportOptions(SolidWorksApplication solidworksApplication)
            {
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swJPEGCompression, Compression);
                base.SetExportOptions(solidworksApplication);
            }
        }

        /// <summary>
        /// TIF image export options
        /// </summary>
        private class TIFExportOptions : PSDPNGExportOptions
        {
            /// <summary>
            /// Parameterless constructor used only to reach the GetExportOptions overrides.
            /// </summary>
            public TIFExportOptions()
            {
            }

            /// <summary>
            /// Copies the nine shared image values from an already built PSDPNGExportOptions and
            /// adds the compression scheme.
            /// </summary>
            private TIFExportOptions(swTiffCompressionScheme_e compressionScheme, PSDPNGExportOptions psdPngExportOptions)
                : base(
                    psdPngExportOptions.ImageType,
                    psdPngExportOptions.CaptureType,
                    psdPngExportOptions.IncludeLayersNotSetToPrint,
                    psdPngExportOptions.PrintCaptureDpi,
                    psdPngExportOptions.PrintCapturePaperSize,
                    psdPngExportOptions.PrintCaptureWidth,
                    psdPngExportOptions.PrintCaptureHeight,
                    psdPngExportOptions.PrintCaptureScaleToFit,
                    psdPngExportOptions.PrintCaptureScaleFactor)
            {
                CompressionScheme = compressionScheme;
            }

            public swTiffCompressionScheme_e CompressionScheme { get; }

            /// <summary>
            /// Reads the compression scheme combo box, then the shared image values through the
            /// base reader, whose plain PSDPNGExportOptions result makes the cast hold.
            /// </summary>
            public override IExportOptions GetExportOptions(ExportDrawingAs task)
            {
                var compressionScheme = task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swTiffCompressionScheme_e>>(TIF_COMPRESSION_SCHEME_PARAM_ID).Value;
                return new TIFExportOptions(compressionScheme, (PSDPNGExportOptions)base.GetExportOptions(task));
            }

            public override IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
            {
                // The stored integer is cast to swTiffCompressionScheme_e here and cast back to
                // int in SetExportOptions, so a restore writes the same integer.
                var compressionScheme = (swTiffCompressionScheme_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffCompressionScheme);
                return new TIFExportOptions(compressionScheme, (PSDPNGExportOptions)base.GetExportOptions(solidworksApplication));
            }

            /// <summary>
            /// Writes the compression scheme, then hands the nine shared image preferences to the
            /// base method.
            /// </summary>
            public override void SetExportOptions(SolidWorksApplication solidworksApplication)
            {
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffCompressionScheme, (int)CompressionScheme);
                base.SetExportOptions(solidworksApplication);
            }
        }

        #endregion
    }
}
