/*
 * Wraps a sweep feature's definition data, casting SolidWorks enums to the int or short values the
 * COM properties use. It also converts the twist angle between radians and a Units.Angle.
 * AccessSelections and ReleaseSelectionAccess bracket work on the selection-based data.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Units = Geo.NET.Units;


namespace PrivaLor.SolidWorks
{
	public class ModelSweepFeatureData : SolidWorksObject<SweepFeatureData>
	{
		public ModelSweepFeatureData(ISweepFeatureData sweepFeatureData) : base((SweepFeatureData)sweepFeatureData)
		{ }

		public ModelSweepFeatureData(SweepFeatureData sweepFeatureData) : base(sweepFeatureData)
		{ }


		public swSweepDirection_e Direction
		{
			get => (swSweepDirection_e)_baseObject.Direction;
			set => _baseObject.Direction = (int)value;
		}

		public swTangencyType_e EndTangencyType
		{
			get => (swTangencyType_e)_baseObject.EndTangencyType;
			// Tangency and twist-control values are written as short, while Direction is written
			// as int.
			set => _baseObject.EndTangencyType = (short)value;
		}

		public bool Merge
		{
			get => _baseObject.Merge;
			set  => _baseObject.Merge = value;
		}

		public swTangencyType_e StartTangencyType
		{
			get => (swTangencyType_e)_baseObject.StartTangencyType;
			set => _baseObject.StartTangencyType = (short)value;
		}

		/// <summary>
		/// This is read-only and reported as a feature name ID rather than a sweep-specific enum.
		/// </summary>
		public swFeatureNameID_e SweepType => (swFeatureNameID_e)_baseObject.SweepType;

		public swTwistControlType_e TwistControlType
		{
			get => (swTwistControlType_e)_baseObject.TwistControlType;
			set => _baseObject.TwistControlType = (short)value;
		}


		/// <summary>
		/// The Part overload passes no component, and the Assembly overload forwards the assembly's
		/// model with the given component.
		/// </summary>
		public bool AccessSelections(Model topLevelDocument, AssemblyComponent component = null) => _baseObject.AccessSelections(topLevelDocument.COMObject, component?.COMObject);

		public bool AccessSelections(Assembly assembly, AssemblyComponent component) => AccessSelections(assembly.Model, component);

		public bool AccessSelections(Part part) => AccessSelections(part.Model, null);


		public swSelectType_e GetPathType() => (swSelectType_e)_baseObject.GetPathType();

		public swSelectType_e GetProfileType() => (swSelectType_e)_baseObject.GetProfileType();

		/// <summary>
		/// The COM value is in radians, so 1.5708 comes back as an Angle of about 90 degrees.
		/// SetTwistAngle sends value.Radians back the same way.
		/// </summary>
		public Units.Angle GetTwistAngle() => Units.Angle.FromRadians(_baseObject.GetTwistAngle());

		public void SetTwistAngle(Units.Angle value) => _baseObject.SetTwistAngle(value.Radians);


		public void ReleaseSelectionAccess() => _baseObject.ReleaseSelectionAccess();
	}
}
