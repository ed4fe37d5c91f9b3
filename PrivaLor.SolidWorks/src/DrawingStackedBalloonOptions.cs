/*
 * Wraps a SolidWorks stacked-balloon options object in the common SolidWorksObject base, with
 * constructors for both the interface and class forms and no typed properties.
 */
namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;

    public class DrawingStackedBalloonOptions : SolidWorksObject<StackedBalloonOptions>
    {
        public DrawingStackedBalloonOptions(IStackedBalloonOptions options)
            : base((StackedBalloonOptions)options)
        {
        }

        public DrawingStackedBalloonOptions(StackedBalloonOptions options)
            : base(options)
        {
        }
    }
}
