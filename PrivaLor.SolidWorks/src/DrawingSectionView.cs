/*
 * Wraps a SolidWorks section view (DrSection) held by the SolidWorksObject base as _baseObject,
 * forwarding each property and call to it. Calls that cross the boundary convert between this
 * library's wrappers and raw COM objects: GetView wraps the returned view in a DrawingView,
 * SetExcludedComponents unwraps AssemblyComponent instances, and SetLabel turns the integer status
 * into an enum.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    /// <seealso cref="PrivaLor.SolidWorks.SolidWorksObject&lt;SolidWorks.Interop.sldworks.DrSection&gt;" />
    public class DrawingSectionView : SolidWorksObject<DrSection>
    {
        /// <summary>
        /// Casts the interface to the DrSection class type that the base class stores.
        /// </summary>
        public DrawingSectionView(IDrSection sectionView) : base((DrSection)sectionView) { }

        public DrawingSectionView(DrSection sectionView) : base(sectionView) { }

        public bool CutSurfaceBodies { get => _baseObject.CutSurfaceBodies; set => _baseObject.CutSurfaceBodies = value; }
        public bool CuttingLineShoulders { get => _baseObject.CuttingLineShoulders; set => _baseObject.CuttingLineShoulders = value; }
        public bool DisplaySurfaceBodies { get => _baseObject.DisplaySurfaceBodies; set => _baseObject.DisplaySurfaceBodies = value; }
        public bool ExcludeFasteners { get => _baseObject.ExcludeFasteners; set => _baseObject.ExcludeFasteners = value; }
        public bool ExcludeSliceSectionBodies { get => _baseObject.ExcludeSliceSectionBodies; set => _baseObject.ExcludeSliceSectionBodies = value; }
        public string Layer { get => _baseObject.Layer; set => _baseObject.Layer = value; }
        public bool ScaleHatchPattern { get => _baseObject.ScaleHatchPattern; set => _baseObject.ScaleHatchPattern = value; }
        public double SectionDepth { get => _baseObject.SectionDepth; set => _baseObject.SectionDepth = value; }
        public DrawingView GetView()
        {
            // The "as" cast yields null when no view comes back or it is not an IView, so callers
            // get null rather than a wrapper.
            var view = _baseObject.GetView() as IView;
            return view != null ? new DrawingView(view) : null;
        }
        public string GetLabel() => _baseObject.GetLabel();
        /// <summary>
        /// SetLabel2 returns an integer, which is cast so callers can compare it against named
        /// label statuses.
        /// </summary>
        public swSetSectionLabelStatus_e SetLabel(string label) => (swSetSectionLabelStatus_e)_baseObject.SetLabel2(label);
        public bool IsAligned() => _baseObject.IsAligned();
        /// <summary>
        /// A null list passes a null array instead of throwing, and each component is replaced by
        /// its underlying COM object.
        /// </summary>
        public bool SetExcludedComponents(List<AssemblyComponent> components) =>
            _baseObject.SetExcludedComponents(components?.Select(c => c.COMObject).ToArray());
        public bool GetReversedCutDirection() => _baseObject.GetReversedCutDirection();
        public void SetReversedCutDirection(bool reversed) => _baseObject.SetReversedCutDirection(reversed);
    }
}
