/*
 * Pairs a sheet view with its views; the sheet view is required, and a null view list is replaced
 * by an empty one.
 */
using System;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
	public class DrawingSheetAndViews
	{
		internal DrawingSheetAndViews(DrawingView sheetView, List<DrawingView> views) {
			SheetView = sheetView ?? throw new ArgumentNullException(nameof(sheetView));
			Views = views ?? new List<DrawingView>();
		}


		public DrawingView SheetView { get; }
		public IReadOnlyList<DrawingView> Views { get; }
	}
}
