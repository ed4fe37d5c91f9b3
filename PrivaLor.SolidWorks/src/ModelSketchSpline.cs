using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A spline sketch curve that has spline handles. Access using <see cref="ModelSketchSegment.AsSketchSpline"/>.
    /// </summary>
    public class ModelSketchSpline: SolidWorksObject<SketchSpline>
    {
        /// <summary>
        /// Cached so repeated SketchSegment calls share one wrapper for this spline.
        /// </summary>
        private ModelSketchSegment _sketchSegment;

        /// <summary>
        /// Create a new <see cref="ModelSketchSpline"/> given a COM Interface
        /// </summary>
        /// <param name="sketchSpline">The SolidWorks <see cref="ISketchSpline"/> to convert</param>
        public ModelSketchSpline(ISketchSpline sketchSpline) : base((SketchSpline) sketchSpline)
        {
            //Nothing here
        }

        /// <summary>
        /// Create a new <see cref="ModelSketchSpline"/> given a COM Interface
        /// </summary>
        /// <param name="sketchSpline">The SolidWorks <see cref="SketchSpline"/> to convert</param>
        public ModelSketchSpline(SketchSpline sketchSpline) : base(sketchSpline)
        {
            //Nothing here
        }
        
        /// <summary>
        /// Gets the sketch segment corresponding to this <see cref="ModelSketchSpline"/> 
        /// </summary>
        public ModelSketchSegment SketchSegment => _sketchSegment ?? (_sketchSegment = new ModelSketchSegment((ISketchSegment) _baseObject));

        /// <summary>
        /// Returns the type of spline
        /// </summary>
        public swStyleSplineCurveType_e CurveType
        {
            get => (swStyleSplineCurveType_e) _baseObject.CurveType;
            set => _baseObject.CurveType = (int) value;
        }

        /// <summary>
        /// Returns true if the spline is a style spline, or false if it is a sketch spline
        /// </summary>
        public bool IsStyleSpline => _baseObject.IsStyleSpline;

        /// <summary>
        /// True if spline is in proportional mode, or false if not
        /// </summary>
        public bool Proportional
        {
            get => _baseObject.Proportional;
            set => _baseObject.Proportional = value;
        }

        /// <summary>
        /// Returns true if the spline handles are shown, or false if they are hidden
        /// </summary>
        public bool ShowSplineHandles
        {
            get => _baseObject.ShowSplineHandles;
            set => _baseObject.ShowSplineHandles = value;
        }

        /// <summary>
        /// Gets all sketch points on this <see cref="ModelSketchSpline"/>
        /// </summary>
        public List<ModelSketchPoint> GetSketchPoints() => (_baseObject.GetPoints2() as Array).GetArrayAsList<SketchPoint, ModelSketchPoint>();

        /// <summary>
        /// Gets all points along this <see cref="ModelSketchSpline"/>
        /// </summary>
        /// <param name="inMillimetres">Should the points be converted from metres (SolidWorks' internal storage) to millimetres? Default is <see langword="true"/></param>
        public List<Point3D> GetPoints(bool inMillimetres = true) => GetSketchPoints().Select(p => p.GetPoint3D(inMillimetres)).ToList();

        /// <summary>
        /// Tries to get a <see cref="Helix"/> for the current <see cref="ModelSketchSpline"/>
        /// </summary>
        /// <param name="helix">On return, the helix, if successfully retrieved, otherwise <see langword="null"/></param>
        /// <param name="inMillimetres">Should the points be converted from metres (SolidWorks' internal storage) to millimetres? Default is <see langword="true"/></param>
        /// <returns><see langword="True"/> if a helix could be obtained, <see langword="false"/> otherwise</returns>
        public bool TryGetHelix(out Helix helix, bool inMillimetres = true)
        {
            helix = default;
            var points = GetPoints(inMillimetres);
            // Fewer than three points cannot define a helix, so the fit is not attempted.
            if (points.Count() < 3)
            {
                return false;
            }
            
            try
            {
                // The fit is first tried with +Y as the axis normal; if it throws, the opposite
                // direction is tried, so helices running either way along Y can be fitted.
                helix = Helix.FromPointsAndNormal(Vector3D.YAxis, points);
                return true;
            }
            catch (Exception)
            {
                try
                {
                    helix = Helix.FromPointsAndNormal(-Vector3D.YAxis, points);
                    return true;
                }
                catch (Exception)
                {
                    // Any exception from both attempts is reported as false with helix left null,
                    // not passed on to the caller.
                    return false;
                }
            }
        }
    }
}
