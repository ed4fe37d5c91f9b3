using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provides access to the parameters of a sketched ellipse or elliptical arc.</summary>
	public class ModelSketchEllipse : SolidWorksObject<SketchEllipse>
	{
		/// <summary>
		/// The interface overload casts to the concrete COM class and throws if the object is of
		/// another type.
		/// </summary>
		public ModelSketchEllipse(ISketchEllipse sketchEllipse) : base((SketchEllipse)sketchEllipse) { }

		public ModelSketchEllipse(SketchEllipse sketchEllipse) : base(sketchEllipse) { }


		/// <summary>Gets the center of this ellipse or elliptical arc.</summary>
		/// <returns>The center <see cref="ModelSketchPoint"/>.</returns>
		public ModelSketchPoint GetCenterPoint() => _baseObject.GetCenterPoint2() is SketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the endpoint of this ellipse or elliptical arc.</summary>
		/// <returns>The end <see cref="ModelSketchPoint"/>.</returns>
		public ModelSketchPoint GetEndPoint() => _baseObject.GetEndPoint2() is SketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the <see cref="ModelSketchPoint"/> of this ellipse.</summary>
		/// <returns>The major diameter <see cref="ModelSketchPoint"/>.</returns>
		public ModelSketchPoint GetMajorPoint() => _baseObject.GetMajorPoint2() is SketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the <see cref="ModelSketchPoint"/> of this ellipse or elliptical arc.</summary>
		/// <returns>The minor diameter <see cref="ModelSketchPoint"/>.</returns>
		public ModelSketchPoint GetMinorPoint() => _baseObject.GetMinorPoint2() is SketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the direction of rotation with respect to the plane normal vector of this ellipse or elliptical arc.</summary>
		/// <returns>The direction of rotation.</returns>
		public Geo.NET.RotationDirectionE GetRotationDir() => _baseObject.GetRotationDir() == 1 ? Geo.NET.RotationDirectionE.CounterClockwise : Geo.NET.RotationDirectionE.Clockwise;

		/// <summary>Gets the starting point of this ellipse or elliptical arc.</summary>
		/// <returns>The start <see cref="ModelSketchPoint"/>.</returns>
		public ModelSketchPoint GetStartPoint() => _baseObject.GetStartPoint2() is SketchPoint comObject ? new ModelSketchPoint(comObject) : null;
	}
}
