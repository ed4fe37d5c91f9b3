// Stand-in for the SolidWorks API (a CAD system, not rebuilt): Pack and Go. It gathers the document
// and the documents it references (and their references); with IncludeDrawings also the drawings
// beside them that show a gathered document; toolbox parts only with IncludeToolboxComponents. The
// save writes copies of them to the folder set with SetSaveToName, or into a zip file when that path
// ends in ".zip": each keeps its place relative to the document's folder (or goes to the root with
// FlattenToSingleFolder), its file name takes AddPrefix and AddSuffix, and the references between
// the copies point at the copies.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    public partial class DocumentFile
    {
        internal string ToJson() => JsonSerializer.Serialize(this, Json);
    }

    internal partial class ModelExtensionObject
    {
        public object GetPackAndGo() => new PackAndGoObject(_document);

        /// <summary>A status per document gathered (swPackAndGoSaveStatus_e), or null when the save-to path is not set.</summary>
        public object SavePackAndGo(PackAndGo packAndGo) => ComObject.From<PackAndGoObject>(packAndGo)?.Save();
    }

    internal partial class PackAndGoObject : ComObject
    {
        /// <summary>The status of a document that could not be read, so not saved.</summary>
        private const int NotSaved = 1;

        private readonly ModelDocument _document;
        private string _saveTo;

        public PackAndGoObject(ModelDocument document) { _document = document; }

        protected override Type ComInterface => typeof(PackAndGo);

        public string AddPrefix { get; set; } = string.Empty;
        public string AddSuffix { get; set; } = string.Empty;
        public bool FlattenToSingleFolder { get; set; }
        public bool IncludeDrawings { get; set; }
        public bool IncludeSimulationResults { get; set; }
        public bool IncludeToolboxComponents { get; set; }

        public bool SetSaveToName(bool overrideIndividualNames, string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            _saveTo = Path.GetFullPath(path);
            return true;
        }

        internal int[] Save()
        {
            if (_saveTo == null)
            {
                return null;
            }
            var documents = Gather(out var missing);
            var root = Path.GetDirectoryName(_document.Path);
            var targets = documents.Keys.ToDictionary(p => p, p => Target(root, p), StringComparer.OrdinalIgnoreCase);
            var copies = documents.ToDictionary(d => targets[d.Key], d => Retarget(d.Key, d.Value.Copy(), targets));

            var zip = string.Equals(Path.GetExtension(_saveTo), ".zip", StringComparison.OrdinalIgnoreCase);
            if (zip)
            {
                using var archive = ZipFile.Open(_saveTo, ZipArchiveMode.Create);
                foreach (var (name, content) in copies)
                {
                    using var writer = new StreamWriter(archive.CreateEntry(name.Replace('\\', '/')).Open());
                    writer.Write(content.ToJson());
                }
            }
            else
            {
                foreach (var (name, content) in copies)
                {
                    var path = Path.Combine(_saveTo, name);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    content.Save(path);
                }
            }
            return documents.Select(d => 0).Concat(missing.Select(m => NotSaved)).ToArray();
        }

        /// <summary>The gathered documents by full path, the open document as it is in memory.</summary>
        private Dictionary<string, DocumentFile> Gather(out List<string> missing)
        {
            var documents = new Dictionary<string, DocumentFile>(StringComparer.OrdinalIgnoreCase);
            var notFound = new List<string>();

            void Add(string path, DocumentFile content)
            {
                if (!documents.TryAdd(path, content))
                {
                    return;
                }
                foreach (var reference in content.AllReferences())
                {
                    var full = DocumentFile.Resolve(path, reference.Path);
                    var referenced = SolidWorksApp.TryLoad(full);
                    if (referenced == null)
                    {
                        notFound.Add(full);
                    }
                    else if (IncludeToolboxComponents || referenced.ToolboxPartType != (int)swToolBoxPartType_e.swToolboxStandardPart)
                    {
                        Add(full, referenced);
                    }
                }
            }

            Add(_document.Path, _document.Content);
            if (IncludeDrawings)
            {
                var drawings = documents.Keys.Select(Path.GetDirectoryName).Distinct(StringComparer.OrdinalIgnoreCase)
                    .SelectMany(d => Directory.GetFiles(d, "*.slddrw", new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive }))
                    .Select(p => (Path: p, Content: SolidWorksApp.TryLoad(p)))
                    .Where(d => d.Content != null && d.Content.AllReferences().Any(r => documents.ContainsKey(DocumentFile.Resolve(d.Path, r.Path))))
                    .ToList();
                foreach (var drawing in drawings)
                {
                    Add(drawing.Path, drawing.Content);
                }
            }
            missing = notFound.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            return documents;
        }

        /// <summary>The copy's path relative to the save-to folder.</summary>
        private string Target(string root, string path)
        {
            var relative = Path.GetRelativePath(root, path);
            var folder = FlattenToSingleFolder || relative.StartsWith("..") || Path.IsPathRooted(relative) ? string.Empty : Path.GetDirectoryName(relative);
            return Path.Combine(folder, AddPrefix + Path.GetFileNameWithoutExtension(path) + AddSuffix + Path.GetExtension(path));
        }

        /// <summary>Points the copy's references at the other copies; the rest at the original files.</summary>
        private DocumentFile Retarget(string path, DocumentFile copy, Dictionary<string, string> targets)
        {
            var folder = Path.GetDirectoryName(Path.Combine(_saveTo, targets[path]));
            string Moved(string reference)
            {
                var full = DocumentFile.Resolve(path, reference);
                return targets.TryGetValue(full, out var target) ? Path.GetRelativePath(folder, Path.Combine(_saveTo, target)) : full;
            }
            copy.MoveReferences(Moved);
            return copy;
        }
    }
}
