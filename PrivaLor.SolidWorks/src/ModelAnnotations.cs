/*
 * Wraps SolidWorks annotation COM objects (text format, annotation and annotation view) in typed
 * classes that keep the COM object in _baseObject through the SolidWorksObject base. Raw COM
 * integers become swconst enums, radians become Angle, colour references become
 * System.Drawing.Color, and packed coordinate arrays become Point3D. ModelAnnotationView hands out
 * lists of ModelAnnotation, and each ModelAnnotation can walk to the next one with GetNext, be
 * downcast to a specific COM annotation type, or take an AnnotationTextFormat through
 * SetTextFormat. Every member reads or writes the COM object on each call, with nothing cached, so
 * values always reflect the live document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using Geo.NET.Geometry;
using Geo.NET.Units;
using System.Drawing;
using System.Drawing.Imaging;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Each property is a direct pass-through to the wrapped TextFormat; the only conversions are
    /// between radians and Angle for the two angle properties.
    /// </summary>
    public class AnnotationTextFormat : SolidWorksObject<TextFormat>
    {
        #region Constructors

        /// <summary>
        /// The interface overload casts to the concrete TextFormat type, because that is the type
        /// the base class stores.
        /// </summary>
        public AnnotationTextFormat(ITextFormat textFormat)
            : base((TextFormat)textFormat)
        { }

        public AnnotationTextFormat(TextFormat textFormat)
            : base(textFormat)
        { }

        #endregion

        #region Properties

        public bool Bold
        {
            get { return _baseObject.Bold; }
            set { _baseObject.Bold = value; }
        }

        public double CharHeight
        {
            get { return _baseObject.CharHeight; }
            set { _baseObject.CharHeight = value; }
        }

        public int CharHeightInPts
        {
            get { return _baseObject.CharHeightInPts; }
            set { _baseObject.CharHeightInPts = value; }
        }

        public double CharSpacingFactor
        {
            get { return _baseObject.CharSpacingFactor; }
            set { _baseObject.CharSpacingFactor = value; }
        }

        public double LineLength
        {
            get { return _baseObject.LineLength; }
            set { _baseObject.LineLength = value; }
        }

        public double LineSpacing
        {
            get { return _baseObject.LineSpacing; }
            set { _baseObject.LineSpacing = value; }
        }

        /// <summary>
        /// The COM Escapement value is in radians, so the getter wraps it with Angle.FromRadians
        /// and the setter writes value.Radians; an Angle of 90 degrees is stored as about 1.5708.
        /// </summary>
        public Angle TextAngle
        {
            get { return Angle.FromRadians(_baseObject.Escapement); }
            set { _baseObject.Escapement = value.Radians; }
        }

        public bool Italic
        {
            get { return _baseObject.Italic; }
            set { _baseObject.Italic = value; }
        }

        public bool Strikeout
        {
            get { return _baseObject.Strikeout; }
            set { _baseObject.Strikeout = value; }
        }

        public string TypeFaceName
        {
            get { return _baseObject.TypeFaceName; }
            set { _baseObject.TypeFaceName = value; }
        }

        public bool Underline
        {
            get { return _baseObject.Underline; }
            set { _baseObject.Underline = value; }
        }

        public bool Vertical
        {
            get { return _baseObject.Vertical; }
            set { _baseObject.Vertical = value; }
        }

        public bool Backwards
        {
            // The COM property is spelled BackWards; only the wrapper name differs.
            get { return _baseObject.BackWards; }
            set { _baseObject.BackWards = value; }
        }

        public bool UpsideDown
        {
            get { return _baseObject.UpsideDown; }
            set { _baseObject.UpsideDown = value; }
        }

        /// <summary>
        /// Uses the same radians-to-Angle conversion as TextAngle.
        /// </summary>
        public Angle ObliqueAngle
        {
            get { return Angle.FromRadians(_baseObject.ObliqueAngle); }
            set { _baseObject.ObliqueAngle = value.Radians; }
        }

        public double WidthFactor
        {
            get { return _baseObject.WidthFactor; }
            set { _baseObject.WidthFactor = value; }
        }

        #endregion

        #region Methods

        public bool IsHeightSpecifiedInPts()
        {
            return _baseObject.IsHeightSpecifiedInPts();
        }

        #endregion
    }

    /// <summary>
    /// Enum-typed properties cast the integers returned by COM without range checks, so an integer
    /// that has no enum member still casts and comes back as an unnamed enum value.
    /// </summary>
    public class ModelAnnotation : SolidWorksObject<Annotation>
    {
        #region Constructors

        public ModelAnnotation(IAnnotation annotation) : base((Annotation)annotation)
        { }

        public ModelAnnotation(Annotation annotation) : base(annotation)
        { }

        #endregion

        #region Properties

        public swAnnotationOwner_e OwnerType
        {
            get { return (swAnnotationOwner_e)this._baseObject.OwnerType; }
        }    

        /// <summary>
        /// Converts the COM colour reference integer to and from System.Drawing.Color with the
        /// ColorExtension helpers in both directions.
        /// </summary>
        public Color Colour
        {
            get { return ColorExtension.FromColorRef(_baseObject.Color); }
            set { _baseObject.Color = value.ToColorRef(); }
        }

        public string Layer
        {
            get { return _baseObject.Layer; }
            set { _baseObject.Layer = value; }
        }

        public swLayerOverride_e LayerOverride
        {
            get { return (swLayerOverride_e)this._baseObject.LayerOverride; }
            set { _baseObject.LayerOverride = (int)value; }
        }

        public swLineStyles_e LeaderLineStyle
        {
            get { return (swLineStyles_e)this._baseObject.LeaderLineStyle; }
            set { _baseObject.LeaderLineStyle = (int)value; }
        }

        public swLineWeights_e LeaderThickness
        {
            get { return (swLineWeights_e)this._baseObject.LeaderThickness; }
            set { _baseObject.LeaderThickness = (int)value; }
        }

        public double LeaderThicknessCustom
        {
            get { return _baseObject.LeaderThicknessCustom; }
            set { _baseObject.LeaderThicknessCustom = value; }
        }

        public swAnnotationVisibilityState_e Visible
        {
            get { return (swAnnotationVisibilityState_e)this._baseObject.Visible; }
            set { _baseObject.Visible = (int)value; }
        }

        public bool UseDocDispLeader
        {
            get { return _baseObject.UseDocDispLeader; }
            set { _baseObject.UseDocDispLeader = value; }
        }

        /// <summary>
        /// The cast to IAnnotation binds the call to the COM GetType, which returns the annotation
        /// kind as an integer, rather than to System.Object.GetType.
        /// </summary>
        public swAnnotationType_e Type
        {
            get { return (swAnnotationType_e)((IAnnotation)this._baseObject).GetType(); }
        }

        #endregion

        #region Metods

        /// <summary>
        /// If the wrapped annotation is of COM type T, builds a TResult wrapper around it through
        /// Helpers.CreateInstance; otherwise it returns default(TResult), which is null because the
        /// base-class constraint makes TResult a reference type.
        /// </summary>
        public TResult GetSpecificAnnotation<T, TResult>() where TResult : SolidWorksObject<T>
        {
            T specificAnnotation;
            Annotation annotation = this._baseObject;

            if (annotation is T)
            {
                specificAnnotation = (T)annotation;
            }
            else
            {
                return default(TResult);
            }

            return Helpers.CreateInstance<T, TResult>(specificAnnotation);
        }

        /// <summary>
        /// Uses an as-cast, so the caller gets the raw COM interface, or null when the annotation
        /// is not a T.
        /// </summary>
        public T GetSpecificAnnotation<T>() where T : class
        {
            var specificAnnotation = this._baseObject as T;

            if (specificAnnotation == null) return default(T);

            return specificAnnotation;
        }

        public swLeaderStyle_e GetLeaderStyle()
        {
            return (swLeaderStyle_e)_baseObject.GetLeaderStyle();
        }

        public swLeaderSide_e GetLeaderSide()
        {
            return (swLeaderSide_e)_baseObject.GetLeaderSide();
        }

        public bool GetSmartArrowHeadStyle()
        {
            return _baseObject.GetSmartArrowHeadStyle();
        }
        public bool GetLeaderPerpendicular()
        {
            return _baseObject.GetLeaderPerpendicular();
        }

        public bool GetLeaderAllAround()
        {
            return _baseObject.GetLeaderAllAround();
        }

        public bool GetDashedLeader()
        {
            return _baseObject.GetDashedLeader();
        }

        /// <summary>
        /// Passes the enums to SetLeader3 as integers and hands the raw status back through
        /// resultCode, so a caller can inspect a failure; the bool result is true only when that
        /// status is 0.
        /// </summary>
        public bool SetLeader(swLeaderStyle_e style, swLeaderSide_e side, bool smartArrowHeadStyle, bool perpendicular, bool allAround,
            bool dashed, out int resultCode)
        {
            resultCode = _baseObject.SetLeader3((int)style, (int)side, smartArrowHeadStyle, perpendicular, allAround, dashed);

            // return boolean from solidworks is reversed 
            return resultCode == 0;
        }

        public int GetLeaderCount()
        {
            return _baseObject.GetLeaderCount();
        }

        /// <summary>
        /// The index is checked against GetLeaderCount, which is an extra COM call, before any
        /// points are read; a style of no leader short-circuits to an empty list without calling
        /// GetLeaderPointsAtIndex.
        /// </summary>
        public List<Point3D> GetLeaderPointsAtIndex(int index)
        {
            if (index < 0 || index >= this.GetLeaderCount())
                throw new ArgumentOutOfRangeException("index", "The index should be [0-LeaderCount)");

            var leaderStyle = GetLeaderStyle();

            if (leaderStyle == swLeaderStyle_e.swNO_LEADER)
                return new List<Point3D>();

            // COM returns the points packed as consecutive x, y, z triples in one double array.
            var pointArray = (double[])this._baseObject.GetLeaderPointsAtIndex(index);

            // For a bent leader the first nine values become three points; for example [0,0,0,
            // 5,5,0, 10,5,0] gives (0,0,0), (5,5,0) and (10,5,0). Every other style uses only the
            // first six values, giving two points.
            if (leaderStyle == swLeaderStyle_e.swBENT)
            {
                return new List<Point3D>()
                {
                    Point3D.FromArray(pointArray.Take(3).ToArray()),
                    Point3D.FromArray(pointArray.Skip(3).Take(3).ToArray()),
                    Point3D.FromArray(pointArray.Skip(6).Take(3).ToArray())
                };
            }

            return new List<Point3D>()
            {
                Point3D.FromArray(pointArray.Take(3).ToArray()),
                Point3D.FromArray(pointArray.Skip(3).Take(3).ToArray())
            };
        }

        /// <summary>
        /// The COM position array goes to Point3D.FromArray as it is, with no millimetre scaling,
        /// unlike the factories in SolidWorksMathUtility.
        /// </summary>
        public Point3D GetPosition()
        {
            return Point3D.FromArray((double[])this._baseObject.GetPosition());
        }

        /// <summary>
        /// The coordinates go to SetPosition2 unscaled, so they must already be in the units the
        /// COM API expects.
        /// </summary>
        public bool SetPosition(Point3D position)
        {
            return this._baseObject.SetPosition2(position.X, position.Y, position.Z);
        }

        public string GetName()
        {
            return _baseObject.GetName();
        }

        public bool SetName(string name)
        {
            return _baseObject.SetName(name);
        }

        /// <summary>
        /// Returns null when GetNext3 gives no further annotation, so callers can loop until null
        /// to visit the chain.
        /// </summary>
        public ModelAnnotation GetNext()
        {
            var next = this._baseObject.GetNext3();

            if (next == null) return null;

            return new ModelAnnotation(next);
        }

        /// <summary>
        /// When selectData is omitted, the null-conditional passes null to Select3 instead of
        /// throwing.
        /// </summary>
        public bool Select(bool append, ModelSelectData selectData = null)
        {
            return _baseObject.Select3(append, selectData?.COMObject);
        }

        /// <summary>
        /// textFormat must not be null, because its COMObject is read before the call.
        /// </summary>
        public bool SetTextFormat(int index, bool useDoc, AnnotationTextFormat textFormat)
        {
            return _baseObject.SetTextFormat(index, useDoc, textFormat.COMObject);
        }

        #endregion
    }

    /// <summary>
    /// Wraps an AnnotationView; its properties are read-only and its methods return the COM success
    /// flags unchanged.
    /// </summary>
    public class ModelAnnotationView : SolidWorksObject<AnnotationView>
    {
        #region Constructors

        public ModelAnnotationView(IAnnotationView annotationView)
            : base((AnnotationView)annotationView)
        { }

        public ModelAnnotationView(AnnotationView annotationView)
            : base(annotationView)
        { }

        #endregion

        #region Properties

        public bool Always2D
        {
            get { return _baseObject.Always2D; }
        }

        /// <summary>
        /// Returned as a raw double, not wrapped in Angle as the text format angles are.
        /// </summary>
        public double AngleMadeWithViewHorizontal
        {
            get { return _baseObject.AngleMadeWithViewHorizontal; }
        }

        public int AnnotationCount
        {
            get { return _baseObject.AnnotationCount; }
        }

        public bool FlatPatternView
        {
            get { return _baseObject.FlatPatternView; }
        }

        public bool UnassignedView
        {
            get { return _baseObject.UnassignedView; }
        }

        #endregion

        #region Methods

        public bool Activate()
        {
            return _baseObject.Activate();
        }

        public bool ActivateAndReorient()
        {
            return _baseObject.ActivateAndReorient();
        }

        /// <summary>
        /// The COM result goes through an as Array cast, so a result that is not an array reaches
        /// Helpers.GetArrayAsList as null; the helper maps each Annotation to a ModelAnnotation.
        /// </summary>
        public List<ModelAnnotation> GetAnnotations(bool dimXpertOnly, bool unassignedInPlane)
        {
            return Helpers.GetArrayAsList<Annotation, ModelAnnotation>(this._baseObject.GetAnnotations2(dimXpertOnly, unassignedInPlane) as Array);
        }

        public bool Hide()
        {
            return _baseObject.Hide();
        }

        public bool IsShown()
        {
            return _baseObject.IsShown();
        }

        /// <summary>
        /// Unwraps each ModelAnnotation to its COM object into an array for the COM call; a null
        /// list makes the LINQ Select throw ArgumentNullException.
        /// </summary>
        public bool MoveAnnotations(List<ModelAnnotation> annotations)
        {
            return _baseObject.MoveAnnotations(annotations.Select(a => a.COMObject).ToArray());
        }

        public bool Orient()
        {
            return _baseObject.Orient();
        }

        public bool Show()
        {
            return _baseObject.Show();
        }

        #endregion
    }
}
