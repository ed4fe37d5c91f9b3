/*
 * Wraps Hole Wizard feature definition data. Hole dimensions are exposed as plain doubles, and
 * fastener and fit settings as SolidWorks enums cast from ints.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;


namespace PrivaLor.SolidWorks
{
	public class ModelWizardHoleFeatureData : SolidWorksObject<WizardHoleFeatureData2>
	{
		public ModelWizardHoleFeatureData(IWizardHoleFeatureData2 holeWizardFeatureData) : base((WizardHoleFeatureData2)holeWizardFeatureData)
		{ }

		public ModelWizardHoleFeatureData(WizardHoleFeatureData2 holeWizardFeatureData) : base(holeWizardFeatureData)
		{ }


		/// <summary>
		/// Dimensions pass straight through in SolidWorks API units (meters), with no conversion of
		/// the kind GetTwistAngle does for angles.
		/// </summary>
		public double CounterBoreDepth
		{
			get => _baseObject.CounterBoreDepth;
			set => _baseObject.CounterBoreDepth = value;
		}

		public double CounterBoreDiameter
		{
			get => _baseObject.CounterBoreDiameter;
			set => _baseObject.CounterBoreDiameter = value;
		}

		public double Depth
		{
			get => _baseObject.Depth;
			set => _baseObject.Depth = value;
		}

		public double Diameter
		{
			get => _baseObject.Diameter;
			set => _baseObject.Diameter = value;
		}

		public ModelFace? Face
		{
			get
			{
				// Returns null when the data has no face or the object is not a Face2. Otherwise
				// each read builds a new ModelFace.
				if (!(_baseObject.Face is Face2 face))
					return null;
				return new ModelFace(face);
			}
		}

		/// <summary>
		/// Read from FastenerType2 and read-only, like FastenerSize, HeadClearanceType and Type.
		/// </summary>
		public swWzdHoleStandardFastenerTypes_e FastenerType => (swWzdHoleStandardFastenerTypes_e)_baseObject.FastenerType2;

		public string FastenerSize => _baseObject.FastenerSize;

		public double HeadClearance
		{
			get => _baseObject.HeadClearance;
			set => _baseObject.HeadClearance = value;
		}

		public swWzdHoleCounterSinkHeadClearanceTypes_e HeadClearanceType => (swWzdHoleCounterSinkHeadClearanceTypes_e)_baseObject.HeadClearanceType;

		public double HoleDepth
		{
			get => _baseObject.HoleDepth;
			set => _baseObject.HoleDepth = value;
		}

		public double HoleDiameter
		{
			get => _baseObject.HoleDiameter;
			set => _baseObject.HoleDiameter = value;
		}

		public swWzdHoleScrewClearanceTypes_e HoleFit
		{
			get => (swWzdHoleScrewClearanceTypes_e)_baseObject.HoleFit;
			// The fit enum is written back as its int value.
			set => _baseObject.HoleFit = (int)value;
		}

		public swWzdHoleTypes_e Type => (swWzdHoleTypes_e)_baseObject.Type;


		/// <summary>
		/// The Part overload passes no component, and the Assembly overload forwards the assembly's
		/// model with the given component.
		/// </summary>
		public bool AccessSelections(Model topLevelDocument, AssemblyComponent component = null) => _baseObject.AccessSelections(topLevelDocument.COMObject, component?.COMObject);

		public bool AccessSelections(Assembly assembly, AssemblyComponent component) => AccessSelections(assembly.Model, component);

		public bool AccessSelections(Part part) => AccessSelections(part.Model, null);


		/// <summary>
		/// Ends the access opened by AccessSelections.
		/// </summary>
		public void ReleaseSelectionAccess() => _baseObject.ReleaseSelectionAccess();
	}
}
