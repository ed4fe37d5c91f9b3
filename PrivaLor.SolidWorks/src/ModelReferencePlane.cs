/*
 * Wraps a reference plane, exposing its feature, its transform and its plane geometry; the feature
 * wrapper is built once and cached, while Transform wraps COMObject.Transform afresh on each read.
 */
using SolidWorks.Interop.sldworks;
using Geo.NET.Geometry;

namespace PrivaLor.SolidWorks
{
    public class ModelReferencePlane : SolidWorksObject<RefPlane>
    {
        private ModelFeature _modelFeature;

        public ModelReferencePlane(IRefPlane referencePlane) :
            base((RefPlane)referencePlane)
        {
        }

        public ModelReferencePlane(RefPlane referencePlane) :
            base(referencePlane)
        {
        }

        public ModelFeature ModelFeature =>
            _modelFeature ?? (_modelFeature = new ModelFeature((IFeature) COMObject));

        public SolidWorksMathTransform Transform =>
            new SolidWorksMathTransform(COMObject.Transform);

        /// <summary>
        /// Takes the front plane of the transform's coordinate system, with the flag passed on to
        /// choose the units.
        /// </summary>
        public Plane GetPlane(bool inMillimetres) => Transform.GetCoordinateSystem(inMillimetres).FrontPlane;

        public override string ToString() => ModelFeature.ToString();
    }
}
