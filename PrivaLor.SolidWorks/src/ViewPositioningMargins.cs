/*
 * Holds the four sheet margins and the horizontal and vertical paddings between views, all as
 * settable values.
 */
namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// This class encapsulates all the positioning margins required for view positioning.
    /// </summary>
    public class ViewPositioningMargins
    {
        /// <summary>
        /// One value fills all four sheet margins and the other fills both paddings, with each
        /// defaulting to 10. Every value can still be changed on its own afterwards.
        /// </summary>
        public ViewPositioningMargins(double sheetMargins = 10, double viewPaddings = 10)
        {
            LeftSheetMargin = sheetMargins;
            RightSheetMargin = sheetMargins;
            TopSheetMargin = sheetMargins;
            BottomSheetMargin = sheetMargins;
            HorizontalPadding = viewPaddings;
            VerticalPadding = viewPaddings;
        }
        public double LeftSheetMargin { get; set; }
        public double RightSheetMargin { get; set; }
        public double TopSheetMargin { get; set; }
        public double BottomSheetMargin { get; set; }
        public double HorizontalPadding { get; set; }
        public double VerticalPadding { get; set; }

    }
}
