/*
 * Holds one point and one normal together and compares pairs by both values, so MeshBody treats
 * two corners as the same pair only when position and normal both match. The readonly fields are
 * set once in the constructor; equality and hashing build on Point3D and Vector3D.
 */
using System;
using System.Runtime.Serialization;

using Geo.NET.Geometry;

namespace Geo.NET.Shapes
{
    /// <summary>
    /// An immutable object made up of a point and a normal relative to each other
    /// </summary>
    [DataContract]
    public class MeshPairedPoint : IEquatable<MeshPairedPoint>
    {
        #region Fields =============================================================================
        
        [DataMember(Name ="Point")]
        private readonly Point3D _point;

        [DataMember(Name = "Normal")]
        private readonly Vector3D _normal;

        #endregion ==========================================================================
        
        #region Constructors =============================================================================

        public MeshPairedPoint(Point3D point, Vector3D normal)
        {
            _point = point;
            _normal = normal;
        }

        #endregion ==========================================================================
        
        #region Properties ================================================================

        public Point3D Point => _point;

        public Vector3D Normal => _normal;

        #endregion ==========================================================================

        #region Equatable =================================================================

        public bool Equals(MeshPairedPoint other)
        {
            // Equals is the zero-tolerance form of Is.
            return Is(other, 0);
        }

        /// <summary>
        /// The point is checked first and the normal only if the points match, both with the same
        /// tolerance. A negative tolerance throws and a null other returns false.
        /// </summary>
        public bool Is(MeshPairedPoint other, double tolerance = 1e-05)
        {
            if (tolerance < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            }

            if (other is null)
            {
                return false;
            }

            if (Point.Is(other.Point, tolerance))
            {
                return Normal.Is(other.Normal, tolerance);
            }
            
            return false;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MeshPairedPoint);
        }

        public override int GetHashCode()
        {
            // Multiply-add with 17 and 23 over the point and normal hashes, accumulated in a long
            // and truncated to int.
            long hash = 17;

            hash = hash * 23 + Point.GetHashCode();
            hash = hash * 23 + Normal.GetHashCode();
            
            return (int)hash;
        }

        public static bool operator ==(MeshPairedPoint firstMeshPoint, MeshPairedPoint secondMeshPoint)
        {
            // Two nulls are equal; a null left side with a non-null right is unequal.
            if (firstMeshPoint is null)
            {
                return secondMeshPoint is null;
            }

            return firstMeshPoint.Equals(secondMeshPoint);
        }

        public static bool operator !=(MeshPairedPoint firstMeshPoint, MeshPairedPoint secondMeshPoint)
        {
            return !(firstMeshPoint == secondMeshPoint);
        }

        #endregion

    }
}
