using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Geo.NET.Shapes;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// An infinite plane with its own 2D frame (Origin, XAxis, YAxis; XAxis × YAxis = Normal). A plane
    /// built from a normal and a point gets a frame that depends only on the plane itself: the origin
    /// is the foot of the world origin and the X axis is derived from the normal, so two descriptions
    /// of one plane read 2D coordinates alike.
    /// </summary>
    [DataContract]
    public class Plane
    {
        #region Constructors

        private Plane() { }

        public Plane(Vector3D normal, Point3D point)
        {
            if (normal.Length == 0)
                throw new ArgumentException("The normal must have a length", nameof(normal));

            _normal = normal.UnitVector;
            _origin = Point3D.Origin + _normal * _normal.DotProduct(point.ToVector());
            // Y × n gives X for the front plane and -Z for the right plane; a normal along Y uses
            // n × Z, which gives X for the top plane.
            var xAxis = Vector3D.YAxis.CrossProduct(_normal);
            if (xAxis.Length < 1e-9)
                xAxis = _normal.CrossProduct(Vector3D.ZAxis);
            _xAxis = xAxis.UnitVector;
        }

        /// <summary>
        /// A plane with an explicit frame, e.g. the local planes of a coordinate system.
        /// </summary>
        internal Plane(Point3D origin, Vector3D normal, Vector3D xAxis)
        {
            _origin = origin;
            _normal = normal.UnitVector;
            // The X axis is made exactly perpendicular to the normal.
            _xAxis = (xAxis - _normal * _normal.DotProduct(xAxis)).UnitVector;
        }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "Origin")]
        private readonly Point3D _origin;
        public Point3D Origin => _origin;

        [DataMember(Name = "Normal")]
        private readonly Vector3D _normal;
        public Vector3D Normal => _normal;

        [DataMember(Name = "XAxis")]
        private readonly Vector3D _xAxis;
        public Vector3D XAxis => _xAxis;

        public Vector3D YAxis => Normal.CrossProduct(XAxis);

        /// <summary>
        /// The XY plane, normal Z.
        /// </summary>
        public static Plane FrontPlane => new Plane(Vector3D.ZAxis, Point3D.Origin);

        /// <summary>
        /// The XZ plane, normal Y (2D axes X and -Z).
        /// </summary>
        public static Plane TopPlane => new Plane(Vector3D.YAxis, Point3D.Origin);

        /// <summary>
        /// The YZ plane, normal X (2D axes -Z and Y).
        /// </summary>
        public static Plane RightPlane => new Plane(Vector3D.XAxis, Point3D.Origin);

        #endregion

        #region Factories

        /// <summary>
        /// The plane through three points; the normal follows the right hand from point1 to point2 to
        /// point3.
        /// </summary>
        public static Plane FromPoints(Point3D point1, Point3D point2, Point3D point3)
        {
            var normal = (point2 - point1).CrossProduct(point3 - point1);
            if (normal.Length < 1e-12)
                throw new ArgumentException("The points are collinear or repeated and do not define a plane");
            return new Plane(normal, point1);
        }

        /// <summary>
        /// The local XY plane of the coordinate system.
        /// </summary>
        public static Plane FromCoordinateSystem(CoordinateSystem3D coordinateSystem)
        {
            if (coordinateSystem == null)
                throw new ArgumentNullException(nameof(coordinateSystem));
            return new Plane(coordinateSystem.Origin, coordinateSystem.ZAxis, coordinateSystem.XAxis);
        }

        #endregion

        #region Queries

        public CoordinateSystem3D GetLocalCoordinateSystem() => CoordinateSystem3D.CreateFromXY(Origin, XAxis, YAxis);

        public Plane FlipNormal() => new Plane(Origin, -Normal, XAxis);

        /// <summary>
        /// True when both describe the same plane with the same normal direction, whatever their
        /// frames.
        /// </summary>
        public bool Is(Plane other, double tolerance = 1e-5)
        {
            if (other is null)
                return false;
            return Normal.Is(other.Normal, tolerance) && Math.Abs(DistanceAlongNormalTo(other.Origin)) <= tolerance;
        }

        /// <summary>
        /// Signed distance from the plane to the point, positive on the side the normal points to.
        /// </summary>
        public double DistanceAlongNormalTo(Point3D point) => Normal.DotProduct(point - Origin);

        public Point3D ProjectOntoPlane(Point3D point) => point - Normal * DistanceAlongNormalTo(point);

        public Point3D ClosestPointOnElement(Point3D point) => ProjectOntoPlane(point);

        /// <summary>
        /// The point's coordinates in the plane's 2D frame, ignoring its distance from the plane.
        /// </summary>
        public Point2D ProjectOntoPlaneAs2D(Point3D point)
        {
            var vector = point - Origin;
            return new Point2D(vector.DotProduct(XAxis), vector.DotProduct(YAxis));
        }

        public bool TryGetInPlaneContext(Point3D point, out Point2D point2D, double tolerance = Tolerance.MinValue)
        {
            point2D = ProjectOntoPlaneAs2D(point);
            return Math.Abs(DistanceAlongNormalTo(point)) <= tolerance;
        }

        public bool TryGetInPlaneContext(Circle3D circle, out Circle2D circle2D, double tolerance = 1e-3)
        {
            circle2D = default;
            if (!IsOnPlane(circle, tolerance))
                return false;
            circle2D = new Circle2D(ProjectOntoPlaneAs2D(circle.Center), circle.Radius);
            return true;
        }

        /// <summary>
        /// The arc in the plane's frame; an arc whose normal opposes the plane's turns the other way in
        /// 2D.
        /// </summary>
        public bool TryGetInPlaneContext(Arc3D arc, out Arc2D arc2D, double tolerance = 1e-3)
        {
            arc2D = default;
            if (!IsOnPlane(arc, tolerance))
                return false;
            var direction = arc.Normal.DotProduct(Normal) > 0 ? arc.Direction : (RotationDirectionE)(-(int)arc.Direction);
            var circle = new Circle2D(ProjectOntoPlaneAs2D(arc.CenterPoint), arc.Radius);
            arc2D = new Arc2D(circle, circle.SignedAngleFromPoint(ProjectOntoPlaneAs2D(arc.StartPoint)),
                circle.SignedAngleFromPoint(ProjectOntoPlaneAs2D(arc.EndPoint)), direction);
            return true;
        }

        public bool IsOnPlane(Circle3D circle, double tolerance = 1e-5)
        {
            return circle.Center.IsOnPlane(this, tolerance) && circle.Axis.IsParallelTo(Normal);
        }

        public bool IsOnPlane(Arc3D arc, double tolerance = 1e-5) => IsOnPlane(arc.Circle, tolerance);

        #endregion

        #region 2D to 3D

        public Point3D GetOnPlane(Point2D point) => Origin + XAxis * point.X + YAxis * point.Y;

        public Vector3D GetOnPlane(Vector2D vector) => XAxis * vector.I + YAxis * vector.J;

        public Circle3D GetOnPlane(Circle2D circle) => new Circle3D(GetOnPlane(circle.Center), circle.Radius, Normal);

        public Arc3D GetOnPlane(Arc2D arc) =>
            new Arc3D(GetOnPlane(arc.Circle), GetOnPlane(arc.StartPoint), GetOnPlane(arc.EndPoint), arc.Direction);

        public Line3D GetOnPlane(Line2D line) => new Line3D(GetOnPlane(line.StartPoint), GetOnPlane(line.EndPoint));

        public PolyLine3D GetOnPlane(PolyLine2D polyLine) => new PolyLine3D(polyLine.Vertices.Select(GetOnPlane));

        public Polygon3D GetOnPlane(Polygon2D polygon) => new Polygon3D(polygon.Vertices.Select(GetOnPlane));

        /// <summary>
        /// A flat cuboid (zero height) covering the rectangle.
        /// </summary>
        public Cuboid GetOnPlane(Rectangle2D rectangle)
        {
            var coordinateSystem = CoordinateSystem3D.CreateFromXY(GetOnPlane(rectangle.CoordinateSystem.Origin),
                GetOnPlane(rectangle.CoordinateSystem.XAxis), GetOnPlane(rectangle.CoordinateSystem.YAxis));
            return new Cuboid(coordinateSystem, rectangle.Extremity.ToPoint3D());
        }

        #endregion

        #region Intersections

        /// <summary>
        /// The points where the circle crosses the plane; a circle lying in or parallel to the plane
        /// gives none.
        /// </summary>
        public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints, double tolerance = 1e-5)
        {
            intersectionPoints = new List<Point3D>();
            if (circle.Axis.IsParallelTo(Normal))
                return false;

            // Within the circle's plane, the direction towards this plane is the part of the normal
            // lying in it; the crossing line runs along axis × normal.
            var towards = (Normal - circle.Axis * circle.Axis.DotProduct(Normal)).UnitVector;
            var along = circle.Axis.CrossProduct(Normal).UnitVector;
            var offset = -DistanceAlongNormalTo(circle.Center) / Normal.DotProduct(towards);
            if (Math.Abs(offset) > circle.Radius + tolerance)
                return false;

            var foot = circle.Center + towards * offset;
            var half = Math.Sqrt(Math.Max(0, circle.Radius * circle.Radius - offset * offset));
            intersectionPoints.Add(foot + along * half);
            if (half > tolerance)
                intersectionPoints.Add(foot - along * half);
            return true;
        }

        public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints, double tolerance = 1e-5)
        {
            IntersectionWith(arc.Circle, out var circlePoints, tolerance);
            intersectionPoints = circlePoints.Where(p => arc.IsPointOnArc(p, tolerance)).ToList();
            return intersectionPoints.Any();
        }

        #endregion

        public override string ToString() => $"Origin: {Origin}, Normal: {Normal}, XAxis: {XAxis}";
    }
}
