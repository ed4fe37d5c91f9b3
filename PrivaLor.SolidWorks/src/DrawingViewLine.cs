/*
 * Holds the colour, line type, style, weight, layer and end points of one line, all fixed at
 * construction. The integer colour reference is turned into a Color once in the constructor.
 * GetLine builds a fresh Line3D from the two stored points on each call.
 */
namespace PrivaLor.SolidWorks;

public class DrawingViewLine
{
    internal DrawingViewLine(
        int colourRef,
        swLineTypes_e lineType,
        swLineStyles_e lineStyle,
        swLineWeights_e lineWidth,
        int layerId,
        int layerOverride,
        Point3D startPoint,
        Point3D endPoint)
    {
        LineType = lineType;
        LineStyle = lineStyle;
        LineWidth = lineWidth;
        LayerId = layerId;
        LayerOverride = layerOverride;
        StartPoint = startPoint;
        EndPoint = endPoint;

        Colour = ColorExtension.FromColorRef(colourRef);
    }

    public Color Colour { get; }

    public swLineTypes_e LineType { get; }

    public swLineStyles_e LineStyle { get; }

    public swLineWeights_e LineWidth { get; }

    public int LayerId { get; }

    public int LayerOverride { get; }

    public Point3D StartPoint { get; }

    public Point3D EndPoint { get; }

    public Line3D GetLine()
    {
        return new Line3D(StartPoint, EndPoint);
    }
}
