using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provides access to the properties of a sketch point.</summary>
	public class ModelSketchPoint : SolidWorksObject<SketchPoint>
	{
		/// <summary>
		/// The interface overload casts to the concrete COM class and throws if the object is of
		/// another type.
		/// </summary>
		public ModelSketchPoint(ISketchPoint sketchPoint) : base((SketchPoint)sketchPoint) { }

		public ModelSketchPoint(SketchPoint sketchPoint) : base(sketchPoint) { }


		/// <summary>Gets or sets the point colour.</summary>
		public System.Drawing.Color Colour
		{
			// Converts between the COM colour int and System.Drawing.Color using the Helpers
			// extension pair.
			get => _baseObject.Color.FromColorRef();
			set => _baseObject.Color = value.ToColorRef();
		}

		/// <summary>Gets or sets the layer name.</summary>
		public string Layer
		{
			get => _baseObject.Layer;
			set => _baseObject.Layer = value;
		}

		/// <summary>Gets or sets the layer override state.</summary>
		public swLayerOverride_e LayerOverride
		{
			get => (swLayerOverride_e)_baseObject.LayerOverride;
			set => _baseObject.LayerOverride = (int)value;
		}

		/// <summary>Gets or sets the X coordinate of this sketch point relative to the origin in the coordinate system of the parent sketch.</summary>
		public double X
		{
			get => _baseObject.X;
			set => _baseObject.X = value;
		}

		/// <summary>Gets or sets the Y coordinate of this sketch point relative to the origin in the coordinate system of the parent sketch.</summary>
		public double Y
		{
			get => _baseObject.Y;
			set => _baseObject.Y = value;
		}

		/// <summary>Gets or sets the Z coordinate of this sketch point relative to the origin in the coordinate system of the parent sketch.</summary>
		public double Z
		{
			get => _baseObject.Z;
			set => _baseObject.Z = value;
		}

		/// <summary>Gets or sets the sketch point.</summary>
		public Point3D Point
		{
			// Each read makes three separate COM calls.
			get => new Point3D(X, Y, Z);
			set
			{
				// Each axis is written on its own, so the point moves in three steps, not one
				// atomic update.
				X = value.X;
				Y = value.Y;
				Z = value.Z;
			}
		}

		/// <summary>Gets the type of selected sketch point.</summary>
		/// <returns>A <see cref="swSketchPointType_e"/> indicating the type of sketch point.</returns>
		public swSketchPointType_e Type => (swSketchPointType_e)_baseObject.Type;


		/// <summary>Deselects this sketch point.</summary>
		/// <returns>True if this sketch point is deselected, and false if it is not.</returns>
		public bool DeSelect() => _baseObject.DeSelect();

		/// <summary>Get the point index numbers that this <see cref="ModelSketchPoint"/> is connected to.</summary>
		/// <returns>The references to the pair of sketch points which this sketch point connects to.</returns>
		public (int, int) GetID()
		{
			// Assumes COM returns at least two ints; a shorter array throws
			// IndexOutOfRangeException.
			var IDs = (int[])_baseObject.GetID();
			return (IDs[0], IDs[1]);
		}

		/// <summary>Gets all sketch relations that this sketch point is a part of.</summary>
		/// <returns>A list of <see cref="ModelSketchRelation"/>s.</returns>
		public List<ModelSketchRelation> GetRelations() => Helpers.GetArrayAsList<SketchRelation, ModelSketchRelation>(_baseObject.GetRelations() as Array);

		/// <summary>Gets the number of sketch relations that this sketch point is a part of.</summary>
		/// <returns>The number of sketch relations that this sketch point is a part of.</returns>
		public int GetRelationsCount() => _baseObject.GetRelationsCount();

		/// <summary>Gets the <see cref="ModelSketch"/> that this sketch point is defined on.</summary>
		/// <returns>The parent <see cref="ModelSketch"/> of this sketch point.</returns>
		public ModelSketch GetSketch() => new ModelSketch(_baseObject.GetSketch());

		/// <summary>Gets a selected sketch point.</summary>
		/// <param name="append">Set true to add this item to the current selection, false to clear the previously selected items.</param>
		public bool Select(bool append, ModelSelectData selectData = null) => _baseObject.Select4(append, selectData?.COMObject);


		/// <summary>Gets the 2D coordinates of this sketch point, in the plane it was defined on.</summary>
		/// <param name="inMillimetres">True for the units of millimetres, false for the units of metres.</param>
		public Point2D GetPoint2D(bool inMillimetres = true)
		{
			// Z is dropped, which fits points in a 2D sketch plane.
			return GetPoint3D(inMillimetres).ToPoint2D();
		}

		/// <summary>Gets the 3D coordinates of this sketch point.</summary>
		/// <param name="inMillimetres">True for the units of millimetres, false for the units of metres.</param>
		public Point3D GetPoint3D(bool inMillimetres = true)
		{
			if (!inMillimetres)
				return Point;

			// The raw values are in metres; 0.025 becomes 25 mm.
			return Point * 1000;
		}
	}
}
