using Geo.NET.Geometry;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// SolidWorks sketch entities, in their internal representation, don't have a uniform form.
    /// 
    /// This class implements a uniform way of defining sketch entities by encompassing (almost) all their properties
    /// as well as including a universal point-by-point representation in the form of a polyline.
    /// </summary>
    public class Polyline
    {
        public PolylineTypeE Type { get; internal set; }

        /// <summary>
        /// Kept internal so callers see only the translated GeomData, not the raw size count.
        /// </summary>
        internal int GeomDataSize { get; set; }
        public GeomData GeomData { get; internal set; }
        public System.Drawing.Color LineColour { get; internal set; }
        public global::SolidWorks.Interop.swconst.swLineStyles_e LineStyle { get; internal set; }
        public int LineFont { get; internal set; }
        public double LineWeight { get; internal set; }
        public int LayerId { get; internal set; }
        public LayerOverrideE LayerOverride { get; internal set; }
        /// <summary>
        /// Kept as its own value rather than read from PolyPoints.Count, so the two can differ if
        /// filled separately.
        /// </summary>
        public int NumPolyPoints { get; internal set; }
        /// <summary>
        /// Builds a new PolyLine3D on every call from the current contents of PolyPoints.
        /// </summary>
        public PolyLine3D GetPolyLine() => new PolyLine3D(PolyPoints);
        /// <summary>
        /// The list itself cannot be replaced but is never locked, so callers can still add or
        /// remove points.
        /// </summary>
        public List<Point3D> PolyPoints { get; } = new List<Point3D>();
    }
}
