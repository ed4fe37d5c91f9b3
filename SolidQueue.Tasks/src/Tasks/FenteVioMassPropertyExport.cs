/*
 * Exports volume and surface area for each processed part or assembly configuration as one row of
 * an Excel workbook, for files opened either in SOLIDWORKS or through the Document Manager. Both
 * Execute overloads read the raw mass figures, wrap them in a line item (or an error line item
 * when none are available), then pass it to ExportToExcel. ExportToExcel validates the save path,
 * obtains the workbook through DocumentManager with a factory that writes the header row, and asks
 * the line item to write itself at the workbook's CurrentRow. Each line item advances CurrentRow,
 * so successive calls append rows below one another.
 */
using System;
using SolidQueue.Documents;
using System.Collections.Generic;
using OfficeOpenXml;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using SolidWorks.Interop.sldworks;
using PrivaLor.Licensing.Client;
using PrivaLor.Licensing.Core;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Mass Property Export",
        "SolidQueue.Tasks.Icons.MassProperties-20x20.png", "Custom Properties",
        "Exports an Excel spreadsheet containing mass property data for parts and assemblies.",
        "")]
    public class FenteVioMassPropertyExport : SolidQueueTask
    {
        /// <summary>
        /// Parameter IDs used both to register the parameters and to read them back later, so
        /// registration and lookup must use the same constant.
        /// </summary>
        internal const string EXPORT_FILE_PATH_PARAM_ID = "ExportFilePath";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";

        /// <summary>
        /// Limits the task to parts and assemblies and registers the export path and overwrite flag
        /// that ExportToExcel reads.
        /// </summary>
        public FenteVioMassPropertyExport() : base(null)
        {
            SupportedDocumentTypes = new List<swDocumentTypes_e>(2)
                { swDocumentTypes_e.swDocPART, swDocumentTypes_e.swDocASSEMBLY };

            TaskParameters.RegisterParameter(new SolidQueueSaveFileBrowserParameter(
                EXPORT_FILE_PATH_PARAM_ID,
                "Export File Path",
                "The file path to export the file to",
                ".xlsx", 
                "Excel Spreadsheet(*.xlsx)|*.xlsx",
                @"C:\ExportedProperties.xlsx"));
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                OVERWRITE_PARAM_ID,
                OVERWRITE_PARAM_ID,
                "If checked then any existing file will be overwritten", 
                false));
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes { get; }

        public override bool SupportsRunOnAllConfigurations => true;
        /// <summary>
        /// Both Execute overloads only read the model and write to the workbook, so the document is
        /// not saved afterwards.
        /// </summary>
        public override bool RequiresSaveAfterExecution => false;
        

        /// <summary>
        /// Offered only from the Standard tier upward, and then only when the separate product
        /// licence check also passes.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard && IsLicensed();
        }

        public override bool IsLicensed()
        {
            // Blocks on the asynchronous licence query; the product counts as licensed when a
            // licence file is returned.
            return (new ApplicationLicensing()).IsFixedProductLicensedAsync(productName: ("SolidQueue-MassPropertyExport")).Result.LicenseFile != null;
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
            var model = new Model(file.ModelDoc);
            
            // Stay at zero and false unless a mass property object is created, and the flag alone
            // decides whether a data row or an error row is written.
            double volume = 0, surfaceArea = 0;
            bool successfullyGotMassData = false;
            
            // From version 2020 the wrapper's own CreateMassProperty is called; older versions go
            // through the underlying COM object instead, with identical handling of the result.
            if (new SolidWorksApplication(file.Sldworks).GetSolidWorksVersion().Year >= 2020)
            {
                var massData = model.Extension.CreateMassProperty();
                if (massData != null)
                {
                    successfullyGotMassData = true;
                    volume = massData.Volume;
                    surfaceArea = massData.SurfaceArea;
                }
            }
            else
            {
                var massData = model.Extension.COMObject.CreateMassProperty();
                if (massData != null)
                {
                    successfullyGotMassData = true;
                    volume = massData.Volume;
                    surfaceArea = massData.SurfaceArea;
                }
            }
                
            // Holds either kind of row so the export step does not need to know which case
            // occurred.
            IExportLineItem exportData;
            // If no mass data, we will create an error line item instead
            if (!successfullyGotMassData)
            {
                string errorMessage = "No mass data present (i.e. no bodies or components)";
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, errorMessage));
                exportData = new ErrorLineItem(file.File.FilePath, specialVariables.ActiveConfigurationName,
                    errorMessage);
            }
            else
            {
                exportData =
                    GetLineItem(file.File.FilePath, specialVariables.ActiveConfigurationName, volume, surfaceArea);
            }
                
            // Export to Excel
            ExportToExcel(specialVariables, exportData, logger);
        }

        /// <summary>
        /// Document Manager path: the configuration itself supplies the mass properties, and the
        /// out result explains why none came back.
        /// </summary>
        public override void Execute(DmProcessingFile file, IReportLogger logger)
        {
            var specialVariables = SpecialVariables.GetSpecialVariables(file.DMDocument, file.DMConfiguration, logger);
            var config = new DMConfiguration(file.DMConfiguration);
            var massProperties = config.GetMassProperties(out var result);
            
            IExportLineItem exportData;
            // If no mass data, we will create an error line item instead
            if (massProperties == null)
            {
                string errorMessage;
                // Only this specific error code gets its own message; every other failure is
                // reported as having no bodies or components.
                if (result == SwDmMassPropError.swDmMassPropErrFileSavedInOldVersion)
                {
                    errorMessage = "Mass properties unavailable as model saved in SOLIDWORKS 2023 or earlier";
                }
                else
                {
                    errorMessage = "No mass data present (i.e. no bodies or components)";
                }
                
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, errorMessage));
                exportData = new ErrorLineItem(file.File.FilePath, specialVariables.ActiveConfigurationName,
                    errorMessage);
            }
            else
            {
                exportData =
                    GetLineItem(file.File.FilePath, specialVariables.ActiveConfigurationName, massProperties.Volume, massProperties.SurfaceArea);
            }
                
            // Export to Excel
            ExportToExcel(specialVariables, exportData, logger);
        }

        /// <summary>
        /// Scales the raw figures to match the mm3 and mm2 headers, e.g. a volume of 0.000002
        /// becomes 2000 and a surface area of 0.0015 becomes 1500.
        /// </summary>
        private PropertyExportData GetLineItem(string filePath, string activeConfigurationName, double volume,
            double surfaceArea)
        {
            return new PropertyExportData(filePath, activeConfigurationName, 
                volume * Math.Pow(10, 9), surfaceArea * Math.Pow(10, 6));
        }

        /// <summary>
        /// Lets each row type write its own cells into the shared workbook.
        /// </summary>
        private interface IExportLineItem
        {
            void Export(ExcelDocument document);
        }
        
        /// <summary>
        /// Row written when no mass data could be read, so the file still appears in the export
        /// with a reason.
        /// </summary>
        private class ErrorLineItem : IExportLineItem
        {
            public ErrorLineItem(string filePath, string configurationName, string errorMessage)
            {
                FilePath = filePath;
                ConfigurationName = configurationName;
                ErrorMessage = errorMessage;
            }

            public string FilePath { get; }
            public string ConfigurationName { get; }
            public string ErrorMessage { get; }

            /// <summary>
            /// Writes path, configuration and message into columns 1 to 3, then merges columns 3
            /// and 4 so the message spans both numeric columns.
            /// </summary>
            public void Export(ExcelDocument document)
            {
                var data = new List<object> { FilePath, ConfigurationName, ErrorMessage };
                var column = 1;
                foreach(object dataItem in data)
                {
                    document.Worksheet.Cells[document.CurrentRow, column].Value = dataItem;
                    column ++;
                }
                document.Worksheet.Cells[document.CurrentRow, 3, document.CurrentRow, 4].Merge = true;
                // Advancing the row before returning is what keeps the next file's row from
                // overwriting this one.
                document.CurrentRow++;
                
                document.Worksheet.Cells.AutoFitColumns();
            }
        }
        
        private class PropertyExportData : IExportLineItem
        {
            public PropertyExportData(string filePath, string configurationName, double volume, double surfaceArea)
            {
                FilePath = filePath;
                ConfigurationName = configurationName;
                Volume = volume;
                SurfaceArea = surfaceArea;
            }
            
            public string FilePath { get; }
            public string ConfigurationName { get; }
            public double Volume { get; }
            public double SurfaceArea { get; }
            
            /// <summary>
            /// Writes the four values into columns 1 to 4 in the same order as Headers, then moves
            /// CurrentRow down one.
            /// </summary>
            public void Export(ExcelDocument document)
            {
                var data = new List<object> {FilePath, ConfigurationName, Volume, SurfaceArea};
                var column = 1;
                foreach (object dataItem in data)
                {
                    document.Worksheet.Cells[document.CurrentRow, column].Value = dataItem;
                    column++;
                }
                document.CurrentRow++;
                
                document.Worksheet.Cells.AutoFitColumns();
            }
            
            /// <summary>
            /// Returns a new list on every access; its order must match the value order in Export.
            /// </summary>
            public static List<string> Headers => new()
            {
                "File Path", "Configuration Name", "Volume (mm3)", "Surface Area (mm2)"
            };
        }

        /// <summary>
        /// Shared by both Execute overloads, and it writes nothing unless the save path validates
        /// and a workbook is obtained.
        /// </summary>
        private void ExportToExcel(SpecialVariables specialVariables, IExportLineItem exportLineItem, IReportLogger logger)
        {
            if (!ValidateSavePath(EXPORT_FILE_PATH_PARAM_ID, OVERWRITE_PARAM_ID, specialVariables, logger,
                    out var saveFilePath,
                    out var validatePathResult))
                return;

            // Read again here because it is passed to DocumentManager along with the path.
            bool overwrite = TaskParameters.GetSingleParameter(OVERWRITE_PARAM_ID).GetValue<bool>();

            string docName = "MassPropertyExport.ExcelOutput";
            // The factory builds a fresh workbook with a sheet named "Model Properties" and the
            // header row in row 1.
            ExcelDocument document = DocumentManager.GetDocument<SolidQueue.Documents.ExcelDocument>(this, docName, saveFilePath, overwrite,
                () =>
                {
                    var result = new SolidQueue.Documents.ExcelDocument(
                        this, docName, saveFilePath, "Model Properties");
                    int column = 1;
                    foreach (var header in PropertyExportData.Headers)
                    {
                        result.Worksheet.Cells[1, column].Value = header;
                        column++;
                    }
                    // Starts data at row 2 so the first line item lands directly under the
                    // headers.
                    result.CurrentRow = 2;
                    return result;
                }, out _);

            // A null document is reported as an existing file that could not be replaced, and
            // nothing is written.
            if (document == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning,
                    "Failed to delete existing excel file (could not be overwritten)"));
                return;
            }
            
            exportLineItem.Export(document);
            // Success is logged only for real data rows; error rows were already reported as
            // information by Execute.
            if (exportLineItem is PropertyExportData)
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Successfully exported mass property data"));
        }
    }
}
