using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Shapes;
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// A 3D continuous sketch line. A continuous sketch line is a group of sketch elements where each element starts on the end point of the previous element.
    /// </summary>
    [DataContract]
    [KnownType(typeof(Line3D))]
    [KnownType(typeof(Arc3D))]
    [KnownType(typeof(Helix))]
    public class ContinuousSketchLine3D : IElement3D<ContinuousSketchLine3D>, IContinuousSketchElement3D, IIntersectionWith3D, IBoundingBox3D
    {
        #region Fields

        /// <summary>
        /// The element list is the only state; equality, hashing and every query derive from it.
        /// The data-contract name matches the JSON property name below, so both formats use
        /// "SketchElements".
        /// </summary>
        [DataMember(Name = "SketchElements")]
        private readonly List<IContinuousSketchElement3D> _sketchElements = new List<IContinuousSketchElement3D>();

        #endregion Fields

        #region Constructor

        /// <summary>
        /// This constructor leaves the element list empty; the public constructors always hold at
        /// least one element.
        /// </summary>
        private ContinuousSketchLine3D()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="elements">The continuous sketch elements that make up the continuous sketch line</param>
        [JsonConstructor]
        public ContinuousSketchLine3D(IEnumerable<IContinuousSketchElement3D> elements) : this(elements.ToArray())
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="elements">The continuous sketch elements that make up the continuous sketch line</param>
        /// <exception cref="ArgumentNullException">Thrown if the elements are null</exception>
        /// <exception cref="ArgumentException">Thrown if there are less than 1 sketch element or if the elements do not form a continuous line</exception>
        public ContinuousSketchLine3D(params IContinuousSketchElement3D[] elements)
        {
            // The IEnumerable overload calls ToArray first, so a null sequence passed through it
            // fails there rather than here.
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            if (elements.Length < 1)
            {
                throw new ArgumentException("A continuous sketch line must have at least one sketch element", nameof(elements));
            }

            //Check that each element ends on the start point of the next element so that they form a continuous line
            for (int i = 0; i < elements.Count() - 1; i++)
            {
                // Joins are compared with a fixed 0.001, not Constants.PointTolerance. Only
                // consecutive pairs are checked, so a single element always passes.
                if (!elements[i].EndPoint.Is(elements[i + 1].StartPoint, 0.001))
                {
                    throw new ArgumentException("Sketch elements do not form a continuous line", nameof(elements));
                }
            }

            // The elements are copied into a new list, so later changes to the caller's array do
            // not reach this line.
            _sketchElements = elements.ToList();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The sketch elements that make up the continuous sketch line
        /// </summary>
        [JsonPropertyName("SketchElements")]
        public IEnumerable<IContinuousSketchElement3D> Elements
        {
            // Elements are yielded one by one, so callers cannot get at the list itself. Adding or
            // removing an element during enumeration makes the list enumerator throw.
            get
            {
                foreach (IContinuousSketchElement3D element in _sketchElements)
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// The number of sketch elements that make up the continuous sketch line
        /// </summary>
        [JsonIgnore]
        public int ElementCount => _sketchElements.Count;

        /// <summary>
        /// The first point of the sketch line
        /// </summary>
        [JsonIgnore]
        public Point3D StartPoint => _sketchElements.First().StartPoint;

        /// <summary>
        /// The last point of the sketch line
        /// </summary>
        [JsonIgnore]
        public Point3D EndPoint => _sketchElements.Last().EndPoint;

        /// <summary>
        /// Gets the total length of the continuous sketch line
        /// </summary>
        [JsonIgnore]
        public double Length => _sketchElements.Sum(e => e.Length);

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the point at the middle of the <see cref="ContinuousSketchLine3D"/>
        /// </summary>
        /// <returns>The point at the middle of the <see cref="ContinuousSketchLine3D"/></returns>
        public Point3D MidPoint()
        {
            // The midpoint is taken by length, not by element count. For example, with elements of
            // length 2 and 6, it lies at length 4, which is 2 into the second element.
            return GetPointAtFractionAlongElement(0.5);
        }

        /// <summary>
        /// Method to get the segment of the continuous sketch line based at the start point specified and ended at the end point specified
        /// </summary>
        /// <param name="startPoint">Start point of the segment</param>
        /// <param name="endPoint">End point of the segment</param>
        /// <param name="tolerance">The tolerance to use when determining if the start and end points are on the continuous sketch line</param>
        /// <returns>The segment of the continuous sketch line based at the start point specified and ended at the end point specified</returns>
        /// <exception cref="ArgumentException">Thrown if the start or end point is not along the continuous sketch line</exception>
        public ContinuousSketchLine3D GetSegment(Point3D startPoint, Point3D endPoint, double tolerance = Constants.PointTolerance)
        {
            if (!GetLengthAlongElement(startPoint, out var startLength, tolerance))
            {
                throw new ArgumentException("The start point must be along the continuous sketch line", nameof(startPoint));
            }

            if (!GetLengthAlongElement(endPoint, out var endLength, tolerance))
            {
                throw new ArgumentException("The end point must be along the continuous sketch line", nameof(endPoint));
            }

            // The points are re-derived from their lengths so that points accepted only within a
            // looser tolerance sit exactly on the line. The element search below uses the stricter
            // Constants.PointTolerance.
            startPoint = GetPointAtLengthAlongElement(startLength);
            endPoint = GetPointAtLengthAlongElement(endLength);

            ContinuousSketchLine3D sketchLine = this;
            // When the end comes before the start, the walk runs over the inverted line so it can
            // always go forwards. The returned segment then runs from startPoint to endPoint,
            // against this line's direction.
            if (endLength < startLength)
            {
                sketchLine = sketchLine.Invert();
            }

            bool startFound = false;

            List<IContinuousSketchElement3D> segmentElements = new List<IContinuousSketchElement3D>();

            foreach (IContinuousSketchElement3D element in sketchLine._sketchElements)
            {
                //This logic figures out if the element is one of the elements that make up the segment of the sketch element we're trying to get
                //and if so, creates a sketch element of that element to create the segment
                if (!startFound && element.IsPointOnElement(startPoint, Constants.PointTolerance))
                {
                    // A start point on a shared join lies on both the element ending there and the
                    // next one. This skips the element that merely ends at the start point, so the
                    // segment begins on the following element. The exception is the last element:
                    // its end is the line's end, so a start there is still accepted.
                    if (element.EndPoint.Is(sketchLine.EndPoint, Constants.PointTolerance) || !element.EndPoint.Is(startPoint, Constants.PointTolerance))
                    {
                        // Both points on one element give a single-element segment.
                        if (element.IsPointOnElement(endPoint, Constants.PointTolerance))
                        {
                            //If the end point is also on this element, then create the segment and break out of the loop
                            IContinuousSketchElement3D sketchElement = element.GetSegment(startPoint, endPoint, Constants.PointTolerance);
                            segmentElements.Add(sketchElement);

                            break;
                        }
                        else
                        {
                            //If the end point is not on this element, then create the start segment of the segment using this element and keep looping until we hit the segment containing the end point
                            IContinuousSketchElement3D sketchElement = element.GetSegment(startPoint, element.EndPoint, Constants.PointTolerance);
                            segmentElements.Add(sketchElement);

                            startFound = true;
                            continue;
                        }
                    }
                }
                else if (startFound && element.IsPointOnElement(endPoint, Constants.PointTolerance))
                {
                    //If the element is on the end point then create the final segment and break
                    IContinuousSketchElement3D sketchElement = element.GetSegment(element.StartPoint, endPoint, Constants.PointTolerance);
                    segmentElements.Add(sketchElement);

                    break;
                }
                else if (startFound)
                {
                    //Otherwise if the start point has been found, but the element does not contain the end point, then we just add
                    //the element for now - we're between the start and end points
                    segmentElements.Add(element);
                }
            }

            //If there's no elements in the list, then something went wrong
            if (!segmentElements.Any())
            {
                // This is empty only when no element accepted the start point under
                // Constants.PointTolerance.
                throw new ArgumentException("Unexpected error!");
            }
            else
            {
                // Building a new line re-runs the continuity check on the trimmed pieces.
                return new ContinuousSketchLine3D(segmentElements);
            }
        }

        /// <summary>
        /// Method to get the segment of the continuous sketch line based at the start point specified and ended at the end of the continuous sketch line,
        /// continuing for the specified length
        /// </summary>
        /// <param name="startPoint">Start point of the segment</param>
        /// <param name="length">Total length of the sketch line from the start point</param>
        /// <returns>The segment of the continuous sketch line based at the start point specified and ended at the end point specified</returns>
        /// <exception cref="ArgumentException">Thrown if the start point is not along the continuous sketch line</exception>
        public ContinuousSketchLine3D GetSegment(Point3D startPoint, double length)
        {
            if (!GetLengthAlongElement(startPoint, out double lengthAlongSketchLine, Constants.PointTolerance))
            {
                throw new ArgumentException("The start point must be along the continuous sketch line", nameof(startPoint));
            }

            // A length past the end is clamped to EndPoint by GetPointAtLengthAlongElement. For
            // example, starting at 3 with length 10 on a line of length 8 gives the segment 3 to
            // 8. A negative length clamps at StartPoint and produces a segment running backwards.
            Point3D endPoint = GetPointAtLengthAlongElement(lengthAlongSketchLine + length);

            return GetSegment(startPoint, endPoint, Constants.PointTolerance);
        }

        /// <summary>
        /// Method to get the segment of the continuous sketch line starting either from the start of the continuous sketch line or from the end of the continuous sketch line, continuing for the specified length
        /// </summary>
        /// <param name="length">The length to continue the sketch line for</param>
        /// <param name="fromStart">The direction to get the segment from</param>
        /// <returns>The segment of the continuous sketch line based at the start point specified and ended at the end point specified</returns>
        public ContinuousSketchLine3D GetSegment(double length, bool fromStart)
        {
            // Overshoot within the tolerance is allowed; such values are clamped to StartPoint or
            // EndPoint by the lookup below.
            if (length < -Constants.PointTolerance || length > Length + Constants.PointTolerance)
            {
                throw new ArgumentOutOfRangeException(nameof(length), "The specified length must be greater than or equal to 0 and less than or equal to the length");
            }

            if (fromStart)
            {
                Point3D endPoint = GetPointAtLengthAlongElement(length);
                return GetSegment(StartPoint, endPoint, Constants.PointTolerance);
            }
            else
            {
                // Measuring on the inverted line finds the point that lies `length` back from
                // EndPoint. Because that point comes before EndPoint, GetSegment inverts the line.
                // For example, on a line of length 10 with length 3, the segment runs from 10 back
                // to 7, opposite to this line's direction.
                Point3D endPoint = Invert().GetPointAtLengthAlongElement(length);
                return GetSegment(EndPoint, endPoint, Constants.PointTolerance);
            }
        }

        /// <summary>
        /// Method to add a sketch element to the start or end of the continuous sketch line
        /// </summary>
        /// <param name="sketchElement">The sketch element to add</param>
        /// <param name="atStart">Pass in <see langword="true"/> to add the sketch element at the start, or to add it at the end</param>
        /// <returns>Returns <see langword="true"/> if the sketch element is added, <see langword="false"/> if the sketch element is not added because it does not continuously add to the sketch line</returns>
        public bool AddSketchElement(IContinuousSketchElement3D sketchElement, bool atStart = false)
        {
            //If we're adding to the end and the start point isn't on the end point, then it won't continuously connect so just return
            //If we're adding to the start and the end point isn't on the start point, then it won't continuously connect so just return
            if (!atStart && !sketchElement.StartPoint.Is(EndPoint, Constants.PointTolerance) ||
                    atStart && !StartPoint.Is(sketchElement.EndPoint, Constants.PointTolerance))
            {
                return false;
            }

            // This mutates the instance, unlike Move, Rotate, Scale and Invert, which return new
            // lines. Equals and GetHashCode results change with it.
            if (atStart)
            {
                _sketchElements.Insert(0, sketchElement);
            }
            else
            {
                _sketchElements.Add(sketchElement);
            }

            return true;
        }

        /// <summary>
        /// Method to remove a sketch element from the start or end of the continuous sketch line
        /// </summary>
        /// <param name="atStart">Pass in <see langword="true"/> to remove the sketch element from the start, <see langword="false"/> to remove it from the end</param>
        /// <exception cref="InvalidOperationException">Thrown if there are less than 2 sketch elements in the continuous sketch line, because removing an element would leave the sketch line in an invalid state</exception>
        public void RemoveSketchElement(bool atStart = false)
        {
            //Prevent zero sketch elements
            if (_sketchElements.Count < 2)
            {
                // At least one element must remain, because StartPoint and EndPoint use First()
                // and Last(). Removing only an end element leaves the inner joins untouched, so
                // continuity holds.
                throw new InvalidOperationException($"Cannot remove sketch element as this would leave the ContinuousSketchLine3D object in an invalid state (less than 1 sketch element)");
            }

            _sketchElements.RemoveAt(atStart ? 0 : _sketchElements.Count - 1);
        }

        /// <summary>
        /// Method to rotate the continuous sketch line.
        /// To change the plane to rotate on, also specify a new origin
        /// </summary>
        /// <param name="angle">The angle to rotate the continuous sketch line by</param>
        /// <param name="rotationAxis">The axis to rotate the continuous sketch line about</param>
        /// <param name="origin">The origin to rotate about</param>
        /// <param name="direction">The direction to rotate in</param>
        /// <returns>The rotated continuous sketch line</returns>
        public ContinuousSketchLine3D Rotate(Angle angle, Vector3D rotationAxis, Point3D origin = new Point3D(), RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            List<IContinuousSketchElement3D> sketchElements = new List<IContinuousSketchElement3D>();
            foreach (IContinuousSketchElement3D e in _sketchElements)
            {
                // Each rotated element must still be an IContinuousSketchElement3D, or the cast
                // throws InvalidCastException. The constructor below then re-checks the joins with
                // 0.001.
                sketchElements.Add((IContinuousSketchElement3D)e.Rotate(angle, rotationAxis, origin, direction));
            }

            return new ContinuousSketchLine3D(sketchElements);
        }

        /// <summary>
        /// Method to move the continuous sketch line
        /// </summary>
        /// <param name="vector">The vector to move the continuous sketch line by</param>
        /// <returns>The moved continuous sketch line</returns>
        public ContinuousSketchLine3D Move(Vector3D vector)
        {
            return new ContinuousSketchLine3D(Elements.Select(e => (IContinuousSketchElement3D)e.Move(vector)));
        }

        /// <summary>
        /// Method to scale the continuous sketch line
        /// </summary>
        /// <param name="scalar">The scalary to scale the continuous sketch line by</param>
        /// <returns>The scaled continuous sketch line</returns>
        public ContinuousSketchLine3D Scale(double scalar)
        {
            return new ContinuousSketchLine3D(Elements.Select(e => (IContinuousSketchElement3D)e.Scale(scalar)));
        }

        /// <summary>
        /// Method to invert the continuous sketch direction
        /// </summary>
        /// <returns>The inverted sketch line</returns>
        public ContinuousSketchLine3D Invert()
        {
            // Each element is inverted and the order reversed, so the joins still meet. For
            // example, [A p0→p1, B p1→p2] becomes [B' p2→p1, A' p1→p0].
            return new ContinuousSketchLine3D(Elements.Select(e => e.Invert()).Reverse());
        }

        /// <summary>
        /// Converts the continuous sketch line to a <see cref="PolyLine3D"/> with the length between the points specified.
        /// </summary>
        /// <param name="lengthBetweenPoints">The length between points - must be greater than 0</param>
        /// <returns>A <see cref="PolyLine3D"/>converted from the continuous sketch line, with the length between the points specified</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the length between points is not greater than 0</exception>
        public PolyLine3D ToPolyLine3D(double lengthBetweenPoints)
        {
            if (lengthBetweenPoints <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(lengthBetweenPoints), "Length between points must be greater than 0.");
            }

            List<Point3D> points = new List<Point3D>()
            {
                StartPoint
            };

            foreach (IContinuousSketchElement3D element in _sketchElements)
            {
                //Add straights as just their end points
                if (element is Line3D)
                {
                    // A straight adds only its end point, skipped when it coincides with the
                    // previous point (a zero-length line).
                    if (!element.EndPoint.Is(points.Last(), Constants.PointTolerance))
                    {
                        points.Add(element.EndPoint);
                    }
                }
                else if (element is PolyLine3D polyLine)
                {
                    //If an element is a polyline add the vertices of the polyline to the polyline
                    points.AddRange(polyLine.Vertices.Skip(1));
                }
                else if (element is Polygon3D polygon)
                {
                    //If an element is a polygon add the vertices of the polygon to the polyline
                    points.AddRange(polygon.Vertices.Skip(1));
                }
                else
                {
                    // Curved elements are sampled every lengthBetweenPoints from their own start.
                    // The spacing restarts at each element, so points near a join can be closer
                    // together. For example, an arc of length 2.5 with spacing 1 gives samples at
                    // 1, 2 and 2.5.
                    double length = 0;
                    while (length < element.Length)
                    {
                        length += lengthBetweenPoints;

                        //If the length is greater than the total length, then set it to the total length so we don't continue adding points past the total length
                        if (length > element.Length)
                        {
                            length = element.Length;
                        }

                        points.Add(element.GetPointAtLengthAlongElement(length));
                    }

                    // This adds the true end point when the last sample misses it beyond the
                    // tolerance.
                    if (!element.EndPoint.Is(points.Last(), Constants.PointTolerance))
                    {
                        points.Add(element.EndPoint);
                    }
                }
            }

            return new PolyLine3D(points);
        }

        /// <summary>
        /// Converts the continuous sketch line to a <see cref="PolyLine3D"/> with the tolerance specified.
        /// </summary>
        /// <param name="tolerance">The distance between the continuous sketch line and the points such that any single point would touch it</param>
        /// <returns>A <see cref="PolyLine3D"/> converted from the continuous sketch line, within the tolerance specified</returns>
        public PolyLine3D ToPolyLine3DWithinTolerance(double tolerance)
        {
            if (tolerance <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(tolerance), "Tolerance must be greater than 0");
            }

            List<Point3D> points = new List<Point3D>()
            {
                StartPoint
            };

            foreach (IContinuousSketchElement3D element in _sketchElements)
            {
                List<Point3D> pointsToAdd = element.ToPolyLine3DWithinTolerance(tolerance).Vertices.ToList();

                //If the last point of the current sketch line is the first point of the remaining continuous sketch line
                //then remove the first point as there'll be overlap
                if (points.Last().Is(pointsToAdd.First(), Constants.PointTolerance))
                {
                    // Each element's polyline starts on the previous element's end, so that shared
                    // vertex is dropped once.
                    pointsToAdd.RemoveAt(0);
                }

                points.AddRange(pointsToAdd);
            }

            return new PolyLine3D(points);
        }

        /// <summary>
        /// Converts the continuous sketch line to a <see cref="PolyLine2D"/> with the length between the points specified.
        /// </summary>
        /// <param name="lengthBetweenPoints">The length between points - must be greater than 0</param>
        /// <returns>A <see cref="PolyLine2D"/>converted from the continuous sketch line, with the length between the points specified</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the length between points is not greater than 0</exception>
        public PolyLine2D ToPolyLine2D(double lengthBetweenPoints)
        {
            if (lengthBetweenPoints <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(lengthBetweenPoints), "Length between points must be greater than 0.");
            }

            List<Point2D> points = new List<Point2D>()
            {
                StartPoint.ToPoint2D()
            };

            foreach (IContinuousSketchElement3D element in _sketchElements)
            {
                // An element whose 2D conversion throws contributes no points. The polyline then
                // runs straight from the previous points to the next element's points.
                try
                {
                    List<Point2D> pointsToAdd = element.ToPolyLine2D(lengthBetweenPoints).Vertices.ToList();

                    //If the last point of the current sketch line is the first point of the remaining continuous sketch line
                    //then remove the first point as there'll be overlap
                    if (pointsToAdd.First().Is(points.Last(), Constants.PointTolerance))
                    {
                        pointsToAdd.RemoveAt(0);
                    }

                    points.AddRange(pointsToAdd);
                }
                catch (Exception)
                {
                }
            }

            return new PolyLine2D(points).Simplify();
        }

        /// <summary>
        /// Method to get the 3D point at the length along the continuous sketch line
        /// </summary>
        /// <param name="lengthAlongSketchLine">The length to get the point</param>
        /// <param name="elementAtLengthAlongSketchLine">The element at the length</param>
        /// <returns>The 3D point at the length along the continuous sketch line</returns>
        public Point3D GetPointAtLengthAlongElement(double lengthAlongSketchLine, out IContinuousSketchElement3D elementAtLengthAlongSketchLine)
        {
            //If it's past the end point just return the last point on the sketch line
            if (lengthAlongSketchLine >= Length)
            {
                // This is checked before the lower bound, so on a line with zero total length
                // every request lands here and returns EndPoint with the last element.
                elementAtLengthAlongSketchLine = Elements.LastOrDefault();
                return EndPoint;
            }

            //If it's less than the start point just return the first point on the sketch line
            if (lengthAlongSketchLine <= 0)
            {
                elementAtLengthAlongSketchLine = Elements.FirstOrDefault();
                return StartPoint;
            }

            double currentStartLength = 0;

            foreach (IContinuousSketchElement3D element in Elements)
            {
                double currentEndLength = currentStartLength + element.Length;

                // The interval is half-open, so a length exactly on a join belongs to the
                // following element, at its own length 0. For example, with elements of length 2
                // and 3, the value 2.5 gives 0.5 along the second element. Zero-length elements
                // never match.
                if (currentStartLength <= lengthAlongSketchLine && currentEndLength > lengthAlongSketchLine)
                {
                    //Find the new length along the current sketch element
                    double lengthAlongSketchElement = lengthAlongSketchLine - currentStartLength;

                    elementAtLengthAlongSketchLine = element;
                    return element.GetPointAtLengthAlongElement(lengthAlongSketchElement);
                }
                else
                {
                    currentStartLength = currentEndLength;
                }
            }

            //This should never be hit
            throw new Exception("An unknown error occurred");
        }

        /// <summary>
        /// Method to get the 3D point at the fraction along the continuous sketch line
        /// </summary>
        /// <param name="fraction">The fraction, between 0 and 1, along the length of the sketch line</param>
        /// <param name="elementAtFractionAlongSketchLine">The element at the point</param>
        /// <returns>The 3D point at the fraction along the continuous sketch line</returns>
        public Point3D GetPointAtFractionAlongElement(double fraction, out IContinuousSketchElement3D elementAtFractionAlongSketchLine)
        {
            //Calculate the length and then call the GetPointAtLengthAlongElement method
            return GetPointAtLengthAlongElement(fraction * Length, out elementAtFractionAlongSketchLine);
        }

        /// <summary>
        /// Method to check if a <see cref="Point3D"/> is on the continuous sketch line
        /// </summary>
        /// <param name="point">The point to check</param>
        /// <param name="elementAtPoint">The element at the point</param>
        /// <param name="tolerance">The tolerance to use to check if the point is on the continuous sketch line</param>
        /// <returns>True if the point is on the continuous sketch line</returns>
        public bool IsPointOnElement(Point3D point, out IContinuousSketchElement3D elementAtPoint, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            // Elements are tested in order, so a point on a join reports the earlier element.
            foreach (IContinuousSketchElement3D element in Elements)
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

        /// <summary>
        /// Checks if the <see cref="ContinuousSketchLine3D"/> lies on the plane provided by the tolerance provided.
        /// </summary>
        /// <param name="plane">The plane</param>
        /// <param name="tolerance">The distance perpendicular to the plane the points that make up the sketch line can lie to still lie on the plane</param>
        /// <returns>Returns true if the <see cref="ContinuousSketchLine3D"/> lies on the provided plane perpendicular to the normal vector +/- the tolerance</returns>
        public bool IsOnPlane(Plane plane, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            return _sketchElements.All(e => e.IsOnPlane(plane, tolerance));
        }

        /// <summary>
        /// Method to transform the continuous sketch line to another coordinate system
        /// </summary>
        /// <param name="coordinateSystem">The <see cref="CoordinateSystem3D"/> to transform to</param>
        /// <returns>The transformed continuous sketch line</returns>
        public ContinuousSketchLine3D Transform(CoordinateSystem3D coordinateSystem)
        {
            // The Select is lazy; the constructor's ToArray runs the transforms once and re-checks
            // continuity on the results.
            var transformedSketchElements = _sketchElements.Select(e => e.Transform(coordinateSystem));
            return new ContinuousSketchLine3D(transformedSketchElements);
        }

        #endregion Methods

        #region IBoundingBox3D

        /// <inheritdoc/>
        public Cuboid AxisAlignedBoundingBox(double lengthBetweenPoints)
        {
            // The box encloses only the sampled points. A curve between samples may reach slightly
            // past it, and a smaller spacing narrows the gap.
            return ToPolyLine3D(lengthBetweenPoints).AxisAlignedBoundingBox();
        }

        /// <inheritdoc/>
        public Cuboid OrientatedBoundingBox(double lengthBetweenPoints)
        {
            return ToPolyLine3D(lengthBetweenPoints).OrientatedBoundingBox();
        }

        /// <inheritdoc/>
        public bool CanFitWithinCuboid(double lengthBetweenPoints, Cuboid maxCuboid)
        {
            return ToPolyLine3D(lengthBetweenPoints).CanFitWithinCuboid(maxCuboid);
        }

        /// <inheritdoc/>
        public bool CanFitWithinCuboid(double lengthBetweenPoints, Cuboid maxCuboid, out Cuboid orientatedBoundingBox)
        {
            return ToPolyLine3D(lengthBetweenPoints).CanFitWithinCuboid(maxCuboid, out orientatedBoundingBox);
        }

        /// <inheritdoc/>
        Cuboid IBoundingBox3D.AxisAlignedBoundingBox()
        {
            // The parameterless interface members sample with a spacing of 1 in the coordinates'
            // own units.
            return AxisAlignedBoundingBox(1);
        }

        /// <inheritdoc/>
        Cuboid IBoundingBox3D.OrientatedBoundingBox()
        {
            return OrientatedBoundingBox(1);
        }

        /// <inheritdoc/>
        bool IBoundingBox3D.CanFitWithinCuboid(Cuboid maxCuboid)
        {
            return CanFitWithinCuboid(1, maxCuboid);
        }

        /// <inheritdoc/>
        bool IBoundingBox3D.CanFitWithinCuboid(Cuboid maxCuboid, out Cuboid orientatedBoundingBox)
        {
            return CanFitWithinCuboid(1, maxCuboid, out orientatedBoundingBox);
        }

        #endregion IBoundingBox3D

        #region ISketchElement3D

        ISketchElement3D ISketchElement3D.Rotate(Angle angle, Vector3D rotationAxis, Point3D origin, RotationDirectionE direction)
        {
            return Rotate(angle, rotationAxis, origin, direction);
        }

        ISketchElement3D ISketchElement3D.Move(Vector3D vector)
        {
            return Move(vector);
        }

        ISketchElement3D ISketchElement3D.Scale(double scalar)
        {
            return Scale(scalar);
        }

        ISketchElement3D ISketchElement3D.Transform(CoordinateSystem3D coordinateSystem)
        {
            return Transform(coordinateSystem);
        }

        #endregion ISketchElement3D

        #region ISketchElementWithLength3D

        /// <inheritdoc />
        public bool IsPointOnElement(Point3D point, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            return IsPointOnElement(point, out _, tolerance);
        }

        /// <inheritdoc />
        public Point3D GetPointAtFractionAlongElement(double fraction)
        {
            return GetPointAtLengthAlongElement(fraction * Length);
        }

        /// <inheritdoc />
        public Point3D GetPointAtLengthAlongElement(double lengthAlongSketchLine)
        {
            return GetPointAtLengthAlongElement(lengthAlongSketchLine, out _);
        }

        /// <inheritdoc />
        public bool GetLengthAlongElement(Point3D point, out double lengthAlongElement, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            lengthAlongElement = 0;

            //If the point is on the element within the default tolerance, use the default tolerance to find the element it lies on
            if (IsPointOnElement(point, Constants.PointTolerance))
            {
                // If the point is on the line within the default tolerance, the tolerance is
                // tightened to that default. The element search below then picks the element the
                // point really lies on. The caller's wider tolerance is used only when the tight
                // one fails.
                tolerance = Constants.PointTolerance;
            }
            else if (!IsPointOnElement(point, tolerance))
            {
                return false;
            }

            double currentLength = 0;

            // The first matching element wins. A point on a join therefore gets the end length of
            // the earlier element, which equals the start length of the next one. For example,
            // with elements of length 2 and 3, a point 1 into the second element gives 2 + 1 = 3.
            foreach (IContinuousSketchElement3D element in Elements)
            {
                if (element.IsPointOnElement(point, tolerance))
                {
                    if (!element.GetLengthAlongElement(point, out double lengthAlongCurrentElement, tolerance))
                    {
                        throw new ArgumentException("Unknown error");
                    }

                    currentLength += lengthAlongCurrentElement;

                    lengthAlongElement = currentLength;
                    return true;
                }
                else
                {
                    currentLength += element.Length;
                }
            }

            // This is reached only if no element accepts the point with the same tolerance that
            // the whole-line check just accepted.
            throw new Exception("Unknown error");
        }

        /// <inheritdoc />
        public bool GetFractionAlongElement(Point3D point, out double fraction, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            fraction = 0;

            if (!GetLengthAlongElement(point, out double lengthAlongSketchLine, tolerance))
            {
                return false;
            }

            // For a zero-length line this is 0/0, which is NaN in double arithmetic.
            fraction = lengthAlongSketchLine / Length;
            return true;
        }

        /// <inheritdoc />
        public double GetLengthAlongElement(Point3D point, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            if (!GetLengthAlongElement(point, out double lengthAlongSketchLine, tolerance))
            {
                throw new ArgumentException("The point is not on the element");
            }

            return lengthAlongSketchLine;
        }

        /// <inheritdoc />
        public double GetFractionAlongElement(Point3D point, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            if (!GetFractionAlongElement(point, out double fraction, tolerance))
            {
                throw new ArgumentException("The point is not on the element");
            }

            return fraction;
        }

        /// <inheritdoc />
        public Vector3D VectorAtPoint(Point3D point)
        {
            if (!IsPointOnElement(point, out var elementAtPoint, Constants.PointTolerance))
            {
                throw new ArgumentException("The point is not on the element", nameof(point));
            }

            // At a join the vector comes from the earlier element, the one IsPointOnElement
            // reports.
            return elementAtPoint.VectorAtPoint(point);
        }

        IContinuousSketchElement3D ISketchElementWithLength3D.GetSegment(Point3D startPoint, Point3D endPoint, double tolerance)
        {
            return GetSegment(startPoint, endPoint, tolerance);
        }

        #endregion ISketchElementWithLength3D

        #region IContinuousSketchElement3D

        IContinuousSketchElement3D IContinuousSketchElement3D.GetSegment(Point3D startPoint, double length)
        {
            return GetSegment(startPoint, length);
        }

        IContinuousSketchElement3D IContinuousSketchElement3D.GetSegment(double length, bool fromStart)
        {
            return GetSegment(length, fromStart);
        }

        IContinuousSketchElement3D IContinuousSketchElement3D.Invert()
        {
            return Invert();
        }

        IContinuousSketchElement3D IContinuousSketchElement3D.Transform(CoordinateSystem3D coordinateSystem)
        {
            return Transform(coordinateSystem);
        }

        #endregion IContinuousSketchElement3D

        #region IIntersectionWith3D

        /// <inheritdoc />
        public bool HasIntersectionWith(Line3D line, bool infinite, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            // This stops at the first element that intersects, without collecting the rest.
            return IntersectionWith(line, infinite, out _, tolerance, true);
        }

        /// <inheritdoc />
        public bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            return IntersectionWith(line, infinite, out intersectionPoints, tolerance, false);
        }

        private bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints, double tolerance, bool returnOnFirstIntersection)
        {
            intersectionPoints = new List<Point3D>();

            foreach (IContinuousSketchElement3D element in Elements)
            {
                if (element.IntersectionWith(line, infinite, out var intersections, tolerance))
                {
                    // An intersection at a shared join may be reported by both elements, so it can
                    // appear twice in the list.
                    intersectionPoints.AddRange(intersections);

                    if (returnOnFirstIntersection)
                    {
                        return true;
                    }
                }
            }

            return intersectionPoints.Any();
        }

        /// <inheritdoc />
        public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            intersectionPoints = new List<Point3D>();

            foreach (IContinuousSketchElement3D element in Elements)
            {
                if (element.IntersectionWith(arc, out var intersections, tolerance))
                {
                    intersectionPoints.AddRange(intersections);
                }
            }

            return intersectionPoints.Any();
        }

        /// <inheritdoc />
        public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            intersectionPoints = new List<Point3D>();

            foreach (IContinuousSketchElement3D element in Elements)
            {
                if (element.IntersectionWith(circle, out var intersections, tolerance))
                {
                    intersectionPoints.AddRange(intersections);
                }
            }

            return intersectionPoints.Any();
        }

        /// <inheritdoc />
        public bool IntersectionWith(Plane plane, out List<Point3D> intersectionPoints, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            intersectionPoints = new List<Point3D>();

            foreach (IContinuousSketchElement3D element in Elements)
            {
                if (element.IntersectionWith(plane, out var intersections, tolerance))
                {
                    intersectionPoints.AddRange(intersections);
                }
            }

            return intersectionPoints.Any();
        }

        /// <inheritdoc />
        public bool IntersectionWith(Helix helix, out List<Point3D> intersectionPoints, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            // This delegates to the helix's implementation, so the result equals
            // helix.IntersectionWith(this).
            return helix.IntersectionWith(this, out intersectionPoints, tolerance);
        }

        /// <inheritdoc />
        public bool IntersectionWith(Polygon3D polygon, out List<Point3D> intersectionPoints, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            return polygon.IntersectionWith(this, out intersectionPoints, tolerance);
        }

        /// <inheritdoc />
        public bool IntersectionWith(PolyLine3D polyLine, out List<Point3D> intersectionPoints, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            return polyLine.IntersectionWith(this, out intersectionPoints, tolerance);
        }

        /// <inheritdoc />
        public bool IntersectionWith(ContinuousSketchLine3D continuousSketchLine, out List<Point3D> intersectionPoints, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            intersectionPoints = new List<Point3D>();

            foreach (IContinuousSketchElement3D element in Elements)
            {
                // Each element of this line is intersected against the whole other line.
                if (element.IntersectionWith(continuousSketchLine, out var intersections, tolerance))
                {
                    intersectionPoints.AddRange(intersections);
                }
            }

            return intersectionPoints.Any();
        }

        /// <inheritdoc />
        public Point3D ClosestPointOnElement(Point3D point)
        {
            var closestPoints = Elements.Select(e => e.ClosestPointOnElement(point)).ToArray();

            // The nearest of the per-element closest points is the closest point on the whole
            // line.
            return point.ClosestPoint(closestPoints);
        }

        #endregion IIntersectionWith3D

        /// <summary>
        /// Method to create a <see cref="ContinuousSketchLine3D"/> from a collection of sketch elements
        /// </summary>
        /// <typeparam name="T">The type of sketch element to create</typeparam>
        /// <param name="sketchElements">The collection of sketch elements that make up the continuous sketch line</param>
        /// <returns>The <see cref="ContinuousSketchLine3D"/> created from the sketch elements specified</returns>
        public static ContinuousSketchLine3D FromElements<T>(IEnumerable<T> sketchElements) where T : IContinuousSketchElement3D
        {
            // Cast is lazy; the constructor enumerates it once through ToArray.
            return new ContinuousSketchLine3D(sketchElements.Cast<IContinuousSketchElement3D>());
        }

        #region Equality and Operators

        bool IEquatable<IElement>.Equals(IElement other)
        {
            return other is ContinuousSketchLine3D sketchLine && Equals(sketchLine);
        }

        /// <summary>
        /// Method to check if the <see cref="ContinuousSketchLine3D"/> equals another <see cref="ContinuousSketchLine3D"/>.
        /// They are considered equal if each sketch line has the same number of elements and has a sketch element
        /// in the same position in both elements collections across all elements of each sketch line.
        /// This method checks if the points are exactly equal, to check within a tolerance use the <see cref="Is(ContinuousSketchLine3D, double)"/> method.
        /// </summary>
        /// <param name="other">The second <see cref="ContinuousSketchLine3D"/> to check</param>
        /// <returns>True if the <see cref="ContinuousSketchLine3D"/> are equal</returns>
        public bool Equals(ContinuousSketchLine3D other)
        {
            if (other is null)
            {
                return false;
            }

            if (_sketchElements.Count != other._sketchElements.Count)
            {
                return false;
            }

            for (int i = 0; i < _sketchElements.Count; i++)
            {
                // The cast to IElement selects the element's IElement equality rather than an
                // object overload.
                if (!_sketchElements[i].Equals((IElement)other._sketchElements[i]))
                {
                    return false;
                }
            }

            return true;
        }

        bool IElement.Is(IElement other, double tolerance)
        {
            return other is ContinuousSketchLine3D sketchLine && Is(sketchLine, tolerance);
        }

        bool IContinuousSketchElement3D.Is(IContinuousSketchElement3D other, bool matchInverse, double tolerance)
        {
            return other is ContinuousSketchLine3D sketchLine && Is(sketchLine, matchInverse, tolerance);
        }

        /// <summary>
        /// Method to check if this <see cref="ContinuousSketchLine3D"/> is within the tolerance of another <see cref="ContinuousSketchLine3D"/>.
        /// </summary>
        /// <param name="other">The second <see cref="ContinuousSketchLine3D"/> to check</param>
        /// <param name="tolerance">The distance that any point on this continuous sketch line can be from any other point on the other continuous sketch line to be considered equal</param>
        /// <returns>True if the <see cref="ContinuousSketchLine3D"/> are within tolerance</returns>
        public bool Is(ContinuousSketchLine3D other, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            // A negative tolerance throws; zero demands exact agreement as judged by each
            // element's Is.
            if (tolerance < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            }

            if (other is null)
            {
                return false;
            }

            if (_sketchElements.Count != other._sketchElements.Count)
            {
                return false;
            }

            for (int i = 0; i < _sketchElements.Count; i++)
            {
                // Elements are compared pairwise by index. The same path split differently does
                // not match; for example, one line of length 4 is not two lines of 2 + 2.
                if (!_sketchElements[i].Is(other._sketchElements[i], tolerance))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to check if this <see cref="ContinuousSketchLine3D"/> is within a distance of another <see cref="ContinuousSketchLine3D"/>,
        /// with the option to check against the continuous sketch line inverted.
        /// </summary>
        /// <param name="other">The second <see cref="ContinuousSketchLine3D"/> to check</param>
        /// <param name="matchInverse">True to check against the inverted other <see cref="ContinuousSketchLine3D"/></param>
        /// <param name="tolerance">The distance that any point on this continuous sketch line can be from any other point on the other continuous sketch line to be considered equal</param>
        /// <returns>True if the <see cref="ContinuousSketchLine3D"/> are within tolerance</returns>
        public bool Is(ContinuousSketchLine3D other, bool matchInverse, double tolerance = Geo.NET.Constants.PointTolerance)
        {
            if (!Is(other, tolerance))
            {
                if (!matchInverse)
                {
                    return false;
                }

                // Inverting this line instead of the other gives the same result, since inversion
                // reverses both order and direction.
                if (!Invert().Is(other, tolerance))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to check if the <see cref="ContinuousSketchLine3D"/> equals another object
        /// </summary>
        /// <param name="obj">The other object to check</param>
        /// <returns>True if the <see cref="ContinuousSketchLine3D"/> equals the other object</returns>
        public override bool Equals(object obj)
        {
            return obj is ContinuousSketchLine3D sketchLine && Equals(sketchLine);
        }

        /// <summary>
        /// Method to get the hash code of the <see cref="ContinuousSketchLine3D"/>
        /// </summary>
        /// <returns>The hash code of the <see cref="ContinuousSketchLine3D"/></returns>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;

                foreach (IContinuousSketchElement3D element in _sketchElements)
                {
                    // Element hashes are combined in order, matching the index-by-index comparison
                    // in Equals.
                    hash = hash * 23 + element.GetHashCode();
                }

                return hash;
            }
        }

        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="firstSketchLine">The first sketch line to check</param>
        /// <param name="secondSketchLine">The second sketch line to check</param>
        /// <returns>True if the sketch lines are equal</returns>
        public static bool operator ==(ContinuousSketchLine3D firstSketchLine, ContinuousSketchLine3D secondSketchLine)
        {
            // Two nulls are equal. A null first operand against a non-null second is not, and
            // Equals handles a null second operand.
            if (firstSketchLine is null && secondSketchLine is null)
            {
                return true;
            }
            else if (firstSketchLine is null)
            {
                return false;
            }
            else
            {
                return firstSketchLine.Equals(secondSketchLine);
            }
        }

        /// <summary>
        /// Non equality operator
        /// </summary>
        /// <param name="firstSketchLine">The first sketch line to check</param>
        /// <param name="secondSketchLine">The second sketch line to check</param>
        /// <returns>True if the sketch lines are not equal</returns>
        public static bool operator !=(ContinuousSketchLine3D firstSketchLine, ContinuousSketchLine3D secondSketchLine)
        {
            return !(firstSketchLine == secondSketchLine);
        }

        /// <summary>
        /// Unary invert operator
        /// </summary>
        /// <param name="sketchLine">The sketch line to invert</param>
        /// <returns>The inverted sketch line</returns>
        public static ContinuousSketchLine3D operator -(ContinuousSketchLine3D sketchLine)
        {
            return sketchLine.Invert();
        }

        /// <summary>
        /// Addition operator
        /// </summary>
        /// <param name="continuousSketchLine">The <see cref="ContinuousSketchLine3D"/></param>
        /// <param name="vector">The <see cref="Vector3D"/></param>
        /// <returns>The <see cref="ContinuousSketchLine3D"/> translated in the direction of the <see cref="Vector3D"/></returns>
        public static ContinuousSketchLine3D operator +(ContinuousSketchLine3D continuousSketchLine, Vector3D vector)
        {
            return continuousSketchLine.Move(vector);
        }

        /// <summary>
        /// Subtraction operator
        /// </summary>
        /// <param name="continuousSketchLine">The <see cref="ContinuousSketchLine3D"/></param>
        /// <param name="vector">The <see cref="Vector3D"/></param>
        /// <returns>The <see cref="ContinuousSketchLine3D"/> translated in the negative direction of the <see cref="Vector3D"/></returns>
        public static ContinuousSketchLine3D operator -(ContinuousSketchLine3D continuousSketchLine, Vector3D vector)
        {
            // Subtracting a vector moves the line by its negation.
            return continuousSketchLine.Move(-vector);
        }

        /// <summary>
        /// Scalar multiplication operator
        /// </summary>
        /// <param name="scalar">The scalar</param>
        /// <param name="continuousSketchLine">The <see cref="ContinuousSketchLine3D"/></param>
        /// <returns>The scaled <see cref="ContinuousSketchLine3D"/></returns>
        public static ContinuousSketchLine3D operator *(double scalar, ContinuousSketchLine3D continuousSketchLine)
        {
            return continuousSketchLine.Scale(scalar);
        }

        /// <summary>
        /// Scalar multiplication operator
        /// </summary>
        /// <param name="continuousSketchLine">The <see cref="ContinuousSketchLine3D"/></param>
        /// <param name="scalar">The scalar</param>
        /// <returns>The scaled <see cref="ContinuousSketchLine3D"/></returns>
        public static ContinuousSketchLine3D operator *(ContinuousSketchLine3D continuousSketchLine, double scalar)
        {
            return continuousSketchLine.Scale(scalar);
        }

        /// <summary>
        /// Scalar division operator
        /// </summary>
        /// <param name="continuousSketchLine">The <see cref="ContinuousSketchLine3D"/></param>
        /// <param name="scalar">The scalar</param>
        /// <returns>The scaled <see cref="ContinuousSketchLine3D"/></returns>
        public static ContinuousSketchLine3D operator /(ContinuousSketchLine3D continuousSketchLine, double scalar)
        {
            // Division scales by the reciprocal; for example, dividing by 4 scales by 0.25.
            return continuousSketchLine.Scale(1d / scalar);
        }

        #endregion Equality and Operators

        /// <summary>
        /// Gets a string representation of the <see cref="ContinuousSketchLine3D"/>
        /// </summary>
        /// <returns>A string representation of the <see cref="ContinuousSketchLine3D"/></returns>
        public override string ToString()
        {
            return $"Element Count: {ElementCount}";
        }
    }
}
