/*
 * Copies custom properties from an Excel workbook into a SolidWorks model. Execute resolves the
 * source path with special variables from the model, and Import reads every worksheet into a named
 * list of name, type and value rows; the sheet named "@" holds document-wide properties and each
 * other sheet is matched to a configuration by name. For each matched sheet the properties are
 * optionally cleared, rows whose names already exist are dropped unless overwriting, and the rest
 * are added. Missing headers, sheets or configurations and failed adds are logged as warnings
 * while the import carries on.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

using Log = SolidQueue.ReportEntry;
using ReportEntryType = SolidQueue.ReportEntryTypeE;
using SolidWorks.Interop.sldworks;
using System.IO;

namespace SolidQueue.Tasks;

[SolidQueueTask(name: "Import Custom Properties from Excel",
         image: "SolidQueue.Tasks.Icons.ImportPropertiesFromExcel-20x20.png",
     category: "Testing",
     description: "Imports Custom Properties from an Excel spreadsheet.")]
public class ImportPropertiesFromExcel : SolidQueueTask
{
	/// <summary>
	/// Registers four parameters; overwrite is enabled only while delete-all is off, because after
	/// a full delete no existing names are left to overwrite.
	/// </summary>
	public ImportPropertiesFromExcel() : base(null)
	{
        TaskParameters.RegisterParameter(
            new SolidQueueOpenFileBrowserParameter(_sourceFilePathParamId,
            "Source File Path",
            "The path of the source excel file.",
            "Excel Spreadsheet (*.xlsx)|*.xlsx",
            @"C:\CustomProperties.xlsx")
        );

        TaskParameters.RegisterParameter(
            new SolidQueueBooleanParameter(id: _importConfigSpecificParamId,
            title: "Import Configuration Specific Properties",
            description: "If checked then configuration specific properties will be imported as well.",
            defaultValue: true)
        );

        var cleanOutExistingParam = new SolidQueueBooleanParameter(id: _cleanOutExistingParamId,
            title: "Delete all existing properties",
            description: "If checked then any existing custom property will be deleted before the import.",
            defaultValue: false);

        TaskParameters.RegisterParameter(cleanOutExistingParam);

        var overwriteExistingParam = new SolidQueueBooleanParameter(id: _overwriteExistingParamId,
           title: "Overwrite existing properties",
           description: "If checked then existing custom properties will be overwritten",
           defaultValue: false)
        {
            Enabled = !cleanOutExistingParam.Value
        };

        // Keeps Enabled in step whenever the delete option is toggled; the initializer above only
        // sets it once, from the default.
        cleanOutExistingParam.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == nameof(cleanOutExistingParam.Value))
            {
                overwriteExistingParam.Enabled = !cleanOutExistingParam.Value;
            }
        };

		TaskParameters.RegisterParameter(overwriteExistingParam);
	}

	public override void Execute(SwProcessingFile file, IReportLogger logger)
	{
		var model = new Model(file.ModelDoc);

		var specialVariables = SpecialVariables.GetSpecialVariables(model.COMObject, logger);

		string filePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(_sourceFilePathParamId).GetEvaluatedString(specialVariables);

		// A missing file is logged as an error and the model is left untouched.
		if (!File.Exists(filePath))
		{
			logger.Log(new Log(ReportEntryType.Error, "Source Excel File not found: [" + filePath + "]"));
			return;
		}

		Import(model, filePath, logger);


	}

	private void Import(Model model, string filePath, IReportLogger logger)
	{
		var modelIsDrawing = model.ModelType == swDocumentTypes_e.swDocDRAWING;

		bool importConfigSpecific = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_importConfigSpecificParamId).Value;

		// A drawing turns this off whatever the parameter says, which makes Import stop after the
		// document-wide sheet.
		importConfigSpecific = importConfigSpecific && !modelIsDrawing;

		// Every worksheet is read even if configuration sheets will be ignored; an unreadable
		// workbook gives an empty list, which leads to the missing "@" warning below.
		var configPropertyData = ImportCustomPropertiesFromExcelFile(filePath, model, importConfigSpecific, logger);

		bool cleanOutExisting = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_cleanOutExistingParamId).Value;

		bool overwriteExisting = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_overwriteExistingParamId).Value;

		if (configPropertyData.Any(c => c.Name == "@"))
		{
			var docPropsData = configPropertyData.First(c => c.Name == "@");

			ImportExcelConfigurationPropertiesIntoModel(configProperties: docPropsData,
				cleanOutExisting: cleanOutExisting,
				overwriteExisting: overwriteExisting,
				model: model,
				logger: logger);
		}
		else
		{
			string errMsg = "Source Excel File: [" + Path.GetFileName(filePath) + "] The \"@\" Worksheet was not found, the document-wide custom properties will not be imported.";
			if (importConfigSpecific)
			{
				errMsg += "Only configuration specific properties will be imported.";
			}

			logger.Log(new Log(ReportEntryType.Warning, errMsg));
		}

		//drawings should never have configuration specific properties
		if (!importConfigSpecific)
		{
			return;
		}

		// Sheet names are compared exactly with the model's configuration names; a sheet with no
		// matching configuration is reported and skipped.
		var configData = configPropertyData.Where(cp => cp.Name != "@").ToList();

		var modelConfigNames = model.GetConfigurationNames();

		foreach (var configuration in configData)
		{
			if (modelConfigNames.Any(c => c == configuration.Name))
			{
				ImportExcelConfigurationPropertiesIntoModel(configProperties: configuration,
				cleanOutExisting: cleanOutExisting,
				overwriteExisting: overwriteExisting,
				model: model,
				logger: logger);
			}
			else
			{
				var errorStr = "Configuration: [" + configuration.Name + "] was not found in the model, properties will not be imported.";
				logger.Log(new Log(ReportEntryType.Warning, errorStr));
			}
		}
	}

	private void ImportExcelConfigurationPropertiesIntoModel(ConfigurationPropertiesFromExcel configProperties,
		bool cleanOutExisting,
		bool overwriteExisting,
		Model model,
		IReportLogger logger)
	{
		//Note, in Solidworks Model Custom Property Manager, the configuration string of "" is the same as document wide properties (so do not need to handle separately).
		string configurationName = configProperties.Name == "@" ? "" : configProperties.Name;

		var propertyManager = model.Extension.CustomPropertyManager(configurationName);
		// Deletes every property in this scope first; a failed delete is only logged, and that
		// property stays in place.
		if (cleanOutExisting)
		{
			var propertyNames = propertyManager.GetNames();
			foreach (var propertyName in propertyNames)
			{
				propertyManager.Delete(propertyName, out swCustomInfoDeleteResult_e errors);

				if (errors != swCustomInfoDeleteResult_e.swCustomInfoDeleteResult_OK)
				{
					var errMsg = $"Configuration: [{configurationName}] Property: [{propertyName}]. Failed to delete existing property, reason: [{errors}]";
					logger.Log(new Log(ReportEntryType.Warning, errMsg));
				}
			}
		}

		var customProps = configProperties.CustomProperties;
		// Without overwrite, rows whose names already exist here are dropped so existing values
		// are kept, comparing names case-sensitively. The names are read again after any
		// clean-out, so only properties that failed to delete are still protected.
		if (!overwriteExisting)
		{
			var existingPropertyNames = propertyManager.GetNames();

			customProps = customProps.Where(p => !existingPropertyNames.Any(ep => ep == p.Name)).ToList();
		}

		foreach (var customProperty in customProps)
		{
			// DeleteAndAdd replaces any property of the same name, so with overwrite on, the
			// sheet's value and type win.
			propertyManager.Add(customProperty.Name, customProperty.Value, out swCustomInfoAddResult_e errors, swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd, customProperty.Type);

			if (errors != swCustomInfoAddResult_e.swCustomInfoAdd_Successful)
			{
				var errMsg = $"Configuration: [{configurationName}] Property: [{customProperty.Name}]. Failed to import property, reason: [{errors}]";
				logger.Log(new Log(ReportEntryType.Warning, errMsg));
			}
		}
	}


	private const string _sourceFilePathParamId = "SourceFilePath";

	private const string _importConfigSpecificParamId = "ImportConfigurationSpecificProperties";

	private const string _cleanOutExistingParamId = "DeleteAllExistingProperties";

	private const string _overwriteExistingParamId = "OverwriteExistingProperties";

	public override bool IsIncludedInTier(SolidQueueTierE tier)
	{
		return false;
	}

	#region Static Methods

	/// <summary>
	/// Builds one entry per worksheet in workbook order; any exception while opening or reading is
	/// logged as an error with the path, and whatever was collected before it is returned.
	/// </summary>
	internal static List<ConfigurationPropertiesFromExcel> ImportCustomPropertiesFromExcelFile(string filePath, Model model, bool importConfigurationSpecific, IReportLogger logger)
	{
		List<ConfigurationPropertiesFromExcel> returnArray = new();

		try
		{
			FileInfo excelFileInfo = new(filePath);

			if (excelFileInfo == null)
			{
				throw new System.Exception("Failed to obtain file info.");
			}

			using (OfficeOpenXml.ExcelPackage excelPackage = new(excelFileInfo))
			{

				if (excelPackage == null)
				{
					throw new Exception("Failed to read file in as ExcelPackage");
				}
				foreach (var w in excelPackage.Workbook.Worksheets)
				{
					var configPropData = GetConfigurationPropertiesFromWorksheet(w, logger);

					if (configPropData != null)
					{
                        returnArray.Add(configPropData);

                    }
				}
			}
		}
		catch (Exception ex)
		{
			var logError = new Log(ReportEntryType.Error, $"{ex}. Source File: [{filePath}]");
			logger.Log(logError);
		}

		return returnArray;
	}

	/// <summary>
	/// Turns one worksheet into a named property list. A1 to C1 must read Name, Type and Value in
	/// any letter case, and rows from 2 down to the last used row in column A become properties. A
	/// sheet failing these checks still returns an empty list under its name, so it counts as found
	/// but imports nothing.
	/// </summary>
	private static ConfigurationPropertiesFromExcel GetConfigurationPropertiesFromWorksheet(OfficeOpenXml.ExcelWorksheet ws, IReportLogger logger)
	{
		string sheetName = ws.Name;

		List<CustomPropertyFromExcel> properties = new();

		string nameHeader = ws.Cells["A1"].GetValue<string>();
		string typeHeader = ws.Cells["B1"].GetValue<string>();
		string valueHeader = ws.Cells["C1"].GetValue<string>();

		if (nameHeader?.ToLower() != "name" || typeHeader?.ToLower() != "type" || valueHeader?.ToLower() != "value")
		{
			logger.Log(new Log(ReportEntryType.Warning, "Worksheet: [" + ws.Name + "]. Worksheet must contain titular columns \"Name\", \"Type\" and \"Value\" in the top-left. No properties will be imported for this configuration."));
			return new ConfigurationPropertiesFromExcel(sheetName, properties);
		}

		// Takes the highest row index among A column cells in use, so blank cells in column A
		// do not shift the end.
		int lastRow = ws.Cells["A:A"].Select(c => c.Start.Row).DefaultIfEmpty(0).Max();
		// 0 means column A is empty and 1 means it holds only the header, so there is no data row.
		if (lastRow <= 1)
		{
			logger.Log(new Log(ReportEntryType.Warning, "Worksheet: [" + ws.Name + "]. Worksheet contains no custom property data. No properties will be imported for this configuration."));
			return new ConfigurationPropertiesFromExcel(sheetName, properties);
		}

		// Every row up to lastRow is read, blank ones included; with data in A2 to A5, lastRow is
		// 5 and rows 2 to 5 are read. Cells are read through Text, the string as the cell displays
		// it.
		for (int i = 2; i < lastRow + 1; i++)
		{
			string name = ws.Cells[i, 1].Text;
			var type = ConvertTextToCustomPropertyType(ws.Cells[i, 2].Text);
			// An unrecognised or blank Type cell is imported as Text.
			if (type == swCustomInfoType_e.swCustomInfoUnknown)
			{
				type = swCustomInfoType_e.swCustomInfoText;
			}
			string val = ws.Cells[i, 3].Text;

			properties.Add(new CustomPropertyFromExcel(name, type, val));
		}

		return new ConfigurationPropertiesFromExcel(sheetName, properties);
	}

	/// <summary>
	/// Matches the Type cell exactly, case included, so "text" or "Yes/No" fall to Unknown, which
	/// the caller turns into Text.
	/// </summary>
	private static swCustomInfoType_e ConvertTextToCustomPropertyType(string text)
	{
		switch (text)
		{
			case "Unknown":
				return swCustomInfoType_e.swCustomInfoUnknown;
			case "Text":
				return swCustomInfoType_e.swCustomInfoText;
			case "Date":
				return swCustomInfoType_e.swCustomInfoDate;
			case "Number":
				return swCustomInfoType_e.swCustomInfoNumber;
			case "Double":
				return swCustomInfoType_e.swCustomInfoDouble;
			case "Yes or no":
				return swCustomInfoType_e.swCustomInfoYesOrNo;
			default:
				return swCustomInfoType_e.swCustomInfoUnknown;
		}
	}

	#endregion

}
