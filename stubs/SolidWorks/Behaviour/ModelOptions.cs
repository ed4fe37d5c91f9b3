// Stand-in for the SolidWorks API (a CAD system, not rebuilt): document and configuration settings
// that tasks set, and what the application finds on disk for them. Configuration marks (Display
// Data / Large Design Review, Rebuild on Save) and the need for a rebuild live on the configuration
// entries; the drafting standard and the toolbox part type on the document file (SolidWorks and the
// Document Manager read the same value). Material databases are the .sldmat files in the folders
// of the material database file location (folders separated by ';'). A macro cannot run here: a
// run of an existing macro file is recorded as one JSON line in "<macro>.runs.jsonl" beside it.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;

namespace SolidWorks.StandIn
{
    public partial class ConfigurationEntry
    {
        /// <summary>The Display Data mark (Large Design Review mark before SolidWorks 2020).</summary>
        public bool LargeDesignReviewMark { get; set; }
        public bool AddRebuildSaveMark { get; set; }

        /// <summary>The configuration has changes that a rebuild has not taken in yet.</summary>
        public bool NeedsRebuild { get; set; }
    }

    public partial class DocumentFile
    {
        /// <summary>The name of the drafting standard loaded last (its file name), or null.</summary>
        public string DraftingStandard { get; set; }

        /// <summary>A swToolBoxPartType_e value; null for a part that is not a toolbox part.</summary>
        public int? ToolboxPartType { get; set; }

        /// <summary>The name of the material database the material comes from, or null.</summary>
        public string MaterialDatabase { get; set; }
    }

    internal partial class ConfigurationObject
    {
        public bool LargeDesignReviewMark { get => _entry.LargeDesignReviewMark; set { _entry.LargeDesignReviewMark = value; _document.Changed(); } }
        public bool AddRebuildSaveMark { get => _entry.AddRebuildSaveMark; set { _entry.AddRebuildSaveMark = value; _document.Changed(); } }
    }

    internal partial class ModelDocument
    {
        /// <summary>Rebuilds the active configuration, or all of them.</summary>
        internal bool Rebuild(bool allConfigurations)
        {
            foreach (var configuration in Content.Configurations.Where(c => c.NeedsRebuild && (allConfigurations
                || string.Equals(c.Name, Content.ActiveConfiguration, StringComparison.OrdinalIgnoreCase))))
            {
                configuration.NeedsRebuild = false;
                Changed();
            }
            return true;
        }
    }

    internal partial class ModelExtensionObject
    {
        public bool LoadDraftingStandard(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }
            _document.Content.DraftingStandard = Path.GetFileNameWithoutExtension(fileName);
            _document.Changed();
            return true;
        }

        public int ToolboxPartType
        {
            get => _document.Content.ToolboxPartType ?? (int)swToolBoxPartType_e.swNotAToolboxPart;
            set
            {
                _document.Content.ToolboxPartType = value;
                _document.Changed();
            }
        }
    }

    internal partial class DMDocumentObject
    {
        /// <summary>The same values as swToolBoxPartType_e.</summary>
        public SwDmToolboxPartType ToolboxPart
        {
            get => (SwDmToolboxPartType)(Content.ToolboxPartType ?? (int)SwDmToolboxPartType.swDmNotAToolboxPart);
            set
            {
                Content.ToolboxPartType = (int)value;
                Changed();
            }
        }
    }

    internal partial class SolidWorksApp
    {
        public object GetMaterialDatabases() =>
            GetUserPreferenceStringValue((int)swUserPreferenceStringValue_e.swFileLocationsMaterialDatabases)
                .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(Directory.Exists)
                .SelectMany(d => Directory.GetFiles(d, "*.sldmat", new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive }).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                .ToArray();

        /// <summary>
        /// Records the run of a procedure in a macro file; a missing file gives InvalidArg, a
        /// missing module or procedure name InvalidProcname.
        /// </summary>
        public bool RunMacro2(string filePath, string moduleName, string procedureName, int options, out int error)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                error = (int)swRunMacroError_e.swRunMacroError_InvalidArg;
                return false;
            }
            if (string.IsNullOrWhiteSpace(moduleName) || string.IsNullOrWhiteSpace(procedureName))
            {
                error = (int)swRunMacroError_e.swRunMacroError_InvalidProcname;
                return false;
            }
            var run = new
            {
                macro = Path.GetFullPath(filePath),
                module = moduleName,
                procedure = procedureName,
                activeDocument = _active?.Path,
                configuration = _active?.Content.ActiveConfiguration,
            };
            File.AppendAllText(Path.ChangeExtension(filePath, ".runs.jsonl"), JsonSerializer.Serialize(run) + Environment.NewLine);
            error = 0;
            return true;
        }
    }
}
