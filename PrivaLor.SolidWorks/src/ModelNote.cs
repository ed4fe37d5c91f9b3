/*
 * Wraps a SolidWorks drawing note so callers work with Angle, Point3D, Rectangle2D and enum types
 * instead of raw doubles, arrays and integer codes. Most members pass straight through to the COM
 * note. The leader and extent queries reshape flat double arrays into points: three values per
 * point, with the leader point count set by the attached and extra-leader flags. GetExtent returns
 * 3D corners, while GetOutline flattens the same extent into a 2D rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using Geo.NET.Units;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class ModelNote : SolidWorksObject<Note>
    {
        public ModelNote(INote note) : base((Note)note) { }
        public ModelNote(Note note) : base(note) { }

        public bool AllUpperCase
        {
            get => _baseObject.AllUpperCase;
            set => _baseObject.AllUpperCase = value;
        }

        public Angle Angle
        {
            get => _baseObject.Angle;
            // The setter stores value.Radians, while the getter turns the raw double into an Angle
            // through the Angle type's conversion from double.
            set => _baseObject.Angle = value.Radians;
        }

        public bool BehindSheet
        {
            get => _baseObject.BehindSheet;
            set => _baseObject.BehindSheet = value;
        }

        public bool HasMultipleFonts => _baseObject.HasMultipleFonts;

        public bool IsBendLineNote => _baseObject.IsBendLineNote;

        public bool LockPosition
        {
            get => _baseObject.LockPosition;
            set => _baseObject.LockPosition = value;
        }

        public string PropertyLinkedText
        {
            get => _baseObject.PropertyLinkedText;
            set => _baseObject.PropertyLinkedText = value;
        }

        public bool ReadOnly
        {
            get => _baseObject.ReadOnly;
            set => _baseObject.ReadOnly = value;
        }

        public string TagName
        {
            get => _baseObject.TagName;
            set => _baseObject.TagName = value;
        }

        public bool TextRightToLeft
        {
            get => _baseObject.TextRightToLeft;
            set => _baseObject.TextRightToLeft = value;
        }

        public bool Visible
        {
            get => _baseObject.Visible;
            set => _baseObject.Visible = value;
        }

        public bool WatermarkBehindGeometry
        {
            get => _baseObject.WatermarkBehindGeometry;
            set => _baseObject.WatermarkBehindGeometry = value;
        }

        public bool WatermarkNote
        {
            get => _baseObject.WatermarkNote;
            set => _baseObject.WatermarkNote = value;
        }

        public double WatermarkTransparencyLevel
        {
            get => _baseObject.WatermarkTransparencyLevel;
            set => _baseObject.WatermarkTransparencyLevel = value;
        }

        public ModelAnnotation GetAnnotation()
        {
            if (!(_baseObject.GetAnnotation() is Annotation annotation))
            {
                return null;
            }
            return new ModelAnnotation(annotation);
        }

        public string GetName() => _baseObject.GetName();

        public string GetText() => _baseObject.GetText();

        public bool SetText(string text) => _baseObject.SetText(text);

        public bool IsAttached() => _baseObject.IsAttached();

        public bool HasExtraLeader() => _baseObject.HasExtraLeader();

        public List<Point3D> GetLeaderInfo()
        {
            // An unattached note gets an empty list, and the COM leader query is never called.
            if (!IsAttached())
            {
                return new List<Point3D>();
            }
            // The direct cast requires the COM result to be a double array, read as consecutive x,
            // y, z triplets.
            var retArray = (double[])_baseObject.GetLeaderInfo();
            if (HasExtraLeader())
            {
                // With an extra leader, doubles 0–2, 3–5 and 6–8 become three points; for example,
                // nine values give three points, and any values after the ninth are ignored.
                return new List<Point3D>() {
                Point3D.FromArray(retArray.Take(3).ToArray()),
                Point3D.FromArray(retArray.Skip(3).Take(3).ToArray()),
                Point3D.FromArray(retArray.Skip(6).Take(3).ToArray()),
                };
            }
            // Without an extra leader only the first six doubles are used, giving two points.
            return new List<Point3D>() {
            Point3D.FromArray(retArray.Take(3).ToArray()),
            Point3D.FromArray(retArray.Skip(3).Take(3).ToArray()),
        };
        }

        public swBalloonStyle_e GetBalloonStyle() => (swBalloonStyle_e)_baseObject.GetBalloonStyle();

        public swBalloonFit_e GetBalloonSize() => (swBalloonFit_e)_baseObject.GetBalloonSize();

        public bool SetBalloon(swBalloonStyle_e style, swBalloonFit_e size) => _baseObject.SetBalloon((int)style, (int)size);

        /// <summary>
        /// Horizontal justification maps to the COM GetTextJustification call; vertical
        /// justification has its own call below.
        /// </summary>
        public swTextJustification_e GetTextHorizontalJustification() => (swTextJustification_e)_baseObject.GetTextJustification();

        public swTextAlignmentVertical_e GetTextVerticalJustification() => (swTextAlignmentVertical_e)_baseObject.GetTextVerticalJustification();

        public void SetTextHorizontalJustification(swTextJustification_e horizontalJustification) => _baseObject.SetTextJustification((int)horizontalJustification);

        public void SetTextVerticalJustification(swTextAlignmentVertical_e verticalJustification) => _baseObject.SetTextVerticalJustification((int)verticalJustification);

        public (Point3D min, Point3D max) GetExtent()
        {
            // The extent is indexed as six doubles, with the minimum x, y, z corner first and the
            // maximum corner second.
            var minMax = _baseObject.GetExtent() as double[];
            return (new Point3D(minMax[0], minMax[1], minMax[2]), new Point3D(minMax[3], minMax[4], minMax[5]));
        }

        public Rectangle2D GetOutline()
        {
            // Reads the same extent as GetExtent, this time through the Helpers list conversion.
            var minMax = Helpers.GetArrayAsList<double>(_baseObject.GetExtent() as Array);
            Point2D min = Point3D.FromArray(minMax.Take(3).ToArray()).ToPoint2D();
            // Skip(3) takes every value after the third, so with six values the last three form
            // the maximum corner.
            Point2D max = Point3D.FromArray(minMax.Skip(3).ToArray()).ToPoint2D();
            // The rectangle is anchored at the minimum corner and sized by max minus min; for
            // example, min (0.01, 0.02) and max (0.05, 0.03) give an origin of (0.01, 0.02) and a
            // size of (0.04, 0.01), with z dropped.
            return new Rectangle2D(new CoordinateSystem2D(min), (max - min).ToPoint());
        }

        public double GetHeight() => _baseObject.GetHeight();

        /// <summary>
        /// The value goes to the COM note unchanged, with no unit conversion in this wrapper.
        /// </summary>
        public void SetHeight(double heightInMetres) => _baseObject.SetHeight(heightInMetres);

        /// <summary>
        /// Height in points is an integer, unlike the double returned by GetHeight.
        /// </summary>
        public int GetHeightInPoints() => _baseObject.GetHeightInPoints();

        public void SetHeightInPoints(int heightInPt) => _baseObject.SetHeightInPoints(heightInPt);
    }
}
