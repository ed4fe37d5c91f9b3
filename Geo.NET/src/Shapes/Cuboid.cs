/*
 * Models a box whose sides run along the axes of its own coordinate system, stored as that system
 * plus the far corner (Extremity) in local coordinates, so the near corner is the local origin.
 * Side lengths, volume and area are recomputed from Extremity on each access, while corners,
 * edges, centre and the point tests convert between local and world coordinates through the
 * coordinate system. Move, Scale and the operators return new instances instead of changing this
 * one, and equality compares both stored parts within a tolerance.
 */
using Geo.NET.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Geo.NET.Shapes
{
    [DataContract]
    public class Cuboid : IElement3D<Cuboid>, IEncloses3D
    {
        /// <summary>
        /// The frame that places the cuboid in space; Move changes only this part.
        /// </summary>
        [DataMember(Name = "CoordinateSystem")]
        private readonly CoordinateSystem3D _coordinateSystem;

        /// <summary>
        /// Far corner in local coordinates; the constructor keeps every component at zero or above.
        /// </summary>
        [DataMember(Name = "Extremity")]
        private readonly Point3D _extremity;

        private Cuboid() { }

        public Cuboid(Point3D extremity)
            : this(CoordinateSystem3D.Global, extremity) { }

        [JsonConstructor]
        public Cuboid(CoordinateSystem3D coordinateSystem, Point3D extremity)
        {
            // Zero components pass this check, so flat or zero-size boxes such as Empty are
            // allowed; any negative component throws.
            if (extremity.X < 0 || extremity.Y < 0 || extremity.Z < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(extremity), "extremity must have a positive X, Y and Z");
            }

            _coordinateSystem = coordinateSystem ?? throw new ArgumentNullException(nameof(coordinateSystem));
            _extremity = extremity;
        }

        public CoordinateSystem3D CoordinateSystem => _coordinateSystem;
        public Point3D Extremity => _extremity;
        /// <summary>
        /// Extremity expressed in world space; Center uses it as the far end of the diagonal.
        /// </summary>
        [JsonIgnore]
        public Point3D TransformedExtremity => Extremity.Transform(CoordinateSystem);

        /// <summary>
        /// Each delta equals an extremity component because the near corner sits at the local
        /// origin.
        /// </summary>
        [JsonIgnore]
        public double DeltaX => Extremity.X;

        [JsonIgnore]
        public double DeltaY => Extremity.Y;

        [JsonIgnore]
        public double DeltaZ => Extremity.Z;

        /// <summary>
        /// Rebuilt and sorted largest first on every access; deltas (2, 5, 3) give [5, 3, 2], so
        /// Length 5, Width 3 and Depth 2, whichever axis holds which size.
        /// </summary>
        private List<double> OrderedDeltas => new List<double>
        {
            DeltaX,
            DeltaY,
            DeltaZ
        }.OrderByDescending(d => d).ToList();

        [JsonIgnore]
        public double Length => OrderedDeltas[0];

        [JsonIgnore]
        public double Width => OrderedDeltas[1];

        [JsonIgnore]
        public double Depth => OrderedDeltas[2];

        /// <summary>
        /// With deltas (2, 5, 3), Volume is 30 and SurfaceArea below is (10 + 6 + 15) × 2 = 62.
        /// </summary>
        [JsonIgnore]
        public double Volume => DeltaX * DeltaY * DeltaZ;

        [JsonIgnore]
        public double SurfaceArea => ((DeltaX * DeltaY) + (DeltaX * DeltaZ) + (DeltaY * DeltaZ)) * 2.0;

        /// <summary>
        /// Gives the eight corners in world space: the four at local Z = 0 in the order origin, +X,
        /// +X+Y, +Y, then the same four raised by Extremity.Z.
        /// </summary>
        public List<Point3D> AsPoints()
        {
            var points = new List<Point3D>();

            var origin = Point3D.Origin;
            var newX = origin.NewX(Extremity.X);
            var newY = origin.NewY(Extremity.Y);
            var newZ = origin.NewZ(Extremity.Z);
            points.Add(origin);
            points.Add(newX);
            points.Add(newX.NewY(Extremity.Y));
            points.Add(newY);
            points.Add(newZ);
            points.Add(newX.NewZ(Extremity.Z));
            points.Add(newX.NewY(Extremity.Y).NewZ(Extremity.Z));
            points.Add(newY.NewZ(Extremity.Z));

            return points.Select(p => p.Transform(CoordinateSystem)).ToList();
        }

        /// <summary>
        /// Builds the twelve edges in local coordinates (three from the origin, two each from the
        /// +X and +Y corners, two from the +Z corner, three into the far corner Extremity), then
        /// moves each into world space.
        /// </summary>
        public List<Line3D> AsLines()
        {
            var lines = new List<Line3D>();

            var origin = Point3D.Origin;
            var newX = origin.NewX(Extremity.X);
            var newY = origin.NewY(Extremity.Y);
            var newZ = origin.NewZ(Extremity.Z);
            lines.Add(new Line3D(origin, newX));
            lines.Add(new Line3D(origin, newY));
            lines.Add(new Line3D(origin, newZ));

            var newXY = newX.NewY(Extremity.Y);
            var newXZ = newX.NewZ(Extremity.Z);
            lines.Add(new Line3D(newX, newXY));
            lines.Add(new Line3D(newX, newXZ));

            var newYZ = newY.NewZ(Extremity.Z);
            lines.Add(new Line3D(newY, newYZ));
            lines.Add(new Line3D(newY, newXY));
            lines.Add(new Line3D(newZ, newXZ));
            lines.Add(new Line3D(newZ, newYZ));
            lines.Add(new Line3D(Extremity, newXY));
            lines.Add(new Line3D(Extremity, newYZ));
            lines.Add(new Line3D(Extremity, newXZ));

            return lines.Select(l => l.Transform(CoordinateSystem)).ToList();
        }

        /// <summary>
        /// Midpoint of the space diagonal; for extremity (2, 4, 6) in the global system this is (1,
        /// 2, 3).
        /// </summary>
        public Point3D Center()
        {
            return new Line3D(CoordinateSystem.Origin, TransformedExtremity).MidPoint();
        }

        public bool Encloses(Point3D point)
        {
            // Taking the offset from the system origin into local axes through the inverse system
            // lets each axis be checked against the plain range 0 to Extremity.
            Vector3D movedPoint = CoordinateSystem.Origin.VectorTo(point).Transform(CoordinateSystem.Invert());
            // Comparisons are strict, so points on a face, edge or corner are not enclosed; with
            // extremity (2, 3, 4), (1, 1, 1) passes but (0, 1, 1) fails.
            if (movedPoint.I <= 0 || movedPoint.I >= Extremity.X)
            {
                return false;
            }

            if (movedPoint.J <= 0 || movedPoint.J >= Extremity.Y)
            {
                return false;
            }

            if (movedPoint.K <= 0 || movedPoint.K >= Extremity.Z)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every point must be strictly inside; All returns true when there are no points.
        /// </summary>
        public bool Encloses(MeshBody meshBody)
        {
            return meshBody.Points.All(Encloses);
        }

        public bool Encloses(Mesh mesh)
        {
            return mesh.MeshBodies.All(Encloses);
        }

        /// <summary>
        /// Same local conversion as Encloses but with inclusive bounds, so (0, 1, 1) in the example
        /// above overlaps although it is not enclosed.
        /// </summary>
        public bool Overlaps(Point3D point)
        {
            Vector3D movedPoint = CoordinateSystem.Origin.VectorTo(point).Transform(CoordinateSystem.Invert());
            if (movedPoint.I < 0 || movedPoint.I > Extremity.X)
            {
                return false;
            }

            if (movedPoint.J < 0 || movedPoint.J > Extremity.Y)
            {
                return false;
            }

            if (movedPoint.K < 0 || movedPoint.K > Extremity.Z)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True as soon as one point of the body lies in or on the cuboid; only the points are
        /// tested.
        /// </summary>
        public bool Overlaps(MeshBody meshBody)
        {
            return meshBody.Points.Any(Overlaps);
        }

        public bool Overlaps(Mesh mesh)
        {
            return mesh.MeshBodies.Any(Overlaps);
        }

        /// <summary>
        /// Extremity is local, so shifting the coordinate system alone moves the whole box.
        /// </summary>
        public Cuboid Move(Vector3D vector)
        {
            return new Cuboid(CoordinateSystem.Move(vector), Extremity);
        }

        /// <summary>
        /// Both the system and the extremity are scaled, so a factor of 2 doubles every side.
        /// </summary>
        public Cuboid Scale(double scalar)
        {
            return new Cuboid(CoordinateSystem.Scale(scalar), Extremity.Scale(scalar));
        }

        public Cuboid Transform(CoordinateSystem3D coordinateSystem)
        {
            return coordinateSystem.Transform(this);
        }

        /// <summary>
        /// A new zero-size cuboid at the global origin on each access.
        /// </summary>
        public static Cuboid Empty => new Cuboid(Point3D.Origin);

        bool IEquatable<IElement>.Equals(IElement other)
        {
            return other is Cuboid o && Equals(o);
        }

        /// <summary>
        /// Exact match: zero tolerance.
        /// </summary>
        public bool Equals(Cuboid other)
        {
            return Is(other, 0);
        }

        bool IElement.Is(IElement other, double tolerance)
        {
            return other is Cuboid o && Is(o, tolerance);
        }

        /// <summary>
        /// A negative tolerance throws and a null other is unequal; the coordinate systems are
        /// compared before the extremities.
        /// </summary>
        public bool Is(Cuboid other, double tolerance = 1e-05)
        {
            if (tolerance < 0)
            {
                throw new ArgumentOutOfRangeException(
                    paramName: nameof(tolerance),
                    actualValue: tolerance,
                    message: "Expected a tolerance greater than or equal to 0");
            }

            if (other is null)
            {
                return false;
            }

            if (!CoordinateSystem.Is(other.CoordinateSystem, tolerance))
            {
                return false;
            }

            return Extremity.Is(other.Extremity, tolerance);
        }

        public override bool Equals(object obj)
        {
            return obj is Cuboid cuboid && Equals(cuboid);
        }

        public override int GetHashCode()
        {
            // unchecked lets the 17/23 combination wrap on overflow instead of throwing.
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + CoordinateSystem.GetHashCode();
                hash = hash * 23 + Extremity.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Two nulls are equal and a null left side is unequal to any cuboid; a null right side
        /// reaches Is, which returns false.
        /// </summary>
        public static bool operator ==(Cuboid firstCuboid, Cuboid secondCuboid)
        {
            if (firstCuboid is null && secondCuboid is null)
            {
                return true;
            }

            if (firstCuboid is null)
            {
                return false;
            }

            return firstCuboid.Equals(secondCuboid);
        }

        public static bool operator !=(Cuboid firstCuboid, Cuboid secondCuboid)
        {
            return !(firstCuboid == secondCuboid);
        }

        /// <summary>
        /// Subtraction moves by the negated vector and division scales by the reciprocal.
        /// </summary>
        public static Cuboid operator +(Cuboid cuboid, Vector3D vector) => cuboid.Move(vector);
        public static Cuboid operator -(Cuboid cuboid, Vector3D vector) => cuboid.Move(-vector);
        public static Cuboid operator *(double scalar, Cuboid cuboid) => cuboid.Scale(scalar);
        public static Cuboid operator *(Cuboid cuboid, double scalar) => cuboid.Scale(scalar);
        public static Cuboid operator /(Cuboid cuboid, double scalar) => cuboid.Scale(1 / scalar);

        public override string ToString()
        {
            return $"Coordinate System: {CoordinateSystem.ToString()}, Extremity: {Extremity.ToString()}";
        }
    }
}
