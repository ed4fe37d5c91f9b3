/*
 * Wraps a simple fillet feature's definition data, casting SolidWorks enums to and from ints and
 * turning COM arrays into wrapper lists and back. Per-item radius, distance and conic values are
 * read or written by handing an IFilletItem's raw COM object to the underlying data.
 * GetFilletItemAtIndex produces such items by inspecting the runtime type of what the data
 * returns. AccessSelections is paired with ReleaseSelectionAccess around work on the
 * selection-based members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class ModelSimpleFilletFeatureData : SolidWorksObject<SimpleFilletFeatureData2>
	{
		public ModelSimpleFilletFeatureData(ISimpleFilletFeatureData2 simpleFilletFeatureData) : base((SimpleFilletFeatureData2)simpleFilletFeatureData)
		{
		}

		public ModelSimpleFilletFeatureData(SimpleFilletFeatureData2 simpleFilletFeatureData) : base(simpleFilletFeatureData)
		{
		}

		public bool AsymmetricFillet
		{
			get => _baseObject.AsymmetricFillet;
			set => _baseObject.AsymmetricFillet = value;
		}

		public swFeatureFilletProfileType_e ConicTypeForCrossSectionProfile
		{
			get => (swFeatureFilletProfileType_e)_baseObject.ConicTypeForCrossSectionProfile;
			set => _baseObject.ConicTypeForCrossSectionProfile = (int)value;
		}

		public bool ConstantWidth
		{
			get => _baseObject.ConstantWidth;
			set => _baseObject.ConstantWidth = value;
		}

		public bool CurvatureContinuous
		{
			get => _baseObject.CurvatureContinuous;
			set => _baseObject.CurvatureContinuous = value;
		}

		public double DefaultConicRhoOrRadius
		{
			get => _baseObject.DefaultConicRhoOrRadius;
			set => _baseObject.DefaultConicRhoOrRadius = value;
		}

		public double DefaultDistance
		{
			get => _baseObject.DefaultDistance;
			set => _baseObject.DefaultDistance = value;
		}

		public double DefaultRadius
		{
			get => _baseObject.DefaultRadius;
			set => _baseObject.DefaultRadius = value;
		}

		public List<FaceEdge> Edges
		{
			// The getter casts the COM result to Array, and GetArrayAsList wraps each Edge as a
			// FaceEdge. The setter sends an object array of the wrappers' COM objects, so a null
			// list throws in Select.
			get => (_baseObject.Edges as System.Array).GetArrayAsList<Edge, FaceEdge>();
			set => _baseObject.Edges = value.Select(e => e.COMObject).ToArray();
		}

		public List<ModelFeature> Features
		{
			get => (_baseObject.Features as System.Array).GetArrayAsList<Feature, ModelFeature>();
			set => _baseObject.Features = value.Select(e => e.COMObject).ToArray();
		}

		public int FilletItemsCount => _baseObject.FilletItemsCount;

		public swSimpleFilletType_e Type => (swSimpleFilletType_e)_baseObject.Type;

		/// <summary>
		/// For a part there is no component, and null is passed through to the COM call. The Part
		/// overload relies on this, while the Assembly overload forwards the assembly's model with
		/// the given component.
		/// </summary>
		public bool AccessSelections(Model topLevelDocument, AssemblyComponent component = null) => _baseObject.AccessSelections(topLevelDocument.COMObject, component?.COMObject);

		public bool AccessSelections(Assembly assembly, AssemblyComponent component) => AccessSelections(assembly.Model, component);

		public bool AccessSelections(Part part) => AccessSelections(part.Model, null);

		public void ReleaseSelectionAccess() => _baseObject.ReleaseSelectionAccess();

		/// <summary>
		/// Per-item accessors pass only the item's COM object, so any IFilletItem from
		/// GetFilletItemAtIndex can be used here.
		/// </summary>
		public double GetConicRhoOrRadius(IFilletItem filletItem) => _baseObject.GetConicRhoOrRadius(filletItem.GetCOMObject());

		public double GetDistance(IFilletItem filletItem) => _baseObject.GetDistance(filletItem.GetCOMObject());

		public int GetEdgeCount() => _baseObject.GetEdgeCount();

		public int GetFaceCount(swSimpleFilletWhichFaces_e faceType) => _baseObject.GetFaceCount((int)faceType);

		/// <summary>
		/// faceType is sent as its int value, and the returned array is wrapped Face2 by Face2 into
		/// ModelFace objects.
		/// </summary>
		public List<ModelFace> GetFaces(swSimpleFilletWhichFaces_e faceType) => (_baseObject.GetFaces((int)faceType) as System.Array).GetArrayAsList<Face2, ModelFace>();

		public int GetFeatureCount() => _baseObject.GetFeatureCount();

		public IFilletItem? GetFilletItemAtIndex(int index)
		{
			// A null return means there is no item at that index and gives null. The pattern match
			// is only a null test, since every non-null value is an object.
			if (!(_baseObject.GetFilletItemAtIndex(index) is object fi))
				return null;

			// Edge, Face2 and Loop2 are tested in that order, each paired with its wrapper.
			// Callers can then read the result with GetItem<FaceEdge>, GetItem<ModelFace> or
			// GetItem<FaceLoop>. Any other COM type throws ArgumentException.
			if (fi is Edge e)
				return new FilletItem<Edge, FaceEdge>(e);
			else if (fi is Face2 face)
				return new FilletItem<Face2, ModelFace>(face);
			else if (fi is Loop2 loop)
				return new FilletItem<Loop2, FaceLoop>(loop);
			else
				throw new ArgumentException("Fillet item is not an edge, face or loop as expected", nameof(fi));
		}

		public double GetRadius(IFilletItem filletItem) => _baseObject.GetRadius(filletItem.GetCOMObject());

		public void SetConicRhoOrRadius(IFilletItem filletItem, double conicRhoValue) => _baseObject.SetConicRhoOrRadius(filletItem.GetCOMObject(), conicRhoValue);

		public void SetDistance(IFilletItem filletItem, double distance2) => _baseObject.SetDistance(filletItem.GetCOMObject(), distance2);

		/// <summary>
		/// The faces go to the COM call as an object array of their COM objects, for the face set
		/// chosen by faceType.
		/// </summary>
		public void SetFaces(swSimpleFilletWhichFaces_e faceType, List<ModelFace> faces) => _baseObject.SetFaces((int)faceType, faces.Select(f => f.COMObject).ToArray());

		public void SetRadius(IFilletItem filletItem, double radius) => _baseObject.SetRadius(filletItem.GetCOMObject(), radius);
	}
}
