/*
 * Wraps a SolidWorks light COM object and exposes only its numeric ID through GetID.
 */
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class ModelLight : SolidWorksObject<Light>
    {
        public ModelLight(ILight light) : base((Light)light)
        {
        }

        public ModelLight(Light light) : base(light)
        {
        }

        public int GetID() => _baseObject.GetID();
    }
}
