/*
 * Immutable holder for a face's parameter-space limits, filled by ModelFace.GetUVBounds from four
 * values in min U, max U, min V, max V order.
 */
namespace PrivaLor.SolidWorks
{
    public class FaceUVBounds
    {
        internal FaceUVBounds(double minU, double maxU, double minV, double maxV)
        {
            this.MinU = minU;
            this.MaxU = maxU;
            this.MinV = minV;
            this.MaxV = maxV;
        }

        public double MinU { get; }
        public double MaxU { get; }
        public double MinV { get; }
        public double MaxV { get; }
    }
}
