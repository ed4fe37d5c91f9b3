/*
 * Wraps the drawing layer manager. It checks names, turns the manager's integer status codes into
 * booleans, and wraps returned layers as DrawingLayer, returning null when no layer matches.
 * GetAllLayers builds on GetLayerList and GetLayer, and SetCurrentLayer checks GetCurrentLayer
 * before it calls the manager.
 */
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace PrivaLor.SolidWorks
{
	public class DrawingLayerManager : SolidWorksObject<global::SolidWorks.Interop.sldworks.LayerMgr>
	{
		public DrawingLayerManager(global::SolidWorks.Interop.sldworks.ILayerMgr layerManager) : base((global::SolidWorks.Interop.sldworks.LayerMgr)layerManager) { }

		public DrawingLayerManager(global::SolidWorks.Interop.sldworks.LayerMgr layerManager) : base(layerManager) { }


		/// <summary>
		/// A null, empty or whitespace name throws ArgumentNullException; the result is true only
		/// when the manager returns 1.
		/// </summary>
		public bool AddLayer(string name, string description, Color colour, swLineStyles_e lineStyle, swLineWeights_e lineWidth) {
			if (string.IsNullOrWhiteSpace(name)) {
				throw new ArgumentNullException(nameof(name));
			}

			return _baseObject.AddLayer(name, description, colour.ToColorRef(), (int) lineStyle, (int) lineWidth) == 1;
		}

		public bool DeleteLayer(string name) {
			if (string.IsNullOrWhiteSpace(name)) {
				throw new ArgumentNullException(nameof(name));
			}

			return _baseObject.DeleteLayer(name);
		}

		public int GetCount() {
			return _baseObject.GetCount();
		}


		public string GetCurrentLayer() {
			return _baseObject.GetCurrentLayer();
		}

		public DrawingLayer GetLayer(string name) {
			if (string.IsNullOrWhiteSpace(name)) {
				throw new ArgumentNullException(nameof(name));
			}

			var layer = _baseObject.GetLayer(name) as global::SolidWorks.Interop.sldworks.Layer;

			if (layer == null) {
				return null;
			}

			return new DrawingLayer(layer);
		}


		/// <summary>
		/// The id is narrowed to short; in the default unchecked context an id of 40000 is passed
		/// as -25536.
		/// </summary>
		public DrawingLayer GetLayerById(int id) {
			var layer = _baseObject.GetLayerById((short)id) as global::SolidWorks.Interop.sldworks.Layer;

			if (layer == null) {
				return null;
			}

			return new DrawingLayer(layer);
		}


		public System.Collections.Generic.List<string> GetLayerList() {
			return ((string[])_baseObject.GetLayerList()).ToList();
		}


		/// <summary>
		/// Looks up each listed name again and skips any name that GetLayer returns null for, so
		/// the result can be shorter than the name list.
		/// </summary>
		public List<DrawingLayer> GetAllLayers() {
			List<string> layerNames = GetLayerList();
			List<DrawingLayer> layers = new List<DrawingLayer>();

			foreach (string name in layerNames) {
				DrawingLayer layer = GetLayer(name);

				if (layer != null) {
					layers.Add(layer);
				}
			}

			return layers;

		}

		public bool SetCurrentLayer(string name) {
			if (string.IsNullOrWhiteSpace(name)) {
				throw new ArgumentNullException(nameof(name));
			}

			// When the named layer is already current, the manager is not called and true is
			// returned; otherwise success means the manager returned 1.
			return GetCurrentLayer() == name || _baseObject.SetCurrentLayer(name) == 1;
		}
	}
}
