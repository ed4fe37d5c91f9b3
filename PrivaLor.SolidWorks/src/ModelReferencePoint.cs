/*
 * Wraps a reference point, exposing its feature and its location; the feature wrapper is built
 * once and cached, and the point is read again on every call.
 */
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class ModelReferencePoint : SolidWorksObject<RefPoint>
    {
        private ModelFeature _modelFeature;

        public ModelReferencePoint(IRefPoint referencePoint) :
            base((RefPoint) referencePoint)
        {
        }

        public ModelReferencePoint(RefPoint referencePoint) :
            base(referencePoint)
        {
        }

        public ModelFeature ModelFeature =>
            _modelFeature ?? (_modelFeature = new ModelFeature((IFeature) COMObject));

        public SolidWorksMathPoint GetRefPoint()
        {
            var point = COMObject.GetRefPoint();

            return point != null ? new SolidWorksMathPoint(point) : null;
        }

        /// <summary>
        /// Falls back to the base text when no point is returned.
        /// </summary>
        public override string ToString() => GetRefPoint()?.Point.ToString() ?? base.ToString();
    }
}
