/*
 * Groups one or more MeshBody instances into a single shape and answers questions about them
 * together. Points from every body are gathered, deduplicated and passed to Point3D's bounding-box
 * and fit helpers, while GetMeshPairedPoints joins each body's paired points and re-bases its
 * indices. Transformations map every body into a new Mesh, and equality compares bodies position
 * by position, so body order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Geometry;

namespace Geo.NET.Shapes
{
    [DataContract]
    public class Mesh : IElement3D<Mesh>, IBoundingBox3D
    {
        /// <summary>
        /// Filled once by the constructor and never changed afterwards.
        /// </summary>
        [DataMember(Name = "Bodies")]
        private readonly List<MeshBody> _bodies;

        private Mesh() { }

        [JsonConstructor]
        public Mesh(IEnumerable<MeshBody> meshBodies)
        {
            // A null or empty sequence both throw ArgumentNullException; ToList copies, so later
            // changes to the caller's collection do not reach this mesh.
            if (meshBodies is null || !meshBodies.Any())
            {
                throw new ArgumentNullException(nameof(meshBodies));
            }

            _bodies = meshBodies.ToList();
        }

        public Mesh(params MeshBody[] meshBodies)
            : this(meshBodies.ToList()) { }

        [JsonPropertyName("Bodies")]
        public IEnumerable<MeshBody> MeshBodies { get { foreach (var t in _bodies) { yield return t; } } }

        public List<Point3D> GetMeshPoints()
        {
            // Distinct relies on Point3D equality, so a point shared by several bodies appears
            // once.
            return _bodies.SelectMany(b => b.Points).Distinct().ToList();
        }

        /// <summary>
        /// Indices of each body point into that body's own paired points, so they are shifted to
        /// point into the combined list.
        /// </summary>
        public List<MeshPairedPoint> GetMeshPairedPoints(out List<int> indices)
        {
            indices = new List<int>
            { };

            var meshPairedPoints = new List<MeshPairedPoint>();
            foreach (var b in _bodies)
            {
                var inPoints = b.MeshPairedPoints.ToList();
                // Read before AddRange so the offset is the count of points from earlier bodies;
                // with a first body of 3 points, the next body's indices [0, 2, 3] become [3, 5,
                // 6].
                var inOffset = meshPairedPoints.Count;
                var inIndices = b.MeshPairedPointIndices.Select(i => i + inOffset).ToList();

                meshPairedPoints.AddRange(inPoints);
                indices.AddRange(inIndices);
            }

            return meshPairedPoints;
        }

        public Mesh Move(Vector3D vector)
        {
            // _bodies is never empty, so the rebuilt mesh always passes the constructor check.
            return new Mesh(_bodies.Select(t => t.Move(vector)));
        }

        public Mesh Scale(double scalar)
        {
            return new Mesh(_bodies.Select(t => t.Scale(scalar)));
        }

        public Mesh Copy()
        {
            return new Mesh(MeshBodies.Select(mb => mb.Copy()));
        }

        /// <summary>
        /// The bounding-box and fit helpers work on the deduplicated points of all bodies.
        /// </summary>
        public Cuboid AxisAlignedBoundingBox()
        {
            return Point3D.AxisAlignedBoundingBox(GetMeshPoints());
        }

        public Cuboid OrientatedBoundingBox()
        {
            return Point3D.OrientatedBoundingBox(GetMeshPoints());
        }

        public bool CanFitWithinCuboid(Cuboid maxCuboid)
        {
            return Point3D.CanFitWithinCuboid(maxCuboid, GetMeshPoints());
        }

        public bool CanFitWithinCuboid(Cuboid maxCuboid, out Cuboid orientatedBoundingBox)
        {
            return Point3D.CanFitWithinCuboid(maxCuboid, out orientatedBoundingBox, GetMeshPoints());
        }

        public Mesh Transform(CoordinateSystem3D coordinateSystem)
        {
            return coordinateSystem.Transform(this);
        }

        bool IEquatable<IElement>.Equals(IElement other)
        {
            return other is Mesh o && Equals(o);
        }

        public bool Equals(Mesh other)
        {
            return Is(other, 0);
        }

        bool IElement.Is(IElement other, double tolerance)
        {
            return other is Mesh o && Is(o, tolerance);
        }

        /// <summary>
        /// A negative tolerance throws; meshes match only with the same number of bodies, each
        /// matching the body at the same position.
        /// </summary>
        public bool Is(Mesh other, double tolerance = 1e-05)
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

            if (_bodies.Count != other._bodies.Count)
            {
                return false;
            }

            for (var i = 0; i < _bodies.Count; i++)
            {
                if (!_bodies[i].Is(other._bodies[i], tolerance))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is Mesh o && Equals(o);
        }

        public override int GetHashCode()
        {
            // The hash follows body order like Is does; unchecked lets it wrap on overflow.
            unchecked
            {
                int hash = 17;
                foreach (var t in _bodies)
                {
                    hash = hash * 23 + t.GetHashCode();
                }

                return hash;
            }
        }

        /// <summary>
        /// Two nulls are equal; a null left side is unequal to any mesh.
        /// </summary>
        public static bool operator ==(Mesh firstMesh, Mesh secondMesh)
        {
            if (firstMesh is null && secondMesh is null)
            {
                return true;
            }

            if (firstMesh is null)
            {
                return false;
            }

            return firstMesh.Equals(secondMesh);
        }

        public static bool operator !=(Mesh firstMesh, Mesh secondMesh)
        {
            return !(firstMesh == secondMesh);
        }

        /// <summary>
        /// Subtraction moves by the negated vector and division scales by the reciprocal.
        /// </summary>
        public static Mesh operator +(Mesh mesh, Vector3D vector) => mesh.Move(vector);
        public static Mesh operator -(Mesh mesh, Vector3D vector) => mesh.Move(-vector);
        public static Mesh operator *(double scalar, Mesh mesh) => mesh.Scale(scalar);
        public static Mesh operator *(Mesh mesh, double scalar) => mesh.Scale(scalar);
        public static Mesh operator /(Mesh mesh, double scalar) => mesh.Scale(1 / scalar);

        public override string ToString()
        {
            return $"Mesh Triangles: {string.Join(", ", _bodies.Select(t => t.ToString()))}";
        }
    }
}
