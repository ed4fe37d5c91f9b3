/*
 * Builds a SOLIDWORKS drawing for a part or assembly as a SolidQueue task. The constructor
 * registers the task's parameters and wires change handlers so dependent parameters are enabled
 * only when their controlling option allows it. Execute resolves the save path and the drawing
 * template, stopping early if either fails. It then hands off to CreateDrawingDocument, which
 * fills the template's predefined views on every sheet. It optionally adds the three standard
 * views per chosen sheet through AddThreeStandardViewsToSheet, saves the drawing, registers it as
 * an export and closes it. The parameter ID constants tie each registration to the later lookups
 * by the same ID.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
	//Decorate the class with an attribute to tell SolidQueue how to load and display this task definition to the user
	[SolidQueueTask("Create Drawing", "SolidQueue.Tasks.Icons.CreateDrawingFromModel-20x20.png", "Drawing", "Creates a drawing from model using a specified template with pre-defined views, optionally adding orthographic projection views.", "")]
	public class CreateDrawing : SolidQueueTask
	{
		//Define parameter IDs
		internal const string SAVE_DIRECTORY_PATH_PARAM_ID					= "SaveFolder";
		internal const string SAVE_FILE_NAME_PARAM_ID						= "SaveFileName";
		internal const string OVERWRITE_PARAM_ID							= "Overwrite";
		internal const string USE_CUSTOM_DRAWING_TEMPLATE_PARAM_ID			= "UseCustomDrawingTemplate";
		internal const string CUSTOM_DRAWING_TEMPLATE_PATH_PARAM_ID			= "CustomDrawingTemplatePath";
		internal const string CREATE_ORTHOGRAPHIC_PROJECTION_VIEWS_PARAM_ID	= "CreateOrthographicProjectionViews";
		internal const string ORTHOGRAPHIC_PROJECTION_VIEWS_SHEETS_OPTION_PARAM_ID = "OrthographicProjectionView.SheetsToProcessOption";
		/// <summary>
		/// Its value is a pipe-delimited list of sheet names, split and matched against the
		/// template's sheets in CreateDrawingDocument.
		/// </summary>
		internal const string ORTHOGRAPHIC_PROJECTION_VIEWS_CUSTOM_SHEETS_PARAM_ID = "OrthographicProjectionView.SheetNames";
		
		/// <summary>
		/// Chooses which sheets get the three standard views: every template sheet, or only those
		/// named in the sheet-names parameter. The Description attributes carry readable labels for
		/// the two options.
		/// </summary>
		private enum SheetsToProcessE
		{
			[Description("All Sheets")]
			AllSheets,
			[Description("Specific Sheet(s)")]
			CustomSheets
		}

		//Define class constructor to add parameters

		public CreateDrawing() : base(null)
		{
			//export folder
			var fileOptionsCategory = "File Options";
			// Parameters are registered in the order they are created here, grouped by the
			// Category strings.
			this.TaskParameters.RegisterParameter(
				new SolidQueueFolderBrowserParameter(CreateDrawing.SAVE_DIRECTORY_PATH_PARAM_ID, "Export Folder", "The folder to export the drawing to", null, null, new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileDirectory, "") })
				{
					Category = fileOptionsCategory
				});
			
			//export file name
			this.TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(CreateDrawing.SAVE_FILE_NAME_PARAM_ID, "Export File Name", "The file name to export the drawing as", null, new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileName, "") })
				{
					Category = fileOptionsCategory,
					AllowUniqueNumber = true
				});

			//overwrite
			this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(CreateDrawing.OVERWRITE_PARAM_ID, CreateDrawing.OVERWRITE_PARAM_ID, "If checked then any existing file will be overwritten", false)
				{
					Category = fileOptionsCategory
				});

			//Use custom drawing template
			var useCustomDrawingTemplateParam = new SolidQueueBooleanParameter(CreateDrawing.USE_CUSTOM_DRAWING_TEMPLATE_PARAM_ID, "Use Custom Drawing Template", "If checked a custom drawing template should be specified, otherwise the default drawing template in SOLIDWORKS will be used", false)
			{
				Category = fileOptionsCategory
			};
			this.TaskParameters.RegisterParameter(useCustomDrawingTemplateParam);

			//Custom drawing template
			var customDrawingTemplateParam = new SolidQueueOpenFileBrowserParameter(CUSTOM_DRAWING_TEMPLATE_PATH_PARAM_ID, "Custom Drawing Template", "The custom drawing template file to use", "SOLIDWORKS Drawing Template (*.drwdot)|*.drwdot", null, null, null)
			{
				Category = fileOptionsCategory
			};
			this.TaskParameters.RegisterParameter(customDrawingTemplateParam);
			// Local functions capture the parameter objects declared above, so the handlers can
			// read and update them without fields.
			void useCustomDrawingTemplateParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// nameof here yields just "Value" whatever the type argument, so the check reacts
				// only to changes of the parameter's Value property.
				if(e.PropertyName == nameof(SolidQueueParameter<Boolean>.Value))
				{
					updateCustomDrawingTemplateParameterVisibility();
				}
			}
			void updateCustomDrawingTemplateParameterVisibility()
			{
				// The template browser follows the checkbox directly, e.g. unchecked (the default
				// false) leaves it disabled.
				customDrawingTemplateParam.Enabled = useCustomDrawingTemplateParam.Value;
			}
			// The handler is subscribed first, then the update is called once, so the initial
			// Enabled state matches the default without waiting for a change event.
			useCustomDrawingTemplateParam.PropertyChanged += useCustomDrawingTemplateParam_PropertyChanged;
			updateCustomDrawingTemplateParameterVisibility();

			//Create orthographic projection views
			var orthographicProjectionCategory = "Orthographic Projection Views (First / Third Angle)";
			var create3StandardViewsParam = new SolidQueueBooleanParameter(CreateDrawing.CREATE_ORTHOGRAPHIC_PROJECTION_VIEWS_PARAM_ID, "Add orthographic projection views", "If checked will add the standard three views according to the orthographic projection selected in the template (first / third angle)", true)
			{
				Category = orthographicProjectionCategory
			};
			this.TaskParameters.RegisterParameter(create3StandardViewsParam);

			//Sheets to process option
			var threeStandardViewsSheetsOptionParam = new SolidQueueEnumParameter<SheetsToProcessE>(CreateDrawing.ORTHOGRAPHIC_PROJECTION_VIEWS_SHEETS_OPTION_PARAM_ID, "Sheets to process", "The sheets on which to add the orthographic projection views", SheetsToProcessE.AllSheets, true)
			{
				Category = orthographicProjectionCategory
			};
			this.TaskParameters.RegisterParameter(threeStandardViewsSheetsOptionParam);

			//Sheet names for custom sheets option
			var threeStandardViewsSpecifiedSheetsParam = new SolidQueueStringParameter(CreateDrawing.ORTHOGRAPHIC_PROJECTION_VIEWS_CUSTOM_SHEETS_PARAM_ID, "Sheet Names", "The names of specific sheets on which to add the orthographic projection views (pipe bar delimited list)", "Sheet1|Sheet2", null)
			{
				Category = orthographicProjectionCategory
			};
			this.TaskParameters.RegisterParameter(threeStandardViewsSpecifiedSheetsParam);

			//Set visibility of parameters based on other options
			void create3StandardViewsParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// The same "Value" name check filters out other property notifications from the
				// checkbox.
				if(e.PropertyName == nameof(SolidQueueParameter<Boolean>.Value))
				{
					updateThreeStandardViewsParametersVisibility();
				}
			}
			void updateThreeStandardViewsParametersVisibility()
			{
				threeStandardViewsSheetsOptionParam.Enabled = create3StandardViewsParam.Value;
				// Sheet names are usable only when views are requested and the option is
				// CustomSheets. With the defaults (true, AllSheets) the names field starts
				// disabled.
				threeStandardViewsSpecifiedSheetsParam.Enabled = create3StandardViewsParam.Value && (threeStandardViewsSheetsOptionParam.Value == SheetsToProcessE.CustomSheets);
			}
			void threeStandardViewsSheetsOptionParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// The enum parameter also raises "Value", since nameof ignores the type argument.
				if(e.PropertyName == nameof(SolidQueueParameter<Boolean>.Value))
				{
					updateThreeStandardViewsSpecifiedSheetsParameterVisibility();
				}
			}
			void updateThreeStandardViewsSpecifiedSheetsParameterVisibility()
			{
				// Repeats the sheet-names rule from the full update so that a change to the option
				// alone does not touch the option's own Enabled state.
				threeStandardViewsSpecifiedSheetsParam.Enabled = create3StandardViewsParam.Value && (threeStandardViewsSheetsOptionParam.Value == SheetsToProcessE.CustomSheets);
			}
			// Toggling the checkbox must refresh both dependents, while changing the option only
			// affects the sheet-names field, hence the two different handlers.
			create3StandardViewsParam.PropertyChanged += create3StandardViewsParam_PropertyChanged;
			threeStandardViewsSheetsOptionParam.PropertyChanged += threeStandardViewsSheetsOptionParam_PropertyChanged;
			// Sets the initial enabled state of both dependent parameters from their defaults.
			updateThreeStandardViewsParametersVisibility();
		}

		//Override properties to indicate the document types supported by this task
		public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocPART, swDocumentTypes_e.swDocASSEMBLY };

		//Override properties to indicate whether the task needs to be executed by a SOLIDWORKS Connector machine
		public override bool SupportsSolidTask => true;

		//Override properties to indicate whether the task requires the model to be saved after the task has completed successfully
		public override bool RequiresSaveAfterExecution => false;

		//Override properties to indicate what the task requires with respect to opening assembly components 
		public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

		//Override the Execute method to implement the task's behavior
		public override void Execute(SwProcessingFile file, IReportLogger logger)
		{
			// Wraps the raw SOLIDWORKS application and model objects for the helper calls used
			// below.
			var solidworksApplication = new SolidWorksApplication(file.Sldworks);
			var model = new Model(file.ModelDoc);

			//Read is special variables for current file
			var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

			//Validate save path input
			string saveFilePath;
			ValidateSavePathResultE validateSavePathResult;
			// On success saveFilePath holds the target .slddrw path. On failure the task returns
			// before any drawing is created.
			if(!base.ValidateSavePath(CreateDrawing.SAVE_DIRECTORY_PATH_PARAM_ID, CreateDrawing.SAVE_FILE_NAME_PARAM_ID, ".slddrw", CreateDrawing.OVERWRITE_PARAM_ID, file.ModelDoc, logger, out saveFilePath, out validateSavePathResult, specialVariables))
			{
				//Validation failed - return
				return;
			}

			//Validate the drawing template input
			var useCustomDrawingTemplate = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_CUSTOM_DRAWING_TEMPLATE_PARAM_ID).Value;
			string templateFilePath;
			if(useCustomDrawingTemplate)
			{
				// The custom path may contain special variables, so it is evaluated per file
				// rather than read raw.
				templateFilePath = this.TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(CUSTOM_DRAWING_TEMPLATE_PATH_PARAM_ID).GetEvaluatedString(specialVariables);

				if(string.IsNullOrWhiteSpace(templateFilePath))
				{
					logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The custom drawing template file was not specified"));
					return;
				}

				// A missing custom template is logged as a warning, not an error, yet the task
				// still stops.
				if(!File.Exists(templateFilePath))
				{
					logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The custom drawing template file '{templateFilePath}' does not exist"));
					return;
				}
			}
			else
			{
				// Without a custom template, the path comes from the SOLIDWORKS user preference
				// for the default drawing template.
				templateFilePath = solidworksApplication.GetUserPreferenceStringValue(swUserPreferenceStringValue_e.swDefaultTemplateDrawing);

				if(string.IsNullOrWhiteSpace(templateFilePath) || !File.Exists(templateFilePath))
				{
					logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "The default drawing template file was not found, or does not exist"));
					return;
				}
			}

			//Log info about the template file being used
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Using the {(useCustomDrawingTemplate ? "custom" : "default")} drawing template file '{templateFilePath}'"));

			//Create the drawing
			CreateDrawingDocument(solidworksApplication, model, templateFilePath, saveFilePath, file.File, logger);
		}

		/// <summary>
		/// Creates the drawing from the template and populates it from the model at model.FilePath.
		/// It saves to saveFilePath, and on a successful save registers the result against file.
		/// The drawing document is closed at the end on every path that created it.
		/// </summary>
		private void CreateDrawingDocument(SolidWorksApplication solidworksApplication, Model model, string templateFilePath, string saveFilePath, IFile file, IReportLogger logger)
		{
			var drawingModel = solidworksApplication.CreateModel(templateFilePath);
			// Checked before the try block, so the finally only ever closes a document that was
			// actually created.
			if(drawingModel == null)
			{
				logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to create drawing using the specified template"));
				return;
			}

			try
			{
				//Populate the pre-defined views
				var drawing = drawingModel.AsDrawing();
				// The active sheet is remembered so it can be re-activated just before saving,
				// after the loops below have switched sheets.
				var currentSheet = drawing.GetCurrentSheet();
				var sheetNames = drawing.GetSheetNames();
				foreach(var sheetName in sheetNames)
				{
					// Each sheet is activated before the insert call, which receives only the
					// model path. A failure on one sheet is logged as a warning and the loop
					// continues.
					drawing.ActivateSheet(sheetName);
					if(drawing.InsertModelInPredefinedView(model.FilePath))
					{
						logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully populated predefined views in sheet \"{sheetName}\""));
					}
					else
					{
						logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to populate predefined views in sheet \"{sheetName}\""));
					}
				}
				//Clear all selections to restore default scale bar
				drawingModel.ClearAllSelections(false);

				//Add the standard 3 view drawing to the drawing
				if(this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(CREATE_ORTHOGRAPHIC_PROJECTION_VIEWS_PARAM_ID).Value)
				{
					logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Attempting to add three standard views"));

					var sheetsToProcess = new List<string>();

					var sheetsOption = this.TaskParameters.GetParameter<SolidQueueEnumParameter<SheetsToProcessE>>(ORTHOGRAPHIC_PROJECTION_VIEWS_SHEETS_OPTION_PARAM_ID).Value;
					switch(sheetsOption)
					{
						case SheetsToProcessE.AllSheets:
							// Reuses the template's sheet list as is, so views go on every sheet
							// in template order.
							sheetsToProcess = sheetNames;
							break;

						case SheetsToProcessE.CustomSheets:
							var sheetNamesString = this.TaskParameters.GetParameter<SolidQueueStringParameter>(ORTHOGRAPHIC_PROJECTION_VIEWS_CUSTOM_SHEETS_PARAM_ID).Value;
							// Splits, drops blank entries and removes duplicates, e.g. "Sheet1|
							// |Sheet2|Sheet1" gives ["Sheet1", "Sheet2"]. Blank or whitespace
							// input gives an empty list.
							var customSheetNamesList = string.IsNullOrWhiteSpace(sheetNamesString) ? new List<string>() : sheetNamesString.Split('|').Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();
							// Filters the template's names rather than the user's list, so
							// processing follows template order. List.Contains compares
							// case-sensitively, so "sheet1" does not match "Sheet1".
							var matchingSheetNames = sheetNames.Where(name => customSheetNamesList.Contains(name)).ToList();
							// Unmatched names are reported only when at least one name matched;
							// otherwise a single warning lists the sheets the template does
							// contain.
							if(matchingSheetNames.Any())
							{
								//Log sheet names that were not found
								var missingSheetNames = customSheetNamesList.Where(n => !matchingSheetNames.Contains(n));
								if(missingSheetNames.Any())
								{
									logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Did not find the following custom sheet names in the template: {string.Join(", ", missingSheetNames)}"));
								}
							}
							else
							{
								logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"No custom sheet names found in drawing template. The drawing template contains the following sheet names: {string.Join(", ", sheetNames)}"));
							}
							// May be empty, in which case the loop below adds no views.
							sheetsToProcess = matchingSheetNames;
							break;

						default:
							throw new ArgumentOutOfRangeException(nameof(sheetsToProcess));
					}

					foreach(var sheetName in sheetsToProcess)
					{
						AddThreeStandardViewsToSheet(drawing, sheetName, model.FilePath, logger);
					}
				}

				//Finally rebuild
				drawing.Rebuild(swRebuildOptions_e.swRebuildAll);

				//Save the drawing to the specified file path
				var saveDirectory = Path.GetDirectoryName(saveFilePath);
				// The target folder is created when absent, so SaveAs does not fail on a missing
				// directory.
				if(!Directory.Exists(saveDirectory))
				{
					Directory.CreateDirectory(saveDirectory);
				}
				drawing.ActivateSheet(currentSheet.Name);
				// Saved silently. saveError is only used when SaveAs returns false.
				if(drawingModel.Extension.SaveAs(saveFilePath, out swFileSaveError_e saveError, out swFileSaveWarning_e saveWarning, swSaveAsOptions_e.swSaveAsOptions_Silent))
				{
					logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Drawing created successfully"));

					//Register the drawing as an output of the current document so that other tasks can reference the related drawings of the model being processed
					base.DocumentManager.RegisterExportFile(saveFilePath, this, file, logger);
				}
				else
				{
					// Converts the save error flags into readable messages and joins them with
					// commas.
					var saveErrorMessage = string.Join(", ", ErrorChecking.GetFileSaveErrorMessages(saveError).ToArray());
					logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to save the drawing. File save error message: {saveErrorMessage}"));
				}
			}
			catch(Exception)
			{
				// Rethrows unchanged; the finally below still closes the drawing before the
				// exception leaves the method.
				throw;
			}
			finally
			{
				// Closes only the drawing. The source model stays open for the caller.
				solidworksApplication.CloseDoc(drawingModel);
			}
		}

		/// <summary>
		/// Activates the named sheet, reads its projection setting and adds the matching set of
		/// three standard views. Only one create call runs, chosen by FirstAngle.
		/// </summary>
		private void AddThreeStandardViewsToSheet(Drawing drawing, string sheetName, string modelPath, IReportLogger logger)
		{
			//Set the needed sheet active
			drawing.ActivateSheet(sheetName);

			//Add the 3 standard views - get the view type to log out
			var isFirstAngle = drawing.GetCurrentSheet().GetProperties().FirstAngle;
			// The projection call's boolean picks the log entry. For example, a first-angle sheet
			// where Create1stAngleViews returns true logs Information with "First Angle", while a
			// false from either call logs Error.
			var (entryType, entryMessage) = (isFirstAngle ? drawing.Create1stAngleViews(modelPath) : drawing.Create3rdAngleViews(modelPath)) ?
				(isFirstAngle ?
					(ReportEntryTypeE.Information, $"Added standard 3 views to sheet \"{sheetName}\" using First Angle projection.") :
					(ReportEntryTypeE.Information, $"Added standard 3 views to sheet \"{sheetName}\" using Third Angle projection.")) :
				(ReportEntryTypeE.Error, $"Failed to add standard 3 views to sheet \"{sheetName}\".");
			
			//Log a message of the result
			logger.Log(new ReportEntry(entryType, entryMessage));
		}

		//Override the IsIncludedInTier to state which tiers this task should be available in
		public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard;
	}
}
