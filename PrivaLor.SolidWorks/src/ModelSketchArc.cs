using Geo.NET;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using SolidWorks.Interop.sldworks;
using System;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provide access to the parameters for a sketched arc.</summary>
	public class ModelSketchArc : SolidWorksObject<SketchArc>
	{
		private ModelSketchSegment _sketchSegment;

		public ModelSketchArc(ISketchArc sketchArc) : base((SketchArc)sketchArc) { }

		public ModelSketchArc(SketchArc sketchArc) : base(sketchArc) { }


		/// <summary>Gets the <see cref="ModelSketchSegment"/> associated with this object.</summary>
		/// <returns>The <see cref="ModelSketchSegment"/> associated with this object, or null if no sketch segment is associated with this object.</returns>
		public ModelSketchSegment SketchSegment => this._sketchSegment = _sketchSegment ?? new ModelSketchSegment((ISketchSegment)_baseObject);


		/// <summary>Gets a value indicating whether this arc is a circle.</summary>
		public bool IsCircle() => _baseObject.IsCircle() == 1;

		/// <summary>Gets the normal vector for this arc.</summary>
		public Vector3D GetNormalVector() => Vector3D.FromArray((double[])_baseObject.GetNormalVector());

		/// <summary>Gets the radius of the arc.</summary>
		public double GetRadius() => _baseObject.GetRadius();

		/// <summary>Gets the direction of rotation with respect to the normal vector of this arc, measured counterclockwise.</summary>
		public RotationDirectionE GetRotationDirection() => (RotationDirectionE)_baseObject.GetRotationDir();

		/// <summary>Gets the starting point.</summary>
		/// <returns>An <see cref="ModelSketchPoint"/> at the starting location.</returns>
		public ModelSketchPoint GetStartPoint() => _baseObject.GetStartPoint2() is ISketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the ending point of the.</summary>>
		/// <returns>An <see cref="ModelSketchPoint"/> at the ending location, or null if no end point exists.</returns>
		public ModelSketchPoint GetEndPoint() => _baseObject.GetEndPoint2() is ISketchPoint comObject ? new ModelSketchPoint(comObject) : null;

		/// <summary>Gets the center point.</summary>>
		/// <returns>An <see cref="ModelSketchPoint"/> at the center location.</returns>
		public ModelSketchPoint GetCenterPoint() => _baseObject.GetCenterPoint2() is ISketchPoint comObject ? new ModelSketchPoint(comObject) : null;


		/// <summary>Gets a circle in the arc's plane, provided the <see cref="ModelSketchArc"/> is a circle.</summary>
		/// <remarks>Use the <see cref="IsCircle"/> method to determine whether this arc is a circle.</remarks>
		public Circle2D GetCircle2D(bool inMillimetres = true) => GetCircle3D(inMillimetres).GetCircleIn2D();

		/// <summary>Gets a 3D circle, provided the <see cref="ModelSketchArc"/> is a circle.</summary>
		/// <remarks>Use the <see cref="IsCircle"/> method to determine whether this arc is a circle.</remarks>
		public Circle3D GetCircle3D(bool inMillimetres = true)
		{
			// Circles have no distinct start and end, so arcs and circles are handled by separate
			// methods that reject the other kind.
			if (!IsCircle())
				throw new NotSupportedException("The sketch arc is not a circle");

			// The centre is read in metres so the whole circle, radius included, is scaled at once
			// below.
			var center = GetCenterPoint().GetPoint3D(false);
			var circle = new Circle3D(center, GetRadius(), GetNormalVector());
			if (inMillimetres)
				return circle * 1000;
			return circle;
		}

		/// <summary>Gets the 2D arc in the sketch's plane, provided the<see cref="ModelSketchArc"/> is not a circle.</summary>
		/// <remarks>Use the <see cref="IsCircle"/> method to determine whether this arc is a circle.</remarks>
		public Arc2D GetArc2D(bool inMillimetres = true)
		{
			if (IsCircle())
				throw new NotSupportedException("The sketch arc is a circle");

			// Each point is converted on its own, and ToPoint2D drops Z, so a 3D sketch arc is
			// projected flat.
			var center = GetCenterPoint().GetPoint3D(inMillimetres).ToPoint2D();
			var start = GetStartPoint().GetPoint3D(inMillimetres).ToPoint2D();
			var end = GetEndPoint().GetPoint3D(inMillimetres).ToPoint2D();

			// A null start, end or centre point gives a NullReferenceException before this call.
			return Arc2D.FromCenterPoint(center, start, end, GetRotationDirection());
		}

		/// <summary>Gets the 3D arc, provided the<see cref="ModelSketchArc"/> is not a circle.</summary>
		/// <remarks>Use the <see cref="IsCircle"/> method to determine whether this arc is a circle.</remarks>
		public Arc3D GetArc3D(bool inMillimetres = true)
		{
			if (IsCircle())
				throw new NotSupportedException("The sketch arc is a circle");

			var center = GetCenterPoint().GetPoint3D(inMillimetres);
			var start = GetStartPoint().GetPoint3D(inMillimetres);
			var end = GetEndPoint().GetPoint3D(inMillimetres);

			return Arc3D.FromCenterPoint(center, start, end, GetNormalVector(), GetRotationDirection());
		}
	}
}
