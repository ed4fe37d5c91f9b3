/*
 * Models a closed, flat 3D polygon whose constructor checks that the vertices are distinct, not
 * collinear, coplanar and not self-crossing. To check self-crossing, it projects the points into
 * their own plane and reuses Polygon2D's check. Newell's method gives the normal used to find the
 * polygon's plane. Because the transforms rebuild through the constructor, each result is
 * validated again. Intersections gather per-edge results from a closed PolyLine3D, and equality
 * follows the same exact-versus-cyclic split as the 2D type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Shapes;
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// A closed, flat polygon in space. The constructor rejects vertices that do not form a valid
    /// polygon, so a degenerate mesh triangle fails to build. Intersections are with its outline.
    /// </summary>
    [DataContract]
    public class Polygon3D : IElement3D<Polygon3D>, ISketchElement3D, IIntersectionWith3D, IBoundingBox3D
    {
        #region Constructors

        private Polygon3D() { }

        /// <summary>
        /// A last vertex repeating the first (a closed ring) is dropped.
        /// </summary>
        [JsonConstructor]
        public Polygon3D(IEnumerable<Point3D> vertices)
        {
            if (vertices == null)
                throw new ArgumentNullException(nameof(vertices));
            // The input is copied, so later changes to the caller's collection do not reach the
            // polygon.
            _vertices = vertices.ToList();
            if (_vertices.Count > 3 && _vertices.Last().Is(_vertices.First()))
                _vertices.RemoveAt(_vertices.Count - 1);
            // Unlike the 2D constructor this fully validates the input, so the error text from
            // FormsValidPolygon becomes the exception message.
            if (!FormsValidPolygon(_vertices, out var error))
                throw new ArgumentException(error, nameof(vertices));
        }

        /// <summary>
        /// The cast routes to the enumerable constructor so validation runs; without it the call
        /// would bind to this constructor.
        /// </summary>
        public Polygon3D(params Point3D[] vertices) : this((IEnumerable<Point3D>)vertices) { }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// Readonly and serialized under the name "Vertices".
        /// </summary>
        [DataMember(Name = "Vertices")]
        private readonly List<Point3D> _vertices = new List<Point3D>();

        /// <summary>
        /// Returns a copy, so callers cannot change the stored vertices.
        /// </summary>
        public IEnumerable<Point3D> Vertices => _vertices.ToList();

        [JsonIgnore]
        public int VertexCount => _vertices.Count;

        #endregion

        #region Methods

        /// <summary>
        /// The edges, including the closing one.
        /// </summary>
        public IEnumerable<Line3D> AsLines() => AsPolyLine().AsLines(true);

        /// <summary>
        /// Built anew on each call and used by the intersection methods through Collect.
        /// </summary>
        private PolyLine3D AsPolyLine() => new PolyLine3D(_vertices);

        /// <summary>
        /// Newell's normal: it follows the vertex order by the right-hand rule.
        /// </summary>
        private Vector3D NewellNormal()
        {
            double i = 0, j = 0, k = 0;
            // Each vertex is paired with the next one, wrapping at the end. For the square
            // (0,0,0),(1,0,0),(1,1,0),(0,1,0), i and j stay 0 and k = 2, a +Z normal whose length
            // is twice the area of 1.
            for (var n = 0; n < _vertices.Count; n++)
            {
                var a = _vertices[n];
                var b = _vertices[(n + 1) % _vertices.Count];
                i += (a.Y - b.Y) * (a.Z + b.Z);
                j += (a.Z - b.Z) * (a.X + b.X);
                k += (a.X - b.X) * (a.Y + b.Y);
            }

            return new Vector3D(i, j, k);
        }

        /// <summary>
        /// The plane of the polygon, its normal following the vertex order.
        /// </summary>
        public bool IsOnPlane(out Plane plane, double tolerance = 1e-5)
        {
            plane = null;
            var normal = NewellNormal();
            // A zero normal, for example from collinear vertices, gives no plane; the comparison
            // is exact, not within tolerance.
            if (normal.Length == 0)
                return false;
            // The plane passes through the first vertex, and every vertex must then be within
            // tolerance of it.
            var candidate = new Plane(normal, _vertices[0]);
            if (!_vertices.All(v => v.IsOnPlane(candidate, tolerance)))
                return false;
            // plane is set only on success and stays null on every false return.
            plane = candidate;
            return true;
        }

        /// <summary>
        /// Only vertices are tested, which is enough because the edges are straight between them.
        /// </summary>
        public bool IsOnPlane(Plane plane, double tolerance = 1e-5) => _vertices.All(v => v.IsOnPlane(plane, tolerance));

        /// <summary>
        /// Valid when there are at least three distinct vertices, not all on one line, all on one
        /// plane, and the outline does not cross itself within that plane.
        /// </summary>
        public static bool FormsValidPolygon(IEnumerable<Point3D> points, out string error, double tolerance = 1e-5)
        {
            error = null;
            // The null-conditional lets null input fall through to the count error instead of
            // throwing.
            var vertices = points?.ToList().DistinctSequence(true, tolerance);
            if (vertices == null || vertices.Count < 3)
            {
                error = "A polygon needs at least three distinct points";
                return false;
            }

            var first = new Line3D(vertices[0], vertices[1]);
            // Vertices more than tolerance from the line through the first two; if there are none,
            // the points are collinear.
            var offLine = vertices.Where(v => first.DistanceToPoint(v, true) > tolerance).ToList();
            if (!offLine.Any())
            {
                error = "The points are collinear";
                return false;
            }

            // The plane is built from three points known not to be collinear.
            var plane = Plane.FromPoints(vertices[0], vertices[1], offLine[0]);
            if (!vertices.All(v => v.IsOnPlane(plane, tolerance)))
            {
                error = "The points are not on one plane";
                return false;
            }

            // Once the points are on one plane, the self-crossing check runs on their 2D
            // projection, and its error message is passed back unchanged.
            return Polygon2D.FormsValidPolygon(out error, tolerance, vertices.Select(plane.ProjectOntoPlaneAs2D).ToArray());
        }

        /// <summary>
        /// Move, Rotate and Scale go through the validating constructor, so Scale(0) throws because
        /// the vertices collapse to one point.
        /// </summary>
        public Polygon3D Move(Vector3D vector) => new Polygon3D(_vertices.Select(v => v.Move(vector)));

        public Polygon3D Rotate(Angle angle, Vector3D rotationAxis, Point3D origin = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise) =>
            new Polygon3D(_vertices.Select(v => v.Rotate(angle, rotationAxis, origin, direction)));

        public Polygon3D Scale(double scalar) => new Polygon3D(_vertices.Select(v => v.Scale(scalar)));

        public Polygon3D Transform(CoordinateSystem3D coordinateSystem) => coordinateSystem.Transform(this);

        /// <summary>
        /// The result only goes through Polygon2D's count check, not a full validity check.
        /// </summary>
        public Polygon2D ToPolygon2D() => new Polygon2D(_vertices.Select(v => v.ToPoint2D()));

        /// <summary>
        /// Returns the nearest point on the outline, taken from the nearest point on each edge.
        /// </summary>
        public Point3D ClosestPointOnElement(Point3D point) => point.ClosestPoint(AsLines().Select(l => l.ClosestPointOnElement(point)).ToArray());

        #endregion

        #region Intersections

        public bool HasIntersectionWith(Line3D line, bool infinite, double tolerance = 1e-5) => IntersectionWith(line, infinite, out _, tolerance);

        /// <summary>
        /// The points where the line meets the outline; infinite applies to the given line only.
        /// </summary>
        public bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => PolyLine3D.IntersectSegment(s, line, infinite, tolerance), out intersectionPoints, tolerance, true);

        public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { s.IntersectionWith(arc, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { s.IntersectionWith(circle, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        /// <summary>
        /// These are points where edges meet the plane; the polygon's area is not intersected.
        /// </summary>
        public bool IntersectionWith(Plane plane, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { s.IntersectionWith(plane, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        /// <summary>
        /// Delegates to the helix's intersection with this polygon.
        /// </summary>
        public bool IntersectionWith(Helix helix, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            helix.IntersectionWith(this, out intersectionPoints, tolerance);

        /// <summary>
        /// Each of this polygon's edges is intersected with the other polygon's outline.
        /// </summary>
        public bool IntersectionWith(Polygon3D polygon, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { polygon.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        public bool IntersectionWith(PolyLine3D polyLine, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { polyLine.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        public bool IntersectionWith(ContinuousSketchLine3D continuousSketchLine, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { continuousSketchLine.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        #endregion

        #region Bounding boxes

        /// <summary>
        /// The boxes are computed from the vertices alone.
        /// </summary>
        public Cuboid AxisAlignedBoundingBox() => Point3D.AxisAlignedBoundingBox(_vertices);
        public Cuboid OrientatedBoundingBox() => Point3D.OrientatedBoundingBox(_vertices);
        public bool CanFitWithinCuboid(Cuboid maxCuboid) => Point3D.CanFitWithinCuboid(maxCuboid, _vertices);
        public bool CanFitWithinCuboid(Cuboid maxCuboid, out Cuboid orientatedBoundingBox) =>
            Point3D.CanFitWithinCuboid(maxCuboid, out orientatedBoundingBox, _vertices);

        #endregion

        #region Explicit implementations

        /// <summary>
        /// The interface members forward to the typed methods.
        /// </summary>
        ISketchElement3D ISketchElement3D.Rotate(Angle angle, Vector3D rotationAxis, Point3D origin, RotationDirectionE direction) =>
            Rotate(angle, rotationAxis, origin, direction);
        ISketchElement3D ISketchElement3D.Move(Vector3D vector) => Move(vector);
        ISketchElement3D ISketchElement3D.Scale(double scalar) => Scale(scalar);
        ISketchElement3D ISketchElement3D.Transform(CoordinateSystem3D coordinateSystem) => Transform(coordinateSystem);

        #endregion

        #region Equality

        bool IEquatable<IElement>.Equals(IElement other) => other is Polygon3D polygon && Equals(polygon);
        bool IElement.Is(IElement other, double tolerance) => other is Polygon3D polygon && Is(polygon, tolerance);

        /// <summary>
        /// Same vertices in the same cyclic order, whichever vertex comes first.
        /// </summary>
        public bool Is(Polygon3D other, double tolerance = 1e-5)
        {
            if (other is null)
                return false;
            // Matches any cyclic rotation of the vertices within tolerance, unlike the exact
            // Equals below.
            return _vertices.CheckPointsMatch(other._vertices, true, false, tolerance);
        }

        public bool Equals(Polygon3D other) => other is not null && _vertices.SequenceEqual(other._vertices);
        public override bool Equals(object obj) => obj is Polygon3D polygon && Equals(polygon);
        /// <summary>
        /// Order-dependent to agree with Equals; unchecked lets the arithmetic wrap on overflow.
        /// </summary>
        public override int GetHashCode() => _vertices.Aggregate(17, (hash, v) => unchecked(hash * 23 + v.GetHashCode()));

        /// <summary>
        /// Two nulls are equal, and a null is never equal to a polygon.
        /// </summary>
        public static bool operator ==(Polygon3D first, Polygon3D second) => first is null ? second is null : first.Equals(second);
        public static bool operator !=(Polygon3D first, Polygon3D second) => !(first == second);

        #endregion

        #region Operators

        public static Polygon3D operator +(Polygon3D polygon, Vector3D vector) => polygon.Move(vector);
        public static Polygon3D operator -(Polygon3D polygon, Vector3D vector) => polygon.Move(-vector);
        public static Polygon3D operator *(Polygon3D polygon, double scalar) => polygon.Scale(scalar);
        public static Polygon3D operator *(double scalar, Polygon3D polygon) => polygon.Scale(scalar);
        /// <summary>
        /// Division is scaling by the reciprocal, so it goes through the validating constructor.
        /// </summary>
        public static Polygon3D operator /(Polygon3D polygon, double scalar) => polygon.Scale(1 / scalar);

        #endregion

        /// <summary>
        /// Reports only the vertex count.
        /// </summary>
        public override string ToString() => $"Vertices: {_vertices.Count}";
    }
}
