using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Surface evaluation at a <see cref="Point3D"/>
    /// </summary>
    /// <seealso cref="Surface.GetClosestPointData(Point3D)"/>
    /// <seealso cref="Point.GetToFaceData"/>
    public class SurfaceEvaluationAtPointData
    {
        /// <summary>
        /// Instances are built only inside this library from surface or point evaluation results;
        /// the values are stored as given with no normalisation or checks.
        /// </summary>
        internal SurfaceEvaluationAtPointData(Vector3D surfaceNormal, Vector3D firstPrincipleDirection, Vector3D secondPrincipleDirection, double firstPrincipleCurvature, double secondPrincipleCurvature)
        {
            SurfaceNormal = surfaceNormal;
            FirstPrincipleCurvature = firstPrincipleCurvature;
            SecondPrincipleCurvature = secondPrincipleCurvature;
            FirstPrincipleDirection = firstPrincipleDirection;
            SecondPrincipleDirection = secondPrincipleDirection;
        }

        /// <summary>
        /// Gets the surface normal of the point
        /// </summary>
        public Vector3D SurfaceNormal { get; }

        /// <summary>
        /// Gets the direction of the first principal curvature component of the point
        /// </summary>
        public Vector3D FirstPrincipleDirection { get; }

        /// <summary>
        /// Gets the direction of the second principal curvature component of the point
        /// </summary>
        public Vector3D SecondPrincipleDirection { get; }

        /// <summary>
        /// Gets the first principal curvature component of the point
        /// </summary>
        public double FirstPrincipleCurvature { get; }

        /// <summary>
        /// Gets the second principal curvature component of the point
        /// </summary>
        public double SecondPrincipleCurvature { get; }
    }
}
