using System.Collections.Generic;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Data used to access the feature and sub-feature data of a base flange or miter flange feature
    /// </summary>
    public class ModelBaseFlangeFeatureData: SolidWorksObject<BaseFlangeFeatureData>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="baseFlangeFeatureData"></param>
        public ModelBaseFlangeFeatureData(IBaseFlangeFeatureData baseFlangeFeatureData) : base((BaseFlangeFeatureData)baseFlangeFeatureData)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="baseFlangeFeatureData"></param>
        public ModelBaseFlangeFeatureData(BaseFlangeFeatureData baseFlangeFeatureData) : base(baseFlangeFeatureData)
        {
        }

        /// <summary>
        /// Gets or sets whether the K-factor overrides the value in the bend table. Read/write
        /// </summary>
        public bool OverrideKFactor { get =>  _baseObject.OverrideKFactor; set => _baseObject.OverrideKFactor = value; }

        /// <summary>
        /// Gets or sets whether the base flange feature or miter flange feature uses the radius value in the bend table. Read/write
        /// </summary>
        public bool OverrideRadius { get => _baseObject.OverrideRadius; set => _baseObject.OverrideRadius = value; }

        /// <summary>
        /// Gets or sets whether the base flange or miter flange feature uses the thickness in the Thickness property of this object or the thickness in the thickness table specified by the ThicknessTableName property. Read/write
        /// </summary>
        public bool OverrideThickness { get => _baseObject.OverrideThickness; set => _baseObject.OverrideThickness = value; }

        /// <summary>
        /// Gets or sets the thickness that is used in the bend table. Read/write
        /// </summary>
        public double Thickness { get => _baseObject.Thickness; set => _baseObject.Thickness = value; }

        /// <summary>
        /// Gets or sets the name of the thickness table stored in the document. Read/write
        /// </summary>
        public string ThicknessTableName { get => _baseObject.ThicknessTableName; set => _baseObject.ThicknessTableName = value; }

        /// <summary>
        /// Gets access to the selections made for the base-flange or miter-flange feature; this access must be granted before any other methods can be used
        /// </summary>
        /// <remarks>This method is meant for Sheet Metal Applications</remarks>
        /// <param name="topLevelDocument">Assembly or Part document to which the sheet metal part belongs</param>
        /// <param name="component">Component of an assembly to which the sheet metal part belongs</param>
        /// <returns>True if selections were successfully retrieved, False otherwise</returns>
        public bool AccessSelections(Model topLevelDocument, AssemblyComponent component=null)
        {
            // The component is null for a part on its own, and is needed when the part sits in an
            // assembly.
            return _baseObject.AccessSelections(topLevelDocument.COMObject, component?.COMObject);
        }

        /// <summary>
        /// Gets access to the selections made for the base-flange or miter-flange feature; this access must be granted before any other methods can be used
        /// This is an overloaded method for convenience
        /// </summary>
        /// <remarks>This method is meant for Sheet Metal Applications</remarks>
        /// <param name="assembly">Assembly document to which the sheet metal part belongs, must be active</param>
        /// <param name="component">Component of an assembly to which the sheet metal part belongs</param>
        /// <returns>True if selections were successfully retrieved, False otherwise</returns>
        public  bool AccessSelections(Assembly assembly, AssemblyComponent component)
        {
            // Passes the assembly's underlying Model as the top-level document.
            return AccessSelections(assembly.Model, component);
        }

        /// <summary>
        /// Gets access to the selections made for the base-flange or miter-flange feature; this access must be granted before any other methods can be used
        /// This is an overloaded method for convenience
        /// </summary>
        /// <remarks>This method is meant for Sheet Metal Applications</remarks>
        /// <param name="part">part document to which the sheet metal part belongs, must be active</param>
        /// <returns>True if selections were successfully retrieved, False otherwise</returns>
        public bool AccessSelections(Part part)
        {
            // A part on its own has no component, so null is passed.
            return AccessSelections(part.Model, null);
        }

        /// <summary>
        /// Table thicknesses are returned as strings, as the COM array gives them.
        /// </summary>
        public List<string> GetTableThicknesses()
        {
            return Helpers.GetArrayAsList<string>(_baseObject.GetTableThicknesses() as System.Array);
        }

        public int GetTableThicknessesCount()
        {
            return _baseObject.GetTableThicknessesCount();
        }

        /// <summary>
        /// Looks up the radii available for the named thickness table.
        /// </summary>
        public List<double> GetTableRadii(string thicknessTableName)
        {
            return Helpers.GetArrayAsList<double>(_baseObject.GetTableRadii(thicknessTableName) as System.Array); 
        }
        /// <summary>
        /// Ends the access granted by AccessSelections; pair it with each successful
        /// AccessSelections call.
        /// </summary>
        public void ReleaseSelectionAccess()
        {
            _baseObject.ReleaseSelectionAccess();
        }
    }
}
