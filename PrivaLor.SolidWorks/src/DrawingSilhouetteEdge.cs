

/*
 * Wraps a silhouette edge of a drawing view. Each getter turns a null COM result into null and
 * otherwise wraps the curve, point, face or owning view in the library's matching type, and Select
 * selects the edge.
 */
namespace PrivaLor.SolidWorks
{
	public class DrawingSilhouetteEdge : SolidWorksObject<global::SolidWorks.Interop.sldworks.SilhouetteEdge>
	{
		public DrawingSilhouetteEdge(global::SolidWorks.Interop.sldworks.ISilhouetteEdge silhouetteEdge) : base((global::SolidWorks.Interop.sldworks.SilhouetteEdge)silhouetteEdge) { }

		public DrawingSilhouetteEdge(global::SolidWorks.Interop.sldworks.SilhouetteEdge silhouetteEdge) : base(silhouetteEdge) { }


		public EdgeCurve GetCurve() {
			global::SolidWorks.Interop.sldworks.Curve curve = _baseObject.GetCurve();

			if (curve == null) {
				return null;
			}

			return new EdgeCurve(curve);
		}



		/// <summary>
		/// The start and end point getters build a new wrapper on every call.
		/// </summary>
		public SolidWorksMathPoint GetStartPoint() {
			global::SolidWorks.Interop.sldworks.MathPoint mathPoint = _baseObject.GetStartPoint();

			if (mathPoint == null) {
				return null;
			}

			return new SolidWorksMathPoint(mathPoint);
		}



		public SolidWorksMathPoint GetEndPoint() {
			global::SolidWorks.Interop.sldworks.MathPoint mathPoint = _baseObject.GetEndPoint();

			if (mathPoint == null) {
				return null;
			}

			return new SolidWorksMathPoint(mathPoint);
		}


		
		public ModelFace GetFace() {
			global::SolidWorks.Interop.sldworks.Face2 face = _baseObject.GetFace();

			if (face == null) {
				return null;
			}

			return new ModelFace(face);
		}


		public DrawingView GetView() {
			global::SolidWorks.Interop.sldworks.View view = _baseObject.GetView();

			if (view == null) {
				return null;
			}

			return new DrawingView(view);
		}

		/// <summary>
		/// When selectData is omitted, the null-conditional passes null to Select2; append is
		/// passed through unchanged and Select2's result is returned.
		/// </summary>
		public bool Select(bool append, ModelSelectData selectData = null) {
			return _baseObject.Select2(append, selectData?.COMObject);
		}
	}
}
