// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the application (SldWorks). It opens
// stand-in document files, keeps the open documents and the active one, closes them, and lists a
// document's references. No SolidWorks runs; add-ins (Simulation, Visualize, Utilities) are not
// there, so GetAddInObject gives nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;

namespace SolidWorks.StandIn
{
    /// <summary>
    /// Entry to the stand-in: the objects that the real product hands out once it is running and
    /// licensed. Tests and tries hand them to the wrapper's own constructors.
    /// </summary>
    public static class SolidWorksStandIn
    {
        /// <summary>A SolidWorks application with no documents open.</summary>
        public static SldWorks CreateSolidWorks() => (SldWorks)new SolidWorksApp().Com;

        /// <summary>A Document Manager application, as its class factory gives one for a valid key.</summary>
        public static SwDMApplication CreateDocumentManager() => (SwDMApplication)new DocumentManagerApp().Com;
    }

    internal partial class SolidWorksApp : ComObject
    {
        private readonly List<ModelDocument> _documents = new();
        private ModelDocument _active;
        private readonly Dictionary<int, string> _stringPreferences = new();

        /// <summary>The open option bit asking for read-only, when swOpenDocOptions_e names one.</summary>
        private static readonly int ReadOnlyOption =
            Enum.TryParse<swOpenDocOptions_e>("swOpenDocOptions_ReadOnly", out var option) ? (int)option : 0;

        protected override Type ComInterface => typeof(SldWorks);

        public object ActiveDoc => _active?.Com;

        public bool Visible { get; set; }

        /// <summary>
        /// The revision is fixed here, while SolidWorks reports the revision of the installation
        /// that is running.
        /// </summary>
        public string RevisionNumber() => "33.0.0";

        /// <summary>
        /// The file version is fixed here and does not follow any installed SolidWorks.
        /// </summary>
        public int GetLatestSupportedFileVersion() => 33000;

        public int GetProcessID() => Environment.ProcessId;

        /// <summary>
        /// A preference never set gives an empty string here, while SolidWorks gives its stored or
        /// default setting.
        /// </summary>
        public string GetUserPreferenceStringValue(int preference) =>
            _stringPreferences.TryGetValue(preference, out var value) ? value : string.Empty;

        public bool SetUserPreferenceStringValue(int preference, string value)
        {
            // Any preference number is stored and true returned, with no check that SolidWorks
            // defines that preference.
            _stringPreferences[preference] = value;
            return true;
        }

        public object GetDocuments() => _documents.Select(d => d.Com).ToArray();

        public object GetFirstDocument() => _documents.FirstOrDefault()?.Com;

        internal ModelDocument NextAfter(ModelDocument document)
        {
            var index = _documents.IndexOf(document);
            return index >= 0 && index + 1 < _documents.Count ? _documents[index + 1] : null;
        }

        internal ModelDocument Find(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath))
            {
                return null;
            }
            return _documents.FirstOrDefault(d => string.Equals(d.Path, nameOrPath, StringComparison.OrdinalIgnoreCase))
                ?? _documents.FirstOrDefault(d => string.Equals(d.GetTitle(), nameOrPath, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Opens a document (or gives it as it is open) without making it the active one.</summary>
        internal ModelDocument Load(string path)
        {
            var active = _active;
            var document = Open(path, (int)TypeOf(DocumentFile.KindOf(path)), string.Empty, false, out _, out _);
            _active = active;
            return document;
        }

        public ModelDoc2 OpenDoc6(string filePath, int type, int options, string configuration, ref int loadErrors, ref int loadWarnings)
        {
            var document = Open(filePath, type, configuration, (options & ReadOnlyOption) != 0, out var errors, out var warnings);
            loadErrors = (int)errors;
            loadWarnings = (int)warnings;
            return (ModelDoc2)document?.Com;
        }

        public IModelDoc2 OpenDoc7(DocumentSpecification specification)
        {
            var document = Open(specification.FileName, specification.DocumentType, specification.ConfigurationName,
                specification.ReadOnly, out var errors, out var warnings);
            specification.Error = (int)errors;
            specification.Warning = (int)warnings;
            return (IModelDoc2)document?.Com;
        }

        /// <summary>
        /// Opens a file; the arguments are a number whose bit 1 asks for read-only.
        /// </summary>
        public ModelDoc2 LoadFile4(string filePath, string arguments, object importData, ref int loadErrors)
        {
            int.TryParse(arguments, out var flags);
            var document = Open(filePath, (int)TypeOf(DocumentFile.KindOf(filePath)), string.Empty, (flags & 1) != 0, out var errors, out _);
            loadErrors = (int)errors;
            return (ModelDoc2)document?.Com;
        }

        public object GetOpenDocSpec(string filePath)
        {
            var specification = new DocumentSpecificationObject
            {
                FileName = filePath,
                DocumentType = (int)TypeOf(DocumentFile.KindOf(filePath)),
                ConfigurationName = string.Empty,
            };
            return specification.Com;
        }

        private ModelDocument Open(string filePath, int type, string configuration, bool readOnly,
            out swFileLoadError_e errors, out swFileLoadWarning_e warnings)
        {
            errors = 0;
            warnings = 0;
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                errors = swFileLoadError_e.swFileNotFoundError;
                return null;
            }

            var path = Path.GetFullPath(filePath);
            var kind = DocumentFile.KindOf(path);
            if (kind == DocumentKind.Unknown || (int)TypeOf(kind) != type)
            {
                errors = swFileLoadError_e.swInvalidFileTypeError;
                return null;
            }

            var open = Find(path);
            if (open != null)
            {
                warnings |= swFileLoadWarning_e.swFileLoadWarning_AlreadyOpen;
                _active = open;
                return open;
            }
            if (Find(Path.GetFileName(path)) != null)
            {
                errors = swFileLoadError_e.swFileWithSameTitleAlreadyOpen;
                return null;
            }

            DocumentFile content;
            try
            {
                content = DocumentFile.Load(path);
            }
            catch (Exception ex) when (ex is System.Text.Json.JsonException || ex is IOException)
            {
                errors = swFileLoadError_e.swGenericError;
                return null;
            }

            if ((File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
            {
                readOnly = true;
                warnings |= swFileLoadWarning_e.swFileLoadWarning_ReadOnly;
            }

            var document = new ModelDocument(this, path, kind, content, readOnly);
            if (!string.IsNullOrEmpty(configuration) && content.Configuration(configuration) != null)
            {
                content.ActiveConfiguration = content.Configuration(configuration).Name;
            }
            _documents.Add(document);
            _active = document;
            return document;
        }

        public object ActivateDoc3(string name, bool silent, int options, ref int errors)
        {
            // The silent and options arguments are ignored; only whether the name matches an open
            // document decides the result.
            var document = Find(name);
            if (document == null)
            {
                errors = (int)swActivateDocError_e.swGenericActivateError;
                return null;
            }
            errors = 0;
            _active = document;
            return document.Com;
        }

        public void CloseDoc(string name) => Close(name);

        public void QuitDoc(string name) => Close(name);

        private void Close(string name)
        {
            var document = Find(name);
            if (document == null)
            {
                return;
            }
            _documents.Remove(document);
            if (_active == document)
            {
                _active = _documents.LastOrDefault();
            }
        }

        /// <summary>
        /// The documents a file references, as triples: path as written, full path, read-only
        /// ("True"/"False"). With traverse, the references of references too, each once. An open
        /// document is read as it is in memory, any other from disk.
        /// </summary>
        public object GetDocumentDependencies2(string documentFilePath, bool traverse, bool useSearchRules, bool arg3)
        {
            // useSearchRules and arg3 are ignored: each reference is resolved only against the
            // path of the file that references it, without SolidWorks' search rules.
            var result = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { Path.GetFullPath(documentFilePath) };

            void Walk(string path)
            {
                var content = Find(path)?.Content ?? TryLoad(path);
                if (content == null)
                {
                    return;
                }
                foreach (var reference in content.AllReferences())
                {
                    var full = DocumentFile.Resolve(path, reference.Path);
                    if (!seen.Add(full))
                    {
                        continue;
                    }
                    var readOnly = File.Exists(full) && (File.GetAttributes(full) & FileAttributes.ReadOnly) != 0;
                    result.AddRange(new[] { reference.Path, full, readOnly.ToString() });
                    if (traverse)
                    {
                        Walk(full);
                    }
                }
            }

            Walk(Path.GetFullPath(documentFilePath));
            return result.ToArray();
        }

        internal static DocumentFile TryLoad(string path)
        {
            try
            {
                return File.Exists(path) ? DocumentFile.Load(path) : null;
            }
            catch (Exception ex) when (ex is System.Text.Json.JsonException || ex is IOException)
            {
                return null;
            }
        }

        internal static swDocumentTypes_e TypeOf(DocumentKind kind)
        {
            switch (kind)
            {
                case DocumentKind.Part: return swDocumentTypes_e.swDocPART;
                case DocumentKind.Assembly: return swDocumentTypes_e.swDocASSEMBLY;
                case DocumentKind.Drawing: return swDocumentTypes_e.swDocDRAWING;
                default: return 0;
            }
        }
    }

    internal partial class DocumentSpecificationObject : ComObject
    {
        protected override Type ComInterface => typeof(DocumentSpecification);

        public string FileName { get; set; }
        public int DocumentType { get; set; }
        public string ConfigurationName { get; set; }
        public bool ReadOnly { get; set; }
        public bool Silent { get; set; }
        public int Error { get; set; }
        public int Warning { get; set; }
    }
}
