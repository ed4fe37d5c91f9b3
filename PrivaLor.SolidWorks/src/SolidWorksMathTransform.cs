using System;
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Represents a SOLIDWORKS MathTransform object
    /// </summary>
    public class SolidWorksMathTransform : SolidWorksObject<MathTransform>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="mathTransform">SOLIDWORKS MathTransform object to connect the wrapper handler to</param>
        public SolidWorksMathTransform(IMathTransform mathTransform)
            : base((MathTransform)mathTransform)
        {
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="mathTransform">SOLIDWORKS MathTransform object to connect the wrapper handler to</param>
        public SolidWorksMathTransform(MathTransform mathTransform)
            : base(mathTransform)
        {
        }

        /// <summary>
        /// <see cref="CoordinateSystem3D"/> defined in the MathTransform object
        /// </summary>
        public CoordinateSystem3D CoordinateSystem
        {
            get
            {
                // The 16-element transform array: 0–8 are the 3×3 rotation, 9–11 the translation,
                // 12 the scale, and 13–15 trailing values.
                double[] dataArray = (double[])_baseObject.ArrayData;

                // Rotation elements fill the matrix column by column (0,1,2 make the first
                // column), and translation 9–11 forms the last column.
                return CoordinateSystem3D.CreateFromTransformationMatrix(Matrix.CreateFromData(new[,]
                {
                    { dataArray[0], dataArray[3], dataArray[6],  dataArray[9] },
                    { dataArray[1], dataArray[4], dataArray[7],  dataArray[10] },
                    { dataArray[2], dataArray[5], dataArray[8],  dataArray[11] },
                    { dataArray[13], dataArray[14], dataArray[15], dataArray[12] },
                }));
            }
            // The setter writes metre data directly. Unit and axis conversion happen in
            // SetCoordinateSystem.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // Both conversion flags are false, so the data is written as given, with no unit
                // or axis change.
                _baseObject.ArrayData = value.GetSolidWorksMathTransformData(false, false);
            }
        }

        /// <summary>
        /// Get the <see cref="CoordinateSystem3D"/> defined in the MathTransform object
        /// </summary>
        /// <param name="inMillimetres">Is the coordinate system defined in the object in metres. If false will return the coordinate system in metres</param>
        /// <returns>The <see cref="CoordinateSystem3D"/>, defaults to millimetres</returns>
        public CoordinateSystem3D GetCoordinateSystem(bool inMillimetres = true)
        {
            // With false, the raw metre values are returned.
            if (!inMillimetres)
            {
                return CoordinateSystem;
            }

            // Scales by 1000 into millimetres. For example, a 0.05 m origin offset becomes 50 mm.
            return CoordinateSystem * 1000;
        }

        /// <summary>
        /// Set the <see cref="CoordinateSystem3D"/> defined in the MathTransform object
        /// </summary>
        /// <param name="coordinateSystem">The <see cref="CoordinateSystem3D"/> to set the component to</param>
        /// <param name="inMillimetres">Is the given coordinate system in millimetres. If false it is taken as metres</param>
        /// <param name="convertToSWCoords">Whether to also process the coordinate system to match solidworks</param>
        public void SetCoordinateSystem(CoordinateSystem3D coordinateSystem, bool inMillimetres = true,
            bool convertToSWCoords = false)
        {
            // Null is rejected before any conversion is applied.
            if (coordinateSystem == null)
            {
                throw new ArgumentNullException(nameof(coordinateSystem));
            }

            // Axis conversion runs before unit scaling, so the division below applies to the
            // converted system.
            CoordinateSystem3D finalCoords = convertToSWCoords
                ? coordinateSystem.ConvertToSolidWorksCoordinateSystem()
                : coordinateSystem;

            // Divides millimetres by 1000 to get metres. For example, a 250 mm offset is stored as
            // 0.25.
            CoordinateSystem = inMillimetres ? finalCoords / 1000 : finalCoords;
        }

        /// <summary>
        /// Inverts the transformation matrix. That is, if this MathTransform is A, returns its inverse, the given MathTransform
        /// </summary>
        /// <returns>Inverted transform this MathTransform. Null if the action could not be completed</returns>
        public SolidWorksMathTransform Inverse()
        {
            // Returns null when the returned object is not a MathTransform.
            if (_baseObject.Inverse() is MathTransform mathTransform)
            {
                return new SolidWorksMathTransform(mathTransform);
            }

            return null;
        }

        /// <summary>
        /// Multiplies this MathTransform with the given MathTransform
        /// </summary>
        /// <param name="mathTransform">Resulting MathTransform</param>
        /// <returns>The <see cref="SolidWorksMathTransform"/>multiplied with the given transform. Null if the action could not be completed</returns>
        public SolidWorksMathTransform Multiply(SolidWorksMathTransform mathTransform)
        {
            // Multiplication order is this transform, then the argument. Swapping the two
            // generally gives a different result.
            if (_baseObject.Multiply(mathTransform._baseObject) is MathTransform transform)
            {
                return new SolidWorksMathTransform(transform);
            }

            return null;
        }
    }
}
