// Stand-in for the SolidWorks API (a CAD system, not rebuilt): drawing views of a part's bodies and
// what they need. A body's faces are data of its entry (area, and the normal of a planar face); two
// bodies coincide when they have the same faces: as many, alike planar or curved, of the same areas.
// Selections keep their marks. A relative view shows the bodies selected with mark 4 in the model,
// with the face selected with mark 1 to the front and the face or reference plane (placed by its
// transform) selected with mark 2 to the left; a flat pattern view shows a sheet metal part's flat
// pattern. A view's outline is centred on its position and as large, at the sheet's scale, as the
// extents of the bodies it shows (all when it names none): their box across the axis it looks along,
// or their flat size. A new view is the drawing's active view: notes and BOM balloons inserted then
// belong to it and move with it; a balloon carries the number the view's model has in a bill of
// materials of it. A sheet copied and pasted comes back under a new name; sheets can be reordered.
// A part's cut-list items are the sub features of its SolidBodyFolder feature, and a configuration's
// root component is the document itself. No geometry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    /// <summary>A face of a body: its area in square metres and, when it is planar, its normal.</summary>
    public partial class FaceEntry
    {
        public double Area { get; set; }
        /// <summary>Null for a curved face.</summary>
        public double[] Normal { get; set; }
    }

    public partial class BodyEntry
    {
        public List<FaceEntry> Faces { get; set; } = new();
        /// <summary>The body's extent along x, y and z, in metres.</summary>
        public double[] Box { get; set; }
        /// <summary>A sheet metal body's flat pattern extent, width and height, in metres.</summary>
        public double[] FlatSize { get; set; }
    }

    public partial class FeatureEntry
    {
        /// <summary>A reference plane's placement: a math transform's 16 values, its z axis the plane's normal.</summary>
        public double[] PlaneTransform { get; set; }
        /// <summary>A reference plane's definition type; 10 is a standard plane (Front, Top, Right).</summary>
        public int PlaneType { get; set; }
    }

    public partial class ViewEntry
    {
        /// <summary>The view's position on the sheet (its outline's centre), in metres.</summary>
        public double X { get; set; }
        public double Y { get; set; }
        /// <summary>The bodies of the model the view shows; none named: all of them.</summary>
        public List<string> Bodies { get; set; }
        /// <summary>A relative view's orientation: the normal of the face to the front, and of the face or plane to the left.</summary>
        public double[] Front { get; set; }
        public double[] Left { get; set; }
        public bool FlatPattern { get; set; }
    }

    public partial class NoteEntry
    {
        /// <summary>Whether the note is a BOM balloon; its text is then the item number.</summary>
        public bool Balloon { get; set; }
    }

    internal partial class SolidWorksApp
    {
        /// <summary>The sheet last copied (EditCopy), as it was then.</summary>
        internal SheetEntry Clipboard { get; set; }
    }

    internal partial class ModelDocument
    {
        private readonly Dictionary<ComObject, int> _marks = new(ReferenceEqualityComparer.Instance);
        private ViewEntry _activeView;

        /// <summary>Selects with a mark, which the selection keeps.</summary>
        internal bool Select(ComObject item, bool append, int mark)
        {
            _marks[item] = mark;
            return Select(item, append);
        }

        /// <summary>The selected objects of a type that carry the mark.</summary>
        private IEnumerable<T> Selected<T>(int mark) where T : ComObject =>
            Selection.OfType<T>().Where(s => _marks.TryGetValue(s, out var m) && m == mark);

        /// <summary>The view last created, while its sheet is the current one.</summary>
        internal ViewEntry CurrentView => CurrentSheet?.Views.Contains(_activeView) == true ? _activeView : null;

        private string NextViewName()
        {
            var number = 1;
            while (Content.Sheets.SelectMany(s => s.Views).Any(v => v.Name == $"Drawing View{number}"))
            {
                number++;
            }
            return $"Drawing View{number}";
        }

        /// <summary>Adds a view to the current sheet under the next free name and makes it active.</summary>
        private object AddView(ViewEntry view)
        {
            view.Name = NextViewName();
            CurrentSheet.Views.Add(view);
            _activeView = view;
            Changed();
            return new ViewObject(this, CurrentSheet, CurrentSheet.Views.Count - 1).Com;
        }

        /// <summary>
        /// A view of the open model's bodies selected with mark 4, with the face selected with mark 1
        /// to the front and the face or plane selected with mark 2 to the left.
        /// </summary>
        public object CreateRelativeView(string modelFilePath, double x, double y, int frontOrientation, int rightOrientation)
        {
            var model = _application.Find(modelFilePath);
            var front = model?.Selected<FaceObject>(1).FirstOrDefault();
            if (CurrentSheet == null || front == null)
            {
                return null;
            }
            return AddView(new ViewEntry
            {
                Model = model.Path, X = x, Y = y, Front = front.NormalArray,
                Left = model.Selected<FaceObject>(2).Select(f => f.NormalArray)
                    .Concat(model.Selected<FeatureObject>(2).Select(p => p.Entry.PlaneTransform?[6..9])).FirstOrDefault(),
                Bodies = model.Selected<BodyObject>(4).Select(b => b.Entry.Name).ToList(),
            });
        }

        /// <summary>A view of a part's flat pattern; null when the part has no FlatPattern feature.</summary>
        public object CreateFlatPatternViewFromModelView3(string filePath, string configurationName, double x, double y, double z, bool hideBendLines, bool flipView)
        {
            var model = ReferencedContent(filePath);
            if (CurrentSheet == null || model == null || !model.Features.Any(f => f.Type == "FlatPattern"))
            {
                return null;
            }
            return AddView(new ViewEntry { Model = filePath, Configuration = configurationName ?? string.Empty, X = x, Y = y, FlatPattern = true });
        }

        /// <summary>Copies the selected sheet.</summary>
        public void EditCopy()
        {
            var sheet = Selection.OfType<SheetObject>().FirstOrDefault()?.Entry;
            if (sheet != null)
            {
                _application.Clipboard = JsonSerializer.Deserialize<SheetEntry>(JsonSerializer.Serialize(sheet));
            }
        }

        /// <summary>Adds the copied sheet as the last, named "SheetN" with N the first number free, its views under new names.</summary>
        public void Paste()
        {
            if (Kind != DocumentKind.Drawing || _application.Clipboard == null)
            {
                return;
            }
            var sheet = JsonSerializer.Deserialize<SheetEntry>(JsonSerializer.Serialize(_application.Clipboard));
            var number = 1;
            while (Content.Sheets.Any(s => string.Equals(s.Name, $"Sheet{number}", StringComparison.OrdinalIgnoreCase)))
            {
                number++;
            }
            sheet.Name = $"Sheet{number}";
            Content.Sheets.Add(sheet);
            sheet.Views.ForEach(v => v.Name = NextViewName());
            Changed();
        }

        /// <summary>Puts the sheets in the order named; the names must be those of all the sheets.</summary>
        public bool ReorderSheets(string[] names)
        {
            var sheets = (names ?? Array.Empty<string>())
                .Select(n => Content.Sheets.FirstOrDefault(s => string.Equals(s.Name, n, StringComparison.OrdinalIgnoreCase))).ToList();
            if (sheets.Contains(null) || sheets.Distinct().Count() != Content.Sheets.Count || sheets.Count != Content.Sheets.Count)
            {
                return false;
            }
            Content.Sheets.Clear();
            Content.Sheets.AddRange(sheets);
            Changed();
            return true;
        }
    }

    internal partial class ModelExtensionObject
    {
        public object CreateBalloonOptions() => new BalloonOptionsObject().Com;

        /// <summary>
        /// A balloon on the active view (the stand-in has no edges for it to point at), showing the
        /// number of the view's model in an indented, detailed bill of materials of that model.
        /// </summary>
        public object InsertBOMBalloon2(BalloonOptions options)
        {
            var view = _document.CurrentView;
            if (view == null || string.IsNullOrEmpty(view.Model))
            {
                return null;
            }
            var model = DocumentFile.Resolve(_document.Path, view.Model);
            var item = new BillOfMaterials(_document)
                .Items(model, view.Configuration, (int)swBomType_e.swBomType_Indented, (int)swNumberingType_e.swNumberingType_Detailed)
                .FirstOrDefault(i => string.Equals(i.Path, model, StringComparison.OrdinalIgnoreCase));
            return _document.AddNote(new NoteEntry { Text = item?.Number ?? string.Empty, Sheet = _document.CurrentSheet.Name, View = view.Name, Balloon = true }).Com;
        }
    }

    internal partial class BalloonOptionsObject : ComObject
    {
        protected override Type ComInterface => typeof(BalloonOptions);

        public int UpperTextContent { get; set; }
    }

    internal partial class SheetObject
    {
        internal SheetEntry Entry => _sheet;

        public override bool Equals(object obj) => obj is SheetObject other && other._sheet == _sheet;

        public override int GetHashCode() => _sheet.GetHashCode();
    }

    internal partial class ViewObject
    {
        public object Sheet => new SheetObject(_document, _sheet).Com;

        /// <summary>The bodies shown, by name.</summary>
        public Body2[] Bodies
        {
            set
            {
                if (Entry != null)
                {
                    Entry.Bodies = (value ?? Array.Empty<Body2>()).Select(b => ComObject.From<BodyObject>(b)?.Entry.Name).Where(n => n != null).ToList();
                    _document.Changed();
                }
            }
        }

        /// <summary>Moving a view moves the notes that belong to it.</summary>
        public double[] Position
        {
            get => new[] { Entry?.X ?? 0, Entry?.Y ?? 0 };
            set
            {
                if (Entry == null)
                {
                    return;
                }
                foreach (var note in _document.Content.Notes.Where(n => _document.Content.OnSheet(n.Sheet, _sheet) && n.View == Entry.Name))
                {
                    note.X += value[0] - Entry.X;
                    note.Y += value[1] - Entry.Y;
                }
                Entry.X = value[0];
                Entry.Y = value[1];
                _document.Changed();
            }
        }

        /// <summary>Minimum x and y, maximum x and y.</summary>
        public object GetOutline()
        {
            var (width, height) = Size();
            var (x, y) = (Entry?.X ?? 0, Entry?.Y ?? 0);
            return new[] { x - width / 2, y - height / 2, x + width / 2, y + height / 2 };
        }

        /// <summary>
        /// The largest width and height of the bodies shown, at the sheet's scale: the flat size
        /// in a flat pattern view, else the box across the axis the view looks most along (x: y
        /// by z; y: x by z; z: x by y).
        /// </summary>
        private (double Width, double Height) Size()
        {
            var model = string.IsNullOrEmpty(Entry?.Model) ? null : _document.ReferencedContent(Entry.Model);
            var bodies = model?.ModelBodies().Where(b => Entry.Bodies == null || Entry.Bodies.Count == 0 || Entry.Bodies.Contains(b.Name)).ToList()
                ?? new List<BodyEntry>();
            var direction = Entry?.Front ?? new double[] { 0, 0, 1 };
            var axis = Array.IndexOf(direction, direction.OrderByDescending(Math.Abs).First());
            var across = new[] { 0, 1, 2 }.Where(i => i != axis).ToArray();
            var sizes = bodies.Select(b => Entry.FlatPattern ? b.FlatSize : b.Box == null ? null : new[] { b.Box[across[0]], b.Box[across[1]] })
                .Where(s => s != null).ToList();
            var scale = _sheet.ScaleNumerator / _sheet.ScaleDenominator;
            return (sizes.Select(s => s[0]).DefaultIfEmpty().Max() * scale, sizes.Select(s => s[1]).DefaultIfEmpty().Max() * scale);
        }
    }

    internal interface RefPlaneFeature : RefPlane, Feature { }

    /// <summary>A reference plane, which is also its feature.</summary>
    internal partial class RefPlaneObject : FeatureObject
    {
        public RefPlaneObject(ModelDocument document, int index) : base(document, index) { }

        protected override Type ComInterface => typeof(RefPlaneFeature);

        public object Transform => new MathTransformObject(Entry.PlaneTransform.ToArray()).Com;
    }

    internal partial class RefPlaneFeatureDataObject : FeatureDefinitionObject
    {
        public RefPlaneFeatureDataObject(int type) { Type = type; }

        protected override Type ComInterface => typeof(RefPlaneFeatureData);

        internal override bool Apply(FeatureEntry feature) => false;

        public int Type { get; }
    }

    internal partial class ConfigurationObject
    {
        /// <summary>The root component: the document itself.</summary>
        public object GetRootComponent3(bool resolve) =>
            new ComponentObject(_document, new ReferenceEntry { Path = _document.Path, Configuration = _entry.Name }, System.IO.Path.GetFileNameWithoutExtension(_document.Path)).Com;
    }

    internal partial class FeatureObject
    {
        /// <summary>The part's cut-list items (CutListFolder features) are the sub features of its SolidBodyFolder feature.</summary>
        public object GetFirstSubFeature() => Entry.Type == "SolidBodyFolder" ? CutListItemAfter(-1) : null;

        public object GetNextSubFeature() => Entry.Type == "CutListFolder" ? CutListItemAfter(Index) : null;

        private object CutListItemAfter(int index)
        {
            var next = _document.Content.Features.FindIndex(index + 1, f => f.Type == "CutListFolder");
            return next < 0 ? null : new FeatureObject(_document, next).Com;
        }
    }

    internal partial class BodyObject
    {
        public object GetFaces() => Entry.Faces.Select(f => new FaceObject(_document, f).Com).ToArray();

        /// <summary>Whether the bodies have the same faces; there is no transform to give.</summary>
        public bool GetCoincidenceTransform2(object bodyIn, out MathTransform transform)
        {
            transform = null;
            var other = ComObject.From<BodyObject>(bodyIn);
            return other != null && FaceKeys(other.Entry).SequenceEqual(FaceKeys(Entry));
        }

        private static IEnumerable<(bool Planar, double Area)> FaceKeys(BodyEntry body) =>
            body.Faces.Select(f => (f.Normal != null, f.Area)).OrderBy(k => k);
    }

    internal partial class FaceObject
    {
        private readonly ModelDocument _document;
        private readonly FaceEntry _face;

        /// <summary>A face of a body; a curved face's normal is zero, as SolidWorks gives it.</summary>
        public FaceObject(ModelDocument document, FaceEntry face) : this(face.Normal ?? new double[3])
        {
            _document = document;
            _face = face;
        }

        internal double[] NormalArray => _normal.ToArray();

        public double GetArea() => _face?.Area ?? 0;

        public bool Select4(bool append, SelectData data) => _document.Select(this, append, data?.Mark ?? 0);
    }
}
