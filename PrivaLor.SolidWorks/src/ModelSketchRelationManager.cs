using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provides access to properties and methods for working with relations on a sketch.</summary>
	public class ModelSketchRelationManager : SolidWorksObject<SketchRelationManager>
	{
		/// <summary>
		/// The interface overload casts to the concrete COM class and throws if the object is of
		/// another type.
		/// </summary>
		public ModelSketchRelationManager(ISketchRelationManager sketchRelationManager) : base((SketchRelationManager)sketchRelationManager) { }

		public ModelSketchRelationManager(SketchRelationManager sketchRelationManager) : base(sketchRelationManager) { }


		/// <summary>Deletes the specified sketch relation.</summary>
		/// <param name="relation">The <see cref="ModelSketchRelation"/> that you want to delete.</param>
		/// <returns>true if the relation is successfully deleted, and false if it is not.</returns>
		public bool DeleteRelation(ModelSketchRelation relation) => _baseObject.DeleteRelation(relation.COMObject);
	}
}
