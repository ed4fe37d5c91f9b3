// Stand-in for the SolidWorks API (a CAD system, not rebuilt): drawing content and the members the
// drawing tasks call. Sheets carry their paper size, scale, projection, sheet format and table
// anchors; views their display mode, orientation and the model items brought in from their model;
// notes (on a sheet, its format or a view) their text, place, height, angle, justification, colour
// and tag; layers their visibility. All of it lives in the document file. New documents come from a
// template, which is a stand-in document file; the PDF export data chooses the sheets an export
// records. No text is rendered: a note's extent takes each character as wide as the text is high.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;

namespace SolidWorks.StandIn
{
    /// <summary>
    /// A note. Sheet names the drawing sheet it is on (null: the first sheet, or the model for a part
    /// or assembly); View the drawing view it belongs to (null: the sheet itself); Format whether it
    /// is on the sheet format (template). Position and height are in metres, the angle in radians.
    /// </summary>
    public partial class NoteEntry
    {
        public string Name { get; set; }
        public string Text { get; set; } = string.Empty;
        public string Sheet { get; set; }
        public string View { get; set; }
        public bool Format { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Height { get; set; }
        public double Angle { get; set; }
        /// <summary>swTextJustification_e; 2 is left.</summary>
        public int Justification { get; set; } = 2;
        /// <summary>swTextAlignmentVertical_e; 1 is bottom.</summary>
        public int VerticalJustification { get; set; } = 1;
        /// <summary>Colour as a COLORREF (red in the low byte).</summary>
        public int Color { get; set; }
        public string TagName { get; set; } = string.Empty;
        public bool BehindSheet { get; set; }
        public bool LockPosition { get; set; }

        public static implicit operator NoteEntry(string text) => new() { Text = text };
    }

    public partial class LayerEntry
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// An annotation of a part or assembly that a drawing can bring into its views. Type is the
    /// swInsertAnnotation_e name without its prefix (Dimensions, Notes, Datums, ...).
    /// </summary>
    public partial class ModelItemEntry
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }

    public partial class SheetEntry
    {
        /// <summary>swDwgPaperSizes_e.</summary>
        public int PaperSize { get; set; }
        /// <summary>swDwgTemplates_e; 13 is a custom sheet format, named by <see cref="Format"/>.</summary>
        public int Template { get; set; }
        public string Format { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double ScaleNumerator { get; set; } = 1;
        public double ScaleDenominator { get; set; } = 1;
        public bool FirstAngle { get; set; }
        public bool SameCustomProperty { get; set; }
        public string CustomPropertyView { get; set; } = string.Empty;
        /// <summary>Table anchors of the sheet format by swTableAnnotationType_e: x, y.</summary>
        public Dictionary<int, double[]> TableAnchors { get; set; } = new();
    }

    public partial class ViewEntry
    {
        /// <summary>Standard orientation of the model in the view (Front, Top, Right ...).</summary>
        public string Orientation { get; set; }
        /// <summary>swDisplayMode_e.</summary>
        public int DisplayMode { get; set; }
        public bool DraftQuality { get; set; }
        public bool DisplayEdges { get; set; }
        public bool UseParentDisplayMode { get; set; }
        /// <summary>Names of the model items brought into the view.</summary>
        public List<string> ModelItems { get; set; } = new();
    }

    public partial class DocumentFile
    {
        public List<LayerEntry> Layers { get; set; } = new();

        public List<ModelItemEntry> ModelItems { get; set; } = new();

        /// <summary>Whether a note or table with this sheet name is on the given sheet.</summary>
        internal bool OnSheet(string sheetName, SheetEntry sheet) =>
            string.Equals(sheetName ?? Sheets.FirstOrDefault()?.Name, sheet.Name, StringComparison.OrdinalIgnoreCase);

        /// <summary>The sheet's notes and tables, and the active sheet, follow its new name.</summary>
        internal void RenameSheet(SheetEntry sheet, string name)
        {
            Notes.Where(n => OnSheet(n.Sheet, sheet)).ToList().ForEach(n => n.Sheet = name);
            Tables.Where(t => OnSheet(t.Sheet, sheet)).ToList().ForEach(t => t.Sheet = name);
            if (string.Equals(ActiveSheet, sheet.Name, StringComparison.OrdinalIgnoreCase))
            {
                ActiveSheet = name;
            }
            sheet.Name = name;
        }

        /// <summary>Removes a sheet with its notes and tables.</summary>
        internal bool RemoveSheet(SheetEntry sheet)
        {
            Notes.RemoveAll(n => OnSheet(n.Sheet, sheet));
            Tables.RemoveAll(t => OnSheet(t.Sheet, sheet));
            return Sheets.Remove(sheet);
        }
    }

    internal partial class ModelDocument
    {
        /// <summary>Set while the sheet format is edited: new notes go on the format.</summary>
        private bool _editingTemplate;

        internal SolidWorksApp Application => _application;

        /// <summary>"DetailItemN" with N one past the highest number the document's notes use (an unnamed note its place).</summary>
        internal string NextNoteName() =>
            "DetailItem" + (Content.Notes.Select((n, i) => n.Name == null ? i + 1 : n.Name.StartsWith("DetailItem") && int.TryParse(n.Name.Substring(10), out var number) ? number : 0)
                .DefaultIfEmpty().Max() + 1);

        internal NoteObject AddNote(NoteEntry note)
        {
            note.Name = NextNoteName();
            Content.Notes.Add(note);
            Changed();
            return new NoteObject(this, note);
        }

        public void EditTemplate() => _editingTemplate = true;

        public void EditSheet() => _editingTemplate = false;

        public object CreateText2(string text, double x, double y, double z, double textHeight, double radians) =>
            CurrentSheet == null ? null : AddNote(new NoteEntry
            {
                Text = text, Sheet = CurrentSheet.Name, Format = _editingTemplate, X = x, Y = y, Height = textHeight, Angle = radians,
            }).Com;

        public object GetLayerManager() => new LayerManagerObject(this).Com;

        /// <summary>
        /// Fills the views of the current sheet that show no model yet (the template's predefined
        /// views) with the model.
        /// </summary>
        public bool InsertModelInPredefinedView(string modelName)
        {
            var empty = CurrentSheet?.Views.Where(v => string.IsNullOrEmpty(v.Model)).ToList() ?? new List<ViewEntry>();
            if (empty.Count == 0 || !File.Exists(modelName))
            {
                return false;
            }
            empty.ForEach(v => v.Model = modelName);
            Changed();
            return true;
        }

        public bool Create1stAngleViews2(string modelName) => AddStandardViews(modelName);

        public bool Create3rdAngleViews2(string modelName) => AddStandardViews(modelName);

        /// <summary>The front, top and right views of a model on the current sheet.</summary>
        private bool AddStandardViews(string modelName)
        {
            if (CurrentSheet == null || !File.Exists(modelName))
            {
                return false;
            }
            foreach (var orientation in new[] { "Front", "Top", "Right" })
            {
                var number = 1;
                while (Content.Sheets.SelectMany(s => s.Views).Any(v => v.Name == $"Drawing View{number}"))
                {
                    number++;
                }
                CurrentSheet.Views.Add(new ViewEntry { Name = $"Drawing View{number}", Model = modelName, Orientation = orientation });
            }
            Changed();
            return true;
        }

        public bool SetupSheet5(string sheetName, int paperSize, int template, double scaleNumerator, double scaleDenominator, bool firstAngle,
            string templatePath, double width, double height, string propertyViewName, bool removeModifiedNotes)
        {
            var sheet = Content.Sheets.FirstOrDefault(s => string.Equals(s.Name, sheetName, StringComparison.OrdinalIgnoreCase));
            var custom = template == SheetObject.CustomFormat;
            if (sheet == null || (custom && !File.Exists(templatePath)))
            {
                return false;
            }
            new SheetObject(this, sheet).SetProperties2(paperSize, template, scaleNumerator, scaleDenominator, firstAngle, width, height, sheet.SameCustomProperty);
            sheet.Format = custom ? templatePath : null;
            sheet.CustomPropertyView = propertyViewName ?? string.Empty;
            return true;
        }

        /// <summary>
        /// Brings the model items of the chosen types from each view's model into the views of the
        /// current sheet (all of them, or the selected ones). An item a view holds already is not
        /// brought in again; removing duplicates, nor is one that another view of the same model
        /// on the sheet holds.
        /// </summary>
        public object InsertModelAnnotations3(int source, int types, bool allViews, bool removeDuplicateDimensions, bool hiddenFeatureDimensions, bool usePlacementInSketch)
        {
            if (CurrentSheet == null)
            {
                return null;
            }
            var views = allViews
                ? CurrentSheet.Views.Select((v, i) => new ViewObject(this, CurrentSheet, i)).ToList()
                : Selection.OfType<ViewObject>().ToList();
            var inserted = new List<object>();
            foreach (var view in views.Where(v => v.Entry != null && !string.IsNullOrEmpty(v.Entry.Model)))
            {
                var model = ReferencedContent(view.Entry.Model);
                foreach (var item in model?.ModelItems ?? new List<ModelItemEntry>())
                {
                    var known = Enum.TryParse<Interop.swconst.swInsertAnnotation_e>("swInsertAnnotation_" + item.Type, out var type);
                    var holders = removeDuplicateDimensions
                        ? CurrentSheet.Views.Where(v => string.Equals(v.Model, view.Entry.Model, StringComparison.OrdinalIgnoreCase))
                        : new[] { view.Entry };
                    if (known && (types & (int)type) != 0 && !holders.Any(v => v.ModelItems.Contains(item.Name)))
                    {
                        view.Entry.ModelItems.Add(item.Name);
                        inserted.Add(new ModelItemAnnotation(item).Com);
                    }
                }
            }
            if (inserted.Count > 0)
            {
                Changed();
            }
            return inserted.ToArray();
        }

        /// <summary>A referenced document as it is open, else as it is on disk.</summary>
        internal DocumentFile ReferencedContent(string path)
        {
            var full = DocumentFile.Resolve(Path, path);
            return Application.Find(full)?.Content ?? SolidWorksApp.TryLoad(full);
        }
    }

    internal partial class SolidWorksApp
    {
        /// <summary>The folder the stand-in runs from plays the SolidWorks installation folder.</summary>
        public string GetExecutablePath() => AppContext.BaseDirectory;

        public object GetExportFileData(int fileType) => fileType == 1 ? new ExportPdfDataObject().Com : null;

        /// <summary>
        /// A new, unsaved document with the content of a template (.prtdot, .asmdot, .drwdot),
        /// which is a stand-in document file.
        /// </summary>
        public object NewDocument(string templateFilePath, int paperSize, double width, double height)
        {
            var kind = Path.GetExtension(templateFilePath ?? string.Empty).ToLowerInvariant() switch
            {
                ".prtdot" => DocumentKind.Part,
                ".asmdot" => DocumentKind.Assembly,
                ".drwdot" => DocumentKind.Drawing,
                _ => DocumentKind.Unknown,
            };
            var content = TryLoad(templateFilePath);
            if (kind == DocumentKind.Unknown || content == null)
            {
                return null;
            }
            var document = new ModelDocument(this, string.Empty, kind, content, false);
            _documents.Add(document);
            _active = document;
            return document.Com;
        }

        /// <summary>
        /// Opens a referenced document as a drawing view loads its model, or gives it if open; the
        /// active document stays active.
        /// </summary>
        internal ModelDocument OpenReferenced(string path)
        {
            var active = _active;
            var document = Find(path) ?? Open(path, (int)TypeOf(DocumentFile.KindOf(path)), string.Empty, false, out _, out _);
            _active = active;
            return document;
        }
    }

    internal partial class SheetObject
    {
        internal const int CustomFormat = 13;

        public int GetSize(ref double width, ref double height)
        {
            width = _sheet.Width;
            height = _sheet.Height;
            return _sheet.PaperSize;
        }

        /// <summary>Paper size, template, scale numerator and denominator, first angle, width, height, same custom property.</summary>
        public object GetProperties2() => new[]
        {
            _sheet.PaperSize, _sheet.Template, _sheet.ScaleNumerator, _sheet.ScaleDenominator,
            _sheet.FirstAngle ? 1 : 0, _sheet.Width, _sheet.Height, _sheet.SameCustomProperty ? 1 : 0,
        };

        public void SetProperties2(int paperSize, int template, double scaleNumerator, double scaleDenominator, bool firstAngle, double paperWidth, double paperHeight, bool sameCustomProperty)
        {
            _sheet.PaperSize = paperSize;
            _sheet.Template = template;
            _sheet.ScaleNumerator = scaleNumerator;
            _sheet.ScaleDenominator = scaleDenominator;
            _sheet.FirstAngle = firstAngle;
            _sheet.Width = paperWidth;
            _sheet.Height = paperHeight;
            _sheet.SameCustomProperty = sameCustomProperty;
            _document.Changed();
        }

        public string CustomPropertyView => _sheet.CustomPropertyView;

        public object get_TableAnchor(int type) =>
            _sheet.TableAnchors.TryGetValue(type, out var position) ? new TableAnchorObject(position).Com : null;
    }

    internal partial class ViewObject
    {
        public int GetDisplayMode2() => Entry?.DisplayMode ?? 0;

        public bool GetDisplayEdgesInShadedMode() => Entry?.DisplayEdges ?? false;

        /// <summary>Facetted is draft quality. The sheet's own view has no display mode.</summary>
        public bool SetDisplayMode3(bool useParent, int mode, bool facetted, bool edges)
        {
            if (Entry == null)
            {
                return false;
            }
            Entry.UseParentDisplayMode = useParent;
            Entry.DisplayMode = mode;
            Entry.DraftQuality = facetted;
            Entry.DisplayEdges = edges;
            _document.Changed();
            return true;
        }

        /// <summary>The view's model, opened as SolidWorks loads it with the drawing.</summary>
        public object ReferencedDocument =>
            string.IsNullOrEmpty(Entry?.Model) ? null : _document.Application.OpenReferenced(GetReferencedModelName())?.Com;
    }

    /// <summary>A note; its annotation is the same note seen as an annotation.</summary>
    internal partial class NoteObject
    {
        private const double MetresPerPoint = 0.0254 / 72;

        public object GetAnnotation() => new NoteAnnotation(_document, _entry).Com;

        public void SetHeight(double heightInMetres) => Set(() => _entry.Height = heightInMetres);

        public void SetHeightInPoints(int heightInPt) => Set(() => _entry.Height = heightInPt * MetresPerPoint);

        public double Angle { get => _entry.Angle; set => Set(() => _entry.Angle = value); }

        public void SetTextJustification(int justification) => Set(() => _entry.Justification = justification);

        public void SetTextVerticalJustification(int justification) => Set(() => _entry.VerticalJustification = justification);

        public string TagName { get => _entry.TagName; set => Set(() => _entry.TagName = value ?? string.Empty); }

        public bool BehindSheet { get => _entry.BehindSheet; set => Set(() => _entry.BehindSheet = value); }

        public bool LockPosition { get => _entry.LockPosition; set => Set(() => _entry.LockPosition = value); }

        /// <summary>
        /// Minimum and maximum corners, unrotated: the longest line times the height wide, the
        /// lines times the height high, placed by the justification around the note's position.
        /// </summary>
        public object GetExtent()
        {
            var lines = _entry.Text.Split('\n');
            var width = lines.Max(l => l.Length) * _entry.Height;
            var height = lines.Length * _entry.Height;
            var left = _entry.Justification switch { 1 => _entry.X - width / 2, 4 => _entry.X - width, _ => _entry.X };
            var bottom = _entry.VerticalJustification switch { 2 => _entry.Y - height / 2, 3 => _entry.Y - height, _ => _entry.Y };
            return new[] { left, bottom, 0, left + width, bottom + height, 0 };
        }

        private void Set(Action change)
        {
            change();
            _document.Changed();
        }
    }

    /// <summary>A note as an annotation: colour, position, owner, selecting and deleting it.</summary>
    internal partial class NoteAnnotation : ComObject, IDeletable
    {
        private const int OwnerTemplate = 1, OwnerSheet = 2, OwnerView = 3;

        private readonly ModelDocument _document;
        private readonly NoteEntry _entry;

        public NoteAnnotation(ModelDocument document, NoteEntry entry)
        {
            _document = document;
            _entry = entry;
        }

        protected override Type ComInterface => typeof(Annotation);

        /// <summary>swAnnotationOwner_e: template (sheet format), sheet or view.</summary>
        public int OwnerType => _entry.Format ? OwnerTemplate : _entry.View != null ? OwnerView : OwnerSheet;

        public int Color { get => _entry.Color; set { _entry.Color = value; _document.Changed(); } }

        public object GetPosition() => new[] { _entry.X, _entry.Y, 0 };

        public bool SetPosition2(double x, double y, double z)
        {
            _entry.X = x;
            _entry.Y = y;
            _document.Changed();
            return true;
        }

        public bool Select3(bool append, SelectData data) => _document.Select(this, append);

        public bool Delete() => _document.Content.Notes.Remove(_entry);
    }

    /// <summary>A model item brought into a drawing view.</summary>
    internal partial class ModelItemAnnotation : ComObject
    {
        private readonly ModelItemEntry _item;

        public ModelItemAnnotation(ModelItemEntry item) { _item = item; }

        protected override Type ComInterface => typeof(Annotation);

        public string GetName() => _item.Name;
    }

    internal partial class LayerManagerObject : ComObject
    {
        private readonly ModelDocument _document;

        public LayerManagerObject(ModelDocument document) { _document = document; }

        protected override Type ComInterface => typeof(LayerMgr);

        public object GetLayer(string name)
        {
            var layer = _document.Content.Layers.FirstOrDefault(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
            return layer == null ? null : new LayerObject(_document, layer).Com;
        }
    }

    internal partial class LayerObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly LayerEntry _layer;

        public LayerObject(ModelDocument document, LayerEntry layer)
        {
            _document = document;
            _layer = layer;
        }

        protected override Type ComInterface => typeof(Layer);

        public bool Visible { get => _layer.Visible; set { _layer.Visible = value; _document.Changed(); } }
    }

    internal partial class TableAnchorObject : ComObject
    {
        public TableAnchorObject(double[] position) { Position = position; }

        protected override Type ComInterface => typeof(TableAnchor);

        public double[] Position { get; }
    }

    /// <summary>
    /// PDF export data: which sheets an export of a drawing takes (1 the named ones, 2 all, 3 the
    /// current one).
    /// </summary>
    internal partial class ExportPdfDataObject : ComObject
    {
        private const int SpecifiedSheets = 1, CurrentSheet = 3;

        private int _which = 2;
        private string[] _sheets = Array.Empty<string>();

        protected override Type ComInterface => typeof(ExportPdfData);

        public bool ExportAs3D { get; set; }

        public bool ViewPdfAfterSaving { get; set; }

        public bool SetSheets(int which, string[] sheets)
        {
            _which = which;
            _sheets = sheets ?? Array.Empty<string>();
            return true;
        }

        /// <summary>The sheets of a drawing that an export with this data takes, in the drawing's order.</summary>
        internal string[] SheetsOf(ModelDocument drawing) =>
            _which == SpecifiedSheets ? drawing.Content.Sheets.Where(s => _sheets.Contains(s.Name, StringComparer.OrdinalIgnoreCase)).Select(s => s.Name).ToArray()
            : _which == CurrentSheet ? new[] { drawing.CurrentSheet?.Name }
            : drawing.Content.Sheets.Select(s => s.Name).ToArray();
    }
}
