/*
 * Exposes an edge's curve parameter data as read-only properties, converting the type code to
 * swCurveTypes_e and the start and end coordinate arrays to points. Each property reads the
 * wrapped object again on every access.
 */
namespace PrivaLor.SolidWorks;

public class EdgeCurveParamData : SolidWorksObject<CurveParamData>
{
    #region Constructors

    public EdgeCurveParamData(ICurveParamData curveParamData) : base(curveParamData as CurveParamData)
    {
    }

    public EdgeCurveParamData(CurveParamData curveParamData) : base(curveParamData)
    {
    }

    #endregion

    public int CurveTag => _baseObject.CurveTag;

    public swCurveTypes_e CurveType => (swCurveTypes_e)_baseObject.CurveType;

    public Point3D EndPoint => Point3D.FromArray((double[])_baseObject.EndPoint);

    public Point3D StartPoint => Point3D.FromArray((double[])_baseObject.StartPoint);

    public bool Sense => _baseObject.Sense;

    public double UMaxValue => _baseObject.UMaxValue;

    public double UMinValue => _baseObject.UMinValue;
}
