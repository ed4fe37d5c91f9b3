using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class ModelSheetMetalFeatureData : SolidWorksObject<SheetMetalFeatureData>
    {
        public ModelSheetMetalFeatureData(ISheetMetalFeatureData sheetMetalFeatureData) : base((SheetMetalFeatureData)sheetMetalFeatureData)
        {
            
        }
        public ModelSheetMetalFeatureData(SheetMetalFeatureData sheetMetalFeatureData) : base(sheetMetalFeatureData)
        {
            
        }
        public swSheetMetalReliefTypes_e AutoReliefType { get => (swSheetMetalReliefTypes_e)_baseObject.AutoReliefType; set => _baseObject.AutoReliefType = (int)value; }
        public double BendRadius { get => _baseObject.BendRadius; set => _baseObject.BendRadius = value; }
        /// <summary>
        /// The getter gives null when the reference is not an Entity. The setter dereferences
        /// value, so null throws.
        /// </summary>
        public ModelEntity FixedReference { get { var e = _baseObject.FixedReference as Entity; return e != null ? new ModelEntity(e) : null; } set => _baseObject.FixedReference = value.COMObject; }
        public double ReliefRatio { get => _baseObject.ReliefRatio; set => _baseObject.ReliefRatio = value; }
        public double Thickness { get => _baseObject.Thickness; set => _baseObject.Thickness = value; }
        public bool UseAutoRelief { get => _baseObject.UseAutoRelief; set => _baseObject.UseAutoRelief = value; }
        
        /// <summary>
        /// The component is null unless the sheet metal part sits inside an assembly.
        /// </summary>
        public bool AccessSelections(Model topLevelDocument, AssemblyComponent component = null)
        {
            return _baseObject.AccessSelections(topLevelDocument.COMObject, component?.COMObject);
        }

        /// <summary>
        /// Gets access to the selections made for the sheet metal feature
        /// This is an overloaded method for convenience
        /// </summary>
        /// <remarks>This method is meant for Sheet Metal Applications</remarks>
        /// <param name="assembly">Assembly document to which the sheet metal part belongs, must be active</param>
        /// <param name="component">Component of an assembly to which the sheet metal part belongs</param>
        /// <returns>True if selections were successfully retrieved, False otherwise</returns>
        public bool AccessSelections(Assembly assembly, AssemblyComponent component)
        {
            return AccessSelections(assembly.Model, component);
        }

        /// <summary>
        /// Gets access to the selections made for the sheet metal feature
        /// This is an overloaded method for convenience
        /// </summary>
        /// <remarks>This method is meant for Sheet Metal Applications</remarks>
        /// <param name="part">part document to which the sheet metal part belongs, must be active</param>
        /// <returns>True if selections were successfully retrieved, False otherwise</returns>
        public bool AccessSelections(Part part)
        {
            return AccessSelections(part.Model, null);
        }

        public ModelCustomBendAllowance GetCustomBendAllowance()
        {
            var cba = _baseObject.GetCustomBendAllowance();
            return cba != null ? new ModelCustomBendAllowance(cba) : null;
        }
        /// <summary>
        /// The flag comes back through the out parameter, and the return value reports the COM
        /// error code.
        /// </summary>
        public swSheetMetalModifierError_e GetOverrideDefaultParameter(swSheetMetalOverrideDefaultParameters_e parameter, out bool overrideDefaultParameter)
        {
            return (swSheetMetalModifierError_e)_baseObject.GetOverrideDefaultParameter2((int)parameter, out overrideDefaultParameter);
        }
        /// <summary>
        /// Both out values come from the COM call; check the returned error code before using them.
        /// </summary>
        public swSheetMetalModifierError_e GetUseGaugeTable(out bool useGaugeTable, out string gaugeTableFilePath)
        {
            return (swSheetMetalModifierError_e)_baseObject.GetUseGaugeTable(out useGaugeTable, out gaugeTableFilePath);
        }
        
        public void ReleaseSelectionAccess()
        {
            _baseObject.ReleaseSelectionAccess();
        }
        public void SetCustomBendAllowance(ModelCustomBendAllowance customBendAllowance)
        {
            // customBendAllowance must not be null, because its COMObject is read with no check.
            _baseObject.SetCustomBendAllowance(customBendAllowance.COMObject);
        }
        public swSheetMetalModifierError_e SetOverrideDefaultParameter(swSheetMetalOverrideDefaultParameters_e parameter, bool overrideDefaultParameter)
        {
            return (swSheetMetalModifierError_e)_baseObject.SetOverrideDefaultParameter2((int)parameter, overrideDefaultParameter);
        }
        public swSheetMetalModifierError_e SetUseGaugeTable(bool useGaugeTable, string gaugeTableFilePath)
        {
            return (swSheetMetalModifierError_e)_baseObject.SetUseGaugeTable(useGaugeTable, gaugeTableFilePath);
        }
    }
}
