using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provides access to the parameters for a sketched line.</summary>
	public class ModelSketchLine : SolidWorksObject<SketchLine>
	{
		private ModelSketchSegment _sketchSegment;

		/// <summary>
		/// The interface overload casts to the concrete COM class and throws if the object is of
		/// another type.
		/// </summary>
		public ModelSketchLine(ISketchLine sketchLine) : base((SketchLine)sketchLine) { }

		public ModelSketchLine(SketchLine sketchLine) : base(sketchLine) { }


		/// <summary>Gets the <see cref="ModelSketchSegment"/> associated with this line.</summary>
		public ModelSketchSegment SketchSegment => _sketchSegment = _sketchSegment ?? new ModelSketchSegment((ISketchSegment)_baseObject);

		/// <summary>Gets a value indicating whether this line is currently infinite.</summary>
		/// <returns>True if this line is infinite, and false if it is not.</returns>
		public bool Infinite => _baseObject.Infinite;



		/// <summary>Makes this line infinite.</summary>
		/// <returns>True if this line is successfully made infinite, false if it is not, or if it is already infinite.</returns>
		public bool MakeInfinite() => _baseObject.MakeInfinite();

		/// <summary>Gets the starting point of this line.</summary>
		/// <returns>An <see cref="ModelSketchPoint"/> at the starting location of this line.</returns>
		public ModelSketchPoint GetStartPoint() => _baseObject.GetStartPoint2() is ISketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the ending point of the this line.</summary>
		/// <returns>An <see cref="ModelSketchPoint"/> at the ending location of this line.</returns>
		public ModelSketchPoint GetEndPoint() => _baseObject.GetEndPoint2() is ISketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets this line as a 2D line segement, in the plane it was created in units of millimetres.</summary>
		public Line2D GetLine2D(bool inMillimetres = true)
		{
			// Throws NullReferenceException if COM returns no start or end point.
			var start = GetStartPoint().GetPoint2D(inMillimetres);
			var end = GetEndPoint().GetPoint2D(inMillimetres);

			// ToPoint2D drops Z, so only X and Y of the sketch coordinates are kept.
			return new Line2D(start, end);
		}

		/// <summary>Gets this line as a 3D line segement, in units of millimetres.</summary>
		public Line3D GetLine3D(bool inMillimetres = true)
		{
			// The same unit flag applies to both ends, so the segment is consistently in
			// millimetres or metres.
			var start = GetStartPoint().GetPoint3D(inMillimetres);
			var end = GetEndPoint().GetPoint3D(inMillimetres);

			return new Line3D(start, end);
		}
	}
}
