/*
 * Wraps a model edge and gives access to its curve, vertices, body, adjacent faces and tangent
 * edges. Each of these comes back as a library wrapper, or as null where the call returns nothing
 * of the expected type. GetSketchElement3D combines GetCurve, IsParamReversed and the curve's own
 * conversion to produce a 3D sketch element for the edge.
 */
namespace PrivaLor.SolidWorks;

public class FaceEdge : SolidWorksObject<Edge>
{
    private ModelEntity _modelEntity;

    #region Constructors

    public FaceEdge(IEdge edge) : base(edge as Edge)
    {
    }

    public FaceEdge(Edge edge) : base(edge)
    {
    }

    #endregion

    /// <summary>
    /// The edge is cast to Entity for the general entity wrapper, which is created once and then
    /// cached.
    /// </summary>
    public ModelEntity ModelEntity => _modelEntity ??= new ModelEntity((Entity)_baseObject);

    public bool EdgeInFaceSense(ModelFace face)
    {
        return _baseObject.EdgeInFaceSense(face.COMObject);
    }

    public bool IsParamReversed()
    {
        return _baseObject.IsParamReversed();
    }

    public PartBody GetBody()
    {
        if (_baseObject.GetBody() is not Body2 body2) return null;
        return new PartBody(body2);
    }

    public EdgeCurve GetCurve()
    {
        if (_baseObject.GetCurve() is ICurve curve)
        {
            return new EdgeCurve(curve);
        }
        return null;
    }

    public PartVertex GetStartVertex()
    {
        if (_baseObject.GetStartVertex() is not Vertex vertex) return null;
        return new PartVertex(vertex);
    }

    public PartVertex GetEndVertex()
    {
        if (_baseObject.GetEndVertex() is not Vertex vertex) return null;
        return new PartVertex(vertex);
    }

    public EdgeCurveParamData GetCurveParams()
    {
        var curveParamData = _baseObject.GetCurveParams3();
        if (curveParamData is null)
        {
            return null;
        }

        return new EdgeCurveParamData(curveParamData);
    }

    public (ModelFace, ModelFace) GetTwoAdjacentFaces()
    {
        var faceList = Helpers.GetArrayAsList<Face2, ModelFace>(_baseObject.GetTwoAdjacentFaces2() as Array);
        // Takes the first two entries of the returned list; fewer than two entries make the
        // indexing throw.
        return (faceList[0], faceList[1]);
    }

    public List<FaceEdge> GetTangentEdges()
    {
        return Helpers.GetArrayAsList<Edge, FaceEdge>(_baseObject.GetTangentEdges() as Array);
    }

    public int GetTangentEdgesCount()
    {
        return _baseObject.GetTangentEdgesCount();
    }

    public ISketchElementWithLength3D GetSketchElement3D(bool inMillimetres = true)
    {
        var curve = GetCurve();
        if (curve == null)
        {
            throw new Exception("Could not obtain underlying curve for the edge");
        }

        // When the edge runs against its curve's parameter direction, the reversed curve is used
        // so that start and end follow the edge.
        if (IsParamReversed())
        {
            curve = curve.ReverseCurve();
        }

        return curve.GetSketchElement3D(inMillimetres);
    }
}
