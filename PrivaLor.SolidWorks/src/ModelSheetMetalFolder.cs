/*
 * Wraps a SolidWorks sheet metal folder and returns its feature and sheet metal features wrapped
 * as ModelFeature, or null when the COM call gives null.
 */
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class ModelSheetMetalFolder : SolidWorksObject<SheetMetalFolder>
    {
        public ModelSheetMetalFolder(ISheetMetalFolder sheetMetalFolder) : base((SheetMetalFolder)sheetMetalFolder)
        {
        }
        public ModelSheetMetalFolder(SheetMetalFolder sheetMetalFolder) : base(sheetMetalFolder)
        {
        }
        public ModelFeature GetFeature()
        {
            var f = _baseObject.GetFeature();
            return f != null ? new ModelFeature(f) : null;
        }
        public int GetSheetMetalCount()
        {
            return _baseObject.GetSheetMetalCount();
        }
        public List<ModelFeature> GetSheetMetals()
        {
            // The COM result is cast with as, so a value that is not an array reaches
            // GetArrayAsList as null.
            return Helpers.GetArrayAsList<Feature, ModelFeature>(_baseObject.GetSheetMetals() as System.Array);
        }

    }
}
