// Stand-in for the SolidWorks API (a CAD system, not rebuilt): a document's equations (EquationMgr)
// and its design table (DesignTable). Equations are the equation texts in the document file, in
// order. The design table is a table in the document file, one row per configuration and one
// column per configuration custom property; updating it from the model (swUpdateDesignTableAll)
// rewrites its rows from the configurations as they are now.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    /// <summary>One row of a design table: a configuration and its values, one per column.</summary>
    public partial class DesignTableRow
    {
        public string Configuration { get; set; }
        public List<string> Values { get; set; } = new();
    }

    public partial class DesignTableEntry
    {
        /// <summary>The configuration custom properties the table drives, e.g. "Finish".</summary>
        public List<string> Columns { get; set; } = new();
        public List<DesignTableRow> Rows { get; set; } = new();
    }

    public partial class DocumentFile
    {
        /// <summary>Equations as written, e.g. "\"D1@Sketch1\" = 20".</summary>
        public List<string> Equations { get; set; } = new();

        /// <summary>The design table, or null when the document has none.</summary>
        public DesignTableEntry DesignTable { get; set; }
    }

    internal partial class ModelDocument
    {
        public object GetEquationMgr() => new EquationManagerObject(this).Com;

        public object GetDesignTable() => Content.DesignTable == null ? null : new DesignTableObject(this).Com;
    }

    internal partial class ModelExtensionObject
    {
        public bool HasDesignTable() => _document.Content.DesignTable != null;
    }

    internal partial class EquationManagerObject : ComObject
    {
        private readonly ModelDocument _document;

        public EquationManagerObject(ModelDocument document) { _document = document; }

        protected override Type ComInterface => typeof(EquationMgr);

        public int GetCount() => _document.Content.Equations.Count;

        /// <summary>Deletes the equation at the index: 0, or -1 for an index out of range.</summary>
        public int Delete(int index)
        {
            if (index < 0 || index >= _document.Content.Equations.Count)
            {
                return -1;
            }
            _document.Content.Equations.RemoveAt(index);
            _document.Changed();
            return 0;
        }
    }

    /// <summary>The design table; it is updated only while attached (Attach … Detach).</summary>
    internal partial class DesignTableObject : ComObject
    {
        private readonly ModelDocument _document;
        private bool _attached;

        public DesignTableObject(ModelDocument document) { _document = document; }

        protected override Type ComInterface => typeof(DesignTable);

        public bool Attach() => _attached = true;

        public void Detach() => _attached = false;

        public bool UpdateTable(int updateType, bool closeTable)
        {
            var table = _document.Content.DesignTable;
            if (!_attached || updateType != (int)swDesignTableUpdateOptions_e.swUpdateDesignTableAll)
            {
                return false;
            }
            table.Rows = _document.Content.Configurations.Select(c =>
            {
                var properties = _document.ConfigurationProperties(c);
                return new DesignTableRow
                {
                    Configuration = c.Name,
                    Values = table.Columns.Select(n => properties.Find(n) is { } entry ? properties.Resolve(entry.Value) : string.Empty).ToList(),
                };
            }).ToList();
            _document.Changed();
            return true;
        }
    }
}
