// Stand-in for the SolidWorks API (a CAD system, not rebuilt): what a part or assembly shows. The
// active model view (display mode, orientation, perspective, zoom to fit), the tessellation quality,
// named views, hiding (blanking) sketches and reference geometry, selecting several objects at once,
// the selection manager's select data, the annotations of a model and the math utility's
// transforms. No graphics are drawn: the view's settings are kept in the document file.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    /// <summary>The settings of a document's active model view.</summary>
    public partial class ModelViewEntry
    {
        /// <summary>A swViewDisplayMode_e value.</summary>
        public int DisplayMode { get; set; } = (int)swViewDisplayMode_e.swShadedWithEdge;
        /// <summary>
        /// The view's orientation as a math transform's 16 values; null while it shows a standard
        /// view (NamedView) as SolidWorks defines it.
        /// </summary>
        public double[] Orientation { get; set; }
        /// <summary>The named view last shown, e.g. "*Front".</summary>
        public string NamedView { get; set; }
        public bool Perspective { get; set; }
        public double ObjectSizesAway { get; set; }
        /// <summary>Whether the view was zoomed to fit since its orientation last changed.</summary>
        public bool ZoomedToFit { get; set; }
    }

    /// <summary>A named view of a model: a standard view ("*Front") updated to a new orientation, or a custom one.</summary>
    public partial class NamedViewEntry
    {
        public string Name { get; set; }
        public double[] Orientation { get; set; }
    }

    /// <summary>An annotation of a part or assembly (a note, a dimension …), which can be hidden.</summary>
    public partial class AnnotationEntry
    {
        public string Name { get; set; }
        public bool Hidden { get; set; }
    }

    public partial class DocumentFile
    {
        public ModelViewEntry View { get; set; } = new();
        public List<NamedViewEntry> NamedViews { get; set; } = new();
        /// <summary>Shaded and draft image quality (SetTessellationQuality), when set.</summary>
        public int? TessellationQuality { get; set; }
        public List<AnnotationEntry> Annotations { get; set; } = new();
    }

    public partial class FeatureEntry
    {
        /// <summary>Whether the feature is hidden (blanked) in the graphics area.</summary>
        public bool Hidden { get; set; }
    }

    internal partial class ModelDocument
    {
        /// <summary>Feature types that BlankSketch hides: sketches, curves, split lines and points.</summary>
        private static readonly string[] SketchTypes =
            { "ProfileFeature", "3DProfileFeature", "3DSplineCurve", "CompositeCurve", "ImportedCurve", "RefCurve", "PLine", "RefPoint" };

        /// <summary>Feature types that BlankRefGeom hides: axes and planes.</summary>
        private static readonly string[] ReferenceGeometryTypes = { "RefAxis", "RefPlane", "LiveSection", "GroundPlane" };

        public object ActiveView => new ModelViewObject(this).Com;

        public object ISelectionManager => new SelectionManagerObject().Com;

        public void SetTessellationQuality(int quality)
        {
            Content.TessellationQuality = quality;
            Changed();
        }

        public void ViewZoomtofit2()
        {
            Content.View.ZoomedToFit = true;
            Changed();
        }

        /// <summary>
        /// Shows a standard view (by swStandardViews_e value) or a named view of the model; a name
        /// the model lacks changes nothing.
        /// </summary>
        public void ShowNamedView2(string name, int viewId)
        {
            if (viewId >= 0)
            {
                name = StandardViewName(viewId);
            }
            var named = Content.NamedViews.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
            var standard = Enum.GetValues<swStandardViews_e>().Any(v => StandardViewName((int)v) == name);
            if (named == null && !standard)
            {
                return;
            }
            Content.View.NamedView = named?.Name ?? name;
            Content.View.Orientation = named?.Orientation;
            Content.View.ZoomedToFit = false;
            Changed();
        }

        /// <summary>"*Front" for swFrontView, and so on.</summary>
        internal static string StandardViewName(int viewId)
        {
            var name = Enum.GetName(typeof(swStandardViews_e), viewId);
            return name == null ? null : "*" + name.Substring(2, name.Length - "swView".Length);
        }

        public void BlankSketch() => Blank(SketchTypes, true);

        public void UnblankSketch() => Blank(SketchTypes, false);

        public void BlankRefGeom() => Blank(ReferenceGeometryTypes, true);

        public void UnBlankRefGeom() => Blank(ReferenceGeometryTypes, false);

        /// <summary>Hides or shows the selected features of the given types.</summary>
        private void Blank(string[] types, bool hide)
        {
            foreach (var feature in Selection.OfType<FeatureObject>().Where(f => types.Contains(f.Entry.Type, StringComparer.OrdinalIgnoreCase)))
            {
                feature.Entry.Hidden = hide;
                Changed();
            }
        }

        public object GetFirstAnnotation2() => Content.Annotations.Count == 0 ? null : new AnnotationObject(this, 0).Com;
    }

    internal partial class ModelExtensionObject
    {
        /// <summary>Selects each object of the array in turn; gives the number selected.</summary>
        public int MultiSelect2(object objects, bool append, SelectData data)
        {
            var count = 0;
            foreach (var item in (objects as object[]) ?? Array.Empty<object>())
            {
                if (_document.Select(ComObject.From<ComObject>(item), append || count > 0))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>The current view's orientation becomes the standard view's.</summary>
        public bool UpdateStandardViews(string viewName, int viewId)
        {
            var name = viewId >= 0 ? ModelDocument.StandardViewName(viewId) : viewName;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            var named = _document.Content.NamedViews.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
            if (named == null)
            {
                named = new NamedViewEntry { Name = name };
                _document.Content.NamedViews.Add(named);
            }
            named.Orientation = _document.Content.View.Orientation;
            _document.Changed();
            return true;
        }
    }

    /// <summary>The document's active model view; its settings live in the document file.</summary>
    internal partial class ModelViewObject : ComObject
    {
        private readonly ModelDocument _document;

        public ModelViewObject(ModelDocument document) { _document = document; }

        protected override Type ComInterface => typeof(ModelView);

        private ModelViewEntry View => _document.Content.View;

        public int DisplayMode
        {
            get => View.DisplayMode;
            set { View.DisplayMode = value; _document.Changed(); }
        }

        /// <summary>Turns the view; the transform's values are kept.</summary>
        public MathTransform Orientation3
        {
            set
            {
                View.Orientation = value?.ArrayData?.ToArray();
                View.ZoomedToFit = false;
                _document.Changed();
            }
        }

        public bool HasPerspective() => View.Perspective;

        public void AddPerspective()
        {
            View.Perspective = true;
            _document.Changed();
        }

        public void RemovePerspective()
        {
            View.Perspective = false;
            _document.Changed();
        }

        public double ObjectSizesAway
        {
            get => View.ObjectSizesAway;
            set { View.ObjectSizesAway = value; _document.Changed(); }
        }
    }

    /// <summary>
    /// A math transform: 16 values, rotation (9), translation (3), scale (1) and 3 unused, as
    /// SolidWorks gives them.
    /// </summary>
    internal partial class MathTransformObject : ComObject
    {
        public MathTransformObject(double[] data) { ArrayData = data; }

        protected override Type ComInterface => typeof(MathTransform);

        public double[] ArrayData { get; set; }
    }

    internal partial class MathUtilityObject : ComObject
    {
        protected override Type ComInterface => typeof(MathUtility);

        public object CreateTransform(double[] transformData) =>
            transformData == null ? null : new MathTransformObject(transformData.ToArray()).Com;
    }

    internal partial class SolidWorksApp
    {
        public object GetMathUtility() => new MathUtilityObject().Com;
    }

    internal partial class SelectionManagerObject : ComObject
    {
        protected override Type ComInterface => typeof(SelectionMgr);

        public ISelectData CreateSelectData() => (ISelectData)new SelectDataObject().Com;
    }

    /// <summary>Options for a selection: the mark and the point picked.</summary>
    internal partial class SelectDataObject : ComObject
    {
        protected override Type ComInterface => typeof(SelectData);

        public int Mark { get; set; }
        public Callout Callout { get; set; }
        public View View { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>An annotation of a part or assembly, by its place in the document's list.</summary>
    internal partial class AnnotationObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly AnnotationEntry _entry;

        public AnnotationObject(ModelDocument document, int index)
        {
            _document = document;
            _entry = document.Content.Annotations[index];
        }

        protected override Type ComInterface => typeof(Annotation);

        public string GetName() => _entry.Name;

        public IAnnotation GetNext3()
        {
            var next = _document.Content.Annotations.IndexOf(_entry) + 1;
            return next < _document.Content.Annotations.Count ? (IAnnotation)new AnnotationObject(_document, next).Com : null;
        }

        /// <summary>A swAnnotationVisibilityState_e value.</summary>
        public int Visible
        {
            get => (int)(_entry.Hidden ? swAnnotationVisibilityState_e.swAnnotationHidden : swAnnotationVisibilityState_e.swAnnotationVisible);
            set
            {
                _entry.Hidden = value == (int)swAnnotationVisibilityState_e.swAnnotationHidden;
                _document.Changed();
            }
        }
    }
}
