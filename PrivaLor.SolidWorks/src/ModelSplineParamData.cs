/*
 * Wraps spline parameter data, exposing its counts and its layer and line attributes, and reads or
 * writes its control points as a flat array laid out by Dimension. GetControlPoints splits that
 * array into points with weights. SetControlPoints flattens points and optional weights back into
 * the array, so Dimension must match the intended layout before writing.
 */
namespace PrivaLor.SolidWorks;

public class ModelSplineParamData : SolidWorksObject<SplineParamData>
{
    #region Constructors

    public ModelSplineParamData(ISplineParamData splineParamData) : base(splineParamData as SplineParamData)
    {
    }

    public ModelSplineParamData(SplineParamData splineParamData) : base(splineParamData)
    {
    }

    #endregion

    public Color Colour => ColorExtension.FromColorRef(_baseObject.Color);

    public int ControlPointsCount => _baseObject.ControlPointsCount;

    public int Dimension
    {
        get => _baseObject.Dimension;
        set => _baseObject.Dimension = value;
    }

    public int KnotPointsCount => _baseObject.KnotPointsCount;

    public int LayerIndex => _baseObject.Layer;

    public swLayerOverride_e LayerOverride => (swLayerOverride_e)_baseObject.LayerOverride;

    public swLineStyles_e LineStyle => (swLineStyles_e)_baseObject.LineStyle;

    public swLineWeights_e LineWidth => (swLineWeights_e)_baseObject.LineWidth;

    public int Order
    {
        get => _baseObject.Order;
        set => _baseObject.Order = value;
    }

    public int Periodic
    {
        get => _baseObject.Periodic;
        set => _baseObject.Periodic = value;
    }

    public int SegmentCount => _baseObject.SegmentCount;

    public List<(Point3D, double)> GetControlPoints()
    {
        // A failed read gives an empty list rather than null.
        if (!_baseObject.GetControlPoints(out var data))
        {
            return new List<(Point3D, double)>();
        }

        var controlPoints = Helpers.GetArrayAsList<double>(data as Array);

        var output = new List<(Point3D, double)>();
        // Steps through the flat array in chunks of Dimension values, e.g. Dimension 4 with data
        // 1,2,3,0.5,4,5,6,1 gives (1,2,3) with weight 0.5 and (4,5,6) with weight 1.
        for (var i = 0; i < controlPoints.Count; i += Dimension)
        {
            var vals = controlPoints.Skip(i).Take(Dimension);
            switch (Dimension)
            {
                // Two-value points are lifted to 3D, and points built from 2 or 3 values get
                // weight 1.
                case 2:
                    output.Add(
                        (Point2D.FromArray(vals.ToArray()).ToPoint3D(), 1.0));
                    break;
                case 3:
                    output.Add(
                        (Point3D.FromArray(vals.ToArray()), 1.0));
                    break;
                case 4:
                    output.Add(
                        (Point3D.FromArray(vals.Take(3).ToArray()), vals.Last()));
                    break;
                default:
                    // Any other Dimension stops the read with an exception.
                    throw new Exception($"Dimension of '{Dimension}' is not handled");
            }
        }

        return output;
    }

    /// <summary>
    /// Weights require one per point and Dimension 4; without weights, points are flattened to 2, 3
    /// or 4 values according to Dimension, with weight 1 when Dimension is 4.
    /// </summary>
    public bool SetControlPoints(List<Point3D> points, List<double> weightings = null)
    {
        if (points == null)
        {
            throw new ArgumentNullException(nameof(points));
        }

        // The checks run in this order, so a count mismatch is reported before a dimension
        // mismatch.
        if (weightings != null && points.Count != weightings.Count)
        {
            throw new ArgumentException("A weighting must be specified for each point", nameof(weightings));
        }

        if (Dimension != 4 && weightings != null)
        {
            throw new ArgumentException("Weightings cannot be specified when the dimension is < 4");
        }

        var data = new List<double>();
        if (weightings != null)
        {
            for (var i = 0; i < points.Count; i++)
            {
                // Each point's x, y, z is followed by its weight, four values per point.
                data.AddRange(points[i].ToArray());
                data.Add(weightings[i]);
            }
        }
        else
        {
            // Dimension is read from the wrapped object for each point. For example, Dimension 4
            // with points (1,2,3) and (4,5,6) gives 1,2,3,1,4,5,6,1, and any Dimension other than
            // 2 or 4 writes three values per point.
            data = points.SelectMany(p => Dimension == 2 ? p.ToPoint2D().ToArray()
                : Dimension == 4 ? p.ToArray().Append(1.0).ToArray() : p.ToArray()).ToList();
        }

        return _baseObject.SetControlPoints(data.ToArray());
    }
}
