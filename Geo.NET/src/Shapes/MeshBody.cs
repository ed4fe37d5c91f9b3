/*
 * Stores a triangle mesh as lists of points and normals plus a flat list of Index pairs. Each
 * consecutive run of three indices forms one triangle, and each corner picks a point and a normal
 * by position. Meshes are built either from triangles, which are deduplicated into the lists, or
 * from raw lists through the validating constructor, which Move, Scale, Transform and the
 * list-based FromData overloads also go through. Triangles and unique point/normal pairs are
 * derived from the lists on first read and cached in unserialized fields. Move, Scale and
 * Transform return new meshes, and equality compares the three lists position by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

using Geo.NET.Geometry;

namespace Geo.NET.Shapes
{
    /// <summary>
    /// Only the three lists below carry DataMember, so the triangle and paired-point caches are
    /// left out of serialized data and rebuilt on first read.
    /// </summary>
    [DataContract]
    public class MeshBody : IElement3D<MeshBody>
    {
        #region Fields =============================================================================

        /// <summary>
        /// Vertex positions; Index.PointIndex values refer to positions in this list. The
        /// DataMember name matches the JsonPropertyName on Points, so both serializers use the same
        /// key.
        /// </summary>
        [DataMember(Name = "_Points")]
        private readonly List<Point3D> _points;

        /// <summary>
        /// Normals, addressed by Index.NormalIndex.
        /// </summary>
        [DataMember(Name = "_Normals")]
        private readonly List<Vector3D> _normals;

        /// <summary>
        /// Flat corner list: entries 0-2 form the first triangle, 3-5 the second, and so on, so its
        /// length is a multiple of three.
        /// </summary>
        [DataMember(Name = "_Indices")]
        private readonly List<Index> _indices;

        /// <summary>
        /// Cache filled by the Triangles property from the three lists; Transform and Copy seed it
        /// through the four-argument constructor.
        /// </summary>
        private List<MeshTriangle> _triangles;

        /// <summary>
        /// One entry per item of _indices giving its position in _meshPairedPoints, filled together
        /// with that list by GetMeshPairedPoints.
        /// </summary>
        private List<int> _meshPairedPointsIndices;

        private List<MeshPairedPoint> _meshPairedPoints;

        #endregion ==========================================================================

        #region Constructors =============================================================================

        private MeshBody()
        {
        }

        /// <summary>
        /// Every construction from raw lists ends here, so these checks guard those meshes. Empty
        /// sequences are rejected like null. Example failure: four points with indices referencing
        /// only points 0, 1 and 2 give 3 distinct references, fewer than 4, and throw.
        /// </summary>
        [JsonConstructor]
        private MeshBody(IEnumerable<Point3D> points, IEnumerable<Vector3D> normals, IEnumerable<Index> indices)
        {
            #region Dependency validation

            if (points == null || !points.Any())
            {
                throw new ArgumentNullException("points");
            }

            if (normals == null || !normals.Any())
            {
                throw new ArgumentNullException("normals");
            }

            if (indices == null || !indices.Any())
            {
                throw new ArgumentNullException("indices");

            }

            // A length not divisible by three would leave a partial triangle at the end, which
            // GetMeshTriangles would read past.
            if (indices.Count() % 3 != 0)
            {
                throw new ArgumentOutOfRangeException("indices", "Indices should be a multiple of three");
            }

            var pointCount = points.Count();
            var normalCount = normals.Count();

            // Each corner must point inside the lists: with 5 points, PointIndex 5 is rejected
            // because the largest valid position is 4.
            foreach (var index in indices)
            {
                if (index.PointIndex < 0 || index.NormalIndex < 0)
                {
                    throw new ArgumentOutOfRangeException("indices", "Indices contains a negative index");
                }

                if (index.PointIndex > pointCount - 1)
                {
                    throw new ArgumentException("The point index referenced in indices does not exist");
                }

                if (index.NormalIndex > normalCount - 1)
                {
                    throw new ArgumentException("The normal index referenced in indices does not exist");
                }

            }

            // Unreferenced entries are not allowed: the number of distinct referenced positions
            // must reach the list length, and the range check above means it can never exceed it.
            if (indices.Select(i => i.PointIndex).Distinct().Count() < pointCount)
            {
                throw new ArgumentException("Not all points are referenced by the indices");
            }

            if (indices.Select(i => i.NormalIndex).Distinct().Count() < normalCount)
            {
                throw new ArgumentException("Not all normals are referenced by the indices");
            }

            #endregion

            // ToList puts the inputs into new lists, so later changes to the caller's collections
            // do not reach this mesh.
            _points = points.ToList();
            _normals = normals.ToList();
            _indices = indices.ToList();
        }

        /// <summary>
        /// Carries already-built triangles into the new mesh after the usual validation, so the
        /// Triangles cache starts filled.
        /// </summary>
        private MeshBody(IEnumerable<Point3D> points, IEnumerable<Vector3D> normals, IEnumerable<Index> indices, IEnumerable<MeshTriangle> triangles)
            : this(points, normals, indices)
        {
            _triangles = triangles.ToList();
        }

        /// <summary>
        /// Builds the lists by deduplication: each corner's point and normal is appended only if
        /// List.Contains does not find an equal one, and the corner records the position found.
        /// Example: two triangles sharing an edge give six corners, four points and six indices.
        /// Every list entry is referenced by construction, since entries are only added for a
        /// corner.
        /// </summary>
        public MeshBody(IEnumerable<MeshTriangle> meshTriangles)
        {
            #region Dependency validation

            if (meshTriangles == null || !meshTriangles.Any())
            {
                throw new ArgumentNullException("meshTriangles");
            }

            #endregion

            var points = new List<Point3D>();
            var normals = new List<Vector3D>();
            var indices = new List<Index>();

            foreach (var meshTriangle in meshTriangles)
            {
                var meshPoints = meshTriangle.Triangle.Vertices.ToList();
                var meshNormals = meshTriangle.PointNormals.ToList();

                // Each triangle must supply exactly three vertices and three normals, otherwise a
                // general Exception is thrown.
                if (meshPoints.Count != 3 || meshNormals.Count != 3)
                {
                    throw new Exception("Mesh Triangle is not valid");
                }

                for (var i = 0; i < 3; i++)
                {
                    var newPoint = meshPoints[i];
                    var newNormal = meshNormals[i];

                    // IndexOf after the conditional add always finds the point, either the earlier
                    // equal one or the one just appended.
                    if (!points.Contains(newPoint))
                    {
                        points.Add(newPoint);
                    }

                    if (!normals.Contains(newNormal))
                    {
                        normals.Add(newNormal);
                    }

                    var pointIndex = points.IndexOf(newPoint);
                    var normalIndex = normals.IndexOf(newNormal);

                    var index = new Index(pointIndex, normalIndex);

                    indices.Add(index);
                }
            }

            _points = points;
            _normals = normals;
            _indices = indices;
        }

        /// <summary>
        /// Forwards inline triangles to the deduplicating constructor.
        /// </summary>
        public MeshBody(params MeshTriangle[] meshTriangles)
            : this(meshTriangles.ToList())
        {
        }

        #endregion ==========================================================================

        #region Properties ================================================================

        /// <summary>
        /// Builds the triangles on first read; an empty cached list is treated as unbuilt and
        /// rebuilt.
        /// </summary>
        private List<MeshTriangle> Triangles
        {
            get
            {
                if (_triangles == null || !_triangles.Any())
                {
                    _triangles = GetMeshTriangles();
                }

                return _triangles;
            }
        }

        /// <summary>
        /// Builds the unique pairs and the per-corner index list in one pass, so both caches are
        /// filled together.
        /// </summary>
        private List<MeshPairedPoint> PairedPoints
        {
            get
            {
                if (_meshPairedPoints == null || !_meshPairedPoints.Any())
                {
                    _meshPairedPoints = GetMeshPairedPoints(out var pairIndices);
                    _meshPairedPointsIndices = pairIndices;
                }

                return _meshPairedPoints;
            }
        }

        /// <summary>
        /// Points, Normals and Indices walk the private lists lazily; the lists themselves are not
        /// handed out.
        /// </summary>
        [JsonPropertyName("_Points")]
        public IEnumerable<Point3D> Points 
        {
            get
            {
                foreach(var point in _points)
                {
                    yield return point;
                }
            }
        }

        [JsonPropertyName("_Normals")]
        public IEnumerable<Vector3D> Normals
        {
            get
            {
                foreach (var normal in _normals)
                {
                    yield return normal;
                }
            }
        }

        [JsonPropertyName("_Indices")]
        public IEnumerable<Index> Indices
        {
            get
            {
                foreach (var index in _indices)
                {
                    yield return index;
                }
            }
        }

        /// <summary>
        /// Point position of each corner in _indices order, three per triangle.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<int> PointIndices
        {
            get
            {
                foreach(var index in _indices)
                {
                    yield return index.PointIndex;
                }
            }
        }

        [JsonIgnore]
        public IEnumerable<int> NormalIndices
        {
            get
            {
                foreach (var index in _indices)
                {
                    yield return index.NormalIndex;
                }
            }
        }

        /// <summary>
        /// Reading this forces the triangle cache to be built.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<MeshTriangle> MeshTriangles
        {
            get
            {
                foreach (var meshTriangle in Triangles)
                {
                    yield return meshTriangle;
                }
            }
        }

        [JsonIgnore]
        public IEnumerable<MeshPairedPoint> MeshPairedPoints
        {
            get
            {
                foreach (var meshPairedPoint in PairedPoints)
                {
                    yield return meshPairedPoint;
                }
            }
        }

        /// <summary>
        /// Position in MeshPairedPoints for each corner, in _indices order; reading it fills both
        /// paired-point caches if the index list is still unset.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<int> MeshPairedPointIndices
        {
            get
            {
                if (_meshPairedPointsIndices == null)
                {
                    _meshPairedPoints = GetMeshPairedPoints(out _meshPairedPointsIndices);
                }

                foreach (var meshPairedPointIndex in _meshPairedPointsIndices)
                {
                    yield return meshPairedPointIndex;
                }
            }
        }

        #endregion ==========================================================================

        #region Actions ===================================================================

        /// <summary>
        /// Walks _indices in steps of three and resolves each corner to its point and normal.
        /// Example: six indices yield two triangles, from entries 0-2 and 3-5.
        /// </summary>
        private List<MeshTriangle> GetMeshTriangles()
        {
            var meshTriangles = new List<MeshTriangle>();

            // Create triangles with every 3 indices
            for (var i = 0; i < _indices.Count(); i += 3)
            {
                var indices = _indices.Skip(i).Take(3).ToList();

                var firstPoint = _points[indices[0].PointIndex];
                var secondPoint = _points[indices[1].PointIndex];
                var thirdPoint = _points[indices[2].PointIndex];

                var firstNormal = _normals[indices[0].NormalIndex];
                var secondNormal = _normals[indices[1].NormalIndex];
                var thirdNormal = _normals[indices[2].NormalIndex];

                meshTriangles.Add(new MeshTriangle(new Polygon3D(firstPoint, secondPoint, thirdPoint), firstNormal, secondNormal, thirdNormal));
            }

            return meshTriangles;
        }

        /// <summary>
        /// Collapses corners that share the same point and the same normal into one MeshPairedPoint
        /// and records, per corner, which pair it uses. Example: corners (0,0), (1,0), (0,0) give
        /// pairs [P0N0, P1N0] and indices [0, 1, 0]. Contains and IndexOf use
        /// MeshPairedPoint.Equals, which compares with zero tolerance.
        /// </summary>
        private List<MeshPairedPoint> GetMeshPairedPoints(out List<int> indices)
        {
            var meshPoints = new List<MeshPairedPoint>();

            indices = new List<int>();

            foreach (var index in _indices)
            {
                var point = _points[index.PointIndex];
                var normal = _normals[index.NormalIndex];

                var newMeshPoint = new MeshPairedPoint(point, normal);

                if (meshPoints.Contains(newMeshPoint))
                {
                    indices.Add(meshPoints.IndexOf(newMeshPoint));
                }
                else
                {
                    meshPoints.Add(newMeshPoint);
                    indices.Add(meshPoints.Count - 1);
                }
            }
            return meshPoints;
        }

        /// <summary>
        /// Only points change; normals and indices are reused, and the result goes through the
        /// validating constructor again.
        /// </summary>
        public MeshBody Move(Vector3D vector)
        {
            return new MeshBody(_points.Select(p => p.Move(vector)), _normals, _indices);
        }

        /// <summary>
        /// Scales each point by the factor; normals are left as they are.
        /// </summary>
        public MeshBody Scale(double scalar)
        {
            return new MeshBody(_points.Select(p => p.Scale(scalar)), _normals, _indices);
        }

        /// <summary>
        /// Points and normals are both transformed. If triangles were never built, none are passed
        /// and the new mesh builds them on demand; otherwise the cached triangles are transformed
        /// too.
        /// </summary>
        public MeshBody Transform(CoordinateSystem3D coordinateSystem)
        {
            if (_triangles == null)
            {
                return new MeshBody(_points.Select(p => p.Transform(coordinateSystem)), _normals.Select(n => n.Transform(coordinateSystem)), _indices);
            }

            return new MeshBody(_points.Select(p => p.Transform(coordinateSystem)), _normals.Select(n => n.Transform(coordinateSystem)), _indices, Triangles.Select(t => t.Transform(coordinateSystem)));
        }

        /// <summary>
        /// Reading Triangles here builds the cache if needed, so the copy starts with its triangles
        /// set.
        /// </summary>
        public MeshBody Copy()
        {
            return new MeshBody(_points, _normals, _indices, Triangles);
        }

        /// <summary>
        /// Triangles are assembled by MeshTriangle.FromData and then deduplicated by the triangle
        /// constructor.
        /// </summary>
        public static MeshBody FromData(IEnumerable<Point3D> points, IEnumerable<Vector3D> normals, IEnumerable<int> indices)
        {
            return new MeshBody(MeshTriangle.FromData(points, normals, indices));
        }

        /// <summary>
        /// Pairs the i-th point with the i-th normal, one corner per point, so the point count must
        /// be a multiple of three. Example: 6 points and 6 normals give indices (0,0) to (5,5), two
        /// triangles. Empty lists pass here and are rejected by the validating constructor.
        /// </summary>
        public static MeshBody FromData(IEnumerable<Point3D> points, IEnumerable<Vector3D> normals)
        {
            #region Dependency validation

            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            if (normals == null)
            {
                throw new ArgumentNullException("normals");
            }

            if (points.Count() != normals.Count())
            {
                throw new ArgumentException("points and normals are not matched lists");
            }

            #endregion

            var indices = new List<Index>();

            for (var i = 0; i < points.Count(); i++)
            {
                indices.Add(new Index(i, i));
            }

            return new MeshBody(points, normals, indices);
        }

        /// <summary>
        /// Zips two parallel int lists into Index pairs by position; ranges and the
        /// multiple-of-three rule are checked by the validating constructor.
        /// </summary>
        public static MeshBody FromData(IEnumerable<Point3D> points, IEnumerable<Vector3D> normals, IEnumerable<int> pointIndices, IEnumerable<int> normalIndices)
        {
            #region Dependency validation

            if (pointIndices == null || !pointIndices.Any())
            {
                throw new ArgumentNullException("pointIndices");
            }

            if (normalIndices == null || !normalIndices.Any())
            {
                throw new ArgumentNullException("normalIndices");
            }

            if (pointIndices.Count() != normalIndices.Count())
            {
                throw new ArgumentException("pointIndices and normalIndices are not matched lists");
            }

            #endregion

            var indices = new List<Index>();

            for (var i = 0; i < pointIndices.Count(); i++)
            {
                indices.Add(new Index(pointIndices.ElementAt(i), normalIndices.ElementAt(i)));
            }

            return new MeshBody(points, normals, indices);
        }

        #endregion

        #region Equatable =================================================================

        bool IEquatable<IElement>.Equals(IElement other)
        {
            return Equals(other as MeshBody);
        }

        /// <summary>
        /// Exact equality is the tolerance-based comparison with zero tolerance.
        /// </summary>
        public bool Equals(MeshBody other)
        {
            return Is(other, 0);
        }

        bool IElement.Is(IElement other, double tolerance)
        {
            return other is MeshBody meshBody && Is(meshBody, tolerance);
        }

        /// <summary>
        /// Compares in list order: counts first, then points and normals within tolerance, then
        /// indices exactly. The same triangles stored with points listed in another sequence
        /// compare unequal.
        /// </summary>
        public bool Is(MeshBody other, double tolerance = 1e-05)
        {
            if (tolerance < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            }

            if (other is null)
            {
                return false;
            }

            if (_points.Count != other._points.Count)
            {
                return false;
            }

            if (_normals.Count != other._normals.Count)
            {
                return false;
            }

            if (_indices.Count != other._indices.Count)
            {
                return false;
            }

            for (var i = 0; i < _points.Count; i++)
            {
                var point = _points[i];
                var otherPoint = other._points[i];

                if (!point.Is(otherPoint, tolerance))
                {
                    return false;
                }
            }

            for (var i = 0; i < _normals.Count; i++)
            {
                var normal = _normals[i];
                var otherNormal = other._normals[i];

                if (!normal.Is(otherNormal, tolerance))
                {
                    return false;
                }
            }

            for (var i = 0; i < _indices.Count; i++)
            {
                var index = _indices[i];
                var otherIndex = other._indices[i];

                if (!index.Equals(otherIndex))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MeshBody);
        }

        /// <summary>
        /// Combines every point, normal and index hash in list order with a multiply-by-23-and-add
        /// scheme seeded with 17, accumulating in a long and truncating to int at the end.
        /// </summary>
        public override int GetHashCode()
        {
            long hash = 17;

            foreach (var point in _points)
            {
                hash = hash * 23 + point.GetHashCode();
            }

            foreach (var normal in _normals)
            {
                hash = hash * 23 + normal.GetHashCode();
            }

            foreach (var index in _indices)
            {
                hash = hash * 23 + index.GetHashCode();
            }
            return (int)hash;
        }

        /// <summary>
        /// Two nulls are equal, and a null left side against a non-null right is unequal; otherwise
        /// Equals handles a null right side.
        /// </summary>
        public static bool operator ==(MeshBody firstMeshBody, MeshBody secondMeshBody)
        {
            // Check for null on left side.
            if (firstMeshBody is null && secondMeshBody is null)
            {
                return true;
            }

            if (firstMeshBody is null)
            {
                return false;
            }

            return firstMeshBody.Equals(secondMeshBody);
        }

        public static bool operator !=(MeshBody firstMeshBody, MeshBody secondMeshBody)
        {
            return !(firstMeshBody == secondMeshBody);
        }

        public static MeshBody operator +(MeshBody meshBody, Vector3D vector)
        {
            return meshBody.Move(vector);
        }

        public static MeshBody operator -(MeshBody meshBody, Vector3D vector)
        {
            // Subtraction moves by the negated vector.
            return meshBody.Move(-vector);
        }

        public static MeshBody operator *(double scalar, MeshBody meshBody)
        {
            return meshBody.Scale(scalar);
        }

        public static MeshBody operator *(MeshBody meshBody, double scalar)
        {
            return meshBody.Scale(scalar);
        }

        public static MeshBody operator /(MeshBody meshBody, double scalar)
        {
            // Division scales by the reciprocal: dividing by 2 scales by 0.5.
            return meshBody.Scale(1 / scalar);
        }

        #endregion

        #region From object ==============================================================

        public override string ToString()
        {
            // Reports only the list sizes, not the geometry.
            return $@"Mesh Points: {_points.Count}, Normals: {_normals.Count}, Indices: {_indices.Count}";
        }

        #endregion
    }
}
