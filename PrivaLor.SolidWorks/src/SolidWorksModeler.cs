/*
 * Wraps the SolidWorks modeler to build planar surfaces from a plane given either as a model
 * reference plane or as a Geo.NET plane.
 */
using SolidWorks.Interop.sldworks;
using Geo.NET.Geometry;
using sldworks = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksModeler : SolidWorksObject<sldworks.Modeler>
    {
        public SolidWorksModeler(sldworks.IModeler modeler) : base((Modeler)modeler) { }
        public SolidWorksModeler(Modeler modeler) : base(modeler) { }

        public ModelSurface CreatePlanarSurface(ModelReferencePlane plane)
        {
            return CreatePlanarSurface(plane.GetPlane(false));
        }

        public ModelSurface CreatePlanarSurface(Plane plane)
        {
            // The origin, normal and X axis go in as coordinate arrays. A null result, or a result
            // of another type, yields null instead of a wrapper.
            sldworks.Surface surface = _baseObject.CreatePlanarSurface2(plane.Origin.ToArray(), plane.Normal.ToArray(), plane.XAxis.ToArray()) as Surface;

            if (surface == null)
                return null;

            return new ModelSurface(surface);
        }
    }
}
