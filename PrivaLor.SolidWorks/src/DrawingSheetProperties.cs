/*
 * Holds the eight sheet settings that DrawingSheet reads and writes, in the same order as its
 * property array; every value can be set, so one can be changed before SetProperties is called.
 */
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class DrawingSheetProperties
	{
		public DrawingSheetProperties(swDwgPaperSizes_e paperSize, swDwgTemplates_e template, double scaleNumerator, double scaleDenominator, bool firstAngle, double paperWidth, double paperHeight, bool sameCustomProperty 
		) {
			PaperSize = paperSize;
			Template = template;
			ScaleNumerator = scaleNumerator;
			ScaleDenominator = scaleDenominator;
			FirstAngle = firstAngle;
			PaperWidth = paperWidth;
			PaperHeight = paperHeight;
			SameCustomProperty = sameCustomProperty;
		}

		public swDwgPaperSizes_e PaperSize { get; set; }
		public swDwgTemplates_e Template { get; set; }
		public double ScaleNumerator { get; set; }
		public double ScaleDenominator { get; set; }
		public bool FirstAngle { get; set; }
		public double PaperWidth { get; set; }
		public double PaperHeight { get; set; }
		public bool SameCustomProperty { get; set; }
	}
}
