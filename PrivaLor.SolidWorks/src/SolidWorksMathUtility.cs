/*
 * Creates SolidWorks math transforms, points and vectors from Geo.NET geometry through the
 * MathUtility COM object, and wraps MathVector with operations that each return a new wrapper.
 * Inputs flagged as millimetres are divided by 1000 before they reach SolidWorks, and GetVector
 * multiplies by 1000 on the way back, so the two directions are symmetric. A second flag also maps
 * coordinates with ConvertToSolidWorksCoordinateSystem. Factories return null when the COM call
 * does not give back an object of the expected type.
 */
using System;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Geo.NET.Geometry;
using Geo.NET.Units;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksMathUtility : SolidWorksObject<MathUtility>
    {
        #region Constructors

        public SolidWorksMathUtility(IMathUtility mathUtility)
            : base((MathUtility)mathUtility)
        { }

        public SolidWorksMathUtility(MathUtility mathUtility)
            : base(mathUtility)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// A null coordinate system throws before any COM call; otherwise both flags are forwarded
        /// to GetSolidWorksMathTransformData, which builds the array that CreateTransform consumes.
        /// </summary>
        public SolidWorksMathTransform CreateMathTransform(CoordinateSystem3D coordinateSystem,
            bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (coordinateSystem == null) throw new ArgumentNullException("coordinateSystem");
            var transformData = coordinateSystem.GetSolidWorksMathTransformData(inMillimetres, convertToSWCoords);

            var mathTransform = this._baseObject.CreateTransform(transformData) as MathTransform;

            if (mathTransform == null) return null;

            return new SolidWorksMathTransform(mathTransform);
        }

        /// <summary>
        /// Takes existing SolidWorks point and vector wrappers, so no unit or axis conversion
        /// happens here; the angle reaches COM through Angle's explicit conversion to double.
        /// </summary>
        public SolidWorksMathTransform CreateTransformRotateAxis(SolidWorksMathPoint origin,
            SolidWorksMathVector axisVector, Angle angleOfRotation)
        {
            var mathTransform = this._baseObject.CreateTransformRotateAxis(
                origin.COMObject, axisVector.COMObject, (double)angleOfRotation) as MathTransform;

            if (mathTransform == null) return null;

            return new SolidWorksMathTransform(mathTransform);
        }

        /// <summary>
        /// Builds a translation by moving the global coordinate system by the vector, then reuses
        /// CreateMathTransform, so the same unit and axis flags apply.
        /// </summary>
        public SolidWorksMathTransform CreateMathTransformTranslation(Vector3D vector, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            var coordSystem = CoordinateSystem3D.Global.Move(vector);

            return CreateMathTransform(coordSystem, inMillimetres, convertToSWCoords);
        }

        /// <summary>
        /// The origin and axis both go through CreateMathPoint and CreateMathVector, so they get
        /// the same scaling and axis mapping; the axis (0,0,1) in millimetres becomes (0,0,0.001),
        /// with its direction unchanged.
        /// </summary>
        public SolidWorksMathTransform CreateMathTransformRotation(Point3D origin, Vector3D axis, Angle angle, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            var swOrigin = this.CreateMathPoint(origin, inMillimetres, convertToSWCoords);
            var swAxis = this.CreateMathVector(axis, inMillimetres, convertToSWCoords);

            var mathTransform = this._baseObject.CreateTransformRotateAxis(
                swOrigin.COMObject, swAxis.COMObject, angle.Radians) as MathTransform;

            if (mathTransform == null) return null;

            return new SolidWorksMathTransform(mathTransform);
        }

        public SolidWorksMathPoint CreateMathPoint(Point3D point, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            // Dividing by 1000 turns millimetres into metres; for example (25, 0, 100) becomes
            // (0.025, 0, 0.1) before any axis conversion.
            if (inMillimetres) point /= 1000;

            if (convertToSWCoords) point = point.ConvertToSolidWorksCoordinateSystem();

            var mathPoint = this._baseObject.CreatePoint(point.ToArray()) as MathPoint;

            if (mathPoint == null) return null;

            return new SolidWorksMathPoint(mathPoint);
        }

        public SolidWorksMathVector CreateMathVector(Vector3D vector, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            // Applies the same millimetre scaling and optional axis mapping as CreateMathPoint.
            if (inMillimetres) vector /= 1000;

            if (convertToSWCoords) vector = vector.ConvertToSolidWorksCoordinateSystem();

            var mathVector = this._baseObject.CreateVector(vector.ToArray()) as MathVector;

            if (mathVector == null) return null;

            return new SolidWorksMathVector(mathVector);
        }

        #endregion
    }

    /// <summary>
    /// Each operation wraps the COM result in a new SolidWorksMathVector and leaves this wrapper
    /// pointing at its original COM object.
    /// </summary>
    public class SolidWorksMathVector : SolidWorksObject<MathVector>
    {
        #region Constructors

        public SolidWorksMathVector(IMathVector mathVector)
            : base((MathVector)mathVector)
        { }

        public SolidWorksMathVector(MathVector mathVector)
            : base(mathVector)
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes the COM ArrayData as it is, with no unit scaling.
        /// </summary>
        public Vector3D Vector
        {
            get { return Vector3D.FromArray((double[])_baseObject.ArrayData); }
            set { _baseObject.ArrayData = value.ToArray(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// With the default inMillimetres set to true, this reverses the division in
        /// CreateMathVector, so 0.025 comes back as 25; with false it equals the Vector property.
        /// </summary>
        public Vector3D GetVector(bool inMillimetres = true)
        {
            var vector = this.Vector;
            if (!inMillimetres) return vector;

            return vector * 1000;
        }

        public SolidWorksMathVector Add(SolidWorksMathVector mathVector)
        {
            // Uses the other wrapper's _baseObject directly, so a null argument throws
            // NullReferenceException.
            var mathVec = _baseObject.Add(mathVector._baseObject) as MathVector;

            if (mathVec == null) return null;

            return new SolidWorksMathVector(mathVec);
        }

        public SolidWorksMathVector Cross(SolidWorksMathVector mathVector)
        {
            var mathVec = _baseObject.Cross(mathVector._baseObject) as MathVector;

            if (mathVec == null) return null;

            return new SolidWorksMathVector(mathVec);
        }

        public double Dot(SolidWorksMathVector mathVector)
        {
            return _baseObject.Dot(mathVector._baseObject);
        }

        /// <summary>
        /// The transform's COMObject is read here, so mathTransform must not be null.
        /// </summary>
        public SolidWorksMathVector MultiplyTransform(SolidWorksMathTransform mathTransform)
        {
            var mathVec = _baseObject.MultiplyTransform(mathTransform.COMObject) as MathVector;

            if (mathVec == null) return null;

            return new SolidWorksMathVector(mathVec);
        }

        public SolidWorksMathVector Normalise()
        {
            return new SolidWorksMathVector(_baseObject.Normalise());
        }

        public SolidWorksMathVector Scale(double scalar)
        {
            var mathVec = _baseObject.Scale(scalar) as MathVector;

            if (mathVec == null) return null;

            return new SolidWorksMathVector(mathVec);
        }

        /// <summary>
        /// Wraps the COM point without the millimetre scaling that CreateMathPoint applies.
        /// </summary>
        public SolidWorksMathPoint ConvertToPoint()
        {
            var mathPoint = _baseObject.ConvertToPoint() as MathPoint;

            if (mathPoint == null) return null;

            return new SolidWorksMathPoint(mathPoint);
        }

        #endregion
    }
}
