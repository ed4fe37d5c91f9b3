/*
 * Wraps a drawing sheet. Its name, format visibility, scale, size and properties are read and
 * written on the sheet COM object, while views and the notes and tables in those views are
 * gathered through DrawingView wrappers. GetProperties and SetProperties use the same eight values
 * in the same order, so a value that was read can be changed and written back. A missing revision
 * table, magnetic line or table anchor comes back as null.
 */
using System;
using System.Collections.Generic;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class DrawingSheet : SolidWorksObject<global::SolidWorks.Interop.sldworks.Sheet>
	{
		public DrawingSheet(global::SolidWorks.Interop.sldworks.ISheet sheet) : base((global::SolidWorks.Interop.sldworks.Sheet)sheet) { }

		public DrawingSheet(global::SolidWorks.Interop.sldworks.Sheet sheet) : base(sheet) { }



		public string Name {
			get { return _baseObject.GetName(); }
			set { _baseObject.SetName(value); }
		}

		public string CustomPropertyView {
			get { return _baseObject.CustomPropertyView; }
			set { _baseObject.CustomPropertyView = value; }
		}

		public bool SheetFormatVisible {
			get { return _baseObject.SheetFormatVisible; }
			set { _baseObject.SheetFormatVisible = value; }
		}

		/// <summary>
		/// Returns null when the sheet has no revision table, so callers must check before using
		/// it.
		/// </summary>
		public ModelRevisionTableAnnotation RevisionTable {
			get {
				global::SolidWorks.Interop.sldworks.RevisionTableAnnotation table = _baseObject.RevisionTable;

				if (table == null) {
					return null;
				}

				return new ModelRevisionTableAnnotation(table);
			}
		}



		public int GetId() {
			return _baseObject.GetID();
		}


		/// <summary>
		/// Both outputs are set to zero first because the COM call takes them by ref, and C#
		/// requires ref arguments to be assigned; the returned paper size code is cast to the enum.
		/// </summary>
		public swDwgPaperSizes_e GetSize(out double width, out double height) {
			width = 0;
			height = 0;
			return (swDwgPaperSizes_e)_baseObject.GetSize(ref width, ref height);
		}

		/// <summary>
		/// Only the width and height are used; the paper size code from GetSize is dropped.
		/// </summary>
		public Rectangle2D Outline() {
			GetSize(out double width, out double height);
			return new Rectangle2D(width, height);
		}



		public List<DrawingView> GetViews() {
			return Helpers.GetArrayAsList<global::SolidWorks.Interop.sldworks.View, DrawingView>(_baseObject.GetViews() as Array);
		}

		

		/// <summary>
		/// Reads eight doubles in a fixed order: paper size, template, scale numerator, scale
		/// denominator, first-angle flag, width, height and same-custom-property flag. Enum codes
		/// pass through int before the enum cast, and the flags go through Convert.ToBoolean, so
		/// 0.0 is false and any nonzero value, such as 1.0, is true.
		/// </summary>
		public DrawingSheetProperties GetProperties() {
			var properties = Helpers.GetArrayAsList<double>(_baseObject.GetProperties2() as Array);

			return new DrawingSheetProperties((swDwgPaperSizes_e) (int)properties[0], (swDwgTemplates_e)(int)properties[1],
				properties[2], properties[3], Convert.ToBoolean(properties[4]), properties[5], properties[6], Convert.ToBoolean(properties[7]));
		}


		/// <summary>
		/// The arguments follow the same order in which GetProperties reads them.
		/// </summary>
		public void SetProperties(DrawingSheetProperties properties) {
			_baseObject.SetProperties2((int)properties.PaperSize, (int)properties.Template, properties.ScaleNumerator, properties.ScaleDenominator,
				properties.FirstAngle, properties.PaperWidth, properties.PaperHeight, properties.SameCustomProperty);
		}


		public bool SetScale(double numerator, double denominator, bool scaleAnnotationPosition, bool scaleAnnotationTextHeight) {
			return _baseObject.SetScale(numerator, denominator, scaleAnnotationPosition, scaleAnnotationTextHeight);
		}



		/// <summary>Inserts a magnetic line</summary>
		public DrawingMagneticLine InsertMagneticLine(SolidWorksMathPoint startPoint, SolidWorksMathPoint endPoint) {
			if (startPoint == null) {
				throw new ArgumentNullException(nameof(startPoint));
			}

			if (endPoint == null) {
				throw new ArgumentNullException(nameof(endPoint));
			}

			global::SolidWorks.Interop.sldworks.MagneticLine lineObject = _baseObject.InsertMagneticLine(startPoint.COMObject, endPoint.COMObject);

			if (lineObject == null) {
				return null;
			}

			return new DrawingMagneticLine(lineObject);
		}


		/// <summary>Inserts a magnetic line</summary>
		public DrawingMagneticLine InsertMagneticLine(SolidWorksApplication solidworksApplication, Point3D startPoint, Point3D endPoint) {
			if (solidworksApplication == null) {
				throw new ArgumentNullException(nameof(solidworksApplication));
			}

			// Builds both COM points with the application's math utility, then reuses the overload
			// that takes SolidWorksMathPoint values.
			SolidWorksMathUtility math = solidworksApplication.GetMathUtility();


			return InsertMagneticLine(math.CreateMathPoint(startPoint, true, false), math.CreateMathPoint(endPoint, true, false));
		}


		public string GetDrawingZone(Point2D point) {
			return GetDrawingZone(point.X, point.Y);
		}


		public string GetDrawingZone(double x, double y) {
			return _baseObject.GetDrawingZone(x, y);
		}


		/// <summary>Gets a list of all the notes in all the views on this sheet</summary>
		public List<ModelNote> GetViewNotes() {
			var notes = new List<ModelNote>();

			foreach (DrawingView view in GetViews()) {
				notes.AddRange(view.GetNotes());
			}

			return notes;
		}


		/// <summary>Gets a list of all the tables in all the views on this sheet</summary>
		public List<ModelTableAnnotation> GetViewTables() {
			var tables = new List<ModelTableAnnotation>();

			foreach (DrawingView view in GetViews()) {
				tables.AddRange(view.GetTableAnnotations());
			}

			return tables;
		}


		/// <summary>
		/// The table type is cast to int to index the sheet's TableAnchor property; null comes back
		/// when there is no anchor for that type.
		/// </summary>
		public ModelTableAnnotationAnchor GetTableAnchor(swTableAnnotationType_e tableType) {
			global::SolidWorks.Interop.sldworks.TableAnchor anchor = _baseObject.get_TableAnchor((int)tableType);

			if (anchor == null) {
				return null;
			}

			return new ModelTableAnnotationAnchor(anchor);
		}


		public override string ToString() {
			return Name;
		}
	}

}
