/*
 * Bridges Geo.NET geometry and SolidWorks data. Tessellation arrays of triangle vertices and
 * per-vertex normals become a Mesh, and a coordinate system is flattened into the 16-value array a
 * SolidWorks math transform takes. The To and From SolidWorks coordinate system overloads all rest
 * on the point and vector versions, which rotate the axes so that source Z becomes SolidWorks Y.
 * The two directions undo each other exactly. Compound shapes are rebuilt from their converted
 * parts, and each conversion builds a new object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET;
using Geo.NET.Geometry;
using Geo.NET.Shapes;

namespace PrivaLor
{
    public static class GeoExtensions
    {
        /// <summary>
        /// Conversion to SolidWorks axes happens before scaling. With inMillimetres the system is
        /// divided by 1000, which treats its lengths as millimetres and gives metre values.
        /// </summary>
        public static double[] GetSolidWorksMathTransformData(this CoordinateSystem3D coordinateSystem, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            var coordSys = convertToSWCoords ? coordinateSystem.ConvertToSolidWorksCoordinateSystem() : coordinateSystem;
            coordSys = inMillimetres ? coordSys / 1000d : coordSys;
	        // The upper-left 3x3 is read column by column, then the first three entries of the
	        // last column, then the bottom-right entry, then the first three of the bottom row.
	        // This gives the rotation, translation, scale and trailing ordering of the SolidWorks
	        // transform array.
	        var values = ((Matrix)coordSys).Values;
	        return new[]
	        {
		        values[0][0], values[1][0], values[2][0], values[0][1],
		        values[1][1], values[2][1], values[0][2], values[1][2],
		        values[2][2], values[0][3], values[1][3], values[2][3],
		        values[3][3], values[3][0], values[3][1], values[3][2],
	        };
        }

		/// <summary>
		/// All triangles go into a single MeshBody. The result is null, not an empty mesh, when no
		/// triangle survives, including when tessTriangles is empty.
		/// </summary>
		internal static Mesh GetMesh(this double[] tessTriangles, double[] tessNorms, bool inMillimetres = true)
		{
			if (tessTriangles == null)
			{
				throw new ArgumentNullException(nameof(tessTriangles));
			}
			if (tessNorms == null)
			{
				throw new ArgumentNullException(nameof(tessNorms));
			}

			var meshTriangles = GetMeshTriangles(tessTriangles, tessNorms, inMillimetres);
			if (!meshTriangles.Any())
			{
				return null;
			}

			var meshBody = new MeshBody(meshTriangles);
			return new Mesh(new[] { meshBody });
		}

        /// <summary>
        /// Reads nine values per triangle, three points of x, y, z. Normals are taken from the same
        /// offsets in tessNorms, so that array must line up value for value, one normal per vertex.
        /// E.g. i = 9 is the second triangle: points from indices 9–11, 12–14 and 15–17, with
        /// normals from the same indices.
        /// </summary>
        internal static List<MeshTriangle> GetMeshTriangles(double[] tessTriangles, double[] tessNorms, bool inMillimetres = true)
        {
            var meshTriangles = new List<MeshTriangle>();
            for (var i = 0; i < tessTriangles.Length; i += 9)
            {
                var point1 = Point3D.FromArray(tessTriangles.Skip(i).Take(3).ToArray());
                var point2 = Point3D.FromArray(tessTriangles.Skip(i + 3).Take(3).ToArray());
                var point3 = Point3D.FromArray(tessTriangles.Skip(i + 6).Take(3).ToArray());
                if (inMillimetres)
                {
                    // Scaling by 1000 turns metre values into millimetres, so 0.025 becomes 25.
                    point1 *= 1000;
                    point2 *= 1000;
                    point3 *= 1000;
                }

                Polygon3D poly;
                // A triangle whose Polygon3D cannot be built is dropped, and its normals are never
                // read. The result may therefore hold fewer than Length / 9 triangles.
                try
                {
                    poly = new Polygon3D(new[] { point1, point2, point3 });
                }
                catch (Exception)
                {
                    continue;
                }

                var normal1 = Vector3D.FromArray(tessNorms.Skip(i).Take(3).ToArray());
                var normal2 = Vector3D.FromArray(tessNorms.Skip(i + 3).Take(3).ToArray());
                var normal3 = Vector3D.FromArray(tessNorms.Skip(i + 6).Take(3).ToArray());
                var normals = new List<Vector3D> { normal1, normal2, normal3 };
                meshTriangles.Add(new MeshTriangle(poly, normals));
            }

            return meshTriangles;
        }

        /// <summary>
        /// Maps (x, y, z) to (x, z, -y), so (1, 2, 3) becomes (1, 3, -2). This is a rotation about
        /// X, so lengths, angles and handedness are kept.
        /// </summary>
        public static Point3D ConvertToSolidWorksCoordinateSystem(this Point3D point)
        {
            return new Point3D(point.X, point.Z, -point.Y);
        }

        /// <summary>
        /// Applies the same mapping as for points to the I, J and K components.
        /// </summary>
        public static Vector3D ConvertToSolidWorksCoordinateSystem(this Vector3D vector)
        {
            return new Vector3D(vector.I, vector.K, -vector.J);
        }

        public static Line3D ConvertToSolidWorksCoordinateSystem(this Line3D line)
        {
            return new Line3D(ConvertToSolidWorksCoordinateSystem(line.StartPoint),
                ConvertToSolidWorksCoordinateSystem(line.EndPoint));
        }

        /// <summary>
        /// Only the center and axis move; the radius is copied, since a rotation does not change
        /// lengths.
        /// </summary>
        public static Circle3D ConvertToSolidWorksCoordinateSystem(this Circle3D circle)
        {
            return new Circle3D(ConvertToSolidWorksCoordinateSystem(circle.Center), circle.Radius,
                ConvertToSolidWorksCoordinateSystem(circle.Axis));
        }

        /// <summary>
        /// The arc is rebuilt from its converted center, start point, end point and normal;
        /// Direction is copied unchanged.
        /// </summary>
        public static Arc3D ConvertToSolidWorksCoordinateSystem(this Arc3D arc)
        {
            return Arc3D.FromCenterPoint(ConvertToSolidWorksCoordinateSystem(arc.CenterPoint),
                ConvertToSolidWorksCoordinateSystem(arc.StartPoint), ConvertToSolidWorksCoordinateSystem(arc.EndPoint),
                ConvertToSolidWorksCoordinateSystem(arc.Normal), arc.Direction);
        }

        /// <summary>
        /// Converts only the origin and the X and Y axes; CreateFromXY rebuilds the Z axis from
        /// them.
        /// </summary>
        public static CoordinateSystem3D ConvertToSolidWorksCoordinateSystem(this CoordinateSystem3D coordinateSystem)
        {
            var origin = ConvertToSolidWorksCoordinateSystem(coordinateSystem.Origin);
            var xAxis = ConvertToSolidWorksCoordinateSystem(coordinateSystem.XAxis);
            var yAxis = ConvertToSolidWorksCoordinateSystem(coordinateSystem.YAxis);
            return CoordinateSystem3D.CreateFromXY(origin, xAxis, yAxis);
        }

        /// <summary>
        /// Works through the plane's local coordinate system and rebuilds the plane from the
        /// converted system.
        /// </summary>
        public static Plane ConvertToSolidWorksCoordinateSystem(this Plane plane)
        {
            return Plane.FromCoordinateSystem(ConvertToSolidWorksCoordinateSystem(plane.GetLocalCoordinateSystem()));
        }

        /// <summary>
        /// The center comes from the helix's circle; pitch, revolutions and direction are copied
        /// unchanged.
        /// </summary>
        public static Helix ConvertToSolidWorksCoordinateSystem(this Helix helix)
        {
            return new Helix(ConvertToSolidWorksCoordinateSystem(helix.Circle.Center),
                ConvertToSolidWorksCoordinateSystem(helix.Normal), ConvertToSolidWorksCoordinateSystem(helix.StartPoint),
                helix.Pitch, helix.Revolutions, helix.Direction);
        }

        /// <summary>
        /// Each body keeps its point and normal index lists, so triangle connectivity is unchanged
        /// while every point and normal is rotated.
        /// </summary>
        public static Mesh ConvertToSolidWorksCoordinateSystem(this Mesh mesh)
        {
            var bodies = new List<MeshBody>();
            foreach (var body in mesh.MeshBodies)
            {
                var points = body.Points.Select(mp => mp.ConvertToSolidWorksCoordinateSystem());
                var normals = body.Normals.Select(n => n.ConvertToSolidWorksCoordinateSystem());
                bodies.Add(MeshBody.FromData(points, normals, body.PointIndices, body.NormalIndices));
            }

            return new Mesh(bodies);
        }

        public static PolyLine3D ConvertToSolidWorksCoordinateSystem(this PolyLine3D polyLine)
        {
            return new PolyLine3D(polyLine.Vertices.Select(v => v.ConvertToSolidWorksCoordinateSystem()));
        }

        public static Polygon3D ConvertToSolidWorksCoordinateSystem(this Polygon3D polygon)
        {
            return new Polygon3D(polygon.Vertices.Select(v => v.ConvertToSolidWorksCoordinateSystem()));
        }

        /// <summary>
        /// Dispatches on runtime type to the matching overload. Only arcs, helices, lines and
        /// polylines are handled; any other type throws ArgumentOutOfRangeException.
        /// </summary>
        public static IContinuousSketchElement3D ConvertToSolidWorksCoordinateSystem(this IContinuousSketchElement3D continuousSketchElement)
        {
            switch (continuousSketchElement)
            {
                case Arc3D arc: return ConvertToSolidWorksCoordinateSystem(arc);
                case Helix helix: return ConvertToSolidWorksCoordinateSystem(helix);
                case Line3D line: return ConvertToSolidWorksCoordinateSystem(line);
                case PolyLine3D polyLine: return ConvertToSolidWorksCoordinateSystem(polyLine);
                default: throw new ArgumentOutOfRangeException("The type of continuous sketch element is not handled by this method");
            }
        }

        /// <summary>
        /// Elements are converted and stored in their original order, so the chain stays in
        /// sequence.
        /// </summary>
        public static ContinuousSketchLine3D ConvertToSolidWorksCoordinateSystem(this ContinuousSketchLine3D continuousSketchLine)
        {
            var list = new List<IContinuousSketchElement3D>();
            foreach (var item in continuousSketchLine.Elements)
            {
                list.Add(item.ConvertToSolidWorksCoordinateSystem());
            }

            return new ContinuousSketchLine3D(list);
        }

        /// <summary>
        /// Inverse of the forward mapping: (x, y, z) becomes (x, -z, y), so (1, 3, -2) returns to
        /// (1, 2, 3).
        /// </summary>
        public static Point3D ConvertFromSolidWorksCoordinateSystem(this Point3D point)
        {
            return new Point3D(point.X, -point.Z, point.Y);
        }

        public static Vector3D ConvertFromSolidWorksCoordinateSystem(this Vector3D vector)
        {
            return new Vector3D(vector.I, -vector.K, vector.J);
        }

        public static Line3D ConvertFromSolidWorksCoordinateSystem(this Line3D line)
        {
            return new Line3D(ConvertFromSolidWorksCoordinateSystem(line.StartPoint),
                ConvertFromSolidWorksCoordinateSystem(line.EndPoint));
        }

        public static Circle3D ConvertFromSolidWorksCoordinateSystem(this Circle3D circle)
        {
            return new Circle3D(ConvertFromSolidWorksCoordinateSystem(circle.Center), circle.Radius,
                ConvertFromSolidWorksCoordinateSystem(circle.Axis));
        }

        public static Arc3D ConvertFromSolidWorksCoordinateSystem(this Arc3D arc)
        {
            return Arc3D.FromCenterPoint(ConvertFromSolidWorksCoordinateSystem(arc.CenterPoint),
                ConvertFromSolidWorksCoordinateSystem(arc.StartPoint),
                ConvertFromSolidWorksCoordinateSystem(arc.EndPoint), ConvertFromSolidWorksCoordinateSystem(arc.Normal),
                arc.Direction);
        }

        /// <summary>
        /// As in the forward direction, CreateFromXY rebuilds the Z axis instead of converting it.
        /// </summary>
        public static CoordinateSystem3D ConvertFromSolidWorksCoordinateSystem(this CoordinateSystem3D coordinateSystem)
        {
            var origin = ConvertFromSolidWorksCoordinateSystem(coordinateSystem.Origin);
            var xAxis = ConvertFromSolidWorksCoordinateSystem(coordinateSystem.XAxis);
            var yAxis = ConvertFromSolidWorksCoordinateSystem(coordinateSystem.YAxis);
            return CoordinateSystem3D.CreateFromXY(origin, xAxis, yAxis);
        }

        public static Plane ConvertFromSolidWorksCoordinateSystem(this Plane plane)
        {
            return Plane.FromCoordinateSystem(ConvertFromSolidWorksCoordinateSystem(plane.GetLocalCoordinateSystem()));
        }

        public static Helix ConvertFromSolidWorksCoordinateSystem(this Helix helix)
        {
            return new Helix(ConvertFromSolidWorksCoordinateSystem(helix.Circle.Center),
                ConvertFromSolidWorksCoordinateSystem(helix.Normal),
                ConvertFromSolidWorksCoordinateSystem(helix.StartPoint), helix.Pitch, helix.Revolutions,
                helix.Direction);
        }

        /// <summary>
        /// Index lists are reused, as in the forward mesh conversion.
        /// </summary>
        public static Mesh ConvertFromSolidWorksCoordinateSystem(this Mesh mesh)
        {
            var bodies = new List<MeshBody>();
            foreach (var body in mesh.MeshBodies)
            {
                var points = body.Points.Select(mp => mp.ConvertFromSolidWorksCoordinateSystem());
                var normals = body.Normals.Select(n => n.ConvertFromSolidWorksCoordinateSystem());
                bodies.Add(MeshBody.FromData(points, normals, body.PointIndices, body.NormalIndices));
            }

            return new Mesh(bodies);
        }

        public static PolyLine3D ConvertFromSolidWorksCoordinateSystem(this PolyLine3D polyLine)
        {
            return new PolyLine3D(polyLine.Vertices.Select(v => v.ConvertFromSolidWorksCoordinateSystem()));
        }

        public static Polygon3D ConvertFromSolidWorksCoordinateSystem(this Polygon3D polygon)
        {
            return new Polygon3D(polygon.Vertices.Select(v => v.ConvertFromSolidWorksCoordinateSystem()));
        }

        public static IContinuousSketchElement3D ConvertFromSolidWorksCoordinateSystem(this IContinuousSketchElement3D continuousSketchElement)
        {
            switch (continuousSketchElement)
            {
                case Arc3D arc: return ConvertFromSolidWorksCoordinateSystem(arc);
                case Helix helix: return ConvertFromSolidWorksCoordinateSystem(helix);
                case Line3D line: return ConvertFromSolidWorksCoordinateSystem(line);
                case PolyLine3D polyLine: return ConvertFromSolidWorksCoordinateSystem(polyLine);
                default: throw new ArgumentOutOfRangeException("The type of continuous sketch element is not handled by this method");
            }
        }

        public static ContinuousSketchLine3D ConvertFromSolidWorksCoordinateSystem(this ContinuousSketchLine3D continuousSketchLine)
        {
            var list = new List<IContinuousSketchElement3D>();
            foreach (var item in continuousSketchLine.Elements)
            {
                list.Add(item.ConvertFromSolidWorksCoordinateSystem());
            }

            return new ContinuousSketchLine3D(list);
        }
	}
}
