using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Shapes;
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// A right-handed 2D frame: an origin and a unit X axis, the Y axis a quarter turn
    /// counter-clockwise from it. Transform reads elements as local coordinates and returns them in
    /// global coordinates.
    /// </summary>
    [DataContract]
    public class CoordinateSystem2D
    {
        #region Constructors

        private CoordinateSystem2D() { }

        public CoordinateSystem2D(Point2D origin) : this(origin, Vector2D.XAxis) { }

        [JsonConstructor]
        public CoordinateSystem2D(Point2D origin, Vector2D xAxis)
        {
            if (xAxis.Length == 0)
                throw new ArgumentException("The X axis must have a length", nameof(xAxis));
            _origin = origin;
            _xAxis = xAxis.UnitVector;
        }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "Origin")]
        private readonly Point2D _origin;
        public Point2D Origin => _origin;

        [DataMember(Name = "XAxis")]
        private readonly Vector2D _xAxis;
        public Vector2D XAxis => _xAxis;

        [JsonIgnore]
        public Vector2D YAxis => new Vector2D(-XAxis.J, XAxis.I);

        public static CoordinateSystem2D Global => new CoordinateSystem2D(Point2D.Origin);

        #endregion

        #region Methods

        public bool Is(CoordinateSystem2D other, double tolerance = 1e-5)
        {
            if (other is null)
                return false;
            return Origin.Is(other.Origin, tolerance) && XAxis.Is(other.XAxis, tolerance);
        }

        public CoordinateSystem2D Move(Vector2D vector) => new CoordinateSystem2D(Origin + vector, XAxis);

        public CoordinateSystem2D Rotate(Angle angle, Point2D rotationCenter = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            return new CoordinateSystem2D(Origin.Rotate(angle, rotationCenter, direction), XAxis.Rotate(angle, direction));
        }

        /// <summary>
        /// Scales the origin's position about the centre; the axes keep unit length, and a negative
        /// scalar turns them half round.
        /// </summary>
        public CoordinateSystem2D Scale(double scalar, Point2D scaleCenter = default)
        {
            return new CoordinateSystem2D(Origin.Scale(scalar, scaleCenter), scalar < 0 ? -XAxis : XAxis);
        }

        public CoordinateSystem3D ToCoordinateSystem3D() =>
            CoordinateSystem3D.CreateFromXY(Origin.ToPoint3D(), XAxis.ToVector3D(), YAxis.ToVector3D());

        #endregion

        #region Transforms (local to global)

        public Point2D Transform(Point2D point) => Origin + XAxis * point.X + YAxis * point.Y;

        public Vector2D Transform(Vector2D vector) => XAxis * vector.I + YAxis * vector.J;

        public Circle2D Transform(Circle2D circle) => new Circle2D(Transform(circle.Center), circle.Radius);

        /// <summary>
        /// The angles turn by the angle of the X axis, so the arc keeps its sweep and direction.
        /// </summary>
        public Arc2D Transform(Arc2D arc)
        {
            var turn = XAxis.SignedAngle();
            return new Arc2D(Transform(arc.Circle), arc.StartAngle + turn, arc.EndAngle + turn, arc.Direction);
        }

        public Line2D Transform(Line2D line) => new Line2D(Transform(line.StartPoint), Transform(line.EndPoint));

        public PolyLine2D Transform(PolyLine2D polyLine) => new PolyLine2D(polyLine.Vertices.Select(Transform));

        public Polygon2D Transform(Polygon2D polygon) => new Polygon2D(polygon.Vertices.Select(Transform));

        /// <summary>
        /// The rectangle's own coordinate system is placed inside this one; the extremity stays local.
        /// </summary>
        public Rectangle2D Transform(Rectangle2D rectangle)
        {
            var coordinateSystem = new CoordinateSystem2D(Transform(rectangle.CoordinateSystem.Origin), Transform(rectangle.CoordinateSystem.XAxis));
            return new Rectangle2D(coordinateSystem, rectangle.Extremity);
        }

        #endregion

        #region Equality

        public override bool Equals(object obj) => obj is CoordinateSystem2D other && Is(other, 0);

        public override int GetHashCode() => HashCode.Combine(Origin, XAxis);

        #endregion

        public override string ToString() => $"Origin: {Origin}, XAxis: {XAxis}";
    }
}
