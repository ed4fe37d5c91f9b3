/*
 * Wraps a SolidWorks OLE object and exposes its properties with typed conversions. Boundaries
 * turns the raw six-value array into two 3D corner points. Boundary builds a 2D rectangle on top
 * of Boundaries, so both read and write the same underlying data.
 */
using System.Linq;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class OLEObject : SolidWorksObject<SwOLEObject>
    {
        public OLEObject(ISwOLEObject oleObject) : base((SwOLEObject)oleObject)
        {
        }

        public OLEObject(SwOLEObject oleObject) : base(oleObject)
        {
        }

        /// <summary>
        /// The raw aspect value is cast to the COM DVASPECT enumeration.
        /// </summary>
        public System.Runtime.InteropServices.ComTypes.DVASPECT Aspect => (System.Runtime.InteropServices.ComTypes.DVASPECT) _baseObject.Aspect;

        public (Point3D LowerLeft, Point3D UpperRight) Boundaries
        {
            get
            {
                // The array holds six numbers: the first three are the lower-left corner and the
                // next three the upper-right.
                double[] boundaries = (double[])_baseObject.Boundaries;
                return (boundaries.Take(3).ToPoint3D(), boundaries.Skip(3).Take(3).ToPoint3D());
            }
            set
            {
                // Flattens both points back into the same six-value layout, with the first tuple
                // item first.
                _baseObject.Boundaries = value.Item1.ToArray().Concat(value.Item2.ToArray()).ToArray();
            }
        }

        public Rectangle2D Boundary
        {
            get
            {
                var bounds = Boundaries;
                // Z is dropped; for example, corners (0,0,0) and (4,3,0) give upper-left (0,3) and
                // lower-right (4,0), so the rectangle sits at (0,3) with extent (4,-3).
                var upperLeft = new Point2D(bounds.LowerLeft.X, bounds.UpperRight.Y);
                var lowerRight = new Point2D(bounds.UpperRight.X, bounds.LowerLeft.Y);
                return new Rectangle2D(new CoordinateSystem2D(upperLeft), upperLeft.VectorTo(lowerRight).ToPoint());
            }
            set
            {
                Boundaries = (value.UpperLeft().ToPoint3D(0), value.LowerRight().ToPoint3D(0));
            }
        }

        public bool IsLinked => (bool)_baseObject.IsLinked;

        public string Clsid => _baseObject.Clsid;

        public string FileName => _baseObject.FileName;

        public void Refresh()
        {
            _baseObject.Refresh();
        }

        public bool Select(bool append)
        {
            return (bool)_baseObject.Select(append);
        }

        public OLEObject SetActive(bool active)
        {
            // A result that is not an SwOLEObject becomes null rather than a wrapper.
            var result = _baseObject.SetActive(active) as SwOLEObject;
            if (result is null) return null;
            return new OLEObject(result);
        }

        public override string ToString() => $"{Clsid}: {FileName}";
    }
}
