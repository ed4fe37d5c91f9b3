/*
 * Wraps a curve of the modelling API and turns its flat double arrays into points, vectors and
 * lengths. Most members pass straight through to the curve. The distance and percentage queries
 * build on GetEndParams, GetLength and Evaluate, searching the parameter range for the point at a
 * given arc length. GetSketchElement3D ties these together: it finds the end points, then returns
 * a line, a circle or an arc for those curve kinds and a tessellated polyline for any other kind.
 */
using SolidWorks.Interop.swconst;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks;

public class EdgeCurve : SolidWorksObject<Curve>
{
    #region Constructors

    public EdgeCurve(ICurve curve) : base(curve as Curve)
    {
    }

    public EdgeCurve(Curve curve) : base(curve)
    {
    }

    #endregion

    public EdgeCircleParams CircleParams
    {
        get
        {
            // The array is read as centre (indices 0 to 2), axis (3 to 5) and radius (6).
            var circleParams = _baseObject.CircleParams as double[];
            return new EdgeCircleParams(
                Point3D.FromArray(circleParams.Take(3).ToArray()),
                Vector3D.FromArray(circleParams.Skip(3).Take(3).ToArray()),
                circleParams[6]);
        }
    }


    public EdgeLineParams LineParams
    {
        get
        {
            // Indices 0 to 2 are the root point and 3 to 5 are the direction.
            var lineParams = _baseObject.LineParams as double[];
            return new EdgeLineParams(
                Point3D.FromArray(lineParams.Take(3).ToArray()),
                Vector3D.FromArray(lineParams.Skip(3).Take(3).ToArray()));
        }
    }

    public void ApplyTransform(SolidWorksMathTransform transform)
    {
        _baseObject.ApplyTransform(transform.COMObject);
    }

    public EdgeCurve Copy()
    {
        // Returns null when the copy does not come back as a Curve.
        if (_baseObject.Copy() is not Curve curve) return null;
        return new EdgeCurve(curve);
    }

    public EdgeCurve CreateTrimmedCurve(Point3D startPoint, Point3D endPoint)
    {
        var curve = _baseObject.CreateTrimmedCurve2(
            startPoint.X,
            startPoint.Y,
            startPoint.Z,
            endPoint.X,
            endPoint.Y,
            endPoint.Z);
        if (curve is null) return null;
        return new EdgeCurve(curve);
    }

    public Point3D Evaluate(double parameter, int numberOfDerivatives = 1)
    {
        // Only the first three values, the point at the parameter, are kept; any further values in
        // the array are dropped.
        var retVals = Helpers.GetArrayAsList<double>(_baseObject.Evaluate2(parameter, numberOfDerivatives) as Array);
        return Point3D.FromArray(retVals.Take(3).ToArray());
    }

    public ModelSplineParamData GetBCurveParams(
        bool cubic,
        bool nonRational,
        bool forceNonPeriodic,
        bool closed)
    {
        var splineParamData = _baseObject.GetBCurveParams5(cubic, nonRational, forceNonPeriodic, closed);
        if (splineParamData is null)
        {
            return null;
        }

        return new ModelSplineParamData(splineParamData);
    }

    public bool GetEndParams(out double startParameter, out double endParameter, out bool isClosed, out bool isPeriodic)
    {
        return _baseObject.GetEndParams(
            out startParameter,
            out endParameter,
            out isClosed,
            out isPeriodic);
    }

    public (Point3D, double) GetClosestPointOn(Point3D point)
    {
        var retVals = Helpers.GetArrayAsList<double>(
            _baseObject.GetClosestPointOn(
                point.X,
                point.Y,
                point.Z) as Array);
        // The fourth returned value is passed back alongside the closest point.
        return (Point3D.FromArray(retVals.Take(3).ToArray()), retVals[3]);
    }

    public double GetLength(double startParam, double endParam)
    {
        return _baseObject.GetLength3(startParam, endParam);
    }

    public double GetLength()
    {
        // Measures between the curve's own end parameters; -1 signals that they could not be read.
        if (GetEndParams(out var start, out var end, out _, out _))
        {
            return GetLength(start, end);
        }

        return -1;
    }

    public List<Point3D> GetTessPts(
        double chordTolerance,
        double lengthTolerance,
        Point3D startPoint,
        Point3D endPoint,
        bool inMillimetres = true)
    {
        var coords = _baseObject.GetTessPts(
            chordTolerance,
            lengthTolerance,
            startPoint.ToArray(),
            endPoint.ToArray()) as double[];

        var output = new List<Point3D>();
        // Coordinates arrive as consecutive x, y, z triples; each triple becomes one point, scaled
        // to millimetres when asked.
        for (var i = 0; i < coords.GetUpperBound(0) - 3; i += 3)
        {
            var point = new Point3D(
                coords[i],
                coords[i + 1],
                coords[i + 2]);

            if (inMillimetres)
            {
                point *= 1e3; // Convert to mm
            }

            output.Add(point);
        }

        return output;
    }

    public Point3D? GetPointAtPercentageAlongCurve(double percentage, double tolerance = 1e-5,
        int maxIterations = 100)
    {
        // The range is inclusive, so 0 and 1 are accepted.
        if (percentage is < 0 or > 1)
        {
            throw new ArgumentOutOfRangeException(nameof(percentage), "percentage must be in the range [0-1]");
        }

        if (GetEndParams(out var start, out var end, out _, out _))
        {
            var length = GetLength(start, end);
            // The fraction becomes an arc length, e.g. 0.25 of a 0.2 length gives 0.05, and the
            // distance search does the rest; null when the end parameters cannot be read.
            return GetPointAtDistanceAlongCurve(percentage * length, tolerance, maxIterations);
        }

        return null;
    }

    public Point3D? GetPointAtDistanceAlongCurve(double distance, double tolerance = 1e-5, int maxIterations = 100)
    {
        // Negative distances are clamped to zero, so they resolve to the start point below.
        if (distance < 0)
        {
            distance = 0;
        }

        if (GetEndParams(out var start, out var end, out _, out _))
        {
            var length = GetLength(start, end);
            // Distances at or beyond the full length give the end point without any search.
            if (distance >= length)
            {
                return Evaluate(end);
            }

            if (distance == 0)
            {
                return Evaluate(start);
            }

            var range = Math.Abs(end - start);
            var fraction = distance / length;
            // The first guess assumes length grows linearly with the parameter: with start 0, end
            // 2, length 4 and distance 1, param starts at 0.5.
            var param = start + (fraction * range);

            var estimatedLength = GetLength(start, param);

            // Refines the guess until the measured length is within tolerance of the target or
            // maxIterations is reached; whatever param holds then is evaluated.
            for (var i = 0; Math.Abs(distance - estimatedLength) > tolerance && i < maxIterations; i++)
            {
                // Scales the step by the relative overshoot: target 1 and measured 1.2 give 0.2,
                // so param 0.5 moves back by 0.1 to 0.4. A shortfall gives a negative proportion
                // and moves param forward.
                var shortFallProportion = (estimatedLength - distance) / distance;
                var adjustment = shortFallProportion * (param - start);
                param -= adjustment;
                estimatedLength = GetLength(start, param);
            }

            return Evaluate(param);
        }

        return null;
    }

    public swCurveTypes_e Identity()
    {
        return (swCurveTypes_e)_baseObject.Identity();
    }

    public bool IsBCurve()
    {
        return _baseObject.IsBcurve();
    }

    public bool IsCircle()
    {
        return _baseObject.IsCircle();
    }


    public bool IsEllipse()
    {
        return _baseObject.IsEllipse();
    }

    public bool IsLine()
    {
        return _baseObject.IsLine();
    }

    public bool IsTrimmedCurve()
    {
        return _baseObject.IsTrimmedCurve();
    }

    public EdgeCurve ReverseCurve()
    {
        if (_baseObject.ReverseCurve() is not ICurve curve) return null;
        return new EdgeCurve(curve);
    }

    public double ReverseEvaluate(Point3D point)
    {
        return _baseObject.ReverseEvaluate(point.X, point.Y, point.Z);
    }

    public ISketchElementWithLength3D GetSketchElement3D(bool inMillimetres = true)
    {
        // Distance 0 and percentage 1 resolve to the curve's start and end parameters; if the end
        // parameters cannot be read, the default point is used.
        var start = GetPointAtDistanceAlongCurve(0).GetValueOrDefault();
        var end = GetPointAtPercentageAlongCurve(1).GetValueOrDefault();

        // Scaled here so the line and the end-point comparisons below work in the requested units.
        if (inMillimetres)
        {
            start *= 1e3;
            end *= 1e3;
        }

        if (IsLine())
        {
            return new Line3D(start, end);
        }

        if (IsCircle() && IsTrimmedCurve())
        {
            var circle = CircleParams.GetCircle(inMillimetres);
            if (start.Is(end))
            {
                // IsCircle && IsTrimmedCurve but end points match, assume this is a closed circle
                return circle;
            }

            var clockwiseArc = Arc3D.FromCenterPoint(circle.Center, start, end, circle.Axis, RotationDirectionE.Clockwise);
            var counterClockwiseArc = Arc3D.FromCenterPoint(circle.Center, start, end, circle.Axis, RotationDirectionE.CounterClockwise);
            var length = inMillimetres ? GetLength() * 1e3 : GetLength();
            // Picks the direction whose arc length best matches the real curve length, in the
            // same units as the arcs for comparison.
            return Math.Abs(clockwiseArc.Length - length) < Math.Abs(counterClockwiseArc.Length - length) ? clockwiseArc : counterClockwiseArc;
        }

        // The tolerances are passed unscaled to the tessellation call.
        var chordTolerance = 1e-3;
        var lengthTolerance = 1e-3;

        // Undoes the millimetre scaling because the tessellation call takes its end points in
        // model units; its output is scaled again through the inMillimetres flag.
        var startInMetres = inMillimetres ? start / 1e3 : start;
        var endInMetres = inMillimetres ? end / 1e3 : end;
        var tessPoints = GetTessPts(chordTolerance, lengthTolerance, startInMetres, endInMetres, inMillimetres);
        // Makes the polyline finish exactly at the curve's end point when the tessellated points
        // stop short of it.
        if (!tessPoints.Last().Is(end)) tessPoints.Add(end);
        return new PolyLine3D(tessPoints);
    }
}
