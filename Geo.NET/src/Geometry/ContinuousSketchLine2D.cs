/*
 * Keeps an ordered chain of 2D sketch elements, each ending where the next begins, and answers
 * length, point, segment, intersection and bounding-box queries by walking that chain and asking
 * each element in turn. The constructors check every joint of the chain. AddSketchElement checks
 * only the one new joint, and RemoveSketchElement drops only an end element, so the chain stays
 * connected. A position along the line is a running length: GetLengthAlongElement adds the lengths
 * of the elements before the one holding a point, and GetPointAtLengthAlongElement maps a length
 * back to a point. GetSegment uses both of these together with Invert to cut out a piece in either
 * direction. Rotate, Move, Scale, Invert and Transform return new lines instead of changing this
 * one, and bounding boxes are measured on a sampled PolyLine2D.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Shapes;
using Geo.NET.Units;
using static System.Math;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// Defines a continuous sketch line in 2D. The line must have at least one sketch element. The sketch elements must form
    /// a continuous line where the end point of one sketch element is the start point of the next sketch element.
    /// A ContinuousSketchLine2D can be converted to a PolyLine2D.
    /// </summary>
    [DataContract]
    [KnownType(typeof(Line2D))]
    [KnownType(typeof(Arc2D))]
    public class ContinuousSketchLine2D :
        IElement2D<ContinuousSketchLine2D, ContinuousSketchLine3D>,
        IContinuousSketchElement2D,
        IIntersectionWith2D,
        ISketchElementWithLength2D,
        IBoundingBox2D
    {
        #region Constructors

        /// <summary>Only for serialization</summary>
        private ContinuousSketchLine2D() { }

        /// <summary>
        /// Constructs a ContinuousSketchLine2D from an enumerable collection of IContinuousSketchElement2D.
        /// The collection of sketch elements must have at least one sketch element, and the sketch elements must form a continuous line where the end point of one sketch element is the start point of the next sketch element.
        /// </summary>
        /// <param name="elements">The collection of IContinuousSketchElement2D</param>
        [JsonConstructor]
        public ContinuousSketchLine2D(IEnumerable<IContinuousSketchElement2D> elements) : this(elements.ToArray()) { }
        /// <summary>
        /// Constructs a ContinuousSketchLine2D from an array of IContinuousSketchElement2D.
        /// The collection of sketch elements must have at least one sketch element, and the sketch elements must form a continuous line where the end point of one sketch element is the start point of the next sketch element.
        /// </summary>
        /// <param name="elements">The array of IContinuousSketchElement2D</param>
        public ContinuousSketchLine2D(params IContinuousSketchElement2D[] elements)
        {
            // The null check has to come first, because the Count call below would otherwise fail
            // on a null array.
            if (elements is null) throw new ArgumentNullException(nameof(elements));

            // An empty array is rejected so that the First and Last calls in StartPoint and
            // EndPoint have an element to read.
            if (elements.Count() < 1)
                throw new ArgumentException("A continuous sketch line must have at least one sketch element", nameof(elements));

            // Each neighbouring pair is compared once. With three elements, i takes the values 0
            // and 1, so the end of element 0 is checked against the start of element 1, and the
            // end of element 1 against the start of element 2. A single element runs no iterations
            // and is always accepted.
            for (int i = 0; i < elements.Count() - 1; i++)
            {
                if (!elements[i].EndPoint.Is(elements[i + 1].StartPoint))
                    throw new ArgumentException("Sketch elements do not form a continuous line", nameof(elements));
            }

            // The elements are copied into a new list, so later AddSketchElement and
            // RemoveSketchElement calls change this line's list and not the caller's array.
            _sketchElements = elements.ToList();
        }

        #endregion Constructors

        #region -= Properties =-

        /// <summary>
        /// The serialized name matches the JsonPropertyName on Elements, so both serializers write
        /// the chain under the same name. This list is the only storage of the line, and only
        /// AddSketchElement and RemoveSketchElement change it.
        /// </summary>
        [DataMember(Name = "SketchElements")]
        private readonly List<IContinuousSketchElement2D> _sketchElements = new List<IContinuousSketchElement2D>();

        [JsonPropertyName("SketchElements")]
        public IEnumerable<IContinuousSketchElement2D> Elements
        {
            // The iterator yields the live list one item at a time, so callers cannot cast it back
            // to a List and edit it. Adding or removing elements while it is being enumerated
            // makes the List enumerator throw.
            get { foreach (var element in _sketchElements) yield return element; }
        }

        [JsonIgnore]
        public int ElementCount => _sketchElements.Count;

        /// <summary>
        /// The first point of the first sketch element
        /// </summary>
        [JsonIgnore]
        public Point2D StartPoint => _sketchElements.First().StartPoint;
        /// <summary>
        /// The last point of the last sketch element
        /// </summary>
        [JsonIgnore]
        public Point2D EndPoint => _sketchElements.Last().EndPoint;

        /// <summary>
        /// The sum of the lengths of all the sketch elements
        /// </summary>
        [JsonIgnore]
        public double Length => _sketchElements.Sum(e => e.Length);

        /// <summary>
        /// Gets the mid point of the continuous sketch line (fraction of 0.5).
        /// </summary>
        /// <returns>The mid point of the continuous sketch line.</returns>
        public Point2D MidPoint() => GetPointAtFractionAlongElement(fraction: 0.5);

        #endregion Properties

        #region -= Retrieve (and remove) sketch line/elements =-

        /// <summary>
        /// Returns a segment (ContinuousSketchLine2D) of the continuous sketch line.
        /// </summary>
        /// <param name="startPoint">The start point of the segment</param>
        /// <param name="endPoint">The end point of the segment</param>
        public ContinuousSketchLine2D GetSegment(Point2D startPoint, Point2D endPoint, double tolerance = 1e-5)
        {
            // Both points must lie on the line within the tolerance. The lengths found for them
            // decide the direction of the walk and are used to snap the points.
            if (!GetLengthAlongElement(startPoint, out double startLength, tolerance))
                throw new ArgumentException("The start point must be along the continuous sketch line", nameof(startPoint));
            if (!GetLengthAlongElement(endPoint, out double endLength, tolerance))
                throw new ArgumentException("The end point must be along the continuous sketch line", nameof(endPoint));

            // Get exact start and end points
            startPoint = GetPointAtLengthAlongElement(startLength);
            endPoint = GetPointAtLengthAlongElement(endLength);

            ContinuousSketchLine2D sketchLine = this;
            if (endLength < startLength) sketchLine = sketchLine.Invert();

            // The flag turns on once the element holding startPoint has been cut. From then on,
            // whole elements are copied until the element holding endPoint is reached.
            bool saveSketchElement = false;
            List<IContinuousSketchElement2D> segmentElements = [];
            // Now to find the new sketch elements
            foreach (var sketchElement in sketchLine._sketchElements)
            {

                // A start point sitting exactly on the end of an element is skipped there, unless
                // that element is the last one. The following element then takes the point as its
                // own start, which avoids cutting a zero-length piece.
                if (!saveSketchElement && sketchElement.IsPointOnElement(startPoint))
                {
                    if (sketchElement.EndPoint.Is(sketchLine.EndPoint) || !sketchElement.EndPoint.Is(startPoint))
                    {
                        // When both points lie on the same element, one cut of that element is the
                        // whole result.
                        if (sketchElement.IsPointOnElement(endPoint, 1e-5))
                        {
                            var newSketchElement = sketchElement.GetSegment(startPoint, endPoint, 1e-5);
                            segmentElements.Add(newSketchElement);
                            break;
                        }
                        else
                        {
                            // The element is cut from startPoint to its own end. The continue
                            // keeps the end-point test below from running on this same element.
                            var newSketchElement = sketchElement.GetSegment(startPoint, sketchElement.EndPoint, 1e-5);
                            segmentElements.Add(newSketchElement);
                            saveSketchElement = true;
                            continue;
                        }
                    }
                }

                // The first later element that holds endPoint is cut from its own start to
                // endPoint. When endPoint sits on a joint, the earlier element is matched and kept
                // whole.
                if (saveSketchElement && sketchElement.IsPointOnElement(endPoint))
                {
                    var newSketchElement = sketchElement.GetSegment(sketchElement.StartPoint, endPoint, 1e-5);
                    segmentElements.Add(newSketchElement);
                    break;
                }

                // Elements lying strictly between the start piece and the end piece are added as
                // the same instances, without copying.
                if (saveSketchElement)
                    segmentElements.Add(sketchElement);
            }

            // This throws when no element took the start point, so no piece was produced.
            if (!segmentElements.Any())
                throw new ArgumentException("Unexpected error!");

            // The new line runs the constructor's continuity check again on the pieces.
            return new ContinuousSketchLine2D(segmentElements);
        }
        /// <summary>
        /// Gets a portion (a segment) of the sketch line (a ContinuousSketchLine2D) from a start point with a given length
        /// </summary>
        /// <param name="startPoint">The start point</param>
        /// <param name="length">The length of the required sketch line</param>
        public ContinuousSketchLine2D GetSegment(Point2D startPoint, double length)
        {
            // The start point is validated here, and its length is found with a fixed tolerance of
            // 1E-5.
            if (!GetLengthAlongElement(startPoint, out double startLength, tolerance: 1.0E-5))
                throw new ArgumentException("The start point must be along the continuous sketch line", nameof(startPoint));

            var endPoint = GetPointAtLengthAlongElement(startLength + length);
            return GetSegment(startPoint, endPoint, 1.0E-5);
        }
        /// <summary>
        /// Gets a portion (a segment) of the sketch line (a ContinuousSketchLine2D) from the start or end of the continuous sketch line with a given length.
        /// </summary>
        /// <param name="length">The length of the required segment</param>
        /// <param name="fromStart">True if from start, false if from end</param>
        public ContinuousSketchLine2D GetSegment(double length, bool fromStart)
        {
            // A slack of 1E-5 on each side lets lengths that are only a rounding step past 0 or
            // past Length through.
            if (length < -1E-5 || length > Length + 1E-5) throw new ArgumentOutOfRangeException(nameof(length), "The specified length must be greater than or equal to 0 and less than or equal to the length");

            Point2D endPoint;
            if (fromStart)
            {
                // From the start, the segment runs from StartPoint to the point found at the given
                // length.
                endPoint = GetPointAtLengthAlongElement(length);
                return GetSegment(StartPoint, endPoint, 1E-5);
            }
            else
            {
                var sketchLinebackward = Invert();
                endPoint = sketchLinebackward.GetPointAtLengthAlongElement(length);
                return GetSegment(EndPoint, endPoint, 1E-5);
            }
        }
        /// <summary>
        /// This changes the line in place. The element is added only if it joins the current end,
        /// or the current start when atStart is true. Otherwise the method returns false and leaves
        /// the line unchanged.
        /// </summary>
        public bool AddSketchElement(IContinuousSketchElement2D sketchElement, bool atStart = false)
        {
            if (!atStart && !sketchElement.StartPoint.Is(EndPoint))
                return false;
            else if (atStart && !StartPoint.Is(sketchElement.EndPoint))
                return false;

            if (atStart) _sketchElements.Insert(0, sketchElement);
            else _sketchElements.Add(sketchElement);

            return true;
        }
        /// <summary>
        /// At least one element is kept. Removing only the first or the last element keeps the
        /// remaining chain connected.
        /// </summary>
        public void RemoveSketchElement(bool atStart = false)
        {
            if (_sketchElements.Count < 2)
                throw new InvalidOperationException("Cannot remove sketch element as this would leave the SketchLine2D object in an invalid state (less than 1 sketch element)");

            _sketchElements.RemoveAt(atStart ? 0 : _sketchElements.Count - 1);
        }
        #endregion Retrieve sketch line/elements

        #region Transformations

        /// <summary>
        /// Each element is rotated about the same centre, and the result passes through the
        /// constructor, which checks continuity again.
        /// </summary>
        public ContinuousSketchLine2D Rotate(Angle angle, Point2D rotationCenter = default(Point2D), RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            var rotatedElements = Elements.Select(e => (IContinuousSketchElement2D)e.Rotate(angle, rotationCenter, direction));
            return new ContinuousSketchLine2D(rotatedElements);
        }
        public ContinuousSketchLine2D Move(Vector2D vector)
        {
            var movedElements = Elements.Select(e => (IContinuousSketchElement2D)e.Move(vector));
            return new ContinuousSketchLine2D(movedElements);
        }
        public ContinuousSketchLine2D Scale(double scalar, Point2D scaleCenter = default)
        {
            var scaledElements = Elements.Select(e => (IContinuousSketchElement2D)e.Scale(scalar, scaleCenter));
            return new ContinuousSketchLine2D(scaledElements);
        }
        public ContinuousSketchLine3D GetOnPlane(Plane plane)
        {
            var elements = Elements.Select(e => (IContinuousSketchElement3D)e.GetOnPlane(plane));
            return new ContinuousSketchLine3D(elements);
        }
        /// <summary>
        /// Each element is inverted and the order is reversed, so the old end becomes the new
        /// start. For example, A from p0 to p1 and B from p1 to p2 become inverted B from p2 to p1,
        /// then inverted A from p1 to p0.
        /// </summary>
        public ContinuousSketchLine2D Invert()
        {
            var invertedElements = Elements.Select(e => e.Invert()).Reverse();
            return new ContinuousSketchLine2D(invertedElements);
        }
        public ContinuousSketchLine2D Transform(CoordinateSystem2D coordinateSystem)
        {
            // This reads the private list directly, while the other transformations go through
            // Elements. The result is the same sequence.
            var transformedElements = _sketchElements.Select(e => e.Transform(coordinateSystem));
            return new ContinuousSketchLine2D(transformedElements);
        }
        #endregion Transformations

        #region ToPolyLine

        /// <summary>
        /// Converts the continuous sketch line to a PolyLine2D object. All arcs, lines and bezier curves will be converted into a set of points.
        /// The lengthBetweenPoint will define the distance between the points that are mapped along the arc, line and bezier curve.
        /// All the other sketch elements (i.e. PolyLine and Polygon) will be added to the PolyLine2D as is.
        /// </summary>
        /// <param name="lengthBetweenPoints">The length between points that are mapped along the arc, line and bezier curve</param>
        /// <returns>The PolyLine2D object</returns>
        public PolyLine2D ToPolyLine2D(double lengthBetweenPoints)
        {
            // A spacing of zero or less would keep the sampling loop below from moving forward, so
            // it is rejected.
            if (lengthBetweenPoints <= 0) throw new ArgumentOutOfRangeException(nameof(lengthBetweenPoints), "Length between points must be greater than 0.");

            // The list starts with StartPoint. Each case then adds only the points after an
            // element's start, which relies on each element starting where the previous one ended.
            List<Point2D> points = [StartPoint];

            foreach (var element in _sketchElements)
            {
                switch (element)
                {
                    // A straight line needs no sampling, only its end point, and that is skipped
                    // if it equals the last point added.
                    case Line2D line:
                        if (!element.EndPoint.Is(points.Last())) points.Add(element.EndPoint);
                        break;
                    // The first vertex is skipped because it is the end point of the previous
                    // element.
                    case PolyLine2D polyLine:
                        points.AddRange(polyLine.Vertices.Skip(1));
                        break;
                    case Polygon2D polygon:
                        points.AddRange(polygon.Vertices.Skip(1));
                        break;
                    default:
                        // Every other element is sampled at fixed steps along its length.
                        if (!element.StartPoint.Is(points.Last()))
                            points.Add(element.StartPoint);
                        double length = 0;
                        // For an element 2.5 long with a spacing of 1, points are added at 1, 2
                        // and then 2.5. The last step is clamped to the element's length, so the
                        // end point is reached exactly.
                        while (length < element.Length)
                        {
                            length += lengthBetweenPoints;
                            if (length > element.Length) length = element.Length;
                            points.Add(element.GetPointAtLengthAlongElement(length));
                        }
                        // This covers a zero-length element, where the loop never runs, so its end
                        // point is added here unless it equals the last point.
                        if (!element.EndPoint.Is(points.Last())) points.Add(element.EndPoint);
                        break;
                }
            }

            return new PolyLine2D(points);
        }

        #endregion ToPolyLine

        #region Bounding boxes

        /// <summary>
        /// The interface versions sample curves with a spacing of 1.0, in the line's own units.
        /// </summary>
        Rectangle2D IBoundingBox2D.AxisAlignedBoundingBox() => AxisAlignedBoundingBox(1.0);
        Rectangle2D IBoundingBox2D.OrientatedBoundingBox() => OrientatedBoundingBox(1.0);
        bool IBoundingBox2D.CanFitWithinRectangle(Rectangle2D maxRectangle) => CanFitWithinRectangle(1.0, maxRectangle);
        bool IBoundingBox2D.CanFitWithinRectangle(Rectangle2D maxRectangle, out Rectangle2D orientatedBoundingBox) => CanFitWithinRectangle(1.0, maxRectangle, out orientatedBoundingBox);

        /// <summary>
        /// The boxes are taken from the sampled polyline, so for curved elements their accuracy
        /// depends on lengthBetweenPoints.
        /// </summary>
        public Rectangle2D AxisAlignedBoundingBox(double lengthBetweenPoints) => ToPolyLine2D(lengthBetweenPoints).AxisAlignedBoundingBox();
        public Rectangle2D OrientatedBoundingBox(double lengthBetweenPoints) => ToPolyLine2D(lengthBetweenPoints).OrientatedBoundingBox();
        public bool CanFitWithinRectangle(double lengthBetweenPoints, Rectangle2D maxRectangle) => ToPolyLine2D(lengthBetweenPoints).CanFitWithinRectangle(maxRectangle);
        public bool CanFitWithinRectangle(double lengthBetweenPoints, Rectangle2D maxRectangle, out Rectangle2D orientatedBoundingBox) => ToPolyLine2D(lengthBetweenPoints).CanFitWithinRectangle(maxRectangle, out orientatedBoundingBox);
        #endregion Bounding boxes

        #region Explicit IElement2D implementations
        /// <summary>
        /// These explicit interface members forward to the public methods, which return the
        /// concrete type.
        /// </summary>
        ISketchElement2D ISketchElement2D.Rotate(Angle angle, Point2D rotationCenter, RotationDirectionE direction) => Rotate(angle, rotationCenter, direction);
        ISketchElement2D ISketchElement2D.Move(Vector2D vector) => Move(vector);
        ISketchElement2D ISketchElement2D.Scale(double scalar, Point2D scaleCenter) => Scale(scalar, scaleCenter);
        ISketchElement3D ISketchElement2D.GetOnPlane(Plane plane) => GetOnPlane(plane);
        #endregion Explicit IElement2D implementations

        /// <summary>
        /// The vertices of all elements are joined in order. Shared joint points are dropped by
        /// Distinct, which uses Point2D's own equality.
        /// </summary>
        public List<Point2D> GetVertices() => _sketchElements.SelectMany(e => e.GetVertices()).Distinct().ToList();
        ISketchElement2D ISketchElement2D.Transform(CoordinateSystem2D coordinateSystem) => Transform(coordinateSystem);
        /// <summary>
        /// The vector comes from the first element holding the point, so at a joint it is taken
        /// from the earlier element.
        /// </summary>
        public Vector2D VectorAtPoint(Point2D point)
        {
            if (!IsPointOnElement(point, out var elementAtPoint, 1E-5))
                throw new ArgumentException("The point is not on the element", nameof(point));
            return elementAtPoint.VectorAtPoint(point);
        }

        /// <summary>
        /// Elements are tested in order and the first match wins, so a point on a joint reports the
        /// earlier element.
        /// </summary>
        public bool IsPointOnElement(Point2D point, out IContinuousSketchElement2D elementAtPoint, double tolerance = 1e-5)
        {
            foreach (var element in Elements)
            {
                if (element.IsPointOnElement(point, tolerance))
                {
                    elementAtPoint = element;
                    return true;
                }
            }

            elementAtPoint = null;
            return false;
        }
        public bool IsPointOnElement(Point2D point, double tolerance = 1e-5) => IsPointOnElement(point, out var _, tolerance);
        /// <summary>
        /// Fractions below 0 or above 1 are clamped to the ends by GetPointAtLengthAlongElement.
        /// </summary>
        public Point2D GetPointAtFractionAlongElement(double fraction) => GetPointAtLengthAlongElement(fraction * Length);
        public Point2D GetPointAtLengthAlongElement(double lengthAlongSketchLine)
        {
            // Lengths at or beyond the total length return EndPoint, and lengths at or below zero
            // return StartPoint, so the loop only ever sees lengths strictly inside the line.
            if (lengthAlongSketchLine >= Length)
                return EndPoint;
            else if (lengthAlongSketchLine <= 0.0)
                return StartPoint;

            double totalLength = 0;
            foreach (var element in Elements)
            {
                var endLength = totalLength + element.Length;

                // Each element covers the half-open range from totalLength up to, but not
                // including, endLength. With elements 3 and 5 long, a length of 4 falls in [3, 8)
                // and becomes 1 along the second element. A length of exactly 3 also maps to the
                // second element, at 0 along it.
                if (totalLength <= lengthAlongSketchLine && endLength > lengthAlongSketchLine)
                {
                    // This is the sketch element this point is on
                    var lengthAlongSketch = lengthAlongSketchLine - totalLength;
                    return element.GetPointAtLengthAlongElement(lengthAlongSketch);
                }
                else
                {
                    totalLength = endLength;
                }
            }

            // If this is reached there was an error
            throw new Exception("An unknown error occurred");
        }
        /// <summary>
        /// Gets the distance along the continuous sketch line to the given point
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public bool GetLengthAlongElement(Point2D point, out double lengthAlongElement, double tolerance = 1.0E-5)
        {
            lengthAlongElement = 0;

            // If the point lies within 1E-5 of the line, the tolerance is narrowed to 1E-5. This
            // keeps a wide caller tolerance from matching an earlier element first. The wider
            // tolerance is used only when the tight test fails.
            if (IsPointOnElement(point, 1.0E-5))
                tolerance = 1.0E-5;
            else if (!IsPointOnElement(point, tolerance))
                return false;

            double totalLength = 0;
            foreach (var element in Elements)
            {
                // The lengths of all elements before the first one holding the point are added up,
                // then the distance into that element. For elements 3 and 5 long, a point 2 along
                // the second element gives 3 + 2 = 5.
                if (element.IsPointOnElement(point, tolerance))
                {
                    // Found the sketch element this point is on
                    if (!element.GetLengthAlongElement(point, out double currentLength, tolerance))
                        throw new ArgumentException("Unknown error");
                    totalLength += currentLength;

                    lengthAlongElement = totalLength;
                    return true;
                }
                totalLength += element.Length;
            }

            // If this is reached there was an unknown error
            throw new Exception("Unknown error");
        }
        public bool GetFractionAlongElement(Point2D point, out double fraction, double tolerance = 1.0E-5)
        {
            fraction = 0;
            if (!GetLengthAlongElement(point, out double length, tolerance))
                return false;
            fraction = length / Length;
            return true;
        }
        /// <summary>
        /// This variant throws instead of returning false when the point is off the line.
        /// </summary>
        public double GetLengthAlongElement(Point2D point, double tolerance = 1.0E-5)
        {
            if (!GetLengthAlongElement(point, out double length, tolerance))
                throw new ArgumentException("The point is not on the element");

            return length;
        }
        public double GetFractionAlongElement(Point2D point, double tolerance = 1.0E-5)
        {
            if (!GetFractionAlongElement(point, out double fraction, tolerance))
                throw new ArgumentException("The point is not on the element");
            return fraction;
        }

        IContinuousSketchElement2D IContinuousSketchElement2D.Invert() => Invert();
        IContinuousSketchElement2D IContinuousSketchElement2D.Transform(CoordinateSystem2D coordinateSystem) => Transform(coordinateSystem);
        IContinuousSketchElement2D ISketchElementWithLength2D.GetSegment(Point2D startPoint, Point2D endPoint, double tolerance) => GetSegment(startPoint, endPoint, tolerance);
        IContinuousSketchElement2D IContinuousSketchElement2D.GetSegment(Point2D startPoint, double length) => GetSegment(startPoint, length);
        IContinuousSketchElement2D IContinuousSketchElement2D.GetSegment(double length, bool fromStart) => GetSegment(length, fromStart);

        #region IIntersectionWith2D

        /// <summary>
        /// The shared worker stops at the first element that yields a point, which is enough to
        /// answer whether there is an intersection.
        /// </summary>
        public bool HasIntersectionWith(Line2D line, bool infinite, double tolerance = 1.0E-5) => IntersectionWith(line, infinite, out _, tolerance, returnOnFirstIntersection: true);
        public bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1.0E-5) => IntersectionWith(line, infinite, out intersectionPoints, tolerance, false);
        /// <summary>
        /// New points within tolerance of one already found are skipped, so a crossing at a joint
        /// between two elements is listed once.
        /// </summary>
        private bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance, bool returnOnFirstIntersection)
        {
            intersectionPoints = [];
            foreach (var sketchElement in Elements)
            {
                if (sketchElement.IntersectionWith(line, infinite, out var elementIntersectionPoints, tolerance))
                {
                    foreach (var intersectionPoint in elementIntersectionPoints)
                        if (!intersectionPoints.Any(ip => ip.Is(intersectionPoint, tolerance)))
                            intersectionPoints.Add(intersectionPoint);

                    if (returnOnFirstIntersection && intersectionPoints.Any()) return true;
                }
            }

            return intersectionPoints.Any();
        }
        /// <summary>
        /// Unlike the Line2D version, the points from each element are added without removing
        /// duplicates.
        /// </summary>
        public bool IntersectionWith(Arc2D arc, out List<Point2D> intersectionPoints, double tolerance = 1.0E-5)
        {
            intersectionPoints = [];
            foreach (var sketchElement in Elements)
            {
                if (sketchElement.IntersectionWith(arc, out var elementIntersectionPoints, tolerance))
                    intersectionPoints.AddRange(elementIntersectionPoints);
            }

            return intersectionPoints.Any();
        }
        public bool IntersectionWith(Circle2D circle, out List<Point2D> intersectionPoints, double tolerance = 1.0E-5)
        {
            intersectionPoints = [];
            foreach (var sketchElement in Elements)
            {
                if (sketchElement.IntersectionWith(circle, out var elementIntersectionPoints, tolerance))
                    intersectionPoints.AddRange(elementIntersectionPoints);
            }

            return intersectionPoints.Any();
        }
        /// <summary>
        /// The polygon's own routine against this sketch line does the work.
        /// </summary>
        public bool IntersectionWith(Polygon2D polygon, out List<Point2D> intersectionPoints, double tolerance = 1.0E-5) => polygon.IntersectionWith(this, out intersectionPoints, tolerance);
        public bool IntersectionWith(PolyLine2D polyLine, out List<Point2D> intersectionPoints, double tolerance = 1.0E-5) => polyLine.IntersectionWith(this, out intersectionPoints, tolerance);
        public bool IntersectionWith(ContinuousSketchLine2D continuousSketchLine, out List<Point2D> intersectionPoints, double tolerance = 1.0E-5)
        {
            intersectionPoints = [];
            foreach (var sketchElement in Elements)
            {
                // Each of this line's elements is tested against the whole other line, and the
                // points are collected without removing duplicates.
                if (sketchElement.IntersectionWith(continuousSketchLine, out var elementIntersectionPoints, tolerance))
                    intersectionPoints.AddRange(elementIntersectionPoints);
            }

            return intersectionPoints.Any();
        }
        public bool IntersectionWith(Rectangle2D rectangle, out List<Point2D> intersectionPoints, double tolerance = 1.0E-5) => rectangle.IntersectionWith(this, out intersectionPoints, tolerance);
        #endregion IIntersectionWith2D

        /// <summary>
        /// Each element gives its own closest point, and the nearest of those to the input point is
        /// returned.
        /// </summary>
        public Point2D ClosestPointOnElement(Point2D point)
        {
            var points = Elements.Select(e => e.ClosestPointOnElement(point)).ToArray();
            return point.ClosestPoint(points);
        }

        /// <summary>
        /// This lets a sequence of a more specific element type be passed in, by casting each item
        /// to IContinuousSketchElement2D.
        /// </summary>
        public static ContinuousSketchLine2D FromElements<T>(IEnumerable<T> sketchElements) where T : IContinuousSketchElement2D => new(sketchElements.Cast<IContinuousSketchElement2D>());

        #region -= equality and operatore =-

        bool IEquatable<IElement>.Equals(IElement other) => other is ContinuousSketchLine2D line && Equals(line);
        /// <summary>
        /// Equality uses zero tolerance, so the element-by-element comparison must match exactly.
        /// </summary>
        public bool Equals(ContinuousSketchLine2D other) => Is(other, tolerance: 0.0);
        bool IElement.Is(IElement other, double tolerance)
            => other is ContinuousSketchLine2D element && Is(element, tolerance);

        bool IContinuousSketchElement2D.Is(IContinuousSketchElement2D other, bool matchInverse, double tolerance)
        {
            return other is ContinuousSketchLine2D otherLine
                && Is(otherLine, matchInverse, tolerance);
        }

        /// <summary>
        /// Elements are compared pairwise in order. The same path split into different elements, or
        /// traversed in reverse, does not match.
        /// </summary>
        public bool Is(ContinuousSketchLine2D other, double tolerance = 1.0E-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");

            if (other == null)
                return false;

            if (_sketchElements.Count != other._sketchElements.Count)
                return false;

            for (int i = 0; i < _sketchElements.Count; i++)
            {
                if (!_sketchElements[i].Is(other._sketchElements[i], tolerance))
                    return false;
            }

            return true;
        }
        /// <summary>
        /// When matchInverse is true, an inverted copy is also compared, so a line traversed in the
        /// opposite direction counts as a match.
        /// </summary>
        public bool Is(ContinuousSketchLine2D other, bool matchInverse, double tolerance = 1.0E-5)
        {
            if (Is(other, tolerance) == false)
            {
                if (!matchInverse)
                    return false;
                return Invert().Is(other, tolerance);
            }
            return true;
        }

        public override bool Equals(object obj) => obj is ContinuousSketchLine2D line && Equals(line);
        /// <summary>
        /// Element hashes are combined in order with the factors 17 and 23. The unchecked block
        /// lets the multiplication wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 17;
                foreach (var sketchElement in _sketchElements)
                    hashCode = hashCode * 23 + sketchElement.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Two nulls are equal, and a null left side is unequal to anything else. A null right side
        /// reaches Equals, which returns false for it.
        /// </summary>
        public static bool operator ==(ContinuousSketchLine2D firstContinuousSketchLine, ContinuousSketchLine2D secondContinuousSketchLine)
        {
            if (ReferenceEquals(firstContinuousSketchLine, null) && ReferenceEquals(secondContinuousSketchLine, null)) return true;
            if (ReferenceEquals(firstContinuousSketchLine, null)) return false;

            return firstContinuousSketchLine.Equals(secondContinuousSketchLine);
        }
        public static bool operator !=(ContinuousSketchLine2D firstContinuousSketchLine, ContinuousSketchLine2D secondContinuousSketchLine) => !(firstContinuousSketchLine == secondContinuousSketchLine);

        /// <summary>
        /// Unary minus gives the inverted line, which runs the same path from end to start.
        /// </summary>
        public static ContinuousSketchLine2D operator -(ContinuousSketchLine2D continuousSketchLine) => continuousSketchLine.Invert();

        public static ContinuousSketchLine2D operator +(ContinuousSketchLine2D continuousSketchLine, Vector2D vector) => continuousSketchLine.Move(vector);
        public static ContinuousSketchLine2D operator -(ContinuousSketchLine2D continuousSketchLine, Vector2D vector) => continuousSketchLine.Move(-vector);

        public static ContinuousSketchLine2D operator *(double scalar, ContinuousSketchLine2D continuousSketchLine) => continuousSketchLine.Scale(scalar);
        public static ContinuousSketchLine2D operator *(ContinuousSketchLine2D continuousSketchLine, double scalar) => continuousSketchLine.Scale(scalar);
        /// <summary>
        /// Division is done as scaling by the reciprocal of the scalar, about the default scale
        /// centre.
        /// </summary>
        public static ContinuousSketchLine2D operator /(ContinuousSketchLine2D continuousSketchLine, double scalar) => continuousSketchLine.Scale(1.0 / scalar);
        #endregion equality and operatore
        /// <summary>
        /// Returns a string for this ContinuousSketchLine2D object with the number of sketch elements
        /// </summary>
        public override string ToString() => $"Element Count: {ElementCount}";
    }
}
