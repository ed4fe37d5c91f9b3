using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Represents a SOLIDWORKS MathPoint object
    /// </summary>
    public class SolidWorksMathPoint : SolidWorksObject<MathPoint>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="mathPoint">SOLIDWORKS MathPoint object to connect the wrapper handler to</param>
        public SolidWorksMathPoint(IMathPoint mathPoint)
            : base((MathPoint)mathPoint)
        {
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="mathPoint">SOLIDWORKS MathPoint object to connect the wrapper handler to</param>
        public SolidWorksMathPoint(MathPoint mathPoint)
            : base(mathPoint)
        {
        }

        /// <summary>
        /// Point defined in the MathPoint object
        /// </summary>
        public Point3D Point
        {
            // Reads and writes the raw point data unchanged, in the same units as the MathPoint
            // (metres). No scaling happens here.
            get => Point3D.FromArray((double[])_baseObject.ArrayData);
            // Writing replaces the stored coordinates of the wrapped MathPoint in place.
            set => _baseObject.ArrayData = value.ToArray();
        }

        /// <summary>
        /// Get the point defined in the MathPoint object
        /// </summary>
        /// <param name="inMillimetres">Is the point defined in the object in metres. If false will return the point in metres</param>
        /// <returns>The <see cref="Point3D"/>, defaults to millimetres</returns>
        public Point3D GetPoint(bool inMillimetres = true)
        {
            // The stored point is in metres. Only the millimetre path scales it.
            Point3D point = Point;

            if (!inMillimetres)
            {
                return point;
            }

            // Metres to millimetres. For example, (0.25, 0, 0.1) m becomes (250, 0, 100) mm.
            return point * 1000;
        }

        /// <summary>
        /// Adds the vector to a component's coordinates
        /// </summary>
        /// <param name="mathVector">The SOLIDWORKS MathVector object defining the vector to add in metres</param>
        /// <returns>The modified <see cref="SolidWorksMathPoint"/>. Null if the action could not be completed</returns>
        public SolidWorksMathPoint AddVector(SolidWorksMathVector mathVector)
        {
            // The result is wrapped only when it is a MathPoint. Any other result, including null,
            // gives null.
            if (_baseObject.AddVector(mathVector.COMObject) is MathPoint mathPoint)
            {
                return new SolidWorksMathPoint(mathPoint);
            }

            // Callers must check for null before using the result.
            return null;
        }

        /// <summary>
        /// Subtracts each component coordinate of another point from the same component coordinate of this point
        /// </summary>
        /// <param name="mathPoint">The SOLIDWORKS MathPoint object defining the point to subtract in metre</param>
        /// <returns>The <see cref="SolidWorksMathVector"/>. Null if the action could not be completed</returns>
        public SolidWorksMathVector Subtract(SolidWorksMathPoint mathPoint)
        {
            // Point minus point gives a vector, so the result is wrapped as a
            // SolidWorksMathVector. Units stay in metres.
            if (_baseObject.Subtract(mathPoint._baseObject) is MathVector mathVector)
            {
                return new SolidWorksMathVector(mathVector);
            }

            return null;
        }

        /// <summary>
        /// Subtracts from the coordinates of this point a vector component coordinate
        /// </summary>
        /// <param name="mathVector">The <see cref="SolidWorksMathVector"/> to subtract in metres</param>
        /// <returns>The modified <see cref="SolidWorksMathPoint"/>. Null if the action could not be completed</returns>
        public SolidWorksMathPoint SubtractVector(SolidWorksMathVector mathVector)
        {
            // Returns a new wrapper around the returned point. Units stay in metres.
            if (_baseObject.SubtractVector(mathVector.COMObject) is MathPoint mathPoint)
            {
                return new SolidWorksMathPoint(mathPoint);
            }

            return null;
        }

        /// <summary>
        /// Multiplies a scalar to each component of this point
        /// </summary>
        /// <param name="scalar">Value to multiply with</param>
        /// <returns>The modified <see cref="SolidWorksMathPoint"/>. Null if the action could not be completed</returns>
        public SolidWorksMathPoint Scale(double scalar)
        {
            // The scalar is applied as given. To move between millimetres and metres, pass 1000 or
            // 0.001.
            if (_baseObject.Scale(scalar) is MathPoint mathPoint)
            {
                return new SolidWorksMathPoint(mathPoint);
            }

            return null;
        }

        /// <summary>
        /// Multiplies this point with a transformation matrix (MathTransform)
        /// </summary>
        /// <param name="mathTransform">The <see cref="SolidWorksMathTransform"/> object defining the transform in metre</param>
        /// <returns>The modified <see cref="SolidWorksMathPoint"/>. Null if the action could not be completed</returns>
        public SolidWorksMathPoint MultiplyTransform(SolidWorksMathTransform mathTransform)
        {
            // The result is wrapped only when it is a MathPoint. Otherwise the method returns
            // null.
            if (_baseObject.MultiplyTransform(mathTransform.COMObject) is MathPoint mathPoint)
            {
                return new SolidWorksMathPoint(mathPoint);
            }

            return null;
        }

        /// <summary>
        /// Converts the point to a vector, that is, change the data type of this object from MathPoint to MathVector
        /// </summary>
        /// <returns>The <see cref="SolidWorksMathVector"/> conversion. Null if the action could not be completed</returns>
        public SolidWorksMathVector ConvertToVector()
        {
            // The coordinates are unchanged. Only the wrapper type changes to a vector.
            if (_baseObject.ConvertToVector() is MathVector mathVector)
            {
                return new SolidWorksMathVector(mathVector);
            }

            return null;
        }
    }
}
