// Stand-in for the SolidWorks API (a CAD system, not rebuilt): what a document shares among the
// tasks that select, delete and set options. A document keeps its selection (in order) while it is
// open; deleting the selection removes from the document file what can be deleted. Document options
// (user preference toggles and integers) live in the document file; the application's own options
// live in the application while it runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolidWorks.StandIn
{
    /// <summary>A selectable object that deleting the selection removes from its document.</summary>
    internal interface IDeletable
    {
        bool Delete();
    }

    public partial class DocumentFile
    {
        /// <summary>Document user preference toggles by swUserPreferenceToggle_e value.</summary>
        public Dictionary<int, bool> Toggles { get; set; } = new();

        /// <summary>Document user preference integers by swUserPreferenceIntegerValue_e value.</summary>
        public Dictionary<int, int> Integers { get; set; } = new();
    }

    internal partial class ModelDocument
    {
        /// <summary>The selected objects, in the order they were selected.</summary>
        internal List<ComObject> Selection { get; } = new();

        internal bool Select(ComObject item, bool append)
        {
            if (item == null)
            {
                return false;
            }
            if (!append)
            {
                Selection.Clear();
            }
            Selection.Add(item);
            return true;
        }

        public void ClearSelection2(bool all) => Selection.Clear();

        /// <summary>Finds what SelectByID2 names: a sheet, a drawing view or a feature.</summary>
        internal ComObject FindByName(string name, string type)
        {
            switch (type?.ToUpperInvariant())
            {
                case "SHEET":
                    var sheet = Content.Sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
                    return sheet == null ? null : new SheetObject(this, sheet);
                case "DRAWINGVIEW":
                    foreach (var each in Content.Sheets)
                    {
                        var index = each.Views.FindIndex(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
                        if (index >= 0)
                        {
                            return new ViewObject(this, each, index);
                        }
                    }
                    return null;
                default:
                    var feature = Content.Features.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                    return feature < 0 ? null : new FeatureObject(this, feature);
            }
        }

        /// <summary>Deletes each selected object that can be deleted; false when any could not.</summary>
        internal bool DeleteSelection()
        {
            var selected = Selection.ToList();
            Selection.Clear();
            var deleted = selected.Count > 0;
            foreach (var item in selected)
            {
                deleted &= item is IDeletable deletable && deletable.Delete();
            }
            if (deleted)
            {
                Changed();
            }
            return deleted;
        }
    }

    internal partial class ModelExtensionObject
    {
        public bool SelectByID2(string name, string type, double x, double y, double z, bool append, int mark, object callout, int option) =>
            _document.Select(_document.FindByName(name, type), append);

        public bool DeleteSelection2(int options) => _document.DeleteSelection();

        public bool GetUserPreferenceToggle(int preference, int option) =>
            _document.Content.Toggles.TryGetValue(preference, out var value) && value;

        public bool SetUserPreferenceToggle(int preference, int option, bool value)
        {
            _document.Content.Toggles[preference] = value;
            _document.Changed();
            return true;
        }

        public int GetUserPreferenceInteger(int preference, int option) =>
            _document.Content.Integers.TryGetValue(preference, out var value) ? value : 0;

        public bool SetUserPreferenceInteger(int preference, int option, int value)
        {
            _document.Content.Integers[preference] = value;
            _document.Changed();
            return true;
        }
    }

    internal partial class FeatureObject : IDeletable
    {
        public bool Select2(bool append, int mark) => _document.Select(this, append, mark);

        public bool Delete() => _document.Content.Features.Remove(Entry);
    }

    internal partial class SheetObject : IDeletable
    {
        /// <summary>A drawing keeps at least one sheet.</summary>
        public bool Delete()
        {
            if (_document.Content.Sheets.Count < 2 || !_document.Content.RemoveSheet(_sheet))
            {
                return false;
            }
            if (string.Equals(_document.Content.ActiveSheet, _sheet.Name, StringComparison.OrdinalIgnoreCase))
            {
                _document.Content.ActiveSheet = _document.Content.Sheets[0].Name;
            }
            return true;
        }
    }

    internal partial class SolidWorksApp
    {
        private readonly Dictionary<int, bool> _togglePreferences = new();
        private readonly Dictionary<int, int> _integerPreferences = new();

        public bool GetUserPreferenceToggle(int preference) =>
            _togglePreferences.TryGetValue(preference, out var value) && value;

        public void SetUserPreferenceToggle(int preference, bool value) => _togglePreferences[preference] = value;

        public int GetUserPreferenceIntegerValue(int preference) =>
            _integerPreferences.TryGetValue(preference, out var value) ? value : 0;

        public bool SetUserPreferenceIntegerValue(int preference, int value)
        {
            _integerPreferences[preference] = value;
            return true;
        }
    }
}
