/*
 * Wraps a drawing layer COM object so its colour, description, name, printing, visibility, line
 * style and line weight can be used through .NET types; each property reads or writes the wrapped
 * layer directly, so a set takes effect on the layer at once.
 */
using System.Drawing;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class DrawingLayer : SolidWorksObject<global::SolidWorks.Interop.sldworks.Layer>
	{
		/// <summary>
		/// Casts the interface to the Layer type that the base class stores.
		/// </summary>
		public DrawingLayer(global::SolidWorks.Interop.sldworks.ILayer layer) : base((global::SolidWorks.Interop.sldworks.Layer)layer) { }

		public DrawingLayer(global::SolidWorks.Interop.sldworks.Layer layer) : base(layer) { }


		/// <summary>
		/// The colour is converted through the FromColorRef and ToColorRef helpers on both get and
		/// set.
		/// </summary>
		public Color Colour {
			get { return _baseObject.Color.FromColorRef(); }
			set{ _baseObject.Color = value.ToColorRef(); }
		}

		public string Description {
			get { return _baseObject.Description; }
			set { _baseObject.Description = value; }
		}

		public string Name {
			get { return _baseObject.Name; }
			set { _baseObject.Name = value; }
		}
		
		public bool Printable {
			get { return _baseObject.Printable; }
			set { _baseObject.Printable = value; }
		}

		/// <summary>
		/// Style and Width are cast to and from the swconst enums.
		/// </summary>
		public swLineStyles_e Style {
			get { return (swLineStyles_e) _baseObject.Style; }
			set { _baseObject.Style = (int)value; }
		}

		public bool Visible {
			get { return _baseObject.Visible; }
			set { _baseObject.Visible = value; }
		}

		public swLineWeights_e Width {
			get { return (swLineWeights_e) _baseObject.Width; }
			set { _baseObject.Width = (int) value; }
		}


		public int GetID() {
			return _baseObject.GetID();
		}

		public override string ToString() {
			return Name;
		}
	}
}
