// Stand-in for the SolidWorks API (a CAD system, not rebuilt): sheet metal, structural members and
// flat patterns. The sheet metal folder is the part's TemplateSheetMetal feature; its SheetMetal
// features (one per sheet metal body) may override its thickness and bend radius; an SMBaseFlange
// feature takes its thickness from the folder's gauge table. A feature's definition (GetDefinition)
// is a copy of its settings that ModifyDefinition writes back. A gauge table is, for the stand-in,
// a text file with one "gauge name, thickness in millimetres" line per gauge. Exporting a flat
// pattern (ExportToDWG2) writes, per FlatPattern feature, a file recording what was exported.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    /// <summary>
    /// A sheet metal feature's settings (TemplateSheetMetal, SheetMetal or SMBaseFlange). Lengths
    /// are in metres; BendAllowanceType is a swBendAllowanceTypes_e value.
    /// </summary>
    public partial class SheetMetalEntry
    {
        public double Thickness { get; set; }
        public double BendRadius { get; set; }
        public int BendAllowanceType { get; set; }
        public double KFactor { get; set; }
        public double BendAllowance { get; set; }
        public double BendDeduction { get; set; }
        public string BendTableFile { get; set; }
        public bool OverrideThickness { get; set; }
        public bool OverrideRadius { get; set; }
        public bool OverrideKFactor { get; set; }
        /// <summary>The gauge table in use, or null when none is.</summary>
        public string GaugeTable { get; set; }
        /// <summary>The gauge whose thickness an SMBaseFlange feature takes.</summary>
        public string ThicknessTableName { get; set; }

        internal SheetMetalEntry Copy() => (SheetMetalEntry)MemberwiseClone();
    }

    public partial class FeatureEntry
    {
        public SheetMetalEntry SheetMetal { get; set; }

        /// <summary>A structural member's (WeldMemberFeat's) profile file.</summary>
        public string WeldmentProfilePath { get; set; }

        /// <summary>The normal of a flat pattern's fixed face.</summary>
        public double[] FixedFaceNormal { get; set; }
    }

    /// <summary>A face that is also an entity, as a flat pattern's FixedFace2 gives it.</summary>
    internal interface FaceEntity : Face2, Entity { }

    /// <summary>A feature definition: a copy of a feature's settings, applied by ModifyDefinition.</summary>
    internal abstract class FeatureDefinitionObject : ComObject
    {
        internal abstract bool Apply(FeatureEntry feature);

        public bool AccessSelections(ModelDoc2 document, Component2 component) => true;

        public void ReleaseSelectionAccess() { }
    }

    internal partial class FeatureManagerObject
    {
        /// <summary>The part's sheet metal folder, or null when it has no TemplateSheetMetal feature.</summary>
        public object GetSheetMetalFolder()
        {
            var folder = _document.Content.Features.FindIndex(f => f.Type == "TemplateSheetMetal" && f.SheetMetal != null);
            return folder < 0 ? null : new SheetMetalFolderObject(_document, folder).Com;
        }
    }

    internal partial class FeatureObject
    {
        /// <summary>The feature's definition, by feature type; null for types with none here.</summary>
        public object GetDefinition()
        {
            switch (Entry.Type)
            {
                case "TemplateSheetMetal":
                case "SheetMetal":
                    return Entry.SheetMetal == null ? null : new SheetMetalFeatureDataObject(Entry.SheetMetal).Com;
                case "SMBaseFlange":
                    return Entry.SheetMetal == null ? null : new BaseFlangeFeatureDataObject(_document, Entry.SheetMetal).Com;
                case "WeldMemberFeat":
                    return new StructuralMemberFeatureDataObject(Entry.WeldmentProfilePath).Com;
                case "FlatPattern":
                    return new FlatPatternFeatureDataObject(Entry.FixedFaceNormal).Com;
                case "RefPlane":
                    return new RefPlaneFeatureDataObject(Entry.PlaneType).Com;
                default:
                    return Entry.BoundingBox == null ? null : new BoundingBoxDataObject(Entry.BoundingBox.Copy()).Com;
            }
        }

        public bool ModifyDefinition(object definition, ModelDoc2 document, Component2 component)
        {
            // A bounding box definition replaces the feature's box; the others apply their changes.
            var boundingBox = ComObject.From<BoundingBoxDataObject>(definition);
            var applied = boundingBox != null
                ? Entry.BoundingBox != null
                : ComObject.From<FeatureDefinitionObject>(definition)?.Apply(Entry) ?? false;
            if (boundingBox != null && applied)
            {
                Entry.BoundingBox = boundingBox.Entry.Copy();
            }
            if (applied)
            {
                _document.Changed();
            }
            return applied;
        }
    }

    internal partial class SheetMetalFolderObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly int _index;

        public SheetMetalFolderObject(ModelDocument document, int index)
        {
            _document = document;
            _index = index;
        }

        protected override Type ComInterface => typeof(SheetMetalFolder);

        private IEnumerable<int> SheetMetals =>
            _document.Content.Features.Select((f, i) => (f, i)).Where(p => p.f.Type == "SheetMetal" && p.f.SheetMetal != null).Select(p => p.i);

        public IFeature GetFeature() => (IFeature)new FeatureObject(_document, _index).Com;

        public int GetSheetMetalCount() => SheetMetals.Count();

        public object GetSheetMetals() => SheetMetals.Select(i => new FeatureObject(_document, i).Com).ToArray();
    }

    internal partial class SheetMetalFeatureDataObject : FeatureDefinitionObject
    {
        private readonly SheetMetalEntry _data;

        public SheetMetalFeatureDataObject(SheetMetalEntry data) { _data = data.Copy(); }

        protected override Type ComInterface => typeof(SheetMetalFeatureData);

        internal override bool Apply(FeatureEntry feature)
        {
            if (feature.SheetMetal == null)
            {
                return false;
            }
            feature.SheetMetal = _data.Copy();
            return true;
        }

        public double Thickness { get => _data.Thickness; set => _data.Thickness = value; }

        public double BendRadius { get => _data.BendRadius; set => _data.BendRadius = value; }

        public ICustomBendAllowance GetCustomBendAllowance() => (ICustomBendAllowance)new CustomBendAllowanceObject
        {
            Type = _data.BendAllowanceType,
            KFactor = _data.KFactor,
            BendAllowance = _data.BendAllowance,
            BendDeduction = _data.BendDeduction,
            BendTableFile = _data.BendTableFile,
        }.Com;

        public void SetCustomBendAllowance(CustomBendAllowance allowance)
        {
            _data.BendAllowanceType = allowance.Type;
            _data.KFactor = allowance.KFactor;
            _data.BendAllowance = allowance.BendAllowance;
            _data.BendDeduction = allowance.BendDeduction;
            _data.BendTableFile = allowance.BendTableFile;
        }

        /// <summary>Whether the feature overrides the folder's thickness or bend radius; 0 is no error.</summary>
        public int GetOverrideDefaultParameter2(int parameter, out bool overrides)
        {
            overrides = parameter == (int)swSheetMetalOverrideDefaultParameters_e.swSheetMetalOverrideDefaultParameters_Thickness ? _data.OverrideThickness
                : parameter == (int)swSheetMetalOverrideDefaultParameters_e.swSheetMetalOverrideDefaultParameters_Radius && _data.OverrideRadius;
            return (int)swSheetMetalModifierError_e.swSheetMetalModifierError_None;
        }

        public int GetUseGaugeTable(out bool useGaugeTable, out string gaugeTableFilePath)
        {
            useGaugeTable = _data.GaugeTable != null;
            gaugeTableFilePath = _data.GaugeTable ?? string.Empty;
            return (int)swSheetMetalModifierError_e.swSheetMetalModifierError_None;
        }

        public int SetUseGaugeTable(bool useGaugeTable, string gaugeTableFilePath)
        {
            _data.GaugeTable = useGaugeTable ? gaugeTableFilePath : null;
            return (int)swSheetMetalModifierError_e.swSheetMetalModifierError_None;
        }
    }

    internal partial class CustomBendAllowanceObject : ComObject
    {
        protected override Type ComInterface => typeof(CustomBendAllowance);

        public int Type { get; set; }
        public double KFactor { get; set; }
        public double BendAllowance { get; set; }
        public double BendDeduction { get; set; }
        public string BendTableFile { get; set; }
    }

    /// <summary>A base flange's thickness, taken from a gauge of the sheet metal folder's gauge table.</summary>
    internal partial class BaseFlangeFeatureDataObject : FeatureDefinitionObject
    {
        private readonly ModelDocument _document;
        private readonly SheetMetalEntry _data;

        public BaseFlangeFeatureDataObject(ModelDocument document, SheetMetalEntry data)
        {
            _document = document;
            _data = data.Copy();
        }

        protected override Type ComInterface => typeof(BaseFlangeFeatureData);

        internal override bool Apply(FeatureEntry feature)
        {
            if (feature.SheetMetal == null)
            {
                return false;
            }
            feature.SheetMetal = _data.Copy();
            return true;
        }

        /// <summary>The gauges of the folder's gauge table: name and thickness in metres.</summary>
        private List<(string Name, double Thickness)> Gauges()
        {
            var table = _document.Content.Features.FirstOrDefault(f => f.Type == "TemplateSheetMetal")?.SheetMetal?.GaugeTable;
            var gauges = new List<(string, double)>();
            if (table == null || !File.Exists(table))
            {
                return gauges;
            }
            foreach (var line in File.ReadAllLines(table))
            {
                var cells = line.Split(new[] { ',', ';', '\t' });
                if (cells.Length >= 2 && double.TryParse(cells[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var millimetres))
                {
                    gauges.Add((cells[0].Trim(), millimetres / 1000));
                }
            }
            return gauges;
        }

        public object GetTableThicknesses() => Gauges().Select(g => g.Name).ToArray();

        public int GetTableThicknessesCount() => Gauges().Count;

        public double Thickness { get => _data.Thickness; set => _data.Thickness = value; }

        /// <summary>Choosing a gauge gives the base flange that gauge's thickness.</summary>
        public string ThicknessTableName
        {
            get => _data.ThicknessTableName ?? string.Empty;
            set
            {
                _data.ThicknessTableName = value;
                foreach (var gauge in Gauges().Where(g => string.Equals(g.Name, value, StringComparison.OrdinalIgnoreCase)))
                {
                    _data.Thickness = gauge.Thickness;
                }
            }
        }

        public bool OverrideThickness { get => _data.OverrideThickness; set => _data.OverrideThickness = value; }
        public bool OverrideRadius { get => _data.OverrideRadius; set => _data.OverrideRadius = value; }
        public bool OverrideKFactor { get => _data.OverrideKFactor; set => _data.OverrideKFactor = value; }
    }

    internal partial class StructuralMemberFeatureDataObject : FeatureDefinitionObject
    {
        public StructuralMemberFeatureDataObject(string profilePath) { WeldmentProfilePath = profilePath; }

        protected override Type ComInterface => typeof(StructuralMemberFeatureData);

        internal override bool Apply(FeatureEntry feature)
        {
            feature.WeldmentProfilePath = WeldmentProfilePath;
            return true;
        }

        public string WeldmentProfilePath { get; set; }
    }

    internal partial class FlatPatternFeatureDataObject : FeatureDefinitionObject
    {
        private readonly double[] _fixedFaceNormal;

        public FlatPatternFeatureDataObject(double[] fixedFaceNormal) { _fixedFaceNormal = fixedFaceNormal; }

        protected override Type ComInterface => typeof(FlatPatternFeatureData);

        internal override bool Apply(FeatureEntry feature) => true;

        public Entity FixedFace2 => _fixedFaceNormal == null ? null : (Entity)new FaceObject(_fixedFaceNormal).Com;
    }

    /// <summary>A face known by its normal only.</summary>
    internal partial class FaceObject : ComObject
    {
        private readonly double[] _normal;

        public FaceObject(double[] normal) { _normal = normal; }

        protected override Type ComInterface => typeof(FaceEntity);

        public object Normal => _normal.ToArray();
    }

    internal partial class ModelDocument
    {
        /// <summary>
        /// Exports the part's flat patterns: with one, to the path; with several, one file each,
        /// named "flat pattern name - file name" beside it.
        /// </summary>
        public bool ExportToDWG2(string filePath, string modelPath, int exportOption, bool exportToSingleFile, double[] alignment,
            bool isXDirFlipped, bool isYDirFlipped, int sheetMetalOptions, string[] views)
        {
            var flatPatterns = Content.Features.Where(f => f.Type == "FlatPattern" && !f.Suppressed).ToList();
            var folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(filePath ?? string.Empty));
            if (Kind != DocumentKind.Part || flatPatterns.Count == 0 || !Directory.Exists(folder))
            {
                return false;
            }
            foreach (var flatPattern in flatPatterns)
            {
                var path = flatPatterns.Count == 1 ? filePath : System.IO.Path.Combine(folder, $"{flatPattern.Name} - {System.IO.Path.GetFileName(filePath)}");
                File.WriteAllText(path, JsonSerializer.Serialize(new
                {
                    exportOf = Path,
                    format = System.IO.Path.GetExtension(path).TrimStart('.').ToUpperInvariant(),
                    flatPattern = flatPattern.Name,
                    configuration = Content.ActiveConfiguration,
                    sheetMetalOptions,
                    alignment,
                }, new JsonSerializerOptions { WriteIndented = true }));
            }
            return true;
        }
    }
}
