using Geo.NET;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using Geo.NET.Units;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provides methods to manipulate the properties of a sketch image.</summary>
	public class ModelSketchPicture : SolidWorksObject<SketchPicture>
	{
		/// <summary>
		/// The interface overload casts to the concrete COM class, so an ISketchPicture that is not
		/// a SketchPicture throws InvalidCastException here.
		/// </summary>
		public ModelSketchPicture(ISketchPicture sketchPicture) : base((SketchPicture)sketchPicture) { }

		public ModelSketchPicture(SketchPicture sketchPicture) : base(sketchPicture) { }


		/// <summary>Gets or sets the rotation angle of the sketch image.</summary>
		/// <remarks>This rotation angle is measured from the bottom-left cornerpoint of the sketch image.</remarks>
		public Angle Angle
		{
			// The COM property holds radians; the wrapper exposes an Angle so callers never handle
			// raw radians.
			get => Angle.FromRadians(_baseObject.Angle);
			set => _baseObject.Angle = value.Radians;
		}

		/// <summary>Indicates whether this sketch image is flipped (mirrored)</summary>
		public bool Flipped => _baseObject.Flipped;


		/// <summary>Flips this sketch image.</summary>
		/// <param name="sideToSide">if true flips the image from side to side.</param>
		public bool Flip(bool sideToSide) => _baseObject.Flip(sideToSide);

		/// <summary>Gets the feature associated with this sketch image.</summary>
		public ModelFeature GetFeature()
			=> _baseObject.GetFeature() is Feature comObject ? new ModelFeature(comObject) : null;

		/// <summary>Gets the origin of the sketch image.</summary>
		/// <remarks>The origin of a sketch image is the bottom-left corner of the sketch image</remarks>
		public Point2D GetOrigin()
		{
			// Values come back in the sketch's own units with no millimetre scaling, unlike the
			// point and line getters.
			_baseObject.GetOrigin(out var xOrigin, out var yOrigin);
			return new Point2D(xOrigin, yOrigin);
		}

		/// <summary>Gets the size of the this sketch image.</summary>
		public (double, double) GetSize()
		{
			// Width and height are returned unscaled, in the same units as GetOrigin.
			_baseObject.GetSize(out var width, out var height);
			return (width, height);
		}

		/// <summary>Sets the origin of the sketch image.</summary>
		/// <remarks>The origin of a sketch image is the bottom-left corner of the sketch image.</remarks>
		public bool SetOrigin(double x, double y) => _baseObject.SetOrigin(x, y);

		/// <summary>Sets the origin of the sketch image.</summary>
		/// <remarks>The origin of a sketch image is the bottom-left corner of the sketch image.</remarks>
		public bool SetOrigin(Point2D origin) => SetOrigin(origin.X, origin.Y);

		/// <summary>Sets the size of this sketch image.</summary>
		public bool SetSize(double width, double height, bool aspectRatioLocked) => _baseObject.SetSize(width, height, aspectRatioLocked);

		/// <summary>Gets the bounding box of the <see cref="ModelSketchPicture"/></summary>
		public Rectangle2D GetBoundary()
		{
			var bottomLeft = GetOrigin();
			// The X axis is rotated clockwise by Angle and reversed when flipped, so a flipped
			// image extends to the left of its origin.
			var xAxis = Vector2D.XAxis.Rotate(Angle, RotationDirectionE.Clockwise) * (Flipped ? -1 : 1);
			var (width, height) = GetSize();

			// The size is passed as the far corner in the local system, so the rectangle spans
			// from the origin to (width, height) along the rotated axes.
			return new Rectangle2D(new CoordinateSystem2D(bottomLeft, xAxis), new Point2D(width, height));
		}
	}
}
