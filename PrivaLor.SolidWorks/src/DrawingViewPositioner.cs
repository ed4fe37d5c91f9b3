using Geo.NET.Geometry;
using System.Collections.Generic;
using System;
using System.Linq;
using Geo.NET.Shapes;
using SolidWorks.Interop.swconst;


namespace PrivaLor.SolidWorks
{
	/// <summary>
	/// This is the logic used to sequentially place views on a drawing. It can create new sheets as and when needed if there is not enough space
	/// available on a sheet. Create a new instance of this class that specifies the views to position, and the margins to use.
	/// </summary>
	public class DrawingViewPositioner
	{
		private readonly List<DrawingView> _views;

		/// <summary>
		/// Views are copied into a list here, so later changes to the source sequence do not affect
		/// positioning.
		/// </summary>
		public DrawingViewPositioner(IEnumerable<DrawingView> views, ViewPositioningMargins margins) {
			_views = views?.ToList() ?? throw new ArgumentNullException(nameof(views));
			Margins = margins ?? throw new ArgumentNullException(nameof(margins));
		}


		public IEnumerable<DrawingView> Views {
			get {
				foreach (DrawingView view in _views) {
					yield return view;
				}
			}
		}

		public ViewPositioningMargins Margins { get; }


		/// <summary>
		/// Places views left to right in rows, wrapping down when a row overflows the right margin.
		/// Returns each sheet used with the views placed on it, in order.
		/// </summary>
		public Dictionary<DrawingSheet, List<DrawingView>> PositionViews(Drawing drawing, DrawingSheet sheet, bool createNewSheets, bool includeNotes = true) {
			if (drawing == null) {
				throw new ArgumentNullException(nameof(drawing));
			}

			if (sheet == null) {
				throw new ArgumentNullException(nameof(sheet));
			}

			string sheetName = sheet.Name;
			int sheetCount = 1;

			// Convert the margins from millimetres to metres
			double leftMargin = Margins.LeftSheetMargin / 1000;
			double rightMargin = Margins.RightSheetMargin / 1000;
			double topMargin = Margins.TopSheetMargin / 1000;
			double bottomMargin = Margins.BottomSheetMargin / 1000;


			Point2D sheetTopLeft = sheet.Outline().UpperLeft().Move(new Vector2D(leftMargin, -topMargin));
			Point2D sheetBottomRight = sheet.Outline().LowerRight().Move(new Vector2D(-rightMargin, bottomMargin));

			double horizontalViewSpacing = Margins.HorizontalPadding / 1000;
			double verticalViewSpacing = Margins.VerticalPadding / 1000;

			var placedViews = new Dictionary<DrawingSheet, List<DrawingView>>();
			var placedQueue = new List<DrawingView>();
			var viewsOnRow = new List<DrawingView>();


			// A view on another sheet is cut and pasted, which creates a new view object; the
			// returned view must be used from then on, not the original.
			DrawingView PositionView(DrawingView view, DrawingSheet currentSheet) {
				if (view.Sheet != currentSheet) {
					// Cut the view from its own sheet, then paste it on the current sheet
					List<DrawingView> originalViews = currentSheet.GetViews();
					drawing.ActivateSheet(view.Sheet);
					// Select the view
					drawing.Model.ClearAllSelections(false);
					drawing.Model.Extension.SelectByID(view.Name, "DRAWINGVIEW", view.CenterPosition.ToPoint3D(0), false, 0, null, swSelectOption_e.swSelectOptionDefault);

					// Cut the view
					drawing.Model.EditCut();

					// Activate the target sheet
					drawing.ActivateSheet(currentSheet);

					// Paste the view
					drawing.Model.Paste();

					// Get the pasted view, which is the one that wasn't on the sheet before
					view = currentSheet.GetViews().Except(originalViews).SingleOrDefault();
				}

				DrawingView lastView = viewsOnRow.LastOrDefault();
				view.TopLeftPosition = lastView == null ? sheetTopLeft : lastView.TopRightPosition.Move(new Vector2D(horizontalViewSpacing, 0));

				// If we no longer fit on the sheet, move the view down
				if (view.TopRightPosition.X > sheetBottomRight.X) {
					// The new row starts below the lowest bottom edge of the previous row plus the
					// vertical padding.
					if (viewsOnRow.Any()) {
						double minY = viewsOnRow.Min(v => v.BottomLeftPosition.Y);
						view.TopLeftPosition = new Point2D(sheetTopLeft.X, minY - verticalViewSpacing);
					}

					viewsOnRow.Clear();
				}

				return view;
			}

			foreach (var view in Views) {
				DrawingView placedView = PositionView(view, sheet);

				// The first view on a sheet is never moved to a new sheet, even if it does not
				// fit, which stops an endless sheet creation loop for oversized views.
				if (createNewSheets && placedQueue.Any()) {
					// Check whether the view extends below the bottom margin of the sheet
					if (placedView.BottomRightPosition.Y < sheetBottomRight.Y) {
						// There's not enough room for another view, so create another sheet
						var existingSheets = drawing.GetSheets();
						List<string> existingSheetNames = existingSheets.Select(s => s.Name).ToList();

						// New sheets are named after the starting sheet with a numeric suffix,
						// skipping names already taken, e.g. "Sheet1-2" then "Sheet1-3".
						sheetCount += 1;
						string nextSheetName = $"{sheetName}-{sheetCount}";


						while (existingSheetNames.Contains(nextSheetName)) {
							sheetCount += 1;
							nextSheetName = $"{sheetName}-{sheetCount}";
						}

						
						// Create the next sheet by copying and pasting the current one
						drawing.Model.ClearAllSelections(false);
						drawing.Model.Extension.SelectByID(sheet.Name, "SHEET", Point3D.Origin, false, 0, null, swSelectOption_e.swSelectOptionDefault);
						drawing.Model.EditCopy();
						drawing.Model.Paste();

						// Get the new sheet and rename it
						sheet = drawing.GetSheets().Except(existingSheets).SingleOrDefault();
						sheet.Name = nextSheetName;

						// Delete the duplicated views
						foreach (DrawingView newSheetView in sheet.GetViews()) {
							drawing.Model.ClearAllSelections(false);
							if (drawing.Model.Extension.SelectByID(newSheetView.Name, "DRAWINGVIEW", newSheetView.CenterPosition.ToPoint3D(0d), false, 0, null, swSelectOption_e.swSelectOptionDefault)) {
								drawing.Model.Extension.DeleteSelection(0);
							}
						}

						// Reset the view position on the new sheet, and move on
						viewsOnRow.Clear();
						placedQueue.Clear();
						// The view is placed again from the top left of the new sheet, and may be
						// cut and pasted across.
						placedView = PositionView(placedView, sheet);
					}
				}

				// Consider the view placed, add it to the sheet/view store
				if (placedViews.ContainsKey(sheet)) {
					placedViews[sheet].Add(placedView);
				}
				else {
					placedViews.Add(sheet, new List<DrawingView> { placedView });
				}

				viewsOnRow.Add(placedView);
				placedQueue.Add(placedView);
			}

			

			return placedViews;
		}
	}
}
