using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Geometry;
using Geo.NET.Helpers;
using Geo.NET.Units;

namespace Geo.NET.Shapes
{
  /// <summary>
  /// A mesh triangle used in STLs
  /// </summary>
  [DataContract]
  public class MeshTriangle : IElement3D<MeshTriangle>, IElement, IEquatable<IElement>
  {
    /// <summary>
    /// The drawing of this triangle, composed of 3 3D points
    /// </summary>
    [DataMember(Name = "Triangle")] private readonly Polygon3D _triangle;

    /// <summary>
    /// The normals of the points that surround this triangle, composed of 3 normals
    /// </summary>
    [DataMember(Name = "Normals")] private readonly List<Vector3D> _normals;

    /// <summary>
    /// Ctor for deserializer
    /// </summary>
    private MeshTriangle()
    { 
      
    }

    /// <summary>
    /// Default Ctor
    /// </summary>
    /// <param name="triangle"></param>
    /// <param name="pointNormals"></param>
    /// <exception cref="ArgumentNullException"></exception>
    [JsonConstructor]
    public MeshTriangle(Polygon3D triangle, IEnumerable<Vector3D> pointNormals)
    {
      if (triangle == null || triangle.VertexCount != 3)
      {
        throw new ArgumentNullException(nameof(triangle), "Triangle must contain 3 points");
      }

      // The normals are counted here and copied below, so a lazy sequence is enumerated twice and
      // must yield the same three items both times.
      if (pointNormals == null || pointNormals.Count() != 3)
      {
        throw new ArgumentNullException(nameof(pointNormals), "Point normals must contain 3 normals");
      }

      _triangle = triangle;
      // Copying into a new list means later changes to the caller's collection do not reach this
      // triangle.
      _normals = pointNormals.ToList();
    }

    /// <summary>
    /// Ctor using params
    /// </summary>
    /// <param name="triangle"></param>
    /// <param name="pointNormals"></param>
    public MeshTriangle(Polygon3D triangle, params Vector3D[] pointNormals) : this(triangle, pointNormals.ToList())
    {
    }

    /// <summary>
    /// The drawing of this triangle
    /// </summary>
    public Polygon3D Triangle => _triangle;

    /// <summary>
    /// The normals of the points surrounding this triangle
    /// </summary>
    [JsonPropertyName("Normals")] public IEnumerable<Vector3D> PointNormals
    {
      get
      {
        // Yielding the items one at a time keeps _normals itself out of reach, so callers cannot
        // cast it back to a list and change it.
        foreach (Vector3D normal in _normals)
        {
          yield return normal;
        }
      }
    }

    /// <summary>
    /// Returns a new Mesh Triangle that has been moved in 3D Space by a given vector
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public MeshTriangle Move(Vector3D vector)
    {
      // The normals are passed unchanged. The constructor copies them, so the new triangle does
      // not share this one's list.
      return new MeshTriangle(Triangle.Move(vector), _normals);
    }

    /// <summary>
    /// Returns a new Mesh Triangle that has been scaled in 3D Space by a given scalar
    /// </summary>
    /// <param name="scalar"></param>
    /// <returns></returns>
    public MeshTriangle Scale(double scalar)
    {
      // Only the points are scaled; the normals are kept as they are.
      return new MeshTriangle(Triangle.Scale(scalar), _normals);
    }

    /// <summary>
    /// Gets the plane for this mesh triangle using it's normals
    /// </summary>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public Plane GetPlane()
    {
      // The normal from IsOnPlane is only a starting direction; the switch below decides which
      // side it ends up facing.
      if (!Triangle.IsOnPlane(out var plane))
      {
        throw new Exception("Triangle was reported as not being on a plane, which is impossible");
      }

      //Make sure the normal points inwards
      var numberOfOppositeNormals = _normals.Count(n => plane.Normal.ShortestAngleTo(n) > Angle.QuarterRotation);
      switch (numberOfOppositeNormals)
      {
        case 3:
        {
          // After the flip the returned plane's normal lies on the same side as all three point
          // normals.
          plane = plane.FlipNormal();
          break;
        }
        case 0:
        {
          break;
        }
        default:
        {
          throw new Exception("Point Normals cannot be used to determine the normal of the plane");
        }
      }

      return plane;
    }

    /// <summary>
    /// Returns a Mesh Triangle that has been transformed from Global Coordinates to the provided Coordinate System
    /// That is, the local coordinate system of the returned element is the provided coordinate system
    /// </summary>
    /// <param name="coordinateSystem"></param>
    /// <returns></returns>
    public MeshTriangle Transform(CoordinateSystem3D coordinateSystem)
    {
      return coordinateSystem.Transform(this);
    }

    /// <summary>
    /// Returns a collection of MeshTriangles given a list of points, normals and indices
    /// </summary>
    /// <param name="points"></param>
    /// <param name="normals"></param>
    /// <param name="indices"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    /// <exception cref="ArgumentException"></exception>
    public static List<MeshTriangle> FromData(IEnumerable<Point3D> points, IEnumerable<Vector3D> normals, IEnumerable<int> indices)
    {
      if (points == null)
      {
        throw new ArgumentNullException(nameof(points));
      }

      if (normals == null)
      {
        throw new ArgumentNullException(nameof(normals));
      }

      if (indices == null)
      {
        throw new ArgumentNullException(nameof(indices));
      }

      // Empty indices pass this check and skip the loop, giving an empty list.
      if (indices.Count() % 3 != 0)
      {
        throw new ArgumentOutOfRangeException(nameof(indices), "Indices should always be a multiple of 3 to properly define triangles");
      }

      if (points.Count() != normals.Count())
      {
        throw new ArgumentException("Normals and points must be matched lists", nameof(normals));
      }

      var pointsList = points.ToList();
      var normalsList = normals.ToList();

      var meshTriangles = new List<MeshTriangle>();

      for (var i = 0; i < indices.Count(); i += 3)
      {
        // indices is enumerated again on every pass, here and in the loop condition. It must
        // therefore yield the same values each time it is read.
        var triangleIndices = indices.Skip(i).Take(3).ToList();
        // One index picks both a point and its normal, so points and normals are parallel lists.
        // An index outside them throws ArgumentOutOfRangeException from the list indexer. Example:
        // four points with indices 0,1,2,0,2,3 give two triangles that share the edge from point 0
        // to point 2.
        var firstPoint = pointsList[triangleIndices[0]];
        var secondPoint = pointsList[triangleIndices[1]];
        var thirdPoint = pointsList[triangleIndices[2]];

        var firstNormal = normalsList[triangleIndices[0]];
        var secondNormal = normalsList[triangleIndices[1]];
        var thirdNormal = normalsList[triangleIndices[2]];

        meshTriangles.Add(new MeshTriangle(new Polygon3D(firstPoint, secondPoint, thirdPoint), firstNormal, secondNormal, thirdNormal));
      }

      return meshTriangles;
    }

    /// <summary>
    /// Equals against any element
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    bool IEquatable<IElement>.Equals(IElement other)
    {
      return other is MeshTriangle meshTriangle && Equals(meshTriangle);
    }

    /// <summary>
    /// Equals
    /// </summary>
    /// <param name="other"></param>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(MeshTriangle other)
    {
      // Tolerance 0 requires every normal and the triangle to match exactly.
      return Is(other, 0);
    }

    /// <summary>
    /// Is against any element
    /// </summary>
    /// <param name="other"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    bool IElement.Is(IElement other, double tolerance)
    {
      return other is MeshTriangle meshTriangle && Is(meshTriangle, tolerance);
    }

    /// <summary>
    /// Is
    /// </summary>
    /// <param name="other"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public bool Is(MeshTriangle other, double tolerance = 1e-05)
    {
      if (tolerance < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
      }

      if (other is null)
      {
        return false;
      }

      // Normals are compared by position, so the same three normals in a different order make the
      // triangles differ.
      if (_normals.Count() != other._normals.Count())
      {
        return false;
      }

      for (int i = 0; i < _normals.Count(); i++)
      {
        if (!_normals[i].Is(other._normals[i], tolerance))
        {
          return false;
        }
      }

      return Triangle.Is(other.Triangle, tolerance);
    }

    /// <summary>
    ///   Default equals
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
      return obj is MeshTriangle meshTriangle && Equals(meshTriangle);
    }

    /// <summary>
    /// Default Hash Code
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 17;
        hash = hash * 23 + Triangle.GetHashCode();
        // Normals are folded in their stored order, matching the positional comparison in Is.
        foreach (var normal in _normals)
        {
          hash = hash * 23 + normal.GetHashCode();
        }

        return hash;
      }
    }

    /// <summary>
    ///   Default ==
    /// </summary>
    /// <param name="firstMeshTriangle"></param>
    /// <param name="secondMeshTriangle"></param>
    /// <returns></returns>
    public static bool operator ==(MeshTriangle firstMeshTriangle, MeshTriangle secondMeshTriangle)
    {
      if (firstMeshTriangle is null && secondMeshTriangle is null)
      {
        return true;
      }

      if (firstMeshTriangle is null)
      {
        return false;
      }

      // A null right-hand side reaches Is, which returns false.
      return firstMeshTriangle.Equals(secondMeshTriangle);
    }

    /// <summary>
    ///   Default !=
    /// </summary>
    /// <param name="firstMeshTriangle"></param>
    /// <param name="secondMeshTriangle"></param>
    /// <returns></returns>
    public static bool operator !=(MeshTriangle firstMeshTriangle, MeshTriangle secondMeshTriangle)
    {
      return !(firstMeshTriangle == secondMeshTriangle);
    }

    /// <summary>
    ///   Overrides + to move
    /// </summary>
    /// <param name="meshTriangle"></param>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static MeshTriangle operator +(MeshTriangle meshTriangle, Vector3D vector)
    {
      return meshTriangle.Move(vector);
    }

    /// <summary>
    ///   Overrides - to move
    /// </summary>
    /// <param name="meshTriangle"></param>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static MeshTriangle operator -(MeshTriangle meshTriangle, Vector3D vector)
    {
      return meshTriangle.Move(-vector);
    }

    /// <summary>
    ///   Overrides * to scale
    /// </summary>
    /// <param name="scalar"></param>
    /// <param name="meshTriangle"></param>
    /// <returns></returns>
    public static MeshTriangle operator *(double scalar, MeshTriangle meshTriangle)
    {
      return meshTriangle.Scale(scalar);
    }

    /// <summary>
    ///   Overrides * to scale
    /// </summary>
    /// <param name="meshTriangle"></param>
    /// <param name="scalar"></param>
    /// <returns></returns>
    public static MeshTriangle operator *(MeshTriangle meshTriangle, double scalar)
    {
      return meshTriangle.Scale(scalar);
    }

    /// <summary>
    ///   Overrides / to scale
    /// </summary>
    /// <param name="meshTriangle"></param>
    /// <param name="scalar"></param>
    /// <returns></returns>
    public static MeshTriangle operator /(MeshTriangle meshTriangle, double scalar)
    {
      // A scalar of 0 turns into 1.0 / 0, which is positive infinity, before it reaches Scale.
      return meshTriangle.Scale(1.0 / scalar);
    }

    /// <summary>
    /// To String
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return $"Triangle: {Triangle}, Normals: {string.Join(", ", _normals.Select(n => n.ToString()))}";
    }
  }
}
