/*
 * Replaces the gauge table of a sheet metal part and, if requested, its bend table, then tries to
 * restore the original thickness from the new table. Execute checks the paths and the part, opens
 * selection access on the sheet metal folder definition, sets the tables and commits them through
 * ApplyDefinitions. It then rereads the base flange and looks for a table entry that matches the
 * thickness captured before the change. PostProcessValidation and ReportReplaceBendTable read the
 * settings back, so the report shows what the model stored and not only what was requested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

[SolidQueueTask("Sheet Metal Gauge Table", "SolidQueue.Tasks.Icons.SheetMetalGaugeTable-20x20.png", "Part", "Sets or replaces a gauge table (and optionally the bend table) in a sheet metal part.")]
public class SheetMetalGaugeTable : SolidQueueTask
{
    #region Constants

    /// <summary>
    /// Parameter keys; each one must match between registration and the lookups in
    /// RegisterParameterEvents and Execute.
    /// </summary>
    private const string _gaugeTableFilePathParamId = "GuageTableFilePath";
    private const string _bendTableMultiParamId = "BendTable.Multi";
    private const string _setBendTableParamId = "BendTable.Set";
    private const string _bendTableFilePathParamId = "BendTable.FilePath";

    #endregion

    #region Constructors

    public SheetMetalGaugeTable() : base(null)
    {
        TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(_gaugeTableFilePathParamId, "Gauge Table File", "The gauge table file to apply to the sheet metal part", "SolidWorks Gauge Table (*.xls,*.xlsx)|*.xls;*.xlsx"));

        // The bend table checkbox and file path are registered inside one multi parameter, yet
        // Execute and RegisterParameterEvents still look each one up by its own id.
        SolidQueueOpenFileBrowserParameter bendTableFilePathParam = new SolidQueueOpenFileBrowserParameter(_bendTableFilePathParamId, "Bend Table File", "The bend table file to apply to the sheet metal part", "SolidWorks Bend Table (*.xls)|*.xls");
        SolidQueueBooleanParameter setBendTableParam = new SolidQueueBooleanParameter(_setBendTableParamId, "Set Bend Table", "If checked then applies the selected bend table");
        TaskParameters.RegisterParameter(new SolidQueueMultiParameter(_bendTableMultiParamId, "Bend Table", "If checked the existing bend table is also updated", new SolidQueueMultiParameterItem(setBendTableParam, "Auto"), new SolidQueueMultiParameterItem(bendTableFilePathParam, "*")));
    }

    #endregion

    #region SolidQueueTask Overrides

    public override List<swDocumentTypes_e> SupportedDocumentTypes
    {
        get { return new List<swDocumentTypes_e> { swDocumentTypes_e.swDocPART }; }
    }

    /// <summary>
    /// The bend table path can be edited only while the checkbox is set. The handler keeps the two
    /// in step, and the direct call sets the starting state.
    /// </summary>
    protected override void RegisterParameterEvents()
    {
        SolidQueueBooleanParameter setBendTableParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_setBendTableParamId);
        ISolidQueueParameter bendTableFilePathParam = TaskParameters.GetSingleParameter(_bendTableFilePathParamId);

        void UpdateBendTableFilePathEnabled()
        {
            bendTableFilePathParam.Enabled = setBendTableParam.Value;
        }

        setBendTableParam.ValueChanged += (_, _) => UpdateBendTableFilePathEnabled();
        UpdateBendTableFilePathEnabled();
    }
    
    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        // Built from the document; both file path parameters are evaluated against it before use.
        SpecialVariables specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

        string gaugeTableFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(_gaugeTableFilePathParamId).GetEvaluatedString(specialVariables);
        if (string.IsNullOrWhiteSpace(gaugeTableFilePath))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The gauge table file path has not been specified"));
            return;
        }

        // Only the gauge table path is checked on disk. The bend table path is checked only for
        // being blank, and only when the bend table is to be applied.
        if (!File.Exists(gaugeTableFilePath))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The gauge table '{gaugeTableFilePath}' does not exist"));
            return;
        }

        bool applyBendTable = TaskParameters.GetSingleParameter(_setBendTableParamId).GetValue<bool>();
        string bendTableFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(_bendTableFilePathParamId).GetEvaluatedString(specialVariables);
        if (applyBendTable && string.IsNullOrWhiteSpace(bendTableFilePath))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The bend table file path has not been specified"));
            return;
        }

        Model model = new Model(file.ModelDoc);
        
        // A part with no sheet metal folder is skipped with a warning rather than an error.
        ModelSheetMetalFolder? sheetMetalFolder = model.FeatureManager.GetSheetMetalFolder();
        if (sheetMetalFolder == null)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "This part does not contain sheet metal and will not be processed. This will be because the part is not a sheet metal part or the file was created before 2013."));
            return;
        }
        
        ModelFeature folderFeature = sheetMetalFolder.GetFeature()!;
        ModelSheetMetalFeatureData folderData = folderFeature.GetDefinition<SheetMetalFeatureData, ModelSheetMetalFeatureData>()!;
        
        // Opens edit access on the folder definition. From here on, each early return calls
        // ReleaseSelectionAccess before leaving.
        if (!folderData.AccessSelections(model, null))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "An error occurred when attempting to access the gauge table settings"));
            return;
        }

        // Uses the first feature of type SMBaseFlange. If there is none, that is an error even
        // though the folder exists.
        ModelFeature baseFlangeFeature = model.FeatureManager.GetAllFeatures(true, "SMBaseFlange").FirstOrDefault()!;

        if (baseFlangeFeature == null)
        {
            folderData.ReleaseSelectionAccess();
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No sheet metal features found in feature tree. This can happen when a part only contains linked part features."));
            return;
        }

        ModelBaseFlangeFeatureData baseFlangeFeatureData = baseFlangeFeature.GetDefinition<BaseFlangeFeatureData, ModelBaseFlangeFeatureData>()!;
        // Read here, before the tables change, because the loop after ApplyDefinitions compares
        // entries against this original value.
        double thickness = baseFlangeFeatureData.Thickness;

        // Turns on the gauge table with the chosen file. Any result other than None is logged with
        // the returned code and makes Execute stop.
        bool SetGaugeTable()
        {
            swSheetMetalModifierError_e result = folderData.SetUseGaugeTable(true, gaugeTableFilePath);
            if (result != swSheetMetalModifierError_e.swSheetMetalModifierError_None)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"An error was reported when attempting to set the new gauge table. SolidWorks returned the following error: {result}"));
                return false;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Set the new gauge table to '{gaugeTableFilePath}'"));
            return true;
        }

        // Writes the file into the custom bend allowance and then reads the allowance back.
        // Success means the stored path equals the requested one ignoring case, so "Bend.xls"
        // against "BEND.XLS" counts as a match. The stored path is passed out for reporting.
        bool ReplaceBendTable(string bendTableFilePath, ModelSheetMetalFeatureData sheetMetalFolderFeatureData, out string actualBendTableFile)
        {
            ModelCustomBendAllowance customBendAllowance = sheetMetalFolderFeatureData.GetCustomBendAllowance();
            customBendAllowance.BendTableFile = bendTableFilePath;
            sheetMetalFolderFeatureData.SetCustomBendAllowance(customBendAllowance);
            
            customBendAllowance = sheetMetalFolderFeatureData.GetCustomBendAllowance();
            actualBendTableFile = customBendAllowance.BendTableFile;
            
            return bendTableFilePath.Equals(customBendAllowance.BendTableFile, StringComparison.OrdinalIgnoreCase);
        }

        if (!SetGaugeTable())
        {
            folderData.ReleaseSelectionAccess();
            return;
        }
        
        // The bend table result is kept here and reported only at the end, after the gauge table
        // validation.
        bool replacedBendTable = false;
        string actualBendTableFile = string.Empty;
        if (applyBendTable)
        {
            replacedBendTable = ReplaceBendTable(bendTableFilePath, folderData, out actualBendTableFile);
        }
        
        // Commits the table changes to the folder feature. If this fails, nothing after it runs,
        // including the thickness match and the validation.
        if (!ApplyDefinitions(logger, applyBendTable, model, folderFeature, folderData))
        {
            folderData.ReleaseSelectionAccess();
            return;
        }
        
        // Try to match thickness value from table to value it was prior to just now - turns out if not doesn't really matter - first value is as good as any
        baseFlangeFeatureData = baseFlangeFeature.GetDefinition<BaseFlangeFeatureData, ModelBaseFlangeFeatureData>()!;
        
        // Each entry is tried by assigning it and reading Thickness back, then comparing that
        // exactly with the captured value; the first equal entry wins. An original of 0.0015
        // matches an entry that reads 0.0015, but not one that reads 0.00150001.
        List<string> thicknessTables = baseFlangeFeatureData.GetTableThicknesses();
        bool hitTable = false;
        foreach (string tableValue in thicknessTables)
        {
            baseFlangeFeatureData.ThicknessTableName = tableValue;
            if (thickness == baseFlangeFeatureData.Thickness)
            {
                // Access is opened only for the matched entry. The name is assigned again after
                // access opens, and the three overrides are cleared so thickness, radius and
                // K-factor come from the table before the definition is committed.
                baseFlangeFeatureData.AccessSelections(model, null);
                baseFlangeFeatureData.ThicknessTableName = tableValue;
                baseFlangeFeatureData.OverrideThickness = false;
                baseFlangeFeatureData.OverrideRadius = false;
                baseFlangeFeatureData.OverrideKFactor = false;
                baseFlangeFeature.ModifyDefinition(baseFlangeFeatureData, model, null);
                
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Original thickness matched to key value \"{tableValue}\" in the table so this has been set"));
                hitTable = true;
                break;
            }
        }

        if (!hitTable)
        {
            // Shown in millimetres: the thickness is multiplied by 1000 and rounded to four
            // places, so 0.00123456 appears as 1.2346mm.
            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Original thickness '{Math.Round(thickness*1000, 4)}mm' could not be matched to the table so default value set (first table value)"));
        }
        
        // Runs even when no thickness matched, because the gauge table was already committed.
        PostProcessValidation(logger, gaugeTableFilePath, folderData);
        
        if (applyBendTable)
        {
            ReportReplaceBendTable(logger, bendTableFilePath, actualBendTableFile, replacedBendTable);
        }
    }

    /// <summary>
    /// Always logs the requested path first, then logs an error or a key-information entry
    /// depending on whether the read-back path matched.
    /// </summary>
    private static void ReportReplaceBendTable(IReportLogger logger, string bendTableFilePath, string actualBendTableFile, bool replacedBendTable)
    {
        logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Set the new bend table to '{bendTableFilePath}'"));

        if (!replacedBendTable)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The bend table was not successfully set and is being reported back as '{actualBendTableFile}'"));
            return;
        }
        
        logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"The bend table was successfully set to '{actualBendTableFile}'"));
    }

    /// <summary>
    /// Commits the edited folder definition. The message says "gauge and bend tables" when the bend
    /// table was included and "gauge table" otherwise.
    /// </summary>
    private static bool ApplyDefinitions(IReportLogger logger, bool replaceBendTable, Model model, ModelFeature sheetMetalFolderFeature, ModelSheetMetalFeatureData sheetMetalFolderFeatureData)
    {
        if (!sheetMetalFolderFeature.ModifyDefinition(sheetMetalFolderFeatureData, model, null))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The sheet metal folder feature reported that it was failed to be modified with the new gauge" + (replaceBendTable ? " and bend" : "") + " table" + (replaceBendTable ? "s" : "")));
            return false;
        }
        
        logger.Log(new ReportEntry(ReportEntryTypeE.Information, "The sheet metal folder feature reported that it was successfully modified with the new gauge" + (replaceBendTable ? " and bend" : "") +  " table" + (replaceBendTable ? "s" : "")));
        return true;
    }

    /// <summary>
    /// Reads the gauge table setting back from the model. Success needs the table to be in use and
    /// the stored path to equal the requested one ignoring case. If the table is not in use, the
    /// error text adds "not selected and is set to" before the path.
    /// </summary>
    private static void PostProcessValidation(IReportLogger logger, string gaugeTableFilePath, ModelSheetMetalFeatureData sheetMetalFolderFeatureData)
    {
        swSheetMetalModifierError_e result = sheetMetalFolderFeatureData.GetUseGaugeTable(out bool isGaugeTableUsed, out string actualGaugeTableFilePath);
        if (result != swSheetMetalModifierError_e.swSheetMetalModifierError_None)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to validate the gauge table settings. SolidWorks returned the following error: {result}"));
            return;
        }

        if (isGaugeTableUsed && gaugeTableFilePath.Equals(actualGaugeTableFilePath, StringComparison.OrdinalIgnoreCase))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"The gauge table was successfully set to '{actualGaugeTableFilePath}'"));
            return;
        }
        
        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The gauge table was not successfully set and is being reported back as {(isGaugeTableUsed ? "" : "not selected and is set to ")}'{actualGaugeTableFilePath}'"));
    }

    /// <summary>
    /// Admits Standard and every tier ordered above it.
    /// </summary>
    public override bool IsIncludedInTier(SolidQueueTierE tier)
    {
        return tier >= SolidQueueTierE.Standard;
    }

    #endregion
}
