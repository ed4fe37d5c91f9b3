// Stand-in for the SolidWorks API (a CAD system, not rebuilt): tables on drawing sheets, such as
// bills of materials and revision tables. A table is a grid of text rows in the document file; the
// header rows come first and carry id 0, each later row an id of its own. A row with fewer cells
// than the table has columns ends in one cell merged across the rest. A BOM table template
// (.sldbomtbt) is a stand-in table file giving the header row and the text format; inserting a BOM
// fills one row per item of the view's model, computed from the model's components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SolidWorks.Interop.sldworks;

namespace SolidWorks.StandIn
{
    internal interface BomTableModel : TableAnnotation, BomTableAnnotation { }

    internal interface RevisionTableModel : TableAnnotation, RevisionTableAnnotation { }

    public partial class TableRowEntry
    {
        public int Id { get; set; }
        public List<string> Cells { get; set; } = new();
    }

    /// <summary>
    /// A table. Type is swTableAnnotationType_e (1 bill of materials, 3 revision table); Sheet and
    /// View name where it is and the view it is attached to (null: the sheet). Position, row height
    /// and column width are in metres, the text height in points.
    /// </summary>
    public partial class TableEntry
    {
        public string Name { get; set; }
        public int Type { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Sheet { get; set; }
        public string View { get; set; }
        public int AnchorType { get; set; } = 1;
        public double X { get; set; }
        public double Y { get; set; }
        public string Configuration { get; set; } = string.Empty;
        public List<TableRowEntry> Rows { get; set; } = new();
        public string Font { get; set; } = "Century Gothic";
        public int TextHeight { get; set; } = 10;
        public bool Bold { get; set; }
        public double RowHeight { get; set; } = 0.008;
        public double ColumnWidth { get; set; } = 0.03;
        /// <summary>swTextJustification_e and swTextAlignmentVertical_e of the cells; 1 and 2 centre them.</summary>
        public int Justification { get; set; } = 1;
        public int VerticalJustification { get; set; } = 2;

        internal int ColumnCount => Rows.Count == 0 ? 0 : Rows.Max(r => r.Cells.Count);

        /// <summary>The last header row, whose cells title the columns.</summary>
        internal TableRowEntry HeaderRow => Rows.TakeWhile(r => r.Id == 0).LastOrDefault();

        internal const int BillOfMaterials = 1, RevisionTable = 3;
    }

    public partial class DocumentFile
    {
        public List<TableEntry> Tables { get; set; } = new();
    }

    internal partial class SheetObject
    {
        public object RevisionTable
        {
            get
            {
                var table = _document.Content.Tables.FirstOrDefault(t => t.Type == TableEntry.RevisionTable && _document.Content.OnSheet(t.Sheet, _sheet));
                return table == null ? null : new TableObject(_document, table).Com;
            }
        }
    }

    internal partial class ViewObject
    {
        public object GetTableAnnotations() =>
            _document.Content.Tables.Where(t => _document.Content.OnSheet(t.Sheet, _sheet) && t.View == Entry?.Name)
                .Select(t => new TableObject(_document, t).Com).ToArray();

        /// <summary>
        /// Inserts a bill of materials of the view's model on the active sheet, at that sheet's BOM
        /// anchor or at x, y; null without a model, a readable template or, asked for, an anchor.
        /// </summary>
        public object InsertBomTable4(bool useAnchorPoint, double x, double y, int anchorType, int bomType, string configuration, string template,
            bool hidden, int numberingType, bool detailedCutList)
        {
            TableEntry table;
            try
            {
                table = File.Exists(template) ? JsonSerializer.Deserialize<TableEntry>(File.ReadAllText(template), TemplateJson) : null;
            }
            catch (JsonException)
            {
                table = null;
            }
            double[] anchor = null;
            var sheet = _document.CurrentSheet;
            if (Entry == null || string.IsNullOrEmpty(Entry.Model) || table?.HeaderRow == null
                || (useAnchorPoint && !sheet.TableAnchors.TryGetValue(TableEntry.BillOfMaterials, out anchor)))
            {
                return null;
            }

            table.Name = "Bill of Materials" + (_document.Content.Tables.Count(t => t.Type == TableEntry.BillOfMaterials) + 1);
            table.Type = TableEntry.BillOfMaterials;
            table.Sheet = sheet.Name;
            table.View = Entry.Name;
            table.AnchorType = anchorType;
            table.X = anchor?[0] ?? x;
            table.Y = anchor?[1] ?? y;
            table.Configuration = configuration ?? string.Empty;
            var header = table.HeaderRow;
            table.Rows = table.Rows.Take(table.Rows.IndexOf(header) + 1).ToList();

            var items = new BillOfMaterials(_document).Items(DocumentFile.Resolve(_document.Path, Entry.Model), table.Configuration, bomType, numberingType);
            var id = 0;
            foreach (var item in items)
            {
                table.Rows.Add(new TableRowEntry { Id = ++id, Cells = header.Cells.Select(title => item.Cell(title)).ToList() });
            }
            _document.Content.Tables.Add(table);
            _document.Changed();
            return new TableObject(_document, table).Com;
        }

        private static readonly JsonSerializerOptions TemplateJson = new() { PropertyNameCaseInsensitive = true };
    }

    /// <summary>
    /// The items of a bill of materials, from a model's components (suppressed ones left out):
    /// top level only, parts only (from every level, counted through their subassemblies) or
    /// indented (each subassembly followed by its own items, numbered 1.1 when detailed, on from
    /// the last number when flat, and not at all below the top level with no numbering). A part
    /// is one item: itself.
    /// </summary>
    internal sealed class BillOfMaterials
    {
        private const int PartsOnly = 2, TopLevelOnly = 3;
        private const int NumberingNone = 0, NumberingFlat = 2;

        private readonly ModelDocument _drawing;
        private readonly List<BomItem> _items = new();
        private int _flatNumber;

        public BillOfMaterials(ModelDocument drawing) { _drawing = drawing; }

        internal List<BomItem> Items(string modelPath, string configuration, int bomType, int numberingType)
        {
            var model = _drawing.ReferencedContent(modelPath);
            if (DocumentFile.KindOf(modelPath) != DocumentKind.Assembly)
            {
                _items.Add(new BomItem("1", modelPath, configuration, 1, model));
            }
            else if (bomType == PartsOnly)
            {
                var parts = _drawing.ComponentTree(modelPath, model, string.Empty, 0).Where(n => DocumentFile.KindOf(n.FullPath) == DocumentKind.Part);
                AddGroups(parts.Select(n => (n.FullPath, n.Reference)), string.Empty, 0, numberingType, false);
            }
            else
            {
                AddLevel(modelPath, model, string.Empty, 0, numberingType, bomType != TopLevelOnly);
            }
            return _items;
        }

        private void AddLevel(string path, DocumentFile content, string prefix, int level, int numberingType, bool indented) =>
            AddGroups((content?.References ?? new List<ReferenceEntry>()).Select(r => (DocumentFile.Resolve(path, r.Path), r)), prefix, level, numberingType, indented);

        private void AddGroups(IEnumerable<(string FullPath, ReferenceEntry Reference)> components, string prefix, int level, int numberingType, bool indented)
        {
            var groups = components.Where(c => !c.Reference.Suppressed)
                .GroupBy(c => (Path: c.FullPath.ToLowerInvariant(), c.Reference.Configuration)).ToList();
            for (var i = 0; i < groups.Count; i++)
            {
                var first = groups[i].First();
                var number = numberingType == NumberingFlat || level == 0 ? (++_flatNumber).ToString()
                    : numberingType == NumberingNone ? string.Empty
                    : prefix + (i + 1);
                var content = _drawing.ReferencedContent(first.FullPath);
                _items.Add(new BomItem(number, first.FullPath, first.Reference.Configuration, groups[i].Count(), content));
                if (indented && DocumentFile.KindOf(first.FullPath) == DocumentKind.Assembly)
                {
                    AddLevel(first.FullPath, content, number + ".", level + 1, numberingType, true);
                }
            }
        }
    }

    /// <summary>
    /// One row of a bill of materials. A column titled ITEM NO. gives the item number, QTY. the
    /// quantity, PART NUMBER the file name; any other column the resolved value of the custom
    /// property of its title, from the configuration or else the file.
    /// </summary>
    internal sealed record BomItem(string Number, string Path, string Configuration, int Quantity, DocumentFile Content)
    {
        internal string Cell(string title)
        {
            var key = title?.Trim().TrimEnd('.').ToUpperInvariant() ?? string.Empty;
            if (key == "ITEM NO")
            {
                return Number;
            }
            if (key == "QTY")
            {
                return Quantity.ToString();
            }
            if (key == "PART NUMBER")
            {
                return System.IO.Path.GetFileNameWithoutExtension(Path);
            }
            if (Content == null)
            {
                return string.Empty;
            }
            var file = new PropertySet(() => Content.Properties, () => Content.Properties, null);
            var configuration = Content.Configuration(Configuration);
            var properties = configuration == null ? file : new PropertySet(() => configuration.Properties, () => Content.Properties, null);
            var entry = properties.Find(title?.Trim()) ?? file.Find(title?.Trim());
            return entry == null ? string.Empty : properties.Resolve(entry.Value);
        }
    }

    /// <summary>A table on a drawing; a bill of materials or revision table is also that kind of table.</summary>
    internal partial class TableObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly TableEntry _table;

        public TableObject(ModelDocument document, TableEntry table)
        {
            _document = document;
            _table = table;
        }

        protected override Type ComInterface =>
            _table.Type == TableEntry.BillOfMaterials ? typeof(BomTableModel)
            : _table.Type == TableEntry.RevisionTable ? typeof(RevisionTableModel)
            : typeof(TableAnnotation);

        public int Type => _table.Type;

        public string Title => _table.Title;

        public int RowCount => _table.Rows.Count;

        public int ColumnCount => _table.ColumnCount;

        public int TextHorizontalJustification => _table.Justification;

        public int TextVerticalJustification => _table.VerticalJustification;

        public int get_CellTextHorizontalJustification(int row, int column) => _table.Justification;

        public int get_CellTextVerticalJustification(int row, int column) => _table.VerticalJustification;

        public double GetRowHeight(int row) => _table.RowHeight;

        public double GetColumnWidth(int column) => _table.ColumnWidth;

        public string GetColumnTitle(int column) => Cell(_table.HeaderRow, column);

        public string get_DisplayedText(int row, int column) => Cell(_table.Rows.ElementAtOrDefault(row), column);

        public void set_Text2(int row, int column, bool includeHidden, string text)
        {
            var cells = _table.Rows[row].Cells;
            while (cells.Count <= column)
            {
                cells.Add(string.Empty);
            }
            cells[column] = text ?? string.Empty;
            _document.Changed();
        }

        public object GetCellTextFormat(int row, int column) => new TextFormatObject(_table).Com;

        /// <summary>A cell from a row's last cell on is merged with that last cell.</summary>
        public bool IsCellMerged(int row, int column, ref int withRow, ref int withColumn)
        {
            var count = _table.Rows[row].Cells.Count;
            if (count == 0 || count == _table.ColumnCount || column < count - 1)
            {
                return false;
            }
            withRow = row;
            withColumn = count - 1;
            return true;
        }

        private static string Cell(TableRowEntry row, int column) => row?.Cells.ElementAtOrDefault(column) ?? string.Empty;

        #region RevisionTableAnnotation

        /// <summary>The column titled REV..., else the first.</summary>
        private int RevisionColumn => Math.Max(0, _table.HeaderRow?.Cells.FindIndex(c => c.Trim().StartsWith("REV", StringComparison.OrdinalIgnoreCase)) ?? 0);

        /// <summary>Adds a row for the revision at the bottom and gives its id.</summary>
        public int AddRevision(string revision)
        {
            var row = new TableRowEntry { Id = _table.Rows.Max(r => r.Id) + 1, Cells = Enumerable.Repeat(string.Empty, _table.ColumnCount).ToList() };
            row.Cells[RevisionColumn] = revision ?? string.Empty;
            _table.Rows.Add(row);
            _document.Changed();
            return row.Id;
        }

        public bool DeleteRevision(int revisionId, bool deleteSymbols)
        {
            var removed = revisionId != 0 && _table.Rows.RemoveAll(r => r.Id == revisionId) > 0;
            if (removed)
            {
                _document.Changed();
            }
            return removed;
        }

        public int GetIdForRowNumber(int row) => _table.Rows.ElementAtOrDefault(row)?.Id ?? -1;

        public int GetRowNumberForId(int revisionId) => _table.Rows.FindIndex(r => r.Id == revisionId && r.Id != 0);

        public object RevisionTableFeature => new TableFeatureObject(_table).Com;

        #endregion
    }

    /// <summary>The feature a revision table belongs to; its feature carries the table's name.</summary>
    internal partial class TableFeatureObject : ComObject
    {
        private readonly TableEntry _table;

        public TableFeatureObject(TableEntry table) { _table = table; }

        protected override Type ComInterface => typeof(RevisionTableFeature);

        public object GetFeature() => new TableFeatureItem(_table).Com;

        internal partial class TableFeatureItem : ComObject
        {
            private readonly TableEntry _table;

            public TableFeatureItem(TableEntry table) { _table = table; }

            protected override Type ComInterface => typeof(Feature);

            public string Name => _table.Name;
        }
    }

    /// <summary>The text format of a table's cells.</summary>
    internal partial class TextFormatObject : ComObject
    {
        private readonly TableEntry _table;

        public TextFormatObject(TableEntry table) { _table = table; }

        protected override Type ComInterface => typeof(TextFormat);

        public string TypeFaceName => _table.Font;

        public int CharHeightInPts => _table.TextHeight;

        public bool Bold => _table.Bold;
    }
}
