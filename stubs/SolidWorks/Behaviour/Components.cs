// Stand-in for the SolidWorks API (a CAD system, not rebuilt): an assembly's components at every
// level. A subassembly's components are read from its file (or from it as it is open) and named
// under their parent, as "Sub-1/Bracket-2". A component's document is loaded when asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidWorks.StandIn
{
    /// <summary>A component in an assembly's tree: its reference, full path, name and depth (0 top level).</summary>
    internal sealed record ComponentNode(ReferenceEntry Reference, string FullPath, string Name, int Level);

    internal partial class ModelDocument
    {
        /// <summary>The components of this document and of its subassemblies, each followed by its own.</summary>
        internal IEnumerable<ComponentNode> ComponentTree() => ComponentTree(Path, Content, string.Empty, 0);

        internal IEnumerable<ComponentNode> ComponentTree(string path, DocumentFile content, string parent, int level)
        {
            for (var i = 0; i < (content?.References.Count ?? 0); i++)
            {
                var reference = content.References[i];
                var full = DocumentFile.Resolve(path, reference.Path);
                var name = parent + ComponentObject.InstanceName(content.References, i);
                yield return new ComponentNode(reference, full, name, level);
                if (DocumentFile.KindOf(full) == DocumentKind.Assembly)
                {
                    foreach (var child in ComponentTree(full, ReferencedContent(full), name + "/", level + 1))
                    {
                        yield return child;
                    }
                }
            }
        }

        /// <summary>
        /// Every component; below the top level each carries its reference with the path made full,
        /// since the path was written relative to its subassembly.
        /// </summary>
        internal IEnumerable<ComponentObject> AllComponents() =>
            ComponentTree().Select(n => new ComponentObject(this,
                n.Level == 0 ? n.Reference : new ReferenceEntry { Path = n.FullPath, Configuration = n.Reference.Configuration, Suppressed = n.Reference.Suppressed },
                n.Name));
    }

    internal partial class ComponentObject
    {
        internal ComponentObject(ModelDocument document, ReferenceEntry reference, string name)
        {
            _document = document;
            _reference = reference;
            Name2 = name;
        }

        /// <summary>The component's document, loaded into the session as a resolved component is; none while suppressed.</summary>
        public object GetModelDoc2() => _reference.Suppressed ? null : _document.Application.Load(GetPathName())?.Com;

        /// <summary>File name and instance number among the references of the same file before it: "Bracket-2".</summary>
        internal static string InstanceName(List<ReferenceEntry> references, int index)
        {
            var name = Path.GetFileNameWithoutExtension(references[index].Path);
            var instance = references.Take(index)
                .Count(r => string.Equals(Path.GetFileNameWithoutExtension(r.Path), name, StringComparison.OrdinalIgnoreCase)) + 1;
            return $"{name}-{instance}";
        }
    }
}
