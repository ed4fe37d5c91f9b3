using Geo.NET.Geometry;
using Geo.NET.Shapes;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;



namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Margins are in sheet units and are kept clear on each side of the target rectangle when
    /// scaling.
    /// </summary>
    public class DrawingViewScaler
    {
        public double XMargin { get; set; } = .01;
        public double YMargin { get; set; } = .01;



        public DrawingViewScaler(double xMargin = .01, double yMargin = .01) {
            XMargin = xMargin;
            YMargin = yMargin;
        }


        /// <summary>Scales and positions a view to fill as much of a rectangle as possible, while preserving its aspect ratio</summary>
        /// <param name="view">The view to postion and scale</param>
        /// <param name="placementRectangle">The rectangle to try and fit the view into</param>
        /// <returns>A result containing the new CenterPosition and ScaleDecimal properties of the view</returns>
        public DrawingViewScalerResult PositionAndScaleView(DrawingView view, Rectangle2D placementRectangle) {
            view.GetPolylines(swCrossHatchFilter_e.swCrossHatchExclude, out List<FaceEdge> edges, out List<DrawingSilhouetteEdge> silhouetteEdges, out List<Polyline> borders);
            Rectangle2D originalOutline = view.Outline();
            double newScale; 
            Point2D newPosition;

            // The border polylines are used when available because the view outline can include
            // non-physical edges, which would make the fit too small.
            if (borders.Any()) {
                // SW can return non-physical edges and the outline will take them into account, need to refine the outline
                // find the solid body polylines of the drawing view. This will make most cases reliable.
                //
                // Get the inverted transformation from the sketch
                // as we want the polylines in view coordinates to measure the min/max.
                CoordinateSystem3D viewInverseTransformation = view.GetSketch().ModelToSketchTransform.Inverse().CoordinateSystem;	// as we want the polylines in view coordinates to measure the min/max.
                Rectangle2D polylinesBoundingBox = Point2D.AxisAlignedBoundingBox(borders.SelectMany(pl => pl.PolyPoints.Select(p => p.Transform(viewInverseTransformation).ToPoint2D())));

                // Calculate how much we need to scale the view, first we need to preserve the center of the bounding box (that's the center of the point cloud)
                Point2D viewCenter = polylinesBoundingBox.Center();
                
                // We can't just move the Outline to placementRectangle center, as it may not be the actual center that the view is centered at, so figure out how much that is off by
                Vector2D moveDelta = originalOutline.Center() - viewCenter;
                // Example: a 0.2 by 0.1 rectangle with 0.01 margins and 0.09 by 0.04 geometry
                // gives min(0.18/0.09, 0.08/0.04) = 2.
                newScale = CalculateScaleMultiplier(placementRectangle, polylinesBoundingBox);
                newPosition = placementRectangle.Center() + moveDelta * newScale;
            }
            else {
                // we calculate using the original outline.
                newScale = CalculateScaleMultiplier(placementRectangle, originalOutline);
                newPosition = placementRectangle.Center();
            }

            // Apply the new scale to the current one
            double scaleDecimal = view.ScaleDecimal * newScale;			// the _size_ of the view needs to increase _AND_ the scale needs to increase
            view.ScaleDecimal = scaleDecimal;                           // so multiply that times the new scale
            
            // Move the view as well
            view.CenterPosition = newPosition;

            return new DrawingViewScalerResult(newPosition, scaleDecimal);
        }

        
        
        /// <summary>Returns the multiplier needed to scale either the x or y dimensions of the outline of a drawing view, so that they fit inside the rectangle exactly</summary>
        private double CalculateScaleMultiplier(Rectangle2D placementRectangle, Rectangle2D viewOutline) {
            // Measure the bounding box of the view outline
            double xScale = (placementRectangle.DeltaX - (XMargin * 2)) / viewOutline.DeltaX;
            // A zero-size outline gives infinity or NaN here; the smaller axis scale keeps the
            // aspect ratio and the view inside both bounds.
            double yScale = (placementRectangle.DeltaY - (YMargin * 2)) / viewOutline.DeltaY;

            return Math.Min(xScale, yScale);
        }
    }

    public class DrawingViewScalerResult
    {
        public DrawingViewScalerResult(Point2D centerPosition, double scaleDecimal) {
            CenterPosition = centerPosition;
            ScaleDecimal = scaleDecimal;
        }

        public Point2D CenterPosition { get; }
        public double ScaleDecimal { get; }
    }



}
