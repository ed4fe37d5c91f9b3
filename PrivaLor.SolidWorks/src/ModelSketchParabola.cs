using Geo.NET.Geometry;
using SolidWorksSketchParabola = SolidWorks.Interop.sldworks.SketchParabola;
using SolidWorksSketchPoint = SolidWorks.Interop.sldworks.SketchPoint;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provides access to properies of parabola sketches.</summary>
	public class ModelSketchParabola : SolidWorksObject<SolidWorksSketchParabola>
	{
		/// <summary>
		/// Fully qualified with global:: because the PrivaLor.SolidWorks namespace hides the
		/// SolidWorks root namespace.
		/// </summary>
		public ModelSketchParabola(global::SolidWorks.Interop.sldworks.ISketchParabola sketchParabola) : base((SolidWorksSketchParabola)sketchParabola) { }

		public ModelSketchParabola(SolidWorksSketchParabola sketchParabola) : base(sketchParabola) { }


		/// <summary>Gets the apex point of this sketch parabola.</summary>
		/// <returns>The apex <see cref="ModelSketchPoint"/> of this sketch parabola.</returns>
		public ModelSketchPoint GetApexPoint() => _baseObject.GetApexPoint2() is SolidWorksSketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the endpoint of this sketch parabola.</summary>
		/// <returns>The end <see cref="ModelSketchPoint"/> of this sketch parabola.</returns>
		public ModelSketchPoint GetEndPoint() => _baseObject.GetEndPoint2() is SolidWorksSketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the focal point of this sketch parabola.</summary>
		/// <returns>The focal <see cref="ModelSketchPoint"/> of this sketch parabola.</returns>
		public ModelSketchPoint GetFocalPoint() => _baseObject.GetFocalPoint2() is SolidWorksSketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the start point of this sketch parabola.</summary>
		/// <returns>The start <see cref="ModelSketchPoint"/> of this sketch parabola.</returns>
		public ModelSketchPoint GetStartPoint() => _baseObject.GetStartPoint2() is SolidWorksSketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Sets the endpoint, start point, and apex coordinates of this sketch parabola.</summary>
		public bool SetPoints(Point3D center, Point3D apex, Point3D start, Point3D end)
			=> _baseObject.SetPoints(center.X, center.Y, center.Z, apex.X, apex.Y, apex.Z, start.X, start.Y, start.Z, end.X, end.Y, end.Z);
	}
}
