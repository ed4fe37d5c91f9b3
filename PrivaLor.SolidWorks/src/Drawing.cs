/*
 * Wraps a SolidWorks drawing document COM object (`_baseObject`) and exposes sheets, views, notes,
 * tables, annotations, PDF export and document notifications through wrapper types such as
 * `DrawingSheet`, `DrawingView` and `ModelNote`. Most methods forward to one interop call and turn
 * its loosely typed result into a wrapper, or into null when the result is not of the expected
 * interop type. Sheet lookups go through sheet names: `GetSheets`, `SaveToPDF` and
 * `GetReferencedViewForCustomProperties` build on `GetSheetNames` and `GetSheetsAndViews`, and
 * they rely on both lists being in the same order. The same COM object is also reached as a model
 * document through the lazily created `Model`, which `Rebuild`, `SaveToPDF` and `ToString` use.
 * Notification handlers fan each COM event out to .NET subscribers and turn their boolean answers
 * into one HRESULT.
 */
using System;
using System.Collections.Generic;
using Geo.NET.Geometry;
using Geo.NET.Units;
using System.Linq;

namespace PrivaLor.SolidWorks
{
	using SolidWorks = global::SolidWorks;

	/// <summary>
	/// `_baseObject` is the drawing COM object from the base class, and every member below reads or
	/// changes it directly or through `Model`, so all wrappers returned here refer to the same live
	/// document.
	/// </summary>
	public class Drawing : SolidWorksObject<SolidWorks.Interop.sldworks.DrawingDoc>
	{
		/// <summary>
		/// Casts the interface reference to the `DrawingDoc` type that the base class stores. A
		/// reference that cannot be cast throws during construction, not on first use.
		/// </summary>
		public Drawing(SolidWorks.Interop.sldworks.IDrawingDoc drawingDocument) : base((SolidWorks.Interop.sldworks.DrawingDoc)drawingDocument)
		{
		}

		public Drawing(SolidWorks.Interop.sldworks.DrawingDoc drawingDocument) : base(drawingDocument)
		{
		}

		private Model _model;
		/// <summary>
		/// Created on first access and cached, so repeated calls return the same `Model`. It wraps
		/// the same COM object seen as `IModelDoc2`, not a separate document.
		/// </summary>
		public Model Model => _model ?? (_model = new Model((SolidWorks.Interop.sldworks.IModelDoc2)_baseObject));

		public DrawingView ActiveDrawingView
		{
			get
			{
				// The type pattern yields null both when there is no active view and when the
				// returned object is not a `View`.
				return _baseObject.ActiveDrawingView is SolidWorks.Interop.sldworks.View x ? new DrawingView(x) : null;
			}
		}

		/// <summary>
		/// Passes straight through to the document flag; nothing here caches or checks the value.
		/// </summary>
		public bool AutomaticViewUpdate
		{
			get
			{
				return _baseObject.AutomaticViewUpdate;
			}
			set
			{
				_baseObject.AutomaticViewUpdate = value;
			}
		}
		public bool HiddenViewsVisible
		{
			get
			{
				return _baseObject.HiddenViewsVisible;
			}
			set
			{
				_baseObject.HiddenViewsVisible = value;
			}
		}

		public DrawingSheet Sheet(string name)
		{
			// A sheet name with no match gives a null COM result, which becomes a null
			// `DrawingSheet` rather than an exception.
			SolidWorks.Interop.sldworks.Sheet sheet = _baseObject.get_Sheet(name);
			return sheet != null ? new DrawingSheet(sheet) : null;
		}

		public DrawingSheet NewSheet(string name, SolidWorks.Interop.swconst.swDwgPaperSizes_e paperSize, double numerator, double denominator, bool firstAngle, double paperWidth = 0, double paperHeight = 0)
		{
			// A user-defined size has no fixed dimensions, so both `paperWidth` and `paperHeight`
			// must be non-zero. For example, width 0.3 with the default height 0 throws
			// `ArgumentException` before any COM call is made.
			if (paperSize == SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPapersUserDefined)
			{
				if (paperWidth == 0 || paperHeight == 0)
				{
					throw new ArgumentException($"{nameof(paperWidth)} and {nameof(paperHeight)} must be specified when {nameof(paperSize)} is {SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPapersUserDefined}");
				}
			}

			SolidWorks.Interop.swconst.swDwgTemplates_e template;
			// Chooses the standard template that matches the paper size, for example A3 paper
			// gives the A3 template. No file path is needed because `NewSheet4` receives an empty
			// template path.
			switch (paperSize)
			{
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperAsize:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateAsize;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperAsizeVertical:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateAsizeVertical;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperBsize:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateBsize;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperCsize:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateCsize;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperDsize:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateDsize;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperEsize:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateEsize;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperA4size:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateA4size;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperA4sizeVertical:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateA4sizeVertical;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperA3size:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateA3size;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperA2size:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateA2size;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperA1size:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateA1size;
					break;
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPaperA0size:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateA0size;
					break;
				// A user-defined size and any paper size not listed both fall back to no template.
				// The custom-template overload below handles the case where a template file is
				// needed.
				case SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPapersUserDefined:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateNone;
					break;
				default:
					template = SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateNone;
					break;
			}

			// A false result from `NewSheet4` becomes null, so callers tell success from failure
			// by checking for null, not by catching an exception.
			if (!_baseObject.NewSheet4(name, (int)paperSize, (int)template, numerator, denominator, firstAngle, string.Empty, paperWidth, paperHeight, string.Empty, 0, 0, 0, 0, 0, 0))
			{
				return null;
			}

			// Returns whichever sheet is current after the call. The sheet is not looked up by
			// `name`.
			return GetCurrentSheet();
		}

		public DrawingSheet NewSheet(string name, SolidWorks.Interop.swconst.swDwgPaperSizes_e paperSize, string templatePath, double numerator, double denominator, bool firstAngle, double paperWidth = 0, double paperHeight = 0)
		{
			// Blank or whitespace-only paths are rejected as null before the file check, so "   "
			// throws `ArgumentNullException`, not `ArgumentException`.
			if (string.IsNullOrWhiteSpace(templatePath))
			{
				throw new ArgumentNullException(nameof(templatePath));
			}

			// The template must exist on the local file system at call time. A path that exists
			// only for another process or machine fails here.
			if (!System.IO.File.Exists(templatePath))
			{
				throw new ArgumentException("Template does not exist", nameof(templatePath));
			}

			if (paperSize == SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPapersUserDefined)
			{
				if (paperWidth == 0 || paperHeight == 0)
				{
					throw new ArgumentException($"{nameof(paperWidth)} and {nameof(paperHeight)} must be specified when {nameof(paperSize)} is {SolidWorks.Interop.swconst.swDwgPaperSizes_e.swDwgPapersUserDefined}");
				}
			}
			// Unlike the overload above, this always passes the custom template kind together with
			// `templatePath`, whatever the paper size.
			if (!_baseObject.NewSheet4(name, (int)paperSize, (int)SolidWorks.Interop.swconst.swDwgTemplates_e.swDwgTemplateCustom, numerator, denominator, firstAngle, templatePath, paperWidth, paperHeight, string.Empty, 0, 0, 0, 0, 0, 0))
			{
				return null ;
			}

			return GetCurrentSheet();
		}

		public bool ActivateSheet(string name)
		{
			return _baseObject.ActivateSheet(name);
		}
		/// <summary>
		/// The object overload delegates by `Name`, so a null `sheet` throws
		/// `NullReferenceException` before the COM call.
		/// </summary>
		public bool ActivateSheet(DrawingSheet sheet)
		{
			return ActivateSheet(sheet.Name);
		}
		public bool ActivateView(string name)
		{
			return _baseObject.ActivateView(name);
		}
		/// <summary>
		/// Same delegation by name as for sheets; a null `view` throws before any COM call.
		/// </summary>
		public bool ActivateView(DrawingView view)
		{
			return ActivateView(view.Name);
		}

		public List<string> GetSheetNames()
		{
			// The COM result is cast to a string array; the list keeps the document's sheet order,
			// which `GetReferencedViewForCustomProperties` relies on when it indexes
			// `GetSheetsAndViews`.
			return ((string[])_baseObject.GetSheetNames()).ToList();
		}
		public DrawingSheet GetCurrentSheet()
		{
			return _baseObject.GetCurrentSheet() is SolidWorks.Interop.sldworks.Sheet x ? new DrawingSheet(x) : null;
		}
		public DrawingView GetFirstView()
		{
			return _baseObject.GetFirstView() is SolidWorks.Interop.sldworks.View x ? new DrawingView(x) : null;
		}
		/// <summary>
		/// Fetches each sheet by name in `GetSheetNames` order, so index i here matches name i in
		/// that list.
		/// </summary>
		public List<DrawingSheet> GetSheets()
		{
			List<DrawingSheet> sheets = new List<DrawingSheet>();
			foreach (string name in GetSheetNames())
			{
				SolidWorks.Interop.sldworks.Sheet s = _baseObject.get_Sheet(name);
				if (s == null)
				{
					// One name that cannot be resolved aborts the whole call with an exception
					// instead of returning a partial list.
					throw new Exception($"Could not obtain sheet '{name}'");
				}
				sheets.Add(new DrawingSheet(s));
			}
			return sheets;
		}

		public ModelFeature FeatureByName(string name)
		{
			return _baseObject.FeatureByName(name) is SolidWorks.Interop.sldworks.IFeature x ? new ModelFeature(x) : null;
		}

		public bool Rebuild(SolidWorks.Interop.swconst.swRebuildOptions_e options)
		{
			// Goes through `Model.Extension`, which creates `Model` on first use if no earlier
			// call has.
			return Model.Extension.COMObject.Rebuild((int)options);
		}

		public DrawingAutoBalloonOptions CreateAutoBalloonOptions()
		{
			return new DrawingAutoBalloonOptions(this._baseObject.CreateAutoBalloonOptions());
		}
		public List<ModelNote> AutoBalloon(DrawingAutoBalloonOptions options)
		{
			// The COM result is passed on as an `Array` (null if it is not one), and the helper
			// converts each `Note` into a `ModelNote`.
			return Helpers.GetArrayAsList<SolidWorks.Interop.sldworks.Note, ModelNote>(_baseObject.AutoBalloon5(options.COMObject) as Array);
		}

		public bool Create1stAngleViews(string modelName)
		{
			return _baseObject.Create1stAngleViews2(modelName);
		}
		public bool Create3rdAngleViews(string modelName)
		{
			return _baseObject.Create3rdAngleViews2(modelName);
		}
		public DrawingView CreateDrawViewFromModelView(string modelName, string viewName, Point2D location)
		{
			// Only X and Y of the 2D location are used; Z is always passed as 0.
			return _baseObject.CreateDrawViewFromModelView3(modelName, viewName, location.X, location.Y, 0) is SolidWorks.Interop.sldworks.View x ? new DrawingView(x) : null;
		}
		public DrawingView CreateFlatPatternViewFromModelView(string filePath, string configurationName, Point3D location, bool hideBendLines = false, bool flipView = false)
		{
			// This overload takes a `Point3D` and passes all three coordinates, unlike the 2D
			// view-creation methods.
			return _baseObject.CreateFlatPatternViewFromModelView3(filePath, configurationName, location.X, location.Y, location.Z, hideBendLines, flipView) is SolidWorks.Interop.sldworks.View x ? new DrawingView(x) : null;
		}
		public DrawingView CreateUnfoldedViewAt(Point2D location, bool breakAlignment)
		{
			return _baseObject.CreateUnfoldedViewAt3(location.X, location.Y, 0, breakAlignment) is SolidWorks.Interop.sldworks.View x ? new DrawingView(x) : null;
		}
		public DrawingView CreateSectionViewAt(Point2D location, string label, SolidWorks.Interop.swconst.swCreateSectionViewAtOptions_e options = 0, List<AssemblyComponent> excludedComponents = null, double sectionDepth = 0)
		{
			// Each excluded component is unwrapped to its COM object; a null list is passed
			// through as null, not as an empty array.
			if (_baseObject.CreateSectionViewAt5(location.X, location.Y, 0, label, (int)options, excludedComponents == null ? null : excludedComponents.Select(c => c.COMObject).ToArray(), sectionDepth) is SolidWorks.Interop.sldworks.View x)
			{
				return new DrawingView(x);
			}

			return null;
		}
		public DrawingView CreateRelativeView(string modelFilePath, Point2D insertionPosition, SolidWorks.Interop.swconst.swRelativeViewCreationDirection_e frontOrientation, SolidWorks.Interop.swconst.swRelativeViewCreationDirection_e rightOrientation)
		{
			if (_baseObject.CreateRelativeView(modelFilePath, insertionPosition.X, insertionPosition.Y, (int)frontOrientation, (int)rightOrientation) is SolidWorks.Interop.sldworks.View x)
			{
				return new DrawingView(x);
			}
			return null;
		}

		public bool ReorderSheets(IEnumerable<string> sheetNames)
		{
			// Every `ReorderSheets` overload ends up here. A null `params` array also reaches this
			// check, because `AsEnumerable` returns its source unchanged.
			if (sheetNames == null)
			{
				throw new ArgumentNullException(nameof(sheetNames));
			}

			// The sequence is copied into an array at this point, so a lazy enumerable is
			// evaluated only once.
			return _baseObject.ReorderSheets(sheetNames.ToArray());
		}
		public bool ReorderSheets(params string[] sheetNames)
		{
			return ReorderSheets(sheetNames.AsEnumerable());
		}

		public bool ReorderSheets(IEnumerable<DrawingSheet> sheets)
		{
			if (sheets == null)
			{
				throw new ArgumentNullException(nameof(sheets));
			}

			// Sheets are mapped to their names, so the order in which they are passed sets the new
			// order, and the rules of the name-based overload apply.
			return ReorderSheets(sheets.Select(s => s.Name));
		}
		public bool ReorderSheets(params DrawingSheet[] sheets)
		{
			return ReorderSheets(sheets.AsEnumerable());
		}


		public bool SaveToPDF(SolidWorksApplication solidworksApplication, string savePath, List<DrawingSheet> sheets = null)
		{

			if (solidworksApplication == null)
			{
				throw new ArgumentNullException(nameof(solidworksApplication));
			}

			if (string.IsNullOrWhiteSpace(savePath))
			{
				throw new ArgumentNullException(nameof(savePath));
			}

			// Export options come from the application object, which is why `SaveToPDF` needs a
			// `SolidWorksApplication` as well as this drawing.
			SolidWorksExportPdfData pdfExportData = solidworksApplication.GetExportFileData(SolidWorks.Interop.swconst.swExportDataFileType_e.swExportPdfData);
			if (sheets == null)
			{
				// A null `sheets` means all sheets in document order; an empty list is passed
				// through as given.
				sheets = GetSheets();
			}

			// Always exports the specified sheets mode, even when the list was filled with every
			// sheet.
			pdfExportData.SetSheets(SolidWorks.Interop.swconst.swExportDataSheetsToExport_e.swExportData_ExportSpecifiedSheets, sheets);


			// Appends ".pdf" unless the path already ends with it, ignoring case. For example,
			// "out/plan" becomes "out/plan.pdf", while "out/plan.PDF" stays unchanged.
			string fullPath = savePath + (savePath.EndsWith(".pdf", StringComparison.CurrentCultureIgnoreCase) ? "" : ".pdf");

			SolidWorks.Interop.swconst.swFileSaveError_e errors;
			SolidWorks.Interop.swconst.swFileSaveWarning_e warnings;
			// Saves silently through `Model.Extension` with the PDF export data. The error and
			// warning codes are discarded, so only the boolean result reaches the caller.
			return Model.Extension.SaveAs(fullPath, out errors, out warnings, SolidWorks.Interop.swconst.swSaveAsOptions_e.swSaveAsOptions_Silent, pdfExportData, SolidWorks.Interop.swconst.swSaveAsVersion_e.swSaveAsCurrentVersion);
		}

		public bool SetupSheet(string sheetName, SolidWorks.Interop.swconst.swDwgPaperSizes_e paperSize, SolidWorks.Interop.swconst.swDwgTemplates_e template, double scaleNumerator, double scaleDenominator, bool firstAngle, string templatePath, double width, double height, string propertyViewName, bool removeModifiedNotes)
		{
			// Passes through to `SetupSheet5` with the enums cast to int; it does no validation,
			// unlike `NewSheet`.
			return _baseObject.SetupSheet5(sheetName, (int)paperSize, (int)template, scaleNumerator, scaleDenominator, firstAngle, templatePath, width, height, propertyViewName, removeModifiedNotes);
		}
		public ModelNote CreateNote(string text, double x, double y, double z, double textHeight, Angle textAngle)
		{
			// The angle is passed in radians; a result that is not an `INote` becomes null.
			return _baseObject.CreateText2(text, x, y, z, textHeight, textAngle.Radians) is SolidWorks.Interop.sldworks.INote n ? new ModelNote(n) : null;
		}
		public ModelNote CreateNote(string text, Point3D location, double textHeight, Angle textAngle)
		{
			return CreateNote(text, location.X, location.Y, location.Z, textHeight, textAngle);
		}
		public ModelNote CreateNote(string text, Point2D location, double textHeight, Angle textAngle)
		{
			// The 2D overload places the note at z = 0.
			return CreateNote(text, location.X, location.Y, 0, textHeight, textAngle);
		}

		public List<ModelNote> GetCurrentSheetNotes(bool includeViewNotes)
		{
			// Notes come from the view returned by `GetFirstView`; when there is none, an empty
			// list is used so that view notes can still be added.
			DrawingView view = GetFirstView();
			var notes = view?.GetNotes() ?? new List<ModelNote>();

			if (includeViewNotes)
			{
				// View-attached notes are appended after the first-view notes, so the result lists
				// the first view's notes first.
				var viewNotes = GetCurrentSheet().GetViewNotes() ?? new List<ModelNote>();
				notes.AddRange(viewNotes);
			}

			return notes;
		}
		public List<ModelTableAnnotation> GetCurrentSheetTables(bool includeTablesAttachedToViews)
		{
			DrawingView view = GetFirstView();
			// Same pattern as `GetCurrentSheetNotes`: tables from the first view, then, if
			// requested, tables attached to views on the current sheet.
			var tables = view?.GetTableAnnotations() ?? new List<ModelTableAnnotation>();

			if (includeTablesAttachedToViews)
			{
				var viewTables = this.GetCurrentSheet().GetViewTables() ?? new List<ModelTableAnnotation>();
				tables.AddRange(viewTables);
			}
			return tables;

		}

		public bool InsertModelInPredefinedView(string modelName)
		{
			return _baseObject.InsertModelInPredefinedView(modelName);
		}
		public void EditTemplate()
		{
			_baseObject.EditTemplate();
		}
		public void EditSheet()
		{
			_baseObject.EditSheet();
		}

		public ModelTableAnnotation InsertTableAnnotation(string tableTemplateFilePath)
		{
			// Overloads without a position pass true with zero coordinates. Template-path
			// overloads pass zero rows and columns, and the row/column overloads pass an empty
			// template path.
			return _baseObject.InsertTableAnnotation2(true, 0, 0, 0, tableTemplateFilePath, 0, 0) is SolidWorks.Interop.sldworks.TableAnnotation t ? new ModelTableAnnotation(t) : null;
		}
		public ModelTableAnnotation InsertTableAnnotation(Point2D position, string tableTemplateFilePath)
		{
			// Overloads with a position pass false together with its X and Y.
			return _baseObject.InsertTableAnnotation2(false, position.X, position.Y, 0, tableTemplateFilePath, 0, 0) is SolidWorks.Interop.sldworks.TableAnnotation t ? new ModelTableAnnotation(t) : null;
		}
		public ModelTableAnnotation InsertTableAnnotation(SolidWorks.Interop.swconst.swBOMConfigurationAnchorType_e anchorType, int rows, int columns)
		{
			return _baseObject.InsertTableAnnotation2(true, 0, 0, (int)anchorType, string.Empty, rows, columns) is SolidWorks.Interop.sldworks.TableAnnotation t ? new ModelTableAnnotation(t) : null;
		}
		public ModelTableAnnotation InsertTableAnnotation(Point2D position, SolidWorks.Interop.swconst.swBOMConfigurationAnchorType_e anchorType, int rows, int columns)
		{
			return _baseObject.InsertTableAnnotation2(false, position.X, position.Y, (int)anchorType, string.Empty, rows, columns) is SolidWorks.Interop.sldworks.TableAnnotation t ? new ModelTableAnnotation(t) : null;
		}

		public List<ModelAnnotation> InsertModelAnnotations(SolidWorks.Interop.swconst.swImportModelItemsSource_e sourceOption, SolidWorks.Interop.swconst.swInsertAnnotation_e annotationTypes, bool allViews, bool removeDuplicateDimensions, bool hiddenFeatureDimensions, bool usePlacementInSketch)
		{
			// Returns the annotations created by the insert, converted to `ModelAnnotation`
			// wrappers.
			return Helpers.GetArrayAsList<SolidWorks.Interop.sldworks.Annotation, ModelAnnotation>(_baseObject.InsertModelAnnotations3((int)sourceOption, (int)annotationTypes, allViews, removeDuplicateDimensions, hiddenFeatureDimensions, usePlacementInSketch) as Array);
		}

		public bool DrawingViewRotate(Angle newRotationAngle)
		{
			// The `Angle` is converted to radians for the COM call.
			return _baseObject.DrawingViewRotate(newRotationAngle.Radians);
		}
		public bool IsDetailingMode()
		{
			return _baseObject.IsDetailingMode();
		}
		public bool PasteSheet(SolidWorks.Interop.swconst.swInsertOptions_e insertOption, bool renameDuplicateViews)
		{
			// The boolean is mapped to one of two integer codes that the COM method expects.
			return _baseObject.PasteSheet((int)insertOption, renameDuplicateViews ? 1 : 2);
		}

		public List<DrawingSheetAndViews> GetSheetsAndViews()
		{
			List<DrawingSheetAndViews> sheetAndViews = new List<DrawingSheetAndViews>();
			// `GetViews` returns one inner array per sheet, and each inner array is converted into
			// a list of `DrawingView`.
			var viewsPerSheetList = Helpers.GetArrayAsList<Array>(_baseObject.GetViews() as Array);

			foreach (var viewArray in viewsPerSheetList)
			{
				var views = Helpers.GetArrayAsList<SolidWorks.Interop.sldworks.View,DrawingView>(viewArray);
				// The first entry of each inner array is treated as the sheet's own view, and the
				// rest are its drawing views. For example, `[sheetView, v1, v2]` gives `sheetView`
				// and `[v1, v2]`. An empty inner array would throw here.
				DrawingView sheetView = views[0];
				List<DrawingView> viewsForSheet = views.Skip(1).ToList();
				sheetAndViews.Add(new DrawingSheetAndViews(sheetView, viewsForSheet));
			}
			return sheetAndViews;
		}
		public List<DrawingView> GetDrawingViews()
		{
			// Flattens the views of all sheets in sheet order and leaves out each sheet's own
			// view.
			return GetSheetsAndViews().SelectMany(sv => sv.Views).ToList();
		}

		/// <summary>
		/// Determines which views are being referenced for custom properties.
		/// </summary>
		/// <returns>Returns the view reference for custom properties.</returns>
		public DrawingView GetReferencedViewForCustomProperties(out string error)
		{

			// Reads a toggle from the document's user preferences; only when it is on and the
			// current sheet's properties have `SameCustomProperty` set is a different sheet chosen
			// below.
			bool promptCustomProperties = Model.Extension.GetUserPreferenceToggle((SolidWorks.Interop.swconst.swUserPreferenceToggle_e)614, SolidWorks.Interop.swconst.swUserPreferenceOption_e.swDefault);
			DrawingSheet sheet = GetCurrentSheet();
			if (promptCustomProperties && sheet.GetProperties().SameCustomProperty)
			{
				// The sheet number from preferences is 1-based. With 3 sheets, a value of 2
				// selects `GetSheets()[1]`, while 0 or 4 returns null with an error.
				int sheetNumber = Model.Extension.GetUserPreferenceInteger((SolidWorks.Interop.swconst.swUserPreferenceIntegerValue_e)540, SolidWorks.Interop.swconst.swUserPreferenceOption_e.swDefault);

				if (sheetNumber < 1 || sheetNumber > GetSheetNames().Count)
				{
					// Report invalid sheet number
					error = $"The specified sheet number {sheetNumber} is out of range. The drawing contains {GetSheetNames().Count} sheets.";
					return null;
				}
				else
				{
					sheet = GetSheets()[sheetNumber - 1];
				}
			}
			// First check if a view has been explicitly specified for the custom properties of the sheet. If it has,
			// it gets preference over the model referenced in the first view.
			var viewName = sheet.CustomPropertyView;

			// The sheet's position in the name list is used to index `GetSheetsAndViews`, which
			// assumes both come back in the same sheet order.
			int sheetIndex = GetSheetNames().IndexOf(sheet.Name);
			var views = GetSheetsAndViews()[sheetIndex].Views;
			// Looks for the view whose name matches the sheet's custom property view, ignoring
			// case.
			DrawingView refView = views.FirstOrDefault(view => view.Name.Equals(viewName, StringComparison.OrdinalIgnoreCase));

			if (refView == null)
			{
				// If a view wasn't explicitly set, check the views on a sheet for one with a referenced model
				refView = views.FirstOrDefault(v => v.ReferencedModel != null);

				if (refView == null)
				{
					// The target sheet doesn't have any views with a model attached, so a view in
					// which to route the custom properties wasn't found
					error = $"The sheet '{sheet.Name}' does not contain any views that have a model associated with them.";

					return null;
				}
			}
			else if (refView == null)
			{
				// A view has been set for custom properties of a sheet but it could not be found
				error = $"The custom property view for sheet '{sheet.Name}' could not be found.";
				return null;
			}

			// On success `error` is set to an empty string, so callers can test it as well as the
			// returned view.
			error = string.Empty;
			return refView;
		}



		/// <summary>
		/// Occurs when a new item is added in the SOLIDWORKS document.
		/// https://help.solidworks.com/2019/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_addnotifyeventhandler.html
		/// </summary>
		private event AddItemNotifyEventHandler _addItemNotify;
		private int _baseObject_AddItemNotify(int entityType, string itemName)
		{
			// The raw integer entity type is cast to the enum for subscribers; the handler always
			// reports success to the COM side.
			_addItemNotify?.Invoke((SolidWorks.Interop.swconst.swNotifyEntityType_e)(entityType), itemName);
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs when an item is deleted in the SOLIDWORKS document.
		/// https://help.solidworks.com/2019/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_deletenotifyeventhandler.html?id=9d940cb696784e93ac278a9136bf6110#Solidworks_Interop_sldworks_IDrawingDoc_DeleteNotifyEventHandler_Events
		/// </summary>
		private event DeleteItemNotifyEventHandler _deleteItemNotify;
		private int _baseObject_DeleteItemNotify(int entityType, string itemName)
		{
			_deleteItemNotify?.Invoke((SolidWorks.Interop.swconst.swNotifyEntityType_e)(entityType), itemName);
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs just before an item is deleted in the SOLIDWORKS document.
		/// https://help.solidworks.com/2019/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_deleteprenotifyeventhandler.html?id=9d940cb696784e93ac278a9136bf6110#Solidworks_Interop_sldworks_IDrawingDoc_DeleteItemPreNotifyEventHandler_Events
		/// </summary>
		private event DeleteItemPreNotifyEventHandler _deleteItemPreNotify;
		private int _baseObject_DeleteItemPreNotify(int entityType, string itemName)
		{
			// With no subscribers, the operation is allowed straight away.
			if (_deleteItemPreNotify == null)
			{
				return HRESULT.S_OK;
			}

			bool allow = true;

			Delegate[] invocationList = _deleteItemPreNotify.GetInvocationList();

			foreach (var handler in invocationList)
			{
				// Each subscriber is called in turn, and the non-short-circuit `&=` means every
				// handler runs even after one has returned false. The operation is allowed only if
				// all of them return true; for example, true, false, true gives false.
				allow &= ((DeleteItemPreNotifyEventHandler)handler).Invoke((SolidWorks.Interop.swconst.swNotifyEntityType_e)(entityType), itemName);
			}

			// The combined boolean is turned into the HRESULT that this handler returns to the
			// event source.
			return HRESULT.ToHResult(allow);
		}

		/// <summary>
		/// Raised when the document is destroyed. The first subscriber hooks the COM notification and the last one
		/// to leave unhooks it.
		/// </summary>
		public event DestroyNotifyEventHandler DestroyNotify
		{
			add
			{
				// The COM event is hooked before the first subscriber is added, so a null
				// `_destroyNotify` means no COM hook is in place yet.
				if (_destroyNotify == null)
					_baseObject.DestroyNotify2 += _baseObject_DestroyNotify2;
				_destroyNotify += value;
			}
			remove
			{
				_destroyNotify -= value;
				// Unhooking happens only once the subscriber list becomes empty after removal.
				if (_destroyNotify == null)
					_baseObject.DestroyNotify2 -= _baseObject_DestroyNotify2;
			}
		}

		/// <summary>
		/// Occurs just before the SOLIDWORKS document is destroyed.
		/// https://help.solidworks.com/2019/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_destroynotify2eventhandler.html?id=9d940cb696784e93ac278a9136bf6110#Solidworks_Interop_sldworks_IDrawingDoc_DestroyNotify2EventHandler_Events
		/// </summary>
		private event DestroyNotifyEventHandler _destroyNotify;
		private int _baseObject_DestroyNotify2(int DestroyType)
		{
			// The raw destroy type is cast to the enum for subscribers, and the handler returns
			// success whether or not anyone listens.
			_destroyNotify?.Invoke((SolidWorks.Interop.swconst.swDestroyNotifyType_e)(DestroyType));
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs when the SOLIDWORKS document is being saved with a new name
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_filesaveasnotify2eventhandler.html
		/// </summary>
		private event FileSaveNotifyEventHandler _fileSaveAsNotify;
		private int _baseObject_FileSaveAsNotify2(string FileName)
		{
			if (_fileSaveAsNotify == null)
			{
				return HRESULT.S_OK;
			}

			bool allow = true;

			Delegate[] invocationList = _fileSaveAsNotify.GetInvocationList();
			foreach (var handler in invocationList)
			{
				// Save-as is vetoed with the same all-must-agree rule; every subscriber receives
				// the new file name.
				allow &= ((FileSaveNotifyEventHandler)handler).Invoke(FileName);
			}

			return HRESULT.ToHResult(allow);
		}

		/// <summary>
		/// Occurs before a SOLIDWORKS document is saved with the existing name
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_filesavenotifyeventhandler.html
		/// </summary>
		private event FileSaveNotifyEventHandler _fileSaveNotify;
		private int _baseObject_FileSaveNotify(string FileName)
		{
			if (_fileSaveNotify == null)
			{
				return HRESULT.S_OK;
			}

			bool allow = true;

			Delegate[] invocationList = _fileSaveNotify.GetInvocationList();
			foreach (var handler in invocationList)
			{
				// Same veto rule as save-as, but for saves under the existing name.
				allow &= ((FileSaveNotifyEventHandler)handler).Invoke(FileName);
			}

			return HRESULT.ToHResult(allow);
		}

		/// <summary>
		/// Occurs after a SOLIDWORKS document is saved.
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_filesavepostnotifyeventhandler.html
		/// </summary>
		private event FileSavePostNotifyEventHandler _fileSavePostNotify;
		private int _baseObject_FileSavePostNotify(int saveType, string FileName)
		{
			// Post-save subscribers can only observe; the save type is cast to the enum and the
			// return is always success.
			_fileSavePostNotify?.Invoke((SolidWorks.Interop.swconst.swFileSaveTypes_e)saveType, FileName);

			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs when the SOLIDWORKS document is loaded from a storage
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_loadfromstoragenotifyeventhandler.html
		/// </summary>
		private event LoadFromStorageNotifyEventHandler _loadFromStorageNotify;
		private int _baseObject_LoadFromStorageNotify()
		{
			_loadFromStorageNotify?.Invoke();
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs when the SOLIDWORKS document is loaded from a storage
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_loadfromstoragestorenotifyeventhandler.html
		/// </summary>
		private event LoadFromStorageNotifyEventHandler _loadFromStorageStoreNotify;
		private int _baseObject_LoadFromStorageStoreNotify()
		{
			_loadFromStorageStoreNotify?.Invoke();
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs after any new selection event in a SOLIDWORKS document
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_newselectionpostnotifyeventhandler.html
		/// </summary>
		private event NewSelectionPostNotifyEventHandler _newSelectionPostNotify;
		private int _baseObject_NewSelectionNotify()
		{
			_newSelectionPostNotify?.Invoke();
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs before a SOLIDWORKS document is regenerated
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_regennotifyeventhandler.html
		/// </summary>
		private event RegenNotifyEventHandler _regenNotify;
		private int _baseObject_RegenNotify()
		{
			if (_regenNotify == null)
			{
				return HRESULT.S_OK;
			}

			bool allow = true;

			Delegate[] invocationList = _regenNotify.GetInvocationList();

			foreach (var handler in invocationList)
			{
				// Subscribers vote on the regeneration with the same rule: every handler is
				// called, and one false denies it.
				allow &= ((RegenNotifyEventHandler)handler).Invoke();
			}

			return HRESULT.ToHResult(allow);
		}

		/// <summary>
		/// Occurs when a new item is renamed in the SOLIDWORKS document.
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_renameitemnotifyeventhandler.html
		/// </summary>
		private event RenameItemNotifyEventHandler _renameItemNotify;
		private int _baseObject_RenameItemNotify(int entityType, string oldName, string newName)
		{
			_renameItemNotify?.Invoke((SolidWorks.Interop.swconst.swNotifyEntityType_e)(entityType), oldName, newName);
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs when a SOLIDWORKS document is being saved to the storage
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_savetostoragenotifyeventhandler.html
		/// </summary>
		private event SaveToStorageNotifyEventHandler _saveToStorageNotify;
		private int _baseObject_SaveToStorageNotify()
		{
			_saveToStorageNotify?.Invoke();
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs when a SOLIDWORKS document is being saved to the storage
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_savetostoragestorenotifyeventhandler.html
		/// </summary>
		private event SaveToStorageNotifyEventHandler _saveToStorageStoreNotify;
		private int _baseObject_SaveToStorageStoreNotify()
		{
			_saveToStorageStoreNotify?.Invoke();
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs just before any new selection event in a SOLIDWORKS document. To prevent a veto, return true.
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_userselectionprenotifyeventhandler.html
		/// </summary>
		private event UserSelectionPreNotifyEventHandler _userSelectionPreNotify;
		private int _baseObject_UserSelectionPreNotify(int selectionType)
		{
			if (_userSelectionPreNotify == null)
			{
				return HRESULT.S_OK;
			}

			bool allow = true;

			Delegate[] invocationList = _userSelectionPreNotify.GetInvocationList();

			foreach (var handler in invocationList)
			{
				// The raw selection type is cast to the enum before each subscriber votes; a
				// single false vetoes the selection.
				allow &= ((UserSelectionPreNotifyEventHandler)handler).Invoke((SolidWorks.Interop.swconst.swSelectType_e)selectionType);

			}

			return HRESULT.ToHResult(allow);
		}

		/// <summary>
		/// Occurs after any new selection list event in a SOLIDWORKS document.
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_userselectionpostnotifyeventhandler.html
		/// </summary>
		private event UserSelectionPostNotifyEventHandler _userSelectionPostNotify;
		private int _baseObject_UserSelectionPostNotify()
		{
			_userSelectionPostNotify?.Invoke();
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Raised when a new view of the document is made. The first subscriber hooks the COM notification and the last one
		/// to leave unhooks it.
		/// </summary>
		public event ViewNewNotifyEventHandler ViewNewNotify
		{
			add
			{
				// Hooks the COM view notification only for the first subscriber, in the same way
				// as `DestroyNotify`.
				if (_viewNewNotify == null)
					_baseObject.ViewNewNotify2 += _baseObject_ViewNewNotify2;
				_viewNewNotify += value;
			}
			remove
			{
				_viewNewNotify -= value;
				if (_viewNewNotify == null)
					_baseObject.ViewNewNotify2 -= _baseObject_ViewNewNotify2;
			}
		}

		/// <summary>
		/// Occurs after a SOLIDWORKS document has a new 3D view added to it.
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_viewnewnotify2eventhandler.html
		/// </summary>
		private event ViewNewNotifyEventHandler _viewNewNotify;
		private int _baseObject_ViewNewNotify2(object viewBeingAdded)
		{
			// Subscribers receive null when the added object is not a `ModelView`, so handlers
			// must allow for a null view.
			var view = viewBeingAdded is SolidWorks.Interop.sldworks.ModelView x ? new SolidWorksModelView(x) : null;
			_viewNewNotify?.Invoke(view);

			return HRESULT.S_OK;
		}

		/// <summary>
		/// Occurs after a SOLIDWORKS drawing regeneration completes.
		/// https://help.solidworks.com/2020/english/api/sldworksapi/solidworks.interop.sldworks~solidworks.interop.sldworks.idrawingdoc_regenpostnotifyeventhandler.html
		/// </summary>
		private event DrawingRegenPostNotifyEventHandler _regenPostNotify;
		private int _baseObject_RegenPostNotify()
		{
			_regenPostNotify?.Invoke();
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Delegates to `Model`, so calling `ToString` also creates the cached `Model` if it does
		/// not exist yet.
		/// </summary>
		public override string ToString() => Model.ToString();
	}
}
