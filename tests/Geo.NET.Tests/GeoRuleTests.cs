/*
 * Checks the geometry rules of Geo.NET that other code relies on: how angles wrap and divide,
 * which way arcs and sweeps turn, how close two points must be to match, how planes, circles and
 * cuboids relate, how matrices hash and invert, and which degenerate shapes are refused. Each test
 * builds small inputs with the P helpers and compares doubles to a stated number of decimal
 * places. The expected values are hand-worked examples, so changing one of these rules in the
 * library should make its test fail.
 */
using Geo.NET;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using Geo.NET.Units;

namespace Geo.NET.Tests;

/// <summary>
/// The rules the jobs rest on: angle ranges, arc directions, tolerances and degenerate input.
/// </summary>
public class GeoRuleTests
{
    /// <summary>
    /// The P overloads build 2D and 3D points briefly.
    /// </summary>
    private static Point2D P(double x, double y) => new(x, y);
    private static Point3D P(double x, double y, double z) => new(x, y, z);

    /// <summary>
    /// Without negatives, -90 gains a turn to become 270, 450 loses one to become 90, and 360 wraps
    /// to 0. With negatives allowed, 270 becomes -90.
    /// </summary>
    [Theory]
    [InlineData(-90, false, 270)]
    [InlineData(450, false, 90)]
    [InlineData(360, false, 0)]
    [InlineData(270, true, -90)]
    public void Angles_normalise_into_one_turn(double degrees, bool allowNegative, double expected)
    {
        Assert.Equal(expected, Angle.FromDegrees(degrees).Normalise(allowNegative).Degrees, 9);
    }

    [Fact]
    public void Angles_divide_by_numbers_and_by_angles()
    {
        // Dividing an angle by a number gives an angle. Dividing an angle by an angle gives a
        // plain ratio: 90/360 = 0.25.
        Angle quarter = Angle.FullRotation / 4;
        Assert.True(quarter.Is(Angle.QuarterRotation));
        Assert.Equal(0.25, Angle.QuarterRotation / Angle.FullRotation, 12);
        Assert.True(Angle.QuarterRotation * 2 == Angle.HalfRotation && Angle.HalfRotation > Angle.QuarterRotation);
    }

    /// <summary>
    /// From X to Y is 90 degrees counter-clockwise but 270 clockwise, while the shortest angle is
    /// 90 either way.
    /// </summary>
    [Theory]
    [InlineData(RotationDirectionE.CounterClockwise, 90)]
    [InlineData(RotationDirectionE.Clockwise, 270)]
    public void Sweeps_between_vectors_follow_the_direction(RotationDirectionE direction, double expected)
    {
        Assert.Equal(expected, Vector2D.XAxis.SignedAngleTo(Vector2D.YAxis, direction).Degrees, 9);
        Assert.Equal(90, Vector2D.XAxis.ShortestAngleTo(Vector2D.YAxis).Degrees, 9);
    }

    /// <summary>
    /// A quarter turn from (1,0) about the origin ends at (0,1) counter-clockwise and at (0,-1)
    /// clockwise. AngleDelta stays a positive 90 in both cases, so the direction is held apart from
    /// the sweep.
    /// </summary>
    [Theory]
    [InlineData(RotationDirectionE.CounterClockwise, 0, 1)]
    [InlineData(RotationDirectionE.Clockwise, 0, -1)]
    public void Arcs_from_a_centre_and_an_angle_sweep_that_angle_in_their_direction(RotationDirectionE direction, double endX, double endY)
    {
        var arc = Arc2D.FromCenterPoint(Point2D.Origin, P(1, 0), Angle.QuarterRotation, direction);
        Assert.True(arc.EndPoint.Is(P(endX, endY)));
        Assert.Equal(90, arc.AngleDelta.Degrees, 9);
        var arc3D = Arc3D.FromCenterPoint(Point3D.Origin, P(1, 0, 0), Angle.QuarterRotation, Vector3D.ZAxis, direction);
        Assert.True(arc3D.EndPoint.Is(P(endX, endY, 0)));
    }

    /// <summary>
    /// With ends (1,0) and (-1,0), a middle point above the axis gives a counter-clockwise arc and
    /// one below gives a clockwise arc.
    /// </summary>
    [Theory]
    [InlineData(1, RotationDirectionE.CounterClockwise)]
    [InlineData(-1, RotationDirectionE.Clockwise)]
    public void Arcs_through_three_points_pass_the_middle_point(double middleY, RotationDirectionE expected)
    {
        var arc = Arc2D.FromPoints(P(1, 0), P(-1, 0), P(0, middleY));
        Assert.Equal(expected, arc.Direction);
        Assert.True(arc.MidPoint().Is(P(0, middleY)));
        Assert.True(Arc3D.FromPoints(P(1, 0, 0), P(-1, 0, 0), P(0, middleY, 0)).MidPoint().Is(P(0, middleY, 0)));
    }

    /// <summary>
    /// An offset of 9e-6 still matches and 2e-5 does not, so the default tolerance lies between
    /// them, for 2D and 3D points and for a point on a line.
    /// </summary>
    [Theory]
    [InlineData(9e-6, true)]
    [InlineData(2e-5, false)]
    public void Points_match_within_the_default_tolerance(double offset, bool expected)
    {
        Assert.Equal(expected, P(1, 1).Is(P(1 + offset, 1)));
        Assert.Equal(expected, P(1, 1, 1).Is(P(1, 1, 1 + offset)));
        Assert.Equal(expected, new Line2D(P(0, 0), P(2, 0)).IsPointOnElement(P(1, offset)));
    }

    /// <summary>
    /// Both planes are x+y+z=1, given by different normal lengths and different points, yet they
    /// get the same origin and X axis. A flipped normal makes a different plane. FrontPlane's
    /// distance is signed: a z of -2 gives -2.
    /// </summary>
    [Fact]
    public void Planes_built_from_any_point_share_one_frame()
    {
        var first = new Plane(new Vector3D(1, 1, 1), P(1, 0, 0));
        var second = new Plane(new Vector3D(2, 2, 2), P(0, 0, 1));
        Assert.True(first.Is(second) && first.Origin.Is(second.Origin) && first.XAxis.Is(second.XAxis));
        Assert.False(first.Is(first.FlipNormal()));
        Assert.True(Plane.TopPlane.XAxis.Is(Vector3D.XAxis) && Plane.TopPlane.YAxis.Is(-Vector3D.ZAxis));
        Assert.Equal(-2, Plane.FrontPlane.DistanceAlongNormalTo(P(5, 5, -2)), 12);
    }

    /// <summary>
    /// A circle whose axis is Z is parallel to the front plane and perpendicular to the top plane.
    /// </summary>
    [Fact]
    public void Circles_are_parallel_to_planes_sharing_their_axis()
    {
        var circle = new Circle3D(Point3D.Origin, 1, Vector3D.ZAxis);
        Assert.True(circle.IsParallelTo(Plane.FrontPlane));
        Assert.False(circle.IsParallelTo(Plane.TopPlane));
        Assert.True(circle.IsPerpendicularTo(Plane.TopPlane));
    }

    /// <summary>
    /// Local X is world Y and local Y is world -X, so world (-5,5,5) is local (5,5,5), inside.
    /// World (5,5,5) has local y = -5, outside. World (0,5,5) lies on the face: Encloses excludes
    /// the boundary and Overlaps includes it.
    /// </summary>
    [Fact]
    public void Rotated_cuboids_enclose_points_in_their_own_axes()
    {
        var rotated = CoordinateSystem3D.CreateFromXY(Point3D.Origin, Vector3D.YAxis, -Vector3D.XAxis);
        var cuboid = new Cuboid(rotated, P(10, 10, 10));
        Assert.True(cuboid.Encloses(P(-5, 5, 5)));
        Assert.False(cuboid.Encloses(P(5, 5, 5)));
        Assert.False(cuboid.Encloses(P(0, 5, 5)));
        Assert.True(cuboid.Overlaps(P(0, 5, 5)));
    }

    /// <summary>
    /// The determinant of [[1,2],[2,4]] is 1·4 − 2·2 = 0, so Invert gives null. The 1×1 matrix
    /// [[4]] inverts to 0.25.
    /// </summary>
    [Fact]
    public void Equal_matrices_hash_alike_singular_ones_have_no_inverse_and_one_by_one_ones_invert()
    {
        var first = Matrix.CreateFromData(new double[,] { { 1, 2 }, { 2, 4 } });
        var second = Matrix.CreateFromData(new double[,] { { 1, 2 }, { 2, 4 } });
        Assert.Equal(first, second);
        Assert.Equal(first.GetHashCode(), second.GetHashCode());
        Assert.Null(first.Invert());

        var single = Matrix.CreateFromData(new double[,] { { 4 } });
        Assert.Equal(4, single.Determinant());
        Assert.Equal(0.25, single.Invert().Values[0][0]);
    }

    /// <summary>
    /// Negating X turns the counter-clockwise arc from (1,0,0) to (0,1,0) into one from (-1,0,0) to
    /// (0,1,0) through (-√0.5, √0.5, 0), which is a clockwise sweep about Z.
    /// </summary>
    [Fact]
    public void Mirroring_coordinate_systems_reverse_arc_directions()
    {
        var mirror = CoordinateSystem3D.CreateFromTransformationMatrix(Matrix.CreateFromData(new double[,]
            { { -1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } }));
        var arc = Arc3D.FromCenterPoint(Point3D.Origin, P(1, 0, 0), Angle.QuarterRotation, Vector3D.ZAxis, RotationDirectionE.CounterClockwise);
        var mirrored = arc.Transform(mirror);
        Assert.True(mirrored.EndPoint.Is(P(0, 1, 0)) && mirrored.StartPoint.Is(P(-1, 0, 0)));
        Assert.True(mirrored.MidPoint().Is(P(-Math.Sqrt(0.5), Math.Sqrt(0.5), 0)));
    }

    /// <summary>
    /// The three outlines are collinear points, a repeated point enclosing no area, and a bow-tie
    /// that crosses itself.
    /// </summary>
    public static TheoryData<Point2D[]> InvalidPolygons => new()
    {
        new[] { P(0, 0), P(1, 1), P(2, 2) },
        new[] { P(0, 0), P(1, 0), P(1, 0), P(0, 0) },
        new[] { P(0, 0), P(2, 2), P(2, 0), P(0, 2) },
    };

    [Theory]
    [MemberData(nameof(InvalidPolygons))]
    public void Degenerate_or_crossing_outlines_are_not_polygons(Point2D[] points)
    {
        Assert.False(points.FormsValidPolygon(out var error));
        Assert.NotNull(error);
        Assert.Throws<ArgumentException>(() => new Polygon3D(points.Select(p => p.ToPoint3D())));
    }

    /// <summary>
    /// Each input is collinear or parallel: three points on a line for the circle, plane and mesh
    /// triangle, parallel X and Y axes, and parallel lines, for which the intersection with true
    /// returns false.
    /// </summary>
    [Fact]
    public void Degenerate_input_is_rejected()
    {
        Assert.Throws<ArgumentException>(() => Circle2D.FromPoints(P(0, 0), P(1, 1), P(2, 2)));
        Assert.Throws<ArgumentException>(() => Plane.FromPoints(P(0, 0, 0), P(1, 1, 1), P(2, 2, 2)));
        Assert.Throws<ArgumentException>(() => CoordinateSystem3D.CreateFromXY(Point3D.Origin, Vector3D.XAxis, Vector3D.XAxis * 2));
        Assert.Throws<ArgumentException>(() => MeshBody.FromData(new[] { P(0, 0, 0), P(1, 0, 0), P(2, 0, 0) }, Enumerable.Repeat(Vector3D.ZAxis, 3), new[] { 0, 1, 2 }));
        Assert.False(new Line2D(P(0, 0), P(1, 0)).IntersectionWith(new Line2D(P(0, 1), P(1, 1)), true, out _));
    }
}
