/*
 * Wraps a SolidWorks Surface so callers get geometry-library types instead of raw COM arrays and
 * objects. Each analytic-parameter property fetches a flat double array from the wrapped surface,
 * slices it at fixed offsets into points, vectors and scalars, and builds one of the parameter
 * classes further down; a null array gives null. The query methods follow the same pattern of
 * convert, call and repackage, returning null when the COM result is not of the expected type,
 * while the Is* methods pass straight through. Nothing is cached, so every property read makes a
 * fresh COM call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET.Units;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swcommands;
using SolidWorks.Interop.swpublished;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Either constructor hands the surface to SolidWorksObject&lt;Surface&gt;; every member below
    /// then works through _baseObject.
    /// </summary>
    public class ModelSurface : SolidWorksObject<Surface>
    {
        /// <summary>
        /// The explicit cast fails with an InvalidCastException if the ISurface instance is not a
        /// Surface, so no wrapper is built around an unusable object.
        /// </summary>
        public ModelSurface(ISurface surface) : base((Surface)surface) { }
        public ModelSurface(Surface surface) : base(surface) { }

        #region Methods

        public ConeParams ConeParams
        {
            get
            {
                // ConeParams2 returns an object; the as-cast turns anything that is not a double[]
                // into null, which the next check reports as no cone data.
                double[] coneData = _baseObject.ConeParams2 as double[];

                if (coneData == null)
                    return null;

                // Offsets read here are 0-2 location, 3-5 axis, 6 radius, 7 half angle, and 8-10
                // reference direction, so the array needs at least 11 entries or the indexing
                // throws.
                Point3D location = Point3D.FromArray(coneData.Take(3).ToArray());
                Vector3D conAxis = Vector3D.FromArray(coneData.Skip(3).Take(3).ToArray());

                double coneRadius = coneData[6];
                // The half angle is taken as radians and wrapped in an Angle, so callers can read
                // it in whichever unit Angle offers.
                Angle coneHalfAngle = Angle.FromRadians(coneData[7]);

                Vector3D referenceDirection = Vector3D.FromArray(coneData.Skip(8).Take(3).ToArray());

                return new ConeParams(location, conAxis, coneRadius, coneHalfAngle, referenceDirection);
            }
        }

        public CylinderParams CylinderParams
        {
            get
            {
                // Layout read here is 0-2 origin, 3-5 axis and 6 radius, so at least seven entries
                // are needed.
                double[] cylinderData = _baseObject.CylinderParams as double[];

                if (cylinderData == null)
                    return null;

                Point3D origin = Point3D.FromArray(cylinderData.Take(3).ToArray());
                Vector3D axisDirection = Vector3D.FromArray(cylinderData.Skip(3).Take(3).ToArray());

                double cylinderRadius = cylinderData[6];

                return new CylinderParams(origin, axisDirection, cylinderRadius);
            }
        }

        public PlaneParams PlaneParams
        {
            get
            {
                double[] planeData = _baseObject.PlaneParams as double[];

                if (planeData == null)
                    return null;

                // Unlike the other parameter arrays, the plane array is read normal first (0-2)
                // and root point second (3-5).
                Vector3D normal = Vector3D.FromArray(planeData.Take(3).ToArray());
                Point3D rootPoint = Point3D.FromArray(planeData.Skip(3).Take(3).ToArray());

                return new PlaneParams(normal, rootPoint);
            }
        }

        public SphereParams SphereParams
        {
            get
            {
                double[] sphereData = _baseObject.SphereParams as double[];

                if (sphereData == null)
                    return null;

                // Four entries are read: the center at 0-2 and the radius at 3.
                Point3D center = Point3D.FromArray(sphereData.Take(3).ToArray());

                double sphereRadius = sphereData[3];

                return new SphereParams(center, sphereRadius);
            }
        }

        public TorusParams TorusParams
        {
            get
            {
                double[] torusData = _baseObject.TorusParams as double[];

                if (torusData == null)
                    return null;

                // Eight entries are read: center 0-2, axis 3-5, then the major radius at 6 and the
                // minor radius at 7; swapping the last two would silently describe a different
                // torus.
                Point3D center = Point3D.FromArray(torusData.Take(3).ToArray());
                Vector3D axisDirection = Vector3D.FromArray(torusData.Skip(3).Take(3).ToArray());

                double torusMajorRadius = torusData[6];
                double torusMinorRadius = torusData[7];

                return new TorusParams(center, axisDirection, torusMajorRadius, torusMinorRadius);
            }
        }

        public ModelSurface Copy()
        {
            // A result that is not a Surface becomes null rather than a wrapper around nothing.
            Surface copy = _baseObject.Copy() as Surface;
            if (copy == null)
                return null;
            return new ModelSurface(copy);
        }

        public PartBody CreateTrimmedSheet(List<EdgeCurve> curves, bool preserveAnalyticCurves, double tolerance = 0.00001)
        {
            // The curves are projected to their COM objects in list order and passed as an array.
            // A null list throws ArgumentNullException from Select before any COM call. The
            // tolerance defaults to 0.00001 and is passed unchanged along with
            // preserveAnalyticCurves.
            Body2 cuttingBody = _baseObject.CreateTrimmedSheet5(curves.Select(c => c.COMObject).ToArray(), preserveAnalyticCurves, tolerance) as Body2;

            // A result that is not a Body2 becomes null rather than a PartBody.
            if (cuttingBody == null)
                return null;
            return new PartBody(cuttingBody);
        }

        public SurfaceEvaluationAtPointData EvaluateAtPoint(Point3D point)
        {
            // Splits the point into its three coordinates and delegates to the overload below.
            return EvaluateAtPoint(point.X, point.Y, point.Z);
        }

        public SurfaceEvaluationAtPointData EvaluateAtPoint(double x, double y, double z)
        {
            var data = Helpers.GetArrayAsList<double>(_baseObject.EvaluateAtPoint(x, y, z) as Array);

            // The result must hold exactly eleven values; any other count, including an empty
            // list, returns null instead of reading partial data.
            if (data.Count != 11)
                return null;

            // Layout is 0-2 position, 3-5 normal, 6-8 the tangential-radius vector, 9 maximum
            // curvature and 10 minimum curvature; the position is returned as a Vector3D, not a
            // Point3D.
            var position = Vector3D.FromArray(data.Take(3).ToArray());
            var normal = Vector3D.FromArray(data.Skip(3).Take(3).ToArray());
            var tangentialRadius = Vector3D.FromArray(data.Skip(6).Take(3).ToArray());

            var maxCurvature = data[9];
            var minCurvature = data[10];

            return new SurfaceEvaluationAtPointData(position, normal, tangentialRadius, maxCurvature, minCurvature);
        }

        public (Point3D closestPoint, double u, double v) GetClosestPointOn(Point3D point)
        {
            // Uses a direct cast rather than as, so a result that is not a double array throws
            // instead of giving null; the array is read as x, y, z at 0-2, then the u and v
            // parameters at 3 and 4.
            double[] closestPointData = (double[])_baseObject.GetClosestPointOn(point.X, point.Y, point.Z);

            return (Point3D.FromArray(closestPointData.Take(3).ToArray()), closestPointData[3], closestPointData[4]);
        }

        public SolidWorksMathPoint GetProjectedPointOn(SolidWorksMathPoint point, SolidWorksMathVector direction)
        {
            // Both arguments are unwrapped to their COM objects; a result that is not a MathPoint
            // gives null.
            MathPoint mathPoint = _baseObject.GetProjectedPointOn(point.COMObject, direction.COMObject) as MathPoint;

            if (mathPoint == null)
                return null;
            return new SolidWorksMathPoint(mathPoint);
        }

        /// <summary>
        /// Returns the COM call's success flag and always initializes intersectionPoints, so on
        /// failure callers get an empty list rather than null.
        /// </summary>
        public bool IntersectCurve(EdgeCurve curve, Point3D curveStartPoint, Point3D curveEndPoint, out List<Point3D> intersectionPoints)
        {
            intersectionPoints = new List<Point3D>();

            // The start and end points are packed as six doubles, start x, y, z then end x, y, z,
            // in that order for IntersectCurve2.
            double[] curveStartAndEnd = curveStartPoint.ToArray().Concat(curveEndPoint.ToArray()).ToArray();

            object intersections = null;
            object uParams = null;
            object vParams = null;

            // IntersectCurve2 fills the three ref objects on return; they start as null.
            if (_baseObject.IntersectCurve2(curve.COMObject, curveStartAndEnd, ref intersections, ref uParams, ref vParams))
            {
                double[] intersectionsArray = intersections as double[];

                if (intersectionsArray != null)
                {
                    // Points are read in groups of three, and integer division drops a trailing
                    // partial group; for example, a 7-value array yields two points from values
                    // 0-5.
                    for (int i = 0; i < (intersectionsArray.Length / 3); i++)
                    {
                        Point3D intersection = Point3D.FromArray(intersectionsArray.Skip(i * 3).Take(3).ToArray());

                        intersectionPoints.Add(intersection);
                    }
                }

                // True is returned even when the intersections result is not a double array; the
                // list then stays empty.
                return true;
            }
            return false;
        }
        #endregion

        #region Boolean Methods

        /// <summary>
        /// Each Is* method returns the wrapped surface's own answer unchanged, with no caching or
        /// conversion.
        /// </summary>
        public bool IsBlending()
        {
            return _baseObject.IsBlending();
        }

        public bool IsCone()
        {
            return _baseObject.IsCone();
        }

        public bool IsCylinder()
        {
            return _baseObject.IsCylinder();
        }

        public bool IsForeign()
        {
            return _baseObject.IsForeign();
        }

        public bool IsOffset()
        {
            return _baseObject.IsOffset();
        }

        public bool IsPlane()
        {
            return _baseObject.IsPlane();
        }

        public bool IsRevolved()
        {
            return _baseObject.IsRevolved();
        }

        public bool IsSphere()
        {
            return _baseObject.IsSphere();
        }

        public bool IsSwept()
        {
            return _baseObject.IsSwept();
        }

        public bool IsTorus()
        {
            return _baseObject.IsTorus();
        }

        #endregion
    }

    /// <summary>
    /// Stores data for a conical surface.
    /// </summary>
    public class ConeParams
    {
        /// <summary>
        /// Location of cone origin.
        /// </summary>
        public Point3D Origin { get; }

        /// <summary>
        /// Axis through cone.
        /// </summary>
        public Vector3D Axis { get; }

        /// <summary>
        /// Cone semidiameter.
        /// </summary>
        public double Radius { get; }

        /// <summary>
        /// Cone semi-angle in radians.
        /// </summary>
        public Angle HalfAngle { get; }

        /// <summary>
        /// Direction for which the cone semidiameter is zero.
        /// </summary>
        public Vector3D ReferenceDirection { get; set; }

        internal ConeParams(Point3D origin, Vector3D axis, double radius, Angle halfAngle, Vector3D ReferenceDirection)
        {
            Origin = origin;
            Axis = axis;
            Radius = radius;
            HalfAngle = halfAngle;
            // this. is required because the parameter has the same name as the property; without
            // it the assignment would set the parameter to itself and leave the property at its
            // default.
            this.ReferenceDirection = ReferenceDirection;
        }
    }

    /// <summary>
    /// Stores data for a cylindrical surface.
    /// </summary>
    public class CylinderParams
    {
        /// <summary>
        /// Origin of the center line of the cylinder.
        /// </summary>
        public Point3D Origin { get; }

        /// <summary>
        /// Direction of the center line of the cylinder.
        /// </summary>
        public Vector3D Axis { get; }

        /// <summary>
        /// Radius of the cylinder.
        /// </summary>
        public double Radius { get; }

        internal CylinderParams(Point3D origin, Vector3D axis, double radius)
        {
            Origin = origin;
            Axis = axis;
            Radius = radius;
        }
    }

    /// <summary>
    /// Stores data for a planar surface.
    /// </summary>
    public class PlaneParams
    {
        /// <summary>
        /// Normal to the plane.
        /// </summary>
        public Vector3D Normal { get; }

        /// <summary>
        /// Point on the plane.
        /// </summary>
        public Point3D RootPoint { get; }

        internal PlaneParams(Vector3D normal, Point3D rootPoint)
        {
            Normal = normal;
            RootPoint = rootPoint;
        }

        /// <summary>
        /// Evaluates a <see cref="Plane"/> based on the <see cref="Normal"/> and a <see cref="RootPoint"/>.
        /// </summary>
        /// <returns></returns>
        public Plane GetPlane()
        {
            // Builds a new Plane on each call from the stored normal and root point.
            return new Plane(Normal, RootPoint);
        }
    }

    /// <summary>
    /// Stores data for a spherical surface.
    /// </summary>
    public class SphereParams
    {
        /// <summary>
        /// Location of the center of the sphere.
        /// </summary>
        public Point3D Center { get; }

        /// <summary>
        /// Radius of the sphere.
        /// </summary>
        public double Radius { get; }

        internal SphereParams(Point3D center, double radius)
        {
            Center = center;
            Radius = radius;
        }
    }

    /// <summary>
    /// Stores data for a toroidal surface.
    /// </summary>
    public class TorusParams
    {
        /// <summary>
        /// Origin of the center line of the torus.
        /// </summary>
        public Point3D Center { get; }

        /// <summary>
        /// Direction of the center line of the torus.
        /// </summary>
        public Vector3D Axis { get; }

        /// <summary>
        /// Major Radius.
        /// </summary>
        public double MajorRadius { get; }

        /// <summary>
        /// Minor Radius.
        /// </summary>
        public double MinorRadius { get; }

        internal TorusParams(Point3D center, Vector3D axis, double majorRadius, double minorRadius)
        {
            Center = center;
            Axis = axis;
            MajorRadius = majorRadius;
            MinorRadius = minorRadius;
        }
    }
}
