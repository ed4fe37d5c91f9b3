/*
 * Keeps the enabled state and choices of dependent export parameters in step with the parameters
 * they depend on. Each setup method looks up its parameters by id, defines a local Rule that
 * derives the dependent state from current values, and subscribes Rule to Value changes. It then
 * runs Rule once so the initial state matches stored values. RegisterParameterEvents calls all
 * five methods after the constructor has registered every parameter, so the id lookups find them.
 * These rules only set Enabled or SourceData; visibility is handled separately by
 * SetExportOptionParameterVisibility.
 */
using SolidWorks.Interop.swconst;
using System.Linq;

namespace SolidQueue.Tasks
{
    public partial class ExportDrawingAs
    {
        /// <summary>
        /// The merging distance and the high quality export only apply when end points are merged,
        /// so both are enabled only while merging is checked.
        /// </summary>
        private void SetupDXFDWGSpecificParameterEvents()
        {
            // The cast gives a typed bool Value to read; the two dependants only need Enabled, so
            // they stay untyped.
            var endPointMergingParam = (SolidQueueBooleanParameter)TaskParameters.GetSingleParameter(DXFDWG_END_POINT_MERGING_PARAM_ID);
            var endPointMergingToleranceParam = TaskParameters.GetSingleParameter(DXFDWG_END_POINT_MERGING_TOLERANCE_PARAM_ID);
            var highQualityExportParam = TaskParameters.GetSingleParameter(DXFDWG_HIGH_QUALITY_EXPORT_PARAM_ID);

            // Rule captures the three parameter objects, so each later call reads the current
            // merge value.
            void Rule()
            {
                endPointMergingToleranceParam.Enabled = endPointMergingParam.Value;
                highQualityExportParam.Enabled = endPointMergingParam.Value;
            }

            // Handlers are attached for the life of the task and are never removed.
            endPointMergingParam.PropertyChanged += (sender, e) =>
            {
                // nameof yields just "Value" whatever the type argument, so this same test matches
                // enum and combo box parameters elsewhere in this file.
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    Rule();
                }
            };

            // Without this first call, the dependants would keep their registration state until
            // the user first toggles merging. Merging defaults to unchecked, so both start
            // disabled.
            Rule();
        }

        /// <summary>
        /// The sheet names are only read for "Specified Sheets", so they are enabled only then.
        /// </summary>
        private void SetupPDFSpecificParameterEvents()
        {
            var whichSheetsParam = (SolidQueueComboBoxParameter<swExportDataSheetsToExport_e>)TaskParameters.GetSingleParameter(PDF_WHICH_SHEETS_TO_EXPORT_PARAM_ID);
            var sheetNamesParam = TaskParameters.GetSingleParameter(PDF_EXPORT_SHEET_NAMES_PARAM_ID);

            void Rule()
            {
                // The default is All Sheets, so the names start disabled. Only Specified Sheets
                // enables them.
                sheetNamesParam.Enabled = whichSheetsParam.Value == swExportDataSheetsToExport_e.swExportData_ExportSpecifiedSheets;
            }

            whichSheetsParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    Rule();
                }
            };

            Rule();
        }

        /// <summary>
        /// Recalculation applies only when motion studies are saved to the last calculated
        /// configuration.
        /// </summary>
        private void SetupEDrawingSpecificParameterEvents()
        {
            var recalculateAnimationParam = TaskParameters.GetSingleParameter(EDRAWINGS_RECALCULATE_ANIMATION_PARAM_ID);
            var saveAnimationToAllConfigsParam = (SolidQueueEnumParameter<EDrawingsSaveAnimationToAllConfigsE>)TaskParameters.GetSingleParameter(EDRAWINGS_SAVE_ANIMATION_TO_ALL_CONFIGS_PARAM_ID);

            void Rule()
            {
                // The default is AllConfigs, so recalculation starts disabled.
                recalculateAnimationParam.Enabled = saveAnimationToAllConfigsParam.Value == EDrawingsSaveAnimationToAllConfigsE.LastCalculatedOnly;
            }

            saveAnimationToAllConfigsParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    Rule();
                }
            };

            Rule();
        }

        /// <summary>
        /// Group 4 Fax compression is offered only for black-and-white images.
        /// </summary>
        private void SetupTIFSpecificParameterEvents()
        {
            var imageTypeParam = (SolidQueueComboBoxParameter<swTiffImageType_e>)TaskParameters.GetSingleParameter(TIF_IMAGE_TYPE_PARAM_ID);
            var compressionSchemeParam = (SolidQueueComboBoxParameter<swTiffCompressionScheme_e>)TaskParameters.GetSingleParameter(TIF_COMPRESSION_SCHEME_PARAM_ID);

            void Rule()
            {
                if (imageTypeParam.Value == swTiffImageType_e.swTiffImageType_BlackWhite)
                {
                    // Black and white gets back the full list, Group 4 included.
                    compressionSchemeParam.SourceData = TifCompressionSchemeComboBoxSourceData;
                }
                else
                {
                    // Group 4 is listed last, so everything before it is left: Uncompressed and
                    // Packbits.
                    compressionSchemeParam.SourceData = TifCompressionSchemeComboBoxSourceData.TakeWhile(t => t.Value != swTiffCompressionScheme_e.swTiffCompressionScheme_Group4).ToList();
                    // A Group 4 value already selected is no longer in the list, so it is replaced
                    // with Packbits.
                    if (compressionSchemeParam.Value == swTiffCompressionScheme_e.swTiffCompressionScheme_Group4)
                    {
                        // This raises PropertyChanged on the compression parameter, which has no
                        // handler here, so Rule does not run again.
                        compressionSchemeParam.Value = swTiffCompressionScheme_e.swTiffCompressionScheme_Packbits;
                    }
                }
            }

            // Only the image type drives this rule. Changing the compression scheme itself
            // triggers nothing.
            imageTypeParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    Rule();
                }
            };

            Rule();
        }

        /// <summary>
        /// The print capture options are enabled only for a print capture. Width and height depend
        /// on the User Defined paper size, and the scale factor applies only when the drawing is
        /// not scaled to fit.
        /// </summary>
        private void SetupImageSpecificParameterEvents()
        {
            var printCaptureParam = (SolidQueueEnumParameter<TifScreenPrintCaptureE>)TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_PARAM_ID);
            var paperSizeParam = (SolidQueueComboBoxParameter<swDwgPaperSizes_e>)TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_PAPER_SIZE_PARAM_ID);
            var scaleToFitParam = (SolidQueueBooleanParameter)TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_SCALE_TO_FIT_PARAM_ID);

            void Rule()
            {
                // These two flags are read fresh on every run, so all six Enabled values are
                // derived from one consistent snapshot.
                var printCapture = printCaptureParam.Value == TifScreenPrintCaptureE.PrintCapture;
                var userDefinedPaperSize = paperSizeParam.Value == swDwgPaperSizes_e.swDwgPapersUserDefined;

                // Unlike the captured parameters above, these are looked up by id on each run.
                TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_DPI_PARAM_ID).Enabled = printCapture;
                TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_PAPER_SIZE_PARAM_ID).Enabled = printCapture;
                TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_SCALE_TO_FIT_PARAM_ID).Enabled = printCapture;
                // For example, print capture with Scale To Fit checked disables the factor.
                // Unchecking Scale To Fit enables it.
                TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_SCALE_FACTOR_PARAM_ID).Enabled = printCapture && !scaleToFitParam.Value;
                // Selecting A4 under print capture keeps width and height disabled. Only User
                // Defined enables them.
                TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_PAPER_WIDTH_PARAM_ID).Enabled = printCapture && userDefinedPaperSize;
                TaskParameters.GetSingleParameter(TIF_PRINT_CAPTURE_PAPER_HEIGHT_PARAM_ID).Enabled = printCapture && userDefinedPaperSize;
            }

            printCaptureParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    Rule();
                }
            };

            // All three inputs feed the same Rule, because every Enabled value depends on the
            // combination of their values.
            paperSizeParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    Rule();
                }
            };

            scaleToFitParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    Rule();
                }
            };

            // The defaults are screen capture, A landscape and scale to fit, so all six print
            // capture parameters start disabled.
            Rule();
        }
    }
}
