using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provides the methods to get the parameters of a profile loop.</summary>
	public class ModelSketchRegion : SolidWorksObject<SketchRegion>
	{
		private ModelSketch _sketch;

		/// <summary>
		/// The interface overload casts to the concrete COM class and throws if the object is of
		/// another type.
		/// </summary>
		public ModelSketchRegion(ISketchRegion sketchRegion) : base((SketchRegion)sketchRegion) { }

		public ModelSketchRegion(SketchRegion sketchRegion) : base(sketchRegion) { }


		/// <summary>Gets the <see cref="ModelSketch"/> containing this <see cref="ModelSketchRegion"/> object.</summary>
		public ModelSketch Sketch => _sketch = _baseObject.Sketch is Sketch comObject ? new ModelSketch(comObject) : null;


		/// <summary>Deselects the <see cref="ModelSketchRegion"/> object.</summary>
		public bool DeSelect() => _baseObject.DeSelect();

		/// <summary>Gets all sketch edges along this <see cref="ModelSketchRegion"/>.</summary>
		public List<FaceEdge> GetEdges() => Helpers.GetArrayAsList<Edge, FaceEdge>(_baseObject.GetEdges() as Array);

		/// <summary>Gets the number of sketch edges along this <see cref="ModelSketchRegion"/>.</summary>
		public int GetEdgesCount() => _baseObject.GetEdgesCount();

		/// <summary>Gets the outer loop for this <see cref="ModelSketchRegion"/>.</summary>
		public FaceLoop GetFirstLoop()
			=> _baseObject.GetFirstLoop() is Loop2 comObject ? new FaceLoop(comObject) : null;

		/// <summary>Selects the <see cref="ModelSketchRegion"/>.</summary>
		/// <param name="append">True to add this item to the current selection, false to clear the previously selected items.</param>
		/// <param name="selectData">The selection data.</param>
		public bool Select(bool append, ModelSelectData selectData = null) => _baseObject.Select2(append, selectData?.COMObject);
	}
}
