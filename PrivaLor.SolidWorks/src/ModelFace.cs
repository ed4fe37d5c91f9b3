/*
 * Wraps a SolidWorks face and turns its raw COM results into Geo.NET geometry and this library's
 * wrapper types, returning null where the COM call yields nothing. Most members pass straight
 * through to the COM object. The rest build on each other: GetLoops feeds GetInnerLoops and
 * GetOuterLoops, which in turn feed the edge lists, GetFacePartners, GetSketch3D and GetPolygon3D.
 * The last two also check each edge's sense against this face, so that edges follow the loop's
 * direction. Lengths are scaled from metres to millimetres on request.
 */
using Geo.NET.Geometry;
using Geo.NET;
using Geo.NET.Shapes;

using System.Collections.Generic;
using System.Linq;

using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class ModelFace : SolidWorksObject<Face2>
    {
        #region Constructors

        public ModelFace(IFace2 face) : base((Face2)face)
        {
        }

        public ModelFace(Face2 face) : base(face)
        {
        }

        #endregion Constructors Methods

        /// <summary>
        /// Built from the same COM object on first access and cached in _modelEntity.
        /// </summary>
        public ModelEntity ModelEntity => _modelEntity ?? (_modelEntity = new ModelEntity((Entity)_baseObject));

        #region Properties

        ModelEntity _modelEntity;

        public string MaterialIdName
        {
            get => _baseObject.MaterialIdName;
            set => _baseObject.MaterialIdName = value;
        }

        public MaterialPropertyValues MaterialPropertyValues
        {
            get
            {
                // A missing array, or one that is not a double array, yields null instead of an
                // empty values object.
                var values = _baseObject.MaterialPropertyValues as double[];
                if (values == null) return null;

                return MaterialPropertyValues.FromSolidWorksArray(values);
            }
            // Assigning null passes null to the COM property.
            set => _baseObject.MaterialPropertyValues = (object)value?.ToSolidWorksArray() ?? null;
        }

        public string MaterialUserName
        {
            get => _baseObject.MaterialUserName;
            set => _baseObject.MaterialUserName = value;
        }

        /// <summary>
        /// Read from the COM object on every access; IsPlanar treats a zero result as non-planar.
        /// </summary>
        public Vector3D Normal => Vector3D.FromArray((double[])_baseObject.Normal);

        /// <summary>
        /// Null when the COM check returns nothing; otherwise the result is wrapped.
        /// </summary>
        public ModelFaultEntity Check
        {
            get
            {
                var check = _baseObject.Check;
                if (check == null) return null;
                return new ModelFaultEntity(check);
            }
        }

        #endregion Properties Methods

        public bool FaceInSurfaceSense()
        {
            return _baseObject.FaceInSurfaceSense();
        }

        public bool HasMaterialPropertyValues()
        {
            return _baseObject.HasMaterialPropertyValues();
        }

        public double GetArea()
        {
            return _baseObject.GetArea();
        }

        public PartBody GetBody()
        {
            var body = _baseObject.GetBody() as Body2;
            if (body == null) return null;
            return new PartBody(body);
        }

        /// <summary>
        /// The COM box holds six values: one corner's x, y and z, then the opposite corner's. These
        /// become a two-point polyline, and its axis-aligned box is returned. With inMillimetres,
        /// both points are multiplied by 1000, so corners (0,0,0) and (0.01,0.02,0.005) become
        /// (0,0,0) and (10,20,5).
        /// </summary>
        public Cuboid GetBox(bool inMillimetres)
        {
            var positions = Helpers.GetArrayAsList<double>(_baseObject.GetBox() as System.Array);
            var pointList = new PolyLine3D(new Point3D(positions[0], positions[1], positions[2]), new Point3D(positions[3], positions[4], positions[5]));
            if (inMillimetres) pointList *= 1e3;
            return pointList.AxisAlignedBoundingBox();
        }

        public Point3D? GetClosestPointOn(Point3D point, out double u, out double v)
        {
            // The result packs x, y and z first, then u and v at indices 3 and 4.
            var pos = (double[])_baseObject.GetClosestPointOn(point.X, point.Y, point.Z);
            if (pos == null)
            {
                // When there is no result, u and v are set to 0 only to satisfy the out
                // parameters, so callers must test the returned point for null rather than rely on
                // them.
                u = 0;
                v = 0;
                return null;
            }
            u = pos[3];
            v = pos[4];
            return Point3D.FromArray(pos.Take(3).ToArray());
        }

        public int GetEdgeCount()
        {
            return _baseObject.GetEdgeCount();
        }

        public List<FaceEdge> GetEdges()
        {
            return Helpers.GetArrayAsList<Edge, FaceEdge>(_baseObject.GetEdges() as System.Array);
        }

        public ModelFeature GetFeature()
        {
            var feature = _baseObject.GetFeature() as Feature;
            if (feature == null) return null;
            return new ModelFeature(feature);
        }

        public FaceLoop GetFirstLoop()
        {
            var loop = _baseObject.GetFirstLoop() as Loop2;
            if (loop == null) return null;
            return new FaceLoop(loop);
        }

        public int GetLoopCount()
        {
            return _baseObject.GetLoopCount();
        }

        public List<FaceLoop> GetLoops()
        {
            return Helpers.GetArrayAsList<Loop2, FaceLoop>(_baseObject.GetLoops() as System.Array);
        }

        /// <summary>
        /// Returns an array of material property values for the specified configurations
        /// </summary>
        public List<MaterialPropertyValues> GetMaterialPropertyValues(global::SolidWorks.Interop.swconst.swInConfigurationOpts_e configurationOption, List<string> configurationNames = null)
        {
            var array = _baseObject.GetMaterialPropertyValues2((int)configurationOption, configurationNames?.ToArray()) as double[];
            if (array == null) return null;

            var values = new List<MaterialPropertyValues>();
            // The flat array holds nine values per configuration. Integer division drops any
            // trailing partial block, so 18 values give two entries and 20 values also give two.
            var count = array.Length / 9;
            for (int i = 0; i < count; i++)
            {
                var configValues = array.Skip(i * 9).Take(9).ToArray();
                // A block of all-negative values becomes a null entry rather than being skipped,
                // which keeps each list position matched to its configuration; for example, a
                // second block of nine -1 values yields [values, null].
                if (configValues.All(v => v < 0))
                {
                    values.Add(null);
                }
                else
                {
                    values.Add(MaterialPropertyValues.FromSolidWorksArray(configValues));
                }
            }
            return values;
        }

        public ModelFace GetNextFace()
        {
            var face = _baseObject.GetNextFace() as Face2;
            if (face == null) return null;
            return new ModelFace(face);
        }

        public SolidWorksMathPoint GetProjectedPointOn(SolidWorksMathPoint point, SolidWorksMathVector direction)
        {
            var mathPoint = _baseObject.GetProjectedPointOn(point.COMObject, direction.COMObject);
            if (mathPoint == null) return null;
            return new SolidWorksMathPoint(mathPoint);
        }

        public ModelFaceShellTypeE GetShellType()
        {
            // The integer shell type is cast directly, so values outside the enum pass through
            // unchecked.
            return (ModelFaceShellTypeE)_baseObject.GetShellType();
        }

        public ModelSurface GetSurface()
        {
            var surf = _baseObject.GetSurface() as Surface;
            if (surf == null) return null;
            return new ModelSurface(surf);
        }

        public FaceUVBounds GetUVBounds()
        {
            var positions = Helpers.GetArrayAsList<double>(_baseObject.GetUVBounds() as System.Array);
            // Any count other than exactly four values gives null.
            if (positions.Count != 4) return null;
            return new FaceUVBounds(positions[0], positions[1], positions[2], positions[3]);
        }

        public ModelTexture GetTexture(string configurationName)
        {
            var texture = _baseObject.GetTexture(configurationName);
            if (texture == null) return null;
            return new ModelTexture(texture);
        }

        public void Highlight(bool highlight)
        {
            _baseObject.Highlight(highlight);
        }

        public bool IsSame(ModelFace face)
        {
            return _baseObject.IsSame(face.COMObject);
        }

        public bool RemoveMaterialProperty(global::SolidWorks.Interop.swconst.swInConfigurationOpts_e configurationOption, List<string> configurationNames = null)
        {
            return _baseObject.RemoveMaterialProperty2((int)configurationOption, configurationNames?.ToArray());
        }

        public bool RemoveTexture(string configurationName)
        {
            return _baseObject.RemoveTexture2(configurationName);
        }

        public void SetMaterialPropertyValues(MaterialPropertyValues materialPropertyValues, global::SolidWorks.Interop.swconst.swInConfigurationOpts_e configurationOption, List<string> configurationNames = null)
        {
            // Null is rejected here because ToSolidWorksArray is called on the argument
            // unconditionally.
            if (materialPropertyValues == null) throw new System.ArgumentNullException(nameof(materialPropertyValues));

            _baseObject.SetMaterialPropertyValues2(materialPropertyValues.ToSolidWorksArray(), (int)configurationOption, configurationNames?.ToArray());
        }

        public bool SetTexture(string configurationName, ModelTexture texture)
        {
            return _baseObject.SetTexture(configurationName, texture.COMObject);
        }

        /// <summary>
        /// Each of these four loop and edge helpers calls GetLoops again, so every call makes fresh
        /// COM queries.
        /// </summary>
        public List<FaceLoop> GetInnerLoops()
        {
            var loops = GetLoops();
            return loops.Where(l => !l.IsOuter()).ToList();
        }

        public List<FaceEdge> GetInnerEdges()
        {
            var loops = GetInnerLoops();
            // Edges from several loops are joined in loop order without removing duplicates.
            return loops.SelectMany(l => l.GetEdges()).ToList();
        }

        public List<FaceLoop> GetOuterLoops()
        {
            var loops = GetLoops();
            return loops.Where(l => l.IsOuter()).ToList();
        }

        public List<FaceEdge> GetOuterEdges()
        {
            var loops = GetOuterLoops();
            return loops.SelectMany(l => l.GetEdges()).ToList();
        }

        /// <summary>
        /// For each co-edge of the outer loops, it follows the chain from co-edge to partner
        /// co-edge, then to that partner's loop, then to that loop's face, collecting the
        /// neighbouring faces. partnerEdges receives the shared edges, taken from this face's own
        /// co-edges. Both lists keep first-seen order and drop repeats found by List.Contains, so a
        /// neighbour touching along two edges appears once while both edges are kept.
        /// </summary>
        public List<ModelFace> GetFacePartners(out List<FaceEdge> partnerEdges)
        {
            var edges = new List<IEdge>();
            var outerLoops = GetOuterLoops();
            // Inner loops are not walked, so neighbours reached only through inner loops are not
            // reported.
            if (!outerLoops.Any()) throw new System.Exception("No outer loop found for this face");
            var coEdges = outerLoops.SelectMany(l => l.GetCoEdges()).ToList();
            var faces = new List<IFace2>();
            foreach (var coEdge in coEdges)
            {
                var partner = coEdge.GetPartner() as ICoEdge;
                // A missing link anywhere in the chain throws, so the method returns either the
                // full result or nothing.
                if (partner == null) throw new System.Exception("No partner co-edge found");
                var partnerLoop = partner.GetLoop() as ILoop2;
                if (partnerLoop == null) throw new System.Exception("No loop found for partner co-edge");
                var partnerFace = partnerLoop.GetFace() as IFace2;
                if (partnerFace == null) throw new System.Exception("No face found for partner loop");
                var edge = coEdge.GetEdge() as IEdge;
                if (edge == null) throw new System.Exception("No edge found for partner co-edge");
                if (!edges.Contains(edge)) edges.Add(edge);
                if (!faces.Contains(partnerFace)) faces.Add(partnerFace);
            }
            partnerEdges = edges.Select(e => new FaceEdge(e)).ToList();
            return faces.Select(f => new ModelFace(f)).ToList();
        }

        public bool IsPlanar()
        {
            // Compares the normal with the zero vector using a 1e-5 tolerance: a normal of (0,0,1)
            // gives true and (0,0,0) gives false.
            return !Normal.Is(new Vector3D(0, 0, 0), 1e-5);
        }

        public List<MeshTriangle> GetMeshTriangles(bool inMillimetres = true)
        {
            // Tessellation data arrives as float arrays and is widened to double before
            // GeoExtensions builds the triangles, passing the inMillimetres flag along.
            var xyzs = (_baseObject.GetTessTriangles(true) as float[]).Select(t => (double)t).ToArray();
            var norms = (_baseObject.GetTessNorms() as float[]).Select(n => (double)n).ToArray();
            return GeoExtensions.GetMeshTriangles(xyzs, norms, inMillimetres);
        }

        /// <summary>
        /// Gets the face edges as a Sketch3D.  Where there are inner loops (such as a cylindrical face), this method will
        /// throw an error.
        /// </summary>
        public Sketch3D GetSketch3D(bool inMillimetres = true)
        {
            // Exactly one outer loop is required; zero loops or several loops throw
            // NotImplementedException.
            if (GetOuterLoops().Count != 1) throw new System.NotImplementedException("This method does not support situations where there is more than one outer edge (such as a cylindrical face)");
            var edges = GetOuterEdges();
            var elements = new List<ISketchElementWithLength3D>();
            
            foreach(var e in edges)
            {
                // An edge whose own direction runs against this face is inverted, so that each
                // element starts where the previous one ended; elements that are not
                // IContinuousSketchElement3D are added unchanged.
                var flipDirection = !e.EdgeInFaceSense(this);
                var el = e.GetSketchElement3D(inMillimetres);
                if (flipDirection)
                {
                    var c = el as IContinuousSketchElement3D;
                    if (c != null) el = c.Invert();
                }
                elements.Add(el);
            };

            return new Sketch3D(elements);
        }

        public Polygon3D GetPolygon3D(double maxArcLengthBetweenPoints, bool inMillimetres = true)
        {
            // Same single-outer-loop requirement as GetSketch3D.
            if (GetOuterLoops().Count != 1) throw new System.NotImplementedException("This method does not support situations where there is more than one outer edge (such as a cylindrical face)");
            var edges = GetOuterEdges();
            var points = new List<Point3D>();

            foreach (var e in edges)
            {
                var subPoints = new List<Point3D>();
                var flipDirection = !e.EdgeInFaceSense(this);

                

                var el = e.GetSketchElement3D(inMillimetres);
                
                // Each edge element is expanded into points: a line gives its two ends, circles
                // and arcs are sampled using maxArcLengthBetweenPoints, and polylines give their
                // vertices; any other element type throws.
                if (el is Line3D)
                {
                    var l = (Line3D)el;
                    subPoints.Add(l.StartPoint);
                    subPoints.Add(l.EndPoint);
                }
                else if (el is Circle3D)
                {
                    var c = (Circle3D)el;
                    var cPoints = c.ToEquallySpacedPoints(maxArcLengthBetweenPoints);
                    subPoints.AddRange(cPoints);
                }
                else if (el is Arc3D)
                {
                    var a = (Arc3D)el;
                    var aPoints = a.ToEquallySpacedPoints(maxArcLengthBetweenPoints);
                    subPoints.AddRange(aPoints);
                }
                else if (el is PolyLine3D p)
                {
                    subPoints.AddRange(p.Vertices);
                }
                else
                {
                    throw new System.ArgumentOutOfRangeException("edgeSketchElement", "Element type not handled");
                }

                // Points are reversed after expansion so the edge runs in the loop's direction,
                // matching the inversion in GetSketch3D.
                if (flipDirection) subPoints.Reverse();
                points.AddRange(subPoints);
            };

            // Distinct removes the endpoint that consecutive edges share: line A to B followed by
            // line B to C gives A, B, B, C, which becomes A, B, C. It also removes any other
            // repeated point, keeping the first occurrence.
            points = points.Distinct().ToList();
            return new Polygon3D(points);
        }
    }
}
