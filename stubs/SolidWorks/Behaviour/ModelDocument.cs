// Stand-in for the SolidWorks API (a CAD system, not rebuilt): an open document (ModelDoc2 and its
// PartDoc, AssemblyDoc or DrawingDoc side), its extension, configurations, custom property managers,
// features, assembly components, drawing sheets and views, and notes, all over the stand-in's
// document file. Save3 writes the file back (and, when asked, the changed documents it references);
// Extension.SaveAs writes another document, or an export file that records what was exported.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    /// <summary>
    /// Wraps an open document's in-memory file in objects for the SolidWorks interfaces, such as
    /// configurations, custom property managers, features, components, sheets, views and notes.
    /// Most of these objects hold an entry of that file, so they see later edits. Each change goes
    /// through Changed, which sets Dirty. Save3 clears Dirty only after a successful write. SaveAs
    /// either writes a document of the same kind and moves the document to the new path, or, for an
    /// export extension listed for the document's kind, writes a JSON record of what was exported.
    /// </summary>
    internal interface PartModel : ModelDoc2, PartDoc { }

    internal interface AssemblyModel : ModelDoc2, AssemblyDoc { }

    internal interface DrawingModel : ModelDoc2, DrawingDoc { }

    internal partial class ModelDocument : ComObject
    {
        /// <summary>Export formats by extension, and the document kinds that can be exported to them.</summary>
        private static readonly Dictionary<string, DocumentKind[]> ExportFormats = new(StringComparer.OrdinalIgnoreCase)
        {
            [".pdf"] = new[] { DocumentKind.Part, DocumentKind.Assembly, DocumentKind.Drawing },
            [".jpg"] = new[] { DocumentKind.Part, DocumentKind.Assembly, DocumentKind.Drawing },
            [".png"] = new[] { DocumentKind.Part, DocumentKind.Assembly, DocumentKind.Drawing },
            [".tif"] = new[] { DocumentKind.Part, DocumentKind.Assembly, DocumentKind.Drawing },
            [".dxf"] = new[] { DocumentKind.Part, DocumentKind.Drawing },
            [".dwg"] = new[] { DocumentKind.Part, DocumentKind.Drawing },
            [".psd"] = new[] { DocumentKind.Part, DocumentKind.Assembly, DocumentKind.Drawing },
            [".ai"] = new[] { DocumentKind.Part, DocumentKind.Assembly, DocumentKind.Drawing },
            [".edrw"] = new[] { DocumentKind.Drawing },
            [".eprt"] = new[] { DocumentKind.Part },
            [".easm"] = new[] { DocumentKind.Assembly },
            [".step"] = new[] { DocumentKind.Part, DocumentKind.Assembly },
            [".stp"] = new[] { DocumentKind.Part, DocumentKind.Assembly },
            [".igs"] = new[] { DocumentKind.Part, DocumentKind.Assembly },
            [".iges"] = new[] { DocumentKind.Part, DocumentKind.Assembly },
            [".stl"] = new[] { DocumentKind.Part, DocumentKind.Assembly },
            [".x_t"] = new[] { DocumentKind.Part, DocumentKind.Assembly },
            [".3mf"] = new[] { DocumentKind.Part, DocumentKind.Assembly },
        };

        private readonly SolidWorksApp _application;
        private readonly ModelExtensionObject _extension;
        private readonly ConfigurationManagerObject _configurationManager;

        public ModelDocument(SolidWorksApp application, string path, DocumentKind kind, DocumentFile content, bool readOnly)
        {
            _application = application;
            Path = path;
            Kind = kind;
            Content = content;
            ReadOnly = readOnly;
            _extension = new ModelExtensionObject(this);
            _configurationManager = new ConfigurationManagerObject(this);
        }

        protected override Type ComInterface =>
            Kind == DocumentKind.Assembly ? typeof(AssemblyModel)
            : Kind == DocumentKind.Drawing ? typeof(DrawingModel)
            : typeof(PartModel);

        internal string Path { get; private set; }
        internal DocumentKind Kind { get; }
        internal DocumentFile Content { get; }
        internal bool ReadOnly { get; private set; }
        internal bool Dirty { get; private set; }

        internal void Changed() => Dirty = true;

        internal PropertySet FileProperties => new(() => Content.Properties, () => Content.Properties, Changed);

        internal PropertySet ConfigurationProperties(ConfigurationEntry configuration) =>
            new(() => configuration.Properties, () => Content.Properties, Changed);

        internal ConfigurationObject Configuration(string name)
        {
            var entry = Content.Configuration(name);
            return entry == null ? null : new ConfigurationObject(this, entry);
        }

        #region ModelDoc2

        public string GetPathName() => Path;

        public string GetTitle() => System.IO.Path.GetFileName(Path);

        [ApiName("GetType")]
        public int DocumentType() => (int)SolidWorksApp.TypeOf(Kind);

        public bool Visible { get; set; } = true;

        public object Extension => _extension.Com;

        public object ConfigurationManager => _configurationManager.Com;

        public object GetConfigurationNames() => Content.Configurations.Select(c => c.Name).ToArray();

        public int GetConfigurationCount() => Content.Configurations.Count;

        public object GetConfigurationByName(string name) => Configuration(name)?.Com;

        public bool ShowConfiguration2(string name)
        {
            var entry = Content.Configuration(name);
            if (entry == null)
            {
                return false;
            }
            Content.ActiveConfiguration = entry.Name;
            Changed();
            return true;
        }

        /// <summary>The active configuration, and a document's only one, cannot be deleted.</summary>
        public bool DeleteConfiguration2(string name)
        {
            var entry = Content.Configuration(name);
            if (entry == null || Content.Configurations.Count == 1
                || string.Equals(entry.Name, Content.ActiveConfiguration, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            Content.Configurations.Remove(entry);
            Changed();
            return true;
        }

        public bool IsOpenedReadOnly() => ReadOnly;

        /// <summary>
        /// This stub always returns false. SolidWorks returns true for a document opened view-only.
        /// </summary>
        public bool IsOpenedViewOnly() => false;

        /// <summary>A document whose file is read-only on disk cannot be made writable.</summary>
        public bool SetReadOnlyState(bool readOnly)
        {
            if (!readOnly && IsFileReadOnly(Path))
            {
                return false;
            }
            ReadOnly = readOnly;
            return true;
        }

        public bool GetSaveFlag() => Dirty;

        public void SetSaveFlag() => Changed();

        /// <summary>
        /// Both rebuild methods do the same thing here. ForceRebuild3 ignores topOnly. SolidWorks
        /// lets EditRebuild3 rebuild only what needs it, and lets ForceRebuild3 with topOnly
        /// rebuild just the top-level assembly.
        /// </summary>
        public bool EditRebuild3() => Rebuild(false);

        public bool ForceRebuild3(bool topOnly) => Rebuild(false);

        public object GetNext() => _application.NextAfter(this)?.Com;

        public bool Save3(int options, ref int errors, ref int warnings)
        {
            warnings = 0;
            var error = Write(Path);
            if (error == 0 && (options & (int)swSaveAsOptions_e.swSaveAsOptions_SaveReferenced) != 0)
            {
                foreach (var referenced in ComponentTree().Select(n => _application.Find(n.FullPath)).Where(d => d != null && d.Dirty).Distinct())
                {
                    referenced.Save3(0, ref errors, ref warnings);
                }
            }
            errors = (int)error;
            if (error == 0)
            {
                Dirty = false;
            }
            return error == 0;
        }

        private swFileSaveError_e Write(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return swFileSaveError_e.swFileNameEmpty;
            }
            if ((ReadOnly && path == Path) || IsFileReadOnly(path))
            {
                return swFileSaveError_e.swReadOnlySaveError;
            }
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)))
            {
                return swFileSaveError_e.swGenericSaveError;
            }
            Content.Save(path);
            return 0;
        }

        internal bool SaveAs(string path, ref int errors, ref int warnings, ExportPdfData exportData = null)
        {
            warnings = 0;
            var full = System.IO.Path.GetFullPath(path);
            var extension = System.IO.Path.GetExtension(full);
            swFileSaveError_e error;

            if (DocumentFile.KindOf(full) != DocumentKind.Unknown)
            {
                if (DocumentFile.KindOf(full) != Kind)
                {
                    error = swFileSaveError_e.swFileSaveFormatNotAvailable;
                }
                else
                {
                    // References written relative to the old folder are kept pointing at their files.
                    var oldPath = Path;
                    if (!string.Equals(System.IO.Path.GetDirectoryName(oldPath), System.IO.Path.GetDirectoryName(full), StringComparison.OrdinalIgnoreCase))
                    {
                        Content.MoveReferences(reference => DocumentFile.Resolve(oldPath, reference));
                    }
                    error = Write(full);
                    if (error == 0)
                    {
                        Path = full;
                        ReadOnly = false;
                        Dirty = false;
                    }
                }
            }
            else if (!ExportFormats.TryGetValue(extension, out var kinds) || !kinds.Contains(Kind))
            {
                error = swFileSaveError_e.swFileSaveFormatNotAvailable;
            }
            else if (IsFileReadOnly(full))
            {
                error = swFileSaveError_e.swFileLockError;
            }
            else if (!Directory.Exists(System.IO.Path.GetDirectoryName(full)))
            {
                error = swFileSaveError_e.swGenericSaveError;
            }
            else
            {
                File.WriteAllText(full, JsonSerializer.Serialize(new
                {
                    exportOf = Path,
                    format = extension.TrimStart('.').ToUpperInvariant(),
                    documentType = Kind.ToString(),
                    configuration = Content.ActiveConfiguration,
                    sheets = Kind == DocumentKind.Drawing ? (From<ExportPdfDataObject>(exportData) ?? new ExportPdfDataObject()).SheetsOf(this) : null,
                    bodies = Content.Bodies.Count > 0 ? Content.ModelBodies().Select(b => b.Name).ToArray() : null,
                }, new JsonSerializerOptions { WriteIndented = true }));
                error = 0;
            }

            errors = (int)error;
            return error == 0;
        }

        internal static bool IsFileReadOnly(string path) =>
            File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0;

        public object InsertNote(string text) => AddNote(new NoteEntry { Text = text, Sheet = CurrentSheet?.Name, View = CurrentView?.Name }).Com;

        #endregion

        #region Features

        public object FirstFeature() => Content.Features.Count == 0 ? null : new FeatureObject(this, 0).Com;

        public object FeatureManager => new FeatureManagerObject(this).Com;

        public object FeatureByName(string name)
        {
            var index = Content.Features.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            return index < 0 ? null : new FeatureObject(this, index).Com;
        }

        #endregion

        #region PartDoc

        /// <summary>
        /// configurationName is ignored here and in the setter, so one material is shared by every
        /// configuration. SolidWorks keeps a material per configuration.
        /// </summary>
        public string GetMaterialPropertyName2(string configurationName, out string databaseName)
        {
            databaseName = string.IsNullOrEmpty(Content.Material) ? string.Empty : Content.MaterialDatabase ?? "SOLIDWORKS Materials";
            return Content.Material ?? string.Empty;
        }

        public void SetMaterialPropertyName2(string configurationName, string databaseName, string materialName)
        {
            Content.Material = materialName;
            Content.MaterialDatabase = string.IsNullOrEmpty(databaseName) ? null : System.IO.Path.GetFileNameWithoutExtension(databaseName);
            Changed();
        }

        #endregion

        #region AssemblyDoc

        public object GetComponents(bool topLevelOnly) => topLevelOnly
            ? Content.References.Select((r, i) => new ComponentObject(this, r, i).Com).ToArray()
            : AllComponents().Select(c => c.Com).ToArray();

        public object GetComponentByName(string componentName) =>
            Content.References.Select((r, i) => new ComponentObject(this, r, i))
                .FirstOrDefault(c => string.Equals(c.Name2, componentName, StringComparison.OrdinalIgnoreCase))?.Com;

        #endregion

        #region DrawingDoc

        internal SheetEntry CurrentSheet =>
            Content.Sheets.FirstOrDefault(s => string.Equals(s.Name, Content.ActiveSheet, StringComparison.OrdinalIgnoreCase))
            ?? Content.Sheets.FirstOrDefault();

        public object GetSheetNames() => Content.Sheets.Select(s => s.Name).ToArray();

        public object get_Sheet(string name)
        {
            var sheet = Content.Sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            return sheet == null ? null : new SheetObject(this, sheet).Com;
        }

        public object GetCurrentSheet() => CurrentSheet == null ? null : new SheetObject(this, CurrentSheet).Com;

        public bool ActivateSheet(string name)
        {
            var sheet = Content.Sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            if (sheet == null)
            {
                return false;
            }
            Content.ActiveSheet = sheet.Name;
            return true;
        }

        /// <summary>Per sheet, the sheet's own view followed by its drawing views.</summary>
        public object GetViews() =>
            Content.Sheets.Select(s => (object)new[] { new ViewObject(this, s, -1).Com }
                .Concat(s.Views.Select((v, i) => new ViewObject(this, s, i).Com)).ToArray()).ToArray();

        public object GetFirstView() => CurrentSheet == null ? null : new ViewObject(this, CurrentSheet, -1).Com;

        #endregion
    }

    internal partial class ModelExtensionObject : ComObject
    {
        private readonly ModelDocument _document;

        public ModelExtensionObject(ModelDocument document) { _document = document; }

        protected override Type ComInterface => typeof(ModelDocExtension);

        public object Document => _document.Com;

        /// <summary>"" gives the file's properties; an unknown configuration gives none.</summary>
        public object get_CustomPropertyManager(string configurationName)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                return new CustomPropertyManagerObject(_document.FileProperties).Com;
            }
            var entry = _document.Content.Configuration(configurationName);
            return entry == null ? null : new CustomPropertyManagerObject(_document.ConfigurationProperties(entry)).Com;
        }

        /// <summary>
        /// The version and options arguments are ignored, including swSaveAsOptions_Copy. A
        /// native-format save therefore always moves this document to the new path. In SolidWorks,
        /// that option writes a copy and leaves the open document on its old path.
        /// </summary>
        public bool SaveAs(string path, int version, int options, ExportPdfData exportData, ref int errors, ref int warnings) =>
            _document.SaveAs(path, ref errors, ref warnings, exportData);

        public bool EditRebuildAll() => _document.Rebuild(true);

        public bool ForceRebuildAll() => _document.Rebuild(true);

        /// <summary>Triples: file name, "full path|path as written", read-only ("True"/"False").</summary>
        public object GetDependencies(bool traverse, bool useSearchRules, bool arg2, bool arg3, bool arg4)
        {
            var result = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { _document.Path };

            void Walk(string path, DocumentFile content)
            {
                foreach (var reference in content?.AllReferences() ?? Enumerable.Empty<ReferenceEntry>())
                {
                    var full = DocumentFile.Resolve(path, reference.Path);
                    if (!seen.Add(full))
                    {
                        continue;
                    }
                    result.AddRange(new[] { Path.GetFileName(full), full + "|" + reference.Path, ModelDocument.IsFileReadOnly(full).ToString() });
                    if (traverse)
                    {
                        Walk(full, SolidWorksApp.TryLoad(full));
                    }
                }
            }

            Walk(_document.Path, _document.Content);
            return result.ToArray();
        }
    }

    internal partial class ConfigurationManagerObject : ComObject
    {
        private readonly ModelDocument _document;

        public ConfigurationManagerObject(ModelDocument document) { _document = document; }

        protected override Type ComInterface => typeof(ConfigurationManager);

        public object Document => _document.Com;

        public object ActiveConfiguration => _document.Configuration(_document.Content.ActiveConfiguration)?.Com;

        /// <summary>Adds a configuration and makes it the active one; a name in use gives null.</summary>
        public object AddConfiguration(string name, string comment, string alternateName, int options, string parentConfigurationName, string description)
        {
            if (string.IsNullOrWhiteSpace(name) || _document.Content.Configuration(name) != null)
            {
                return null;
            }
            var entry = new ConfigurationEntry
            {
                Name = name,
                Comment = comment ?? string.Empty,
                AlternateName = alternateName ?? string.Empty,
                Description = description ?? string.Empty,
                Parent = string.IsNullOrEmpty(parentConfigurationName) ? null : parentConfigurationName,
            };
            _document.Content.Configurations.Add(entry);
            _document.Content.ActiveConfiguration = name;
            _document.Changed();
            return new ConfigurationObject(_document, entry).Com;
        }
    }

    internal partial class ConfigurationObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly ConfigurationEntry _entry;

        public ConfigurationObject(ModelDocument document, ConfigurationEntry entry)
        {
            _document = document;
            _entry = entry;
        }

        protected override Type ComInterface => typeof(Configuration);

        public string Name
        {
            get => _entry.Name;
            set
            {
                if (string.Equals(_document.Content.ActiveConfiguration, _entry.Name, StringComparison.OrdinalIgnoreCase))
                {
                    _document.Content.ActiveConfiguration = value;
                }
                _entry.Name = value;
                _document.Changed();
            }
        }

        public string Description { get => _entry.Description; set { _entry.Description = value; _document.Changed(); } }
        public string Comment { get => _entry.Comment; set { _entry.Comment = value; _document.Changed(); } }
        public string AlternateName { get => _entry.AlternateName; set { _entry.AlternateName = value; _document.Changed(); } }
        public int BOMPartNoSource { get => _entry.BOMPartNoSource; set { _entry.BOMPartNoSource = value; _document.Changed(); } }
        /// <summary>
        /// These two values live only on this wrapper. A new ConfigurationObject is made on each
        /// lookup, so the values are neither stored in the document nor marked as a change.
        /// SolidWorks keeps them as settings of the configuration.
        /// </summary>
        public bool SuppressNewFeatures { get; set; }
        public bool SuppressNewComponentModels { get; set; }

        public object CustomPropertyManager => new CustomPropertyManagerObject(_document.ConfigurationProperties(_entry)).Com;

        public object GetParent() => _entry.Parent == null ? null : _document.Configuration(_entry.Parent)?.Com;

        public bool IsDerived() => _entry.Parent != null;

        /// <summary>
        /// This stub always returns true. SolidWorks reports false for a configuration that is not
        /// loaded.
        /// </summary>
        public bool IsLoaded() => true;
    }

    /// <summary>
    /// Custom properties. Results: Add3 1 added or changed, 0 refused; Set2 and Delete2 0 done, 1 no
    /// such property; Get5 1 not present, else 2 resolved or 0 as cached. Add3's option 1 replaces an existing property, 0
    /// keeps it and refuses.
    /// </summary>
    internal partial class CustomPropertyManagerObject : ComObject
    {
        private readonly PropertySet _properties;

        public CustomPropertyManagerObject(PropertySet properties) { _properties = properties; }

        protected override Type ComInterface => typeof(CustomPropertyManager);

        public int Count => _properties.Entries.Count;

        public object GetNames() => _properties.Names;

        public int Add3(string name, int type, string value, int option) =>
            _properties.Add(name, PropertyTypes.FromSolidWorks(type), value, option != 0) ? 1 : 0;

        public int Set2(string name, string value) => _properties.Set(name, value) ? 0 : 1;

        public int Delete2(string name) => _properties.Delete(name) ? 0 : 1;

        public int Get5(string name, bool useCached, out string text, out string value, out object resolved)
        {
            var entry = _properties.Find(name);
            text = entry?.Value ?? string.Empty;
            value = entry == null ? string.Empty : _properties.Resolve(entry.Value);
            resolved = entry != null;
            return entry == null ? 1 : useCached ? 0 : 2;
        }

        public int GetType2(string name)
        {
            var entry = _properties.Find(name);
            return entry == null ? 0 : PropertyTypes.ToSolidWorks(entry.Type);
        }

        public int GetAll2(ref object names, ref object types, ref object values, ref object resolved)
        {
            var entries = _properties.Entries;
            names = entries.Select(e => e.Name).ToArray();
            types = entries.Select(e => PropertyTypes.ToSolidWorks(e.Type)).ToArray();
            values = entries.Select(e => _properties.Resolve(e.Value)).ToArray();
            resolved = entries.Select(e => 0).ToArray();
            return entries.Count;
        }
    }

    /// <summary>
    /// The feature tree is flat: every feature is at the top level.
    /// </summary>
    internal partial class FeatureManagerObject : ComObject
    {
        private readonly ModelDocument _document;

        public FeatureManagerObject(ModelDocument document)
        {
            _document = document;
        }

        protected override Type ComInterface => typeof(FeatureManager);

        public object GetFeatures(bool topLevelOnly) =>
            _document.Content.Features.Select((f, i) => new FeatureObject(_document, i).Com).ToArray();
    }

    internal partial class FeatureObject : ComObject
    {
        private readonly ModelDocument _document;

        public FeatureObject(ModelDocument document, int index)
        {
            _document = document;
            Entry = document.Content.Features[index];
        }

        protected override Type ComInterface => typeof(Feature);

        internal FeatureEntry Entry { get; }

        private int Index => _document.Content.Features.IndexOf(Entry);

        public string Name { get => Entry.Name; set { Entry.Name = value; _document.Changed(); } }

        public string GetTypeName() => Entry.Type;

        public string GetTypeName2() => Entry.Type;

        public object GetNextFeature() =>
            Index + 1 < _document.Content.Features.Count ? new FeatureObject(_document, Index + 1).Com : null;

        /// <summary>Suppression is the same in every configuration: one value per configuration asked for.</summary>
        public object IsSuppressed2(int option, string[] configurationNames) =>
            Enumerable.Repeat(Entry.Suppressed, Math.Max(1, configurationNames?.Length ?? 1)).ToArray();
    }

    internal partial class ComponentObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly ReferenceEntry _reference;

        public ComponentObject(ModelDocument document, ReferenceEntry reference, int index)
            : this(document, reference, InstanceName(document.Content.References, index))
        {
        }

        protected override Type ComInterface => typeof(Component2);

        public string Name2 { get; }

        public string GetPathName() => DocumentFile.Resolve(_document.Path, _reference.Path);

        public string ReferencedConfiguration
        {
            get => _reference.Configuration;
            set { _reference.Configuration = value; _document.Changed(); }
        }

        /// <summary>Resolved, or 0 when suppressed.</summary>
        public int GetSuppression() => _reference.Suppressed ? 0 : (int)swComponentSuppressionState_e.swComponentFullyResolved;

        public bool IsSuppressed() => _reference.Suppressed;
    }

    internal partial class SheetObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly SheetEntry _sheet;

        public SheetObject(ModelDocument document, SheetEntry sheet)
        {
            _document = document;
            _sheet = sheet;
        }

        protected override Type ComInterface => typeof(Sheet);

        public string GetName() => _sheet.Name;

        public void SetName(string value)
        {
            _document.Content.RenameSheet(_sheet, value);
            _document.Changed();
        }

        public object GetViews() => _sheet.Views.Select((v, i) => new ViewObject(_document, _sheet, i).Com).ToArray();
    }

    /// <summary>A drawing view; index -1 is the sheet's own view, which carries the sheet's notes.</summary>
    internal partial class ViewObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly SheetEntry _sheet;
        private readonly int _index;

        public ViewObject(ModelDocument document, SheetEntry sheet, int index)
        {
            _document = document;
            _sheet = sheet;
            _index = index;
        }

        protected override Type ComInterface => typeof(View);

        internal ViewEntry Entry => _index < 0 ? null : _sheet.Views[_index];

        public string GetName2() => Entry?.Name ?? _sheet.Name;

        public string GetReferencedModelName() =>
            string.IsNullOrEmpty(Entry?.Model) ? string.Empty : DocumentFile.Resolve(_document.Path, Entry.Model);

        public string ReferencedConfiguration
        {
            get => Entry?.Configuration ?? string.Empty;
            set
            {
                if (Entry != null)
                {
                    Entry.Configuration = value;
                    _document.Changed();
                }
            }
        }

        public object GetNextView() =>
            _index + 1 < _sheet.Views.Count ? new ViewObject(_document, _sheet, _index + 1).Com : null;

        public object GetNotes() =>
            _document.Content.Notes.Where(n => _document.Content.OnSheet(n.Sheet, _sheet) && n.View == Entry?.Name)
                .Select(n => new NoteObject(_document, n).Com).ToArray();
    }

    internal partial class NoteObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly NoteEntry _entry;

        public NoteObject(ModelDocument document, NoteEntry entry)
        {
            _document = document;
            _entry = entry;
        }

        protected override Type ComInterface => typeof(Note);

        public string GetName() => _entry.Name ?? $"DetailItem{_document.Content.Notes.IndexOf(_entry) + 1}";

        public string GetText() => _entry.Text;
    }
}
