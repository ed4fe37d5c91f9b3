// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the Document Manager (swdocumentmgr)
// over the stand-in's document files: open a document, its summary, configurations, custom
// properties, external references and where-used, drawing sheets and views, replace a reference,
// save. Its class factory (SwDMClassFactory) still refuses every licence key; this application is
// what the factory gives for a valid key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.swdocumentmgr;

namespace SolidWorks.StandIn
{
    internal partial class DocumentManagerApp : ComObject
    {
        protected override Type ComInterface => typeof(SwDMApplication4);

        public int GetLatestSupportedFileVersion() => 33000;

        public object GetSearchOptionObject() => new DMSearchOptionObject().Com;

        public object GetExternalReferenceOptionObject2() => new DMExternalReferenceOptionObject().Com;

        /// <summary>
        /// Opens a document. A file that is read-only on disk opens read-only, with the error
        /// swDmDocumentOpenErrorFileReadOnly, when it was asked for writing.
        /// </summary>
        public object GetDocument(string filePath, SwDmDocumentType type, bool readOnly, out SwDmDocumentOpenError openError)
        {
            openError = SwDmDocumentOpenError.swDmDocumentOpenErrorNone;
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                openError = SwDmDocumentOpenError.swDmDocumentOpenErrorFileNotFound;
                return null;
            }
            var path = Path.GetFullPath(filePath);
            var kind = DocumentFile.KindOf(path);
            if (kind == DocumentKind.Unknown)
            {
                openError = SwDmDocumentOpenError.swDmDocumentOpenErrorNonSW;
                return null;
            }
            if ((int)kind != (int)type)
            {
                openError = SwDmDocumentOpenError.swDmDocumentOpenErrorFail;
                return null;
            }
            var content = SolidWorksApp.TryLoad(path);
            if (content == null)
            {
                openError = SwDmDocumentOpenError.swDmDocumentOpenErrorFail;
                return null;
            }
            if (!readOnly && ModelDocument.IsFileReadOnly(path))
            {
                readOnly = true;
                openError = SwDmDocumentOpenError.swDmDocumentOpenErrorFileReadOnly;
            }
            return new DMDocumentObject(this, path, kind, content, readOnly).Com;
        }
    }

    internal partial class DMSearchOptionObject : ComObject
    {
        protected override Type ComInterface => typeof(SwDMSearchOption);
    }

    /// <summary>External feature references (in-context): stand-in documents have none.</summary>
    internal partial class DMExternalReferenceOptionObject : ComObject
    {
        protected override Type ComInterface => typeof(SwDMExternalReferenceOption2);

        public object SearchOption { get; set; }
        public object IDs => Array.Empty<int>();
        public object ExternalReferences => Array.Empty<string>();
        public object ReferencedConfigurations => Array.Empty<string>();
        public object BrokenStatus => Array.Empty<int>();
    }

    internal partial class DMDocumentObject : ComObject
    {
        /// <summary>Reference status: the referenced file is there.</summary>
        public const int ReferenceFound = 1;
        /// <summary>Reference status: the referenced file is missing.</summary>
        public const int ReferenceMissing = 2;

        private readonly DocumentManagerApp _application;
        private readonly List<(string Original, string Changed)> _changedReferences = new();

        public DMDocumentObject(DocumentManagerApp application, string path, DocumentKind kind, DocumentFile content, bool readOnly)
        {
            _application = application;
            Path = path;
            Kind = kind;
            Content = content;
            ReadOnly = readOnly;
        }

        protected override Type ComInterface => typeof(SwDMDocument21);

        internal string Path { get; }
        internal DocumentKind Kind { get; }
        internal DocumentFile Content { get; }
        internal bool ReadOnly { get; }
        internal bool Dirty { get; private set; }
        internal DocumentManagerApp Application => _application;

        internal void Changed() => Dirty = true;

        private PropertySet Properties => new(() => Content.Properties, () => Content.Properties, Changed);

        private string Summary(string key) => Content.Summary.TryGetValue(key, out var value) ? value : string.Empty;

        private void Summary(string key, string value)
        {
            Content.Summary[key] = value;
            Changed();
        }

        [ApiName("Application")]
        public object ApplicationObject => _application.Com;

        public string FullName => Path;
        public string Title { get => Summary("Title"); set => Summary("Title", value); }
        public string Author { get => Summary("Author"); set => Summary("Author", value); }
        public string Subject { get => Summary("Subject"); set => Summary("Subject", value); }
        public string Comments { get => Summary("Comments"); set => Summary("Comments", value); }
        public string LastSavedBy => Summary("LastSavedBy");
        public long CreationDate2 => new DateTimeOffset(File.GetCreationTimeUtc(Path)).ToUnixTimeSeconds();
        public long LastSavedDate2 => new DateTimeOffset(File.GetLastWriteTimeUtc(Path)).ToUnixTimeSeconds();
        public int GetVersion() => 33000;

        public object ConfigurationManager => new DMConfigurationManagerObject(this).Com;

        public void CloseDoc() { }

        #region Custom properties

        public object GetCustomPropertyNames() => Properties.Names;

        public bool AddCustomProperty(string name, SwDmCustomInfoType type, string value) =>
            Properties.Add(name, PropertyTypes.FromDocumentManager(type), value, false);

        public bool DeleteCustomProperty(string name) => Properties.Delete(name);

        public void SetCustomProperty(string name, string value) => Properties.Set(name, value);

        public string GetCustomPropertyValues(string name, out SwDmCustomInfoType type, out string value) =>
            DMProperties.Values(Properties, name, out type, out value);

        public void GetAllCustomPropertyNamesAndValues(out object names, out object types, out object values, out object resolved) =>
            DMProperties.All(Properties, out names, out types, out values, out resolved);

        #endregion

        #region References

        /// <summary>
        /// The documents this one references directly (not their references): full paths, and per
        /// path whether it was found, whether it is virtual (never), its time stamp and the
        /// configuration referenced.
        /// </summary>
        public object GetAllExternalReferences5(object searchOption, out object statuses, out object type, out object timeStamps, out object configReferences)
        {
            var references = Content.AllReferences().Select(r => (Path: DocumentFile.Resolve(Path, r.Path), r.Configuration)).ToList();
            statuses = references.Select(r => File.Exists(r.Path) ? ReferenceFound : ReferenceMissing).ToArray();
            type = references.Select(r => false).ToArray();
            timeStamps = references.Select(r => File.Exists(r.Path) ? (int)new DateTimeOffset(File.GetLastWriteTimeUtc(r.Path)).ToUnixTimeSeconds() : 0).ToArray();
            configReferences = references.Select(r => r.Configuration ?? string.Empty).ToArray();
            return references.Select(r => r.Path).ToArray();
        }

        public int GetExternalFeatureReferences2(object option) => 0;

        public int GetComponentCount() => Kind == DocumentKind.Assembly ? Content.References.Count : 0;

        /// <summary>Points a reference (by full path or as written) at another file; Save keeps it.</summary>
        public void ReplaceReference(string originalFilePath, string replacementFilePath)
        {
            var original = System.IO.Path.GetFullPath(originalFilePath);
            var entries = Content.References
                .Select(r => (Get: (Func<string>)(() => r.Path), Set: (Action<string>)(p => r.Path = p)))
                .Concat(Content.Sheets.SelectMany(s => s.Views)
                    .Select(v => (Get: (Func<string>)(() => v.Model), Set: (Action<string>)(p => v.Model = p))));
            foreach (var entry in entries.ToList())
            {
                var written = entry.Get();
                if (!string.IsNullOrEmpty(written) && string.Equals(DocumentFile.Resolve(Path, written), original, StringComparison.OrdinalIgnoreCase))
                {
                    entry.Set(replacementFilePath);
                    _changedReferences.Add((original, replacementFilePath));
                    Changed();
                }
            }
        }

        public void GetChangedReferences(out object originalRefs, out object changedRefs)
        {
            originalRefs = _changedReferences.Select(c => c.Original).ToArray();
            changedRefs = _changedReferences.Select(c => c.Changed).ToArray();
        }

        /// <summary>The documents in this document's folder and below that reference it.</summary>
        public object WhereUsed(object searchOption)
        {
            var folder = System.IO.Path.GetDirectoryName(Path);
            return Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                .Where(f => DocumentFile.KindOf(f) != DocumentKind.Unknown && !string.Equals(f, Path, StringComparison.OrdinalIgnoreCase))
                .Where(f => SolidWorksApp.TryLoad(f)?.AllReferences()
                    .Any(r => string.Equals(DocumentFile.Resolve(f, r.Path), Path, StringComparison.OrdinalIgnoreCase)) == true)
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        #endregion

        #region Sheets and views

        public string GetActiveSheetName() => (Content.Sheets.FirstOrDefault(s => s.Name == Content.ActiveSheet) ?? Content.Sheets.FirstOrDefault())?.Name;

        public int GetSheetCount() => Content.Sheets.Count;

        public object GetSheetNames() => Content.Sheets.Select(s => s.Name).ToArray();

        public object GetSheets() => Content.Sheets.Select((s, i) => new DMSheetObject(this, s, i + 1).Com).ToArray();

        public object GetViews() => Content.Sheets.SelectMany(s => s.Views.Select(v => new DMViewObject(this, s, v).Com)).ToArray();

        #endregion

        #region Save

        public SwDmDocumentSaveError Save() => Write(Path);

        public SwDmDocumentSaveError SaveAs(string filePath) => Write(System.IO.Path.GetFullPath(filePath));

        private SwDmDocumentSaveError Write(string path)
        {
            if ((ReadOnly && path == Path) || ModelDocument.IsFileReadOnly(path))
            {
                return SwDmDocumentSaveError.swDmDocumentSaveErrorReadOnly;
            }
            if (DocumentFile.KindOf(path) != Kind || !Directory.Exists(System.IO.Path.GetDirectoryName(path)))
            {
                return SwDmDocumentSaveError.swDmDocumentSaveErrorFail;
            }
            Content.Save(path);
            Dirty = false;
            return SwDmDocumentSaveError.swDmDocumentSaveErrorNone;
        }

        #endregion
    }

    /// <summary>Property reads shared by the Document Manager's document and configuration.</summary>
    internal static class DMProperties
    {
        /// <summary>The resolved value; value gets the text as written.</summary>
        public static string Values(PropertySet properties, string name, out SwDmCustomInfoType type, out string value)
        {
            var entry = properties.Find(name);
            type = entry == null ? default : PropertyTypes.ToDocumentManager(entry.Type);
            value = entry?.Value;
            return entry == null ? null : properties.Resolve(entry.Value);
        }

        /// <summary>Names, types, the values as written, and the resolved values.</summary>
        public static void All(PropertySet properties, out object names, out object types, out object values, out object resolved)
        {
            var entries = properties.Entries;
            names = entries.Select(e => e.Name).ToArray();
            types = entries.Select(e => PropertyTypes.ToDocumentManager(e.Type)).ToArray();
            values = entries.Select(e => e.Value).ToArray();
            resolved = entries.Select(e => properties.Resolve(e.Value)).ToArray();
        }
    }

    internal partial class DMConfigurationManagerObject : ComObject
    {
        private readonly DMDocumentObject _document;

        public DMConfigurationManagerObject(DMDocumentObject document) { _document = document; }

        protected override Type ComInterface => typeof(SwDMConfigurationMgr);

        public object Application => _document.Application.Com;
        public object Document => _document.Com;
        public string GetActiveConfigurationName() => _document.Content.ActiveConfiguration;
        public int GetConfigurationCount() => _document.Content.Configurations.Count;
        public object GetConfigurationNames() => _document.Content.Configurations.Select(c => c.Name).ToArray();

        public object GetConfigurationByName(string name)
        {
            var entry = _document.Content.Configuration(name);
            return entry == null ? null : new DMConfigurationObject(_document, entry).Com;
        }
    }

    internal partial class DMConfigurationObject : ComObject
    {
        private readonly DMDocumentObject _document;
        private readonly ConfigurationEntry _entry;

        public DMConfigurationObject(DMDocumentObject document, ConfigurationEntry entry)
        {
            _document = document;
            _entry = entry;
        }

        protected override Type ComInterface => typeof(SwDMConfiguration14);

        private PropertySet Properties => new(() => _entry.Properties, () => _document.Content.Properties, _document.Changed);

        public object Application => _document.Application.Com;
        public object Document => _document.Com;
        public string Name2 { get => _entry.Name; set { _entry.Name = value; _document.Changed(); } }
        public string Description { get => _entry.Description; set { _entry.Description = value; _document.Changed(); } }
        public string Comment2 { get => _entry.Comment; set { _entry.Comment = value; _document.Changed(); } }
        public string AlternateName2 { get => _entry.AlternateName; set { _entry.AlternateName = value; _document.Changed(); } }
        public int BOMPartNoSource { get => _entry.BOMPartNoSource; set { _entry.BOMPartNoSource = value; _document.Changed(); } }
        public int GetID() => _document.Content.Configurations.IndexOf(_entry) + 1;
        public string GetParentConfigurationName() => _entry.Parent ?? string.Empty;
        public bool IsDirty() => _document.Dirty;

        public object GetCustomPropertyNames() => Properties.Names;

        public bool AddCustomProperty(string name, SwDmCustomInfoType type, string value) =>
            Properties.Add(name, PropertyTypes.FromDocumentManager(type), value, false);

        public bool DeleteCustomProperty(string name) => Properties.Delete(name);

        public void SetCustomProperty(string name, string value) => Properties.Set(name, value);

        public string GetCustomPropertyValues(string name, out SwDmCustomInfoType type, out string linked) =>
            DMProperties.Values(Properties, name, out type, out linked);

        public void GetAllCustomPropertyNamesAndValues(out object names, out object types, out object linked, out object evaluated) =>
            DMProperties.All(Properties, out names, out types, out linked, out evaluated);
    }

    internal partial class DMSheetObject : ComObject
    {
        private readonly DMDocumentObject _document;
        private readonly SheetEntry _sheet;
        private readonly int _id;

        public DMSheetObject(DMDocumentObject document, SheetEntry sheet, int id)
        {
            _document = document;
            _sheet = sheet;
            _id = id;
        }

        protected override Type ComInterface => typeof(SwDMSheet4);

        public string Name => _sheet.Name;
        public int GetID() => _id;
        public object GetViews() => _sheet.Views.Select(v => new DMViewObject(_document, _sheet, v).Com).ToArray();

        /// <summary>The view whose model gives the sheet's properties: the one the sheet names, else its first view.</summary>
        public object CustomPropertyView
        {
            get
            {
                var view = _sheet.Views.FirstOrDefault(v => string.Equals(v.Name, _sheet.CustomPropertyView, StringComparison.OrdinalIgnoreCase))
                    ?? _sheet.Views.FirstOrDefault();
                return view == null ? null : new DMViewObject(_document, _sheet, view).Com;
            }
        }
    }

    internal partial class DMViewObject : ComObject
    {
        private readonly DMDocumentObject _document;
        private readonly SheetEntry _sheet;
        private readonly ViewEntry _view;

        public DMViewObject(DMDocumentObject document, SheetEntry sheet, ViewEntry view)
        {
            _document = document;
            _sheet = sheet;
            _view = view;
        }

        protected override Type ComInterface => typeof(SwDMView2);

        public string Name { get => _view.Name; set { _view.Name = value; _document.Changed(); } }
        public string SheetName { get => _sheet.Name; set { } }
        public string ReferencedConfiguration => _view.Configuration ?? string.Empty;
        public string ReferencedDocument => string.IsNullOrEmpty(_view.Model) ? string.Empty : DocumentFile.Resolve(_document.Path, _view.Model);
    }
}
