/*
 * Tests that each drive one kind of Geo.NET job and check it against coordinates worked out by
 * hand. The jobs are building and measuring elements, moving and transforming them between frames,
 * intersecting in 2D and 3D, enclosure and overlap, projecting to and from planes, discretising
 * curves, bounding boxes and fits, chaining sketch elements, matrices, meshes and serialisation.
 * Every test builds its own inputs through the P helpers, and TriangleMesh returns a new mesh on
 * each call, so the tests share no state. Points are compared with Is, and lengths with
 * Assert.Equal to a number of decimal places.
 */
using System.Text.Json;
using Geo.NET;
using Geo.NET.Geometry;
using Geo.NET.Helpers;
using Geo.NET.Shapes;
using Geo.NET.Units;

namespace Geo.NET.Tests;

/// <summary>
/// One test per job the callers hand to Geo.NET.
/// </summary>
public class GeoJobTests
{
    private const double Tol = 1e-6;

    private static Point2D P(double x, double y) => new(x, y);
    private static Point3D P(double x, double y, double z) => new(x, y, z);

    [Fact]
    public void Elements_are_constructed_and_measured()
    {
        // A radius-2 arc over a quarter turn is 2·π/2 = π long. Its start (2, 0), turned 90°
        // counter-clockwise about the origin, ends at (0, 2).
        var arc = new Arc2D(Point2D.Origin, 2, Angle.ZeroRotation, Angle.QuarterRotation, RotationDirectionE.CounterClockwise);
        Assert.Equal(Math.PI, arc.Length, 9);
        Assert.True(arc.EndPoint.Is(P(0, 2)));
        Assert.Equal(2 * Math.PI, new Circle2D(Point2D.Origin, 1).Circumference, 9);

        // The asserts treat 2 as the rise per turn and 3 as the number of turns. One turn unrolls
        // to a slope with base 2π (radius 1, set by the start point) and height 2, so its length
        // is √(4π²+4). Three turns come back to angle zero at height 6.
        var helix = new Helix(Point3D.Origin, Vector3D.ZAxis, P(1, 0, 0), 2, 3, RotationDirectionE.CounterClockwise);
        Assert.Equal(3 * Math.Sqrt(4 + 4 * Math.PI * Math.PI), helix.Length, 9);
        Assert.True(helix.EndPoint.Is(P(1, 0, 6)));

        // Worked sizes: 4·2 = 8, 2·5·3 = 30, polyline legs 3 + 4 = 7, signed area +4 for the 2 by
        // 2 square listed counter-clockwise, and length 5 for the 3-4-5 line.
        Assert.Equal(8, new Rectangle2D(4, 2).Area);
        Assert.Equal(30, new Cuboid(P(2, 5, 3)).Volume);
        Assert.Equal(7, new PolyLine2D(P(0, 0), P(3, 0), P(3, 4)).Length, 9);
        Assert.Equal(4, new Polygon2D(P(0, 0), P(2, 0), P(2, 2), P(0, 2)).SignedArea, 9);
        Assert.Equal(5, new Line3D(Point3D.Origin, P(3, 4, 0)).Length, 9);
    }

    [Fact]
    public void Elements_move_rotate_scale_and_transform_from_local_to_global()
    {
        // About the origin, (1, 0) turns to (0, 1). About (1, 1), turning clockwise, its offset
        // (0, -1) becomes (-1, 0), and adding (1, 1) gives (0, 1) again.
        Assert.True(P(1, 0).Rotate(Angle.QuarterRotation).Is(P(0, 1)));
        Assert.True(P(1, 0).Rotate(Angle.QuarterRotation, P(1, 1), RotationDirectionE.Clockwise).Is(P(0, 1)));
        Assert.True((P(1, 2, 3) * 1000 / 10).Is(P(100, 200, 300)));

        // The frame's origin is (10, 0, 0), its x axis is global Y and its y axis is minus global
        // X. Local (1, 2, 3) therefore maps to (10, 0, 0) + (0, 1, 0) + 2·(-1, 0, 0) + 3·(0, 0, 1)
        // = (8, 1, 3), and the inverted frame must undo this.
        var cs = CoordinateSystem3D.CreateFromXY(P(10, 0, 0), Vector3D.YAxis, -Vector3D.XAxis);
        var global = P(1, 2, 3).Transform(cs);
        Assert.True(global.Is(P(8, 1, 3)));
        Assert.True(global.Transform(cs.Invert()).Is(P(1, 2, 3)));

        // In the frame at (5, 5) whose x axis is global Y, local (1, 0) maps to (5, 6) and local
        // (0, 1) to (4, 5). The frame's y axis is therefore its x axis turned a quarter turn
        // counter-clockwise.
        var arc = new Arc2D(Point2D.Origin, 1, Angle.ZeroRotation, Angle.QuarterRotation, RotationDirectionE.CounterClockwise)
            .Transform(new CoordinateSystem2D(P(5, 5), Vector2D.YAxis));
        Assert.True(arc.StartPoint.Is(P(5, 6)) && arc.EndPoint.Is(P(4, 5)));

        // No direction is passed, and the expected ends show a counter-clockwise turn about Z
        // through (1, 1, 0). The offsets (-1, -1) and (0, -1) become (1, -1) and (1, 0), giving
        // (2, 0, 0) and (2, 1, 0).
        var line = new Line3D(P(0, 0, 0), P(1, 0, 0)).Rotate(Angle.QuarterRotation, Vector3D.ZAxis, P(1, 1, 0));
        Assert.True(line.StartPoint.Is(P(2, 0, 0)) && line.EndPoint.Is(P(2, 1, 0)));
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void Lines_intersect_as_segments_or_infinite_lines(bool infinite, bool expected)
    {
        // The lines y = x and y = 3 - x meet at (1.5, 1.5). That point lies past the first
        // segment, which stops at x = 1, and before the second, which runs from x = 2 to 3. Only
        // infinite lines find it.
        var first = new Line2D(P(0, 0), P(1, 1));
        var second = new Line2D(P(3, 0), P(2, 1));
        Assert.Equal(expected, first.IntersectionWith(second, infinite, out var points));
        if (expected)
            Assert.True(points.Single().Is(P(1.5, 1.5)));
    }

    [Fact]
    public void Lines_arcs_and_circles_intersect()
    {
        var circle = new Circle2D(Point2D.Origin, 1);
        // The line along X crosses the unit circle at x = -1 and 1. Rounding and sorting make the
        // check independent of point order and float noise.
        Assert.True(new Line2D(P(-2, 0), P(2, 0)).IntersectionWith(circle, false, out var crossing));
        Assert.Equal(new[] { -1.0, 1.0 }, crossing.Select(p => Math.Round(p.X, 9)).OrderBy(x => x));
        // The line y = 1 touches the circle only at (0, 1). If no intersection is reported, null
        // reaches Assert.Single and the test fails.
        Assert.Single(circle.IntersectionWith(new Line2D(P(-2, 1), P(2, 1)), false, out var tangent, 1e-5) ? tangent : null);

        // Full unit circles about (0, 0) and (1, 0) cross at (0.5, ±√3/2). Both arcs cover only
        // the upper half, so only the point with positive y remains.
        var upper = new Arc2D(Point2D.Origin, 1, Angle.ZeroRotation, Angle.HalfRotation, RotationDirectionE.CounterClockwise);
        var shifted = new Arc2D(P(1, 0), 1, Angle.ZeroRotation, Angle.HalfRotation, RotationDirectionE.CounterClockwise);
        Assert.True(upper.IntersectionWith(shifted, out var arcPoints));
        Assert.True(arcPoints.Single().Is(P(0.5, Math.Sqrt(3) / 2)));
    }

    [Theory]
    [InlineData(2, 2, true, true)]
    [InlineData(5, 5, true, false)]
    [InlineData(4, 0, true, true)]
    [InlineData(4, 0, false, false)]
    [InlineData(0, 0, false, true)]
    public void Rectangles_overlap(double dx, double dy, bool includeEdges, bool expected)
    {
        // A 4 by 4 square and a moved copy. Shifting by (2, 2) shares area and (5, 5) shares
        // nothing. A shift of (4, 0) shares only an edge, which counts only with includeEdges. A
        // shift of (0, 0) overlaps either way.
        var rectangle = new Rectangle2D(4, 4);
        Assert.Equal(expected, rectangle.Overlaps(rectangle.Move(new Vector2D(dx, dy)), includeEdges));
    }

    [Fact]
    public void Polygons_enclose_points_lines_and_circles()
    {
        // An L shape: the line across the notch has both ends inside but leaves the polygon.
        var shape = new Polygon2D(P(0, 0), P(4, 0), P(4, 1), P(1, 1), P(1, 4), P(0, 4));
        // The point (0.5, 3) lies inside the upright arm. The point (0, 2) lies on the left edge,
        // so it counts only when edges are included.
        Assert.True(shape.Encloses(P(0.5, 3)));
        Assert.False(shape.Encloses(P(0, 2)));
        Assert.True(shape.Encloses(P(0, 2), includeEdges: true));
        Assert.False(shape.Encloses(new Line2D(P(0.5, 3), P(3, 0.5))));
        Assert.True(shape.Encloses(new Line2D(P(0.5, 3), P(0.5, 0.5))));
        // The circle centred at (2, 2) has 2 clear to every side of a square spanning (0, 0) to
        // (4, 4). Radius 1 therefore fits, and radius 2.5 crosses the sides.
        Assert.True(new Rectangle2D(4, 4).Encloses(new Circle2D(P(2, 2), 1)));
        Assert.False(new Rectangle2D(4, 4).Encloses(new Circle2D(P(2, 2), 2.5)));
    }

    [Fact]
    public void Elements_intersect_planes_in_3D()
    {
        // In these asserts the front plane acts as z = 0. The Z line meets it at the origin, and
        // the unit circle in the YZ plane meets it at y = ±1.
        Assert.True(new Line3D(P(0, 0, -1), P(0, 0, 1)).IntersectionWith(Plane.FrontPlane, out var linePoints));
        Assert.True(linePoints.Single().Is(Point3D.Origin));

        var circle = new Circle3D(Point3D.Origin, 1, Vector3D.XAxis);
        Assert.True(circle.IntersectionWith(Plane.FrontPlane, out var circlePoints));
        Assert.Equal(new[] { -1.0, 1.0 }, circlePoints.Select(p => Math.Round(p.Y, 9)).OrderBy(y => y));

        // The second circle lies in z = 0 about (1, 1, 0). The first circle meets z = 0 only at
        // (0, ±1, 0), and of those points only (0, 1, 0) is 1 away from (1, 1, 0), so the circles
        // touch once.
        var other = new Circle3D(P(1, 1, 0), 1, Vector3D.ZAxis);
        Assert.True(circle.IntersectionWith(other, out var both));
        Assert.True(both.Single().Is(P(0, 1, 0)));
    }

    [Fact]
    public void Points_and_curves_project_between_3D_and_a_plane()
    {
        // The plane is z = 3. The expected (2, 3) keeps the global x and y, so the 2D coordinates
        // are not measured from (5, 5, 3). A point at z = 4 is off the plane, so the call fails.
        var plane = new Plane(Vector3D.ZAxis, P(5, 5, 3));
        Assert.True(P(2, 3, 3).TryGetInPlaneContext(plane, out var point2D));
        Assert.True(point2D.Is(P(2, 3)));
        Assert.True(plane.GetOnPlane(point2D).Is(P(2, 3, 3)));
        Assert.False(P(2, 3, 4).TryGetInPlaneContext(plane, out _));

        // The expected (1, -2) shows that this plane maps global X to 2D x and global Z to minus
        // 2D y.
        Assert.True(Plane.TopPlane.ProjectOntoPlaneAs2D(P(1, 0, 2)).Is(P(1, -2)));

        // Centre (1, 2, 3) and start (3, 2, 3) give radius 2. A quarter turn counter-clockwise
        // ends at (1, 4, 3), which on z = 3 reads as (3, 2) to (1, 4).
        var arc = Arc3D.FromCenterPoint(P(1, 2, 3), P(3, 2, 3), Angle.QuarterRotation, Vector3D.ZAxis, RotationDirectionE.CounterClockwise);
        Assert.True(arc.TryGetInPlaneContext(plane, out var arc2D));
        Assert.True(arc2D.StartPoint.Is(P(3, 2)) && arc2D.EndPoint.Is(P(1, 4)));
        Assert.True(arc2D.GetOnPlane(plane).Is(arc));
    }

    [Fact]
    public void Curves_discretise_to_points_and_polylines()
    {
        var circle = new Circle2D(Point2D.Origin, 10);
        // Each chord midpoint must lie within 0.1 of the circle. With 24 sides each chord spans
        // 15°, and its midpoint sits 10·cos 7.5° ≈ 9.914 from the centre, 0.086 in.
        var polygon = circle.ToPolygonWithinTolerance(0.1);
        Assert.True(polygon.VertexCount >= 24);
        Assert.All(polygon.AsLines(), l => Assert.True(10 - l.MidPoint().DistanceTo(Point2D.Origin) <= 0.1));
        // A tolerance of 25, more than the radius of 10, must still give real coordinates for
        // every vertex.
        Assert.DoesNotContain(circle.ToPolygonWithinTolerance(25).Vertices, v => double.IsNaN(v.X) || double.IsNaN(v.Y));

        var halfTurn = Arc3D.FromCenterPoint(Point3D.Origin, P(1, 0, 0), Angle.HalfRotation, Vector3D.ZAxis, RotationDirectionE.CounterClockwise);
        // Four equal parts of a half turn give points at 0°, 45°, 90°, 135° and 180°, so index 2
        // is (0, 1, 0).
        var points = halfTurn.ToEquallySpacedPoints(4);
        Assert.Equal(5, points.Count);
        Assert.True(points[2].Is(P(0, 1, 0)) && points.Last().Is(halfTurn.EndPoint));
        var upright = Arc3D.FromCenterPoint(Point3D.Origin, P(1, 0, 0), Angle.HalfRotation, Vector3D.YAxis, RotationDirectionE.CounterClockwise);
        // Steps of π/10 over a half turn of π make 10 segments, so the polyline has 11 vertices.
        Assert.Equal(11, upright.ToPolyLine3D(Math.PI / 10).VertexCount);

        var helix = new Helix(Point3D.Origin, Vector3D.ZAxis, P(1, 0, 0), 2, 1, RotationDirectionE.CounterClockwise);
        Assert.Equal(5, helix.ToPoints().Count);
        // Taken to 2D, each vertex must sit 1 from the origin, the radius set by the start point
        // (1, 0, 0).
        Assert.True(helix.ToPolyLine3DWithinTolerance(0.01).Vertices.All(v => Math.Abs(v.ToPoint2D().DistanceTo(Point2D.Origin) - 1) < 1e-9));
    }

    [Fact]
    public void Bounding_boxes_are_found_and_fitted()
    {
        var rotated = new Rectangle2D(4, 2).Rotate(Angle.FromDegrees(30)).AsPolygon();
        // After a 30° turn the oriented box is still 4 by 2. The axis-aligned box grows to about
        // 4.464 by 3.732 (4 cos 30° + 2 sin 30° by 4 sin 30° + 2 cos 30°), an area of about 16.7.
        var box = rotated.OrientatedBoundingBox();
        Assert.Equal(4, box.Length, 6);
        Assert.Equal(2, box.Width, 6);
        Assert.True(rotated.AxisAlignedBoundingBox().Area > 10);
        // A 2.1 by 4.1 box fits only with the rectangle turned across, and 4.5 by 3.9 fits
        // lengthwise. A 3.9 square fits at no angle: at 0° the length 4 is too long, and at 45°
        // both spans are 6/√2 ≈ 4.24.
        Assert.True(rotated.CanFitWithinRectangle(new Rectangle2D(2.1, 4.1)));
        Assert.True(rotated.CanFitWithinRectangle(new Rectangle2D(4.5, 3.9)));
        Assert.False(rotated.CanFitWithinRectangle(new Rectangle2D(3.9, 3.9)));

        // The 4 by 2 by 1 cuboid turned 45° has volume 8. Its axis-aligned box spans 6/√2 ≈ 4.24
        // in x and y, a volume of 18. The side 3.9 is shorter than 4, so that fit fails yet still
        // gives out a box of volume 8.
        var cuboid = new Cuboid(CoordinateSystem3D.Global.Move(new Vector3D(1, 1, 1)), P(4, 2, 1))
            .Transform(CoordinateSystem3D.CreateFromRotationMatrixAndOrigin(Matrix.CreateRotationMatrix(Angle.FromDegrees(45), Vector3D.ZAxis, RotationDirectionE.CounterClockwise), Point3D.Origin));
        var corners = cuboid.AsPoints();
        Assert.Equal(8, corners.OrientatedBoundingBox().Volume, 6);
        Assert.True(corners.AxisAlignedBoundingBox().Volume > 8);
        Assert.True(corners.CanFitWithinCuboid(new Cuboid(P(1.1, 2.1, 4.1))));
        Assert.False(corners.CanFitWithinCuboid(new Cuboid(P(1.1, 2.1, 3.9)), out var tightest));
        Assert.Equal(8, tightest.Volume, 6);
    }

    [Fact]
    public void Loose_elements_become_a_continuous_sketch_line()
    {
        // The arc about (2, 1) runs from (2, 0) to (3, 1). The second line is listed from (2, 0)
        // to (1, 0), so ordering must chain (0, 0), (1, 0), (2, 0) and then the arc.
        var arc = Arc2D.FromCenterPoint(P(2, 1), P(2, 0), P(3, 1), RotationDirectionE.CounterClockwise);
        var loose = new IContinuousSketchElement2D[] { new Line2D(P(0, 0), P(1, 0)), new Line2D(P(2, 0), P(1, 0)), arc };
        Assert.True(loose.TryGetContinuousSketchElements(out var ordered));
        var sketchLine = new ContinuousSketchLine2D(ordered);

        Assert.Equal(2 + Math.PI / 2, sketchLine.Length, 9);
        // The length 2 + π/4 reaches π/4 into the unit arc, which is 45° past (2, 0), the point (2
        // + √0.5, 1 − √0.5).
        Assert.True(sketchLine.GetPointAtLengthAlongElement(2 + Math.PI / 4).Is(P(2 + Math.Sqrt(0.5), 1 - Math.Sqrt(0.5))));
        // With true, the segment is measured from the start (0, 0), so it ends at (1.5, 0).
        var segment = sketchLine.GetSegment(1.5, true);
        Assert.Equal(1.5, segment.Length, 9);
        Assert.True(segment.EndPoint.Is(P(1.5, 0)));
        Assert.True(((IBoundingBox2D)sketchLine).AxisAlignedBoundingBox().Extremity.Is(P(3, 1)));

        var sketchLine3D = sketchLine.GetOnPlane(Plane.FrontPlane);
        Assert.True(sketchLine3D.EndPoint.Is(P(3, 1, 0)));
        Assert.True(sketchLine3D.Invert().StartPoint.Is(P(3, 1, 0)));
    }

    [Fact]
    public void Matrices_multiply_invert_and_carry_coordinate_systems()
    {
        // Expanding along row 0: 2·(3·2 − 2·1) + 1·(1·1 − 3·1) = 8 − 2 = 6. Column 0 of the
        // transpose is row 0, (2, 0, 1).
        var matrix = Matrix.CreateFromData(new double[,] { { 2, 0, 1 }, { 1, 3, 2 }, { 1, 1, 2 } });
        Assert.Equal(6, matrix.Determinant(), 9);
        Assert.True((matrix.Invert() * matrix).Is(Matrix.CreateIdentityMatrix(3)));
        Assert.Equal(new double[] { 2, 0, 1 }, matrix.Transpose().GetColumnValues(0));

        var rotation = Matrix.CreateRotationMatrix(Angle.QuarterRotation, Vector3D.ZAxis, RotationDirectionE.CounterClockwise);
        Assert.True(Vector3D.XAxis.Rotate(Angle.QuarterRotation, Vector3D.ZAxis).Is(Vector3D.FromArray((rotation * Matrix.CreateFromColumnData(new double[] { 1, 0, 0 })).GetColumnValues(0))));

        var cs = CoordinateSystem3D.CreateFromXY(P(1, 2, 3), Vector3D.YAxis, -Vector3D.XAxis);
        // Values is indexed by row then column. Column 0 holds the x axis (0, 1, 0), and column 3
        // holds the origin (1, 2, 3) over a final 1.
        var values = ((Matrix)cs).Values;
        Assert.Equal(new double[] { 0, 1, 0 }, new[] { values[0][0], values[1][0], values[2][0] });
        Assert.Equal(new double[] { 1, 2, 3, 1 }, new[] { values[0][3], values[1][3], values[2][3], values[3][3] });
        Assert.True(CoordinateSystem3D.CreateFromTransformationMatrix((Matrix)cs).Is(cs));
        Assert.True((cs / 1000).Origin.Is(P(0.001, 0.002, 0.003)));
    }

    [Fact]
    public void Meshes_are_bounded_and_enclosed_by_cuboids()
    {
        var mesh = TriangleMesh();
        var box = mesh.AxisAlignedBoundingBox();
        // The flat triangle spans 1 to 2 in x and y at z = 1. Its box starts at (1, 1, 1), and the
        // extremity gives its size, which is zero in z.
        Assert.True(box.CoordinateSystem.Origin.Is(P(1, 1, 1)) && box.Extremity.Is(P(1, 1, 0)));
        Assert.True(new Cuboid(P(3, 3, 3)).Encloses(mesh));
        // With the cuboid 1.5 wide, the vertex (2, 1, 1) lies outside it, so the cuboid only
        // overlaps the mesh.
        Assert.False(new Cuboid(P(1.5, 3, 3)).Encloses(mesh));
        Assert.True(new Cuboid(P(1.5, 3, 3)).Overlaps(mesh));
        // The vertices run (1, 1), (2, 1), (1, 2), which is counter-clockwise seen from +Z,
        // matching the expected normal.
        Assert.True(mesh.MeshBodies.Single().MeshTriangles.Single().GetPlane().Normal.Is(Vector3D.ZAxis));
    }

    [Theory]
    [InlineData(".geomesh", true)]
    [InlineData(".geomesh", false)]
    [InlineData(".json", false)]
    public void Meshes_are_saved_and_loaded(string extension, bool compressed)
    {
        var mesh = TriangleMesh();
        // A new GUID keeps each file name unique. The finally block deletes the file even when
        // saving, loading or the assert throws.
        var path = Path.Combine(Path.GetTempPath(), $"geo-{Guid.NewGuid()}{extension}");
        try
        {
            mesh.SaveElement(path, compressed);
            Assert.True(Serialization.LoadElement<Mesh>(path, compressed).Is(mesh));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void Binary_serialisation_round_trips_shapes()
    {
        var rectangle = new Rectangle2D(new CoordinateSystem2D(P(1, 2), Vector2D.YAxis), P(3, 4));
        Assert.True(BinaryJsonSerializer.Deserialize<Rectangle2D>(BinaryJsonSerializer.Serialize(rectangle, true), true).Is(rectangle));
        Assert.Throws<ArgumentException>(() => BinaryJsonSerializer.Serialize(new Sketch2D([]), false));
    }

    /// <summary>
    /// Five kinds of element, each typed as the interface. The round trip must therefore rebuild
    /// the concrete kind from the JSON alone.
    /// </summary>
    public static TheoryData<ISketchElement2D> SketchElements2D => new()
    {
        P(1, 2),
        new Line2D(P(0, 0), P(1, 1)),
        new Arc2D(P(1, 1), 2, Angle.ZeroRotation, Angle.QuarterRotation, RotationDirectionE.Clockwise),
        new PolyLine2D(P(0, 0), P(1, 0), P(1, 1)),
        new Polygon2D(P(0, 0), P(1, 0), P(1, 1)),
    };

    [Theory]
    [MemberData(nameof(SketchElements2D))]
    public void Sketch_elements_round_trip_through_System_Text_Json(ISketchElement2D element)
    {
        var json = JsonSerializer.Serialize(element);
        Assert.Contains("Geo.NET Core", json);
        Assert.True(JsonSerializer.Deserialize<ISketchElement2D>(json).Is(element));
    }

    /// <summary>
    /// One triangle with its three normals along Z and indices 0, 1, 2, built new on each call.
    /// </summary>
    private static Mesh TriangleMesh() =>
        new(MeshBody.FromData(new[] { P(1, 1, 1), P(2, 1, 1), P(1, 2, 1) }, Enumerable.Repeat(Vector3D.ZAxis, 3), new[] { 0, 1, 2 }));
}
