// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the bodies of a part and what acts
// on them. A body is an entry of the document file with its kind (solid or surface, sheet metal,
// weldment member), whether it is hidden, the features that made it and the cut-list item it is in.
// Cut-list items are features (CutListFolder) whose body folder lists those bodies and keeps the
// item's properties and options. Move/Copy Body and Delete/Keep Body features record the bodies
// they act on; a body that a Delete/Keep Body feature removes is no longer one of the part's
// bodies (nor in what is then exported). A feature's specific object (a light, a body folder)
// comes from its type. No geometry.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    /// <summary>A body of a part. Type is "Solid" or "Sheet" (a surface body).</summary>
    public partial class BodyEntry
    {
        public string Name { get; set; }
        public string Type { get; set; } = "Solid";
        public bool SheetMetal { get; set; }
        public bool WeldmentMember { get; set; }
        public bool Hidden { get; set; }
        /// <summary>The names of the features that made or changed the body.</summary>
        public List<string> Features { get; set; } = new();
        /// <summary>The name of the cut-list item (a CutListFolder feature) the body is in.</summary>
        public string CutList { get; set; }

        internal BodyEntry Copy() => new()
        {
            Name = Name, Type = Type, SheetMetal = SheetMetal, WeldmentMember = WeldmentMember, Hidden = Hidden,
            Features = Features.ToList(), CutList = CutList,
        };
    }

    /// <summary>A cut-list item's options and properties.</summary>
    public partial class CutListEntry
    {
        public bool AutomaticUpdate { get; set; }
        /// <summary>Whether the cut list awaits an update (UpdateCutList clears it).</summary>
        public bool NeedsUpdate { get; set; }
        public bool ExcludeFromCutList { get; set; }
        public List<PropertyEntry> Properties { get; set; } = new();
    }

    /// <summary>What a Move/Copy Body feature did: a translation in metres, or a rotation in radians about a point.</summary>
    public partial class MoveCopyEntry
    {
        public double[] Translation { get; set; }
        public double[] RotationPoint { get; set; }
        /// <summary>The rotation about X, Y and Z, in that order.</summary>
        public double[] RotationAngles { get; set; }
        public bool Copy { get; set; }
        public int Copies { get; set; }
    }

    public partial class FeatureEntry
    {
        /// <summary>A cut-list item's (CutListFolder feature's) options and properties.</summary>
        public CutListEntry CutList { get; set; }

        /// <summary>The bodies a Move/Copy Body or Delete/Keep Body feature acts on.</summary>
        public List<string> Bodies { get; set; }

        /// <summary>Whether a Delete/Keep Body feature keeps its bodies (and removes the others).</summary>
        public bool KeepBodies { get; set; }

        public MoveCopyEntry MoveCopy { get; set; }
    }

    public partial class DocumentFile
    {
        public List<BodyEntry> Bodies { get; set; } = new();

        /// <summary>The part's bodies, less those that unsuppressed Delete/Keep Body features remove.</summary>
        internal List<BodyEntry> ModelBodies()
        {
            var bodies = Bodies.ToList();
            foreach (var feature in Features.Where(f => f.Type == "BodyDelete" && !f.Suppressed && f.Bodies != null))
            {
                bodies.RemoveAll(b => feature.Bodies.Contains(b.Name, StringComparer.OrdinalIgnoreCase) != feature.KeepBodies);
            }
            return bodies;
        }

        /// <summary>"Name1", "Name2" …: the first name not yet given to a feature.</summary>
        internal string NewFeatureName(string stem)
        {
            var number = 1;
            while (Features.Any(f => string.Equals(f.Name, stem + number, StringComparison.OrdinalIgnoreCase)))
            {
                number++;
            }
            return stem + number;
        }
    }

    internal partial class ModelDocument
    {
        /// <summary>The bodies of the given swBodyType_e type (all for swAllBodies).</summary>
        public object GetBodies2(int bodyType, bool visibleOnly) =>
            Content.ModelBodies()
                .Where(b => bodyType == (int)swBodyType_e.swAllBodies || BodyObject.TypeOf(b) == bodyType)
                .Where(b => !visibleOnly || !b.Hidden)
                .Select(b => new BodyObject(this, b).Com)
                .ToArray();

        /// <summary>A part is a weldment once it has the Weldment feature.</summary>
        public bool IsWeldment() => Content.Features.Any(f => string.Equals(f.Type, "WeldmentFeature", StringComparison.OrdinalIgnoreCase));

        /// <summary>The selected bodies, in the order they were selected.</summary>
        internal List<BodyEntry> SelectedBodies() => Selection.OfType<BodyObject>().Select(b => b.Entry).Distinct().ToList();

        /// <summary>Adds a feature at the end of the tree and gives it.</summary>
        internal FeatureObject AddFeature(FeatureEntry entry)
        {
            Content.Features.Add(entry);
            Changed();
            return new FeatureObject(this, Content.Features.Count - 1);
        }
    }

    internal partial class FeatureManagerObject
    {
        /// <summary>A Move/Copy Body feature for the selected bodies; copies are added as new bodies.</summary>
        public IFeature InsertMoveCopyBody2(double i, double j, double k, double translationDistance, double x, double y, double z,
            double angleX, double angleY, double angleZ, bool makeCopy, int numberOfCopies)
        {
            var bodies = _document.SelectedBodies();
            if (bodies.Count == 0)
            {
                return null;
            }
            var entry = new FeatureEntry
            {
                Name = _document.Content.NewFeatureName("Body-Move/Copy"),
                Type = "MoveCopyBody",
                Bodies = bodies.Select(b => b.Name).ToList(),
                MoveCopy = new MoveCopyEntry
                {
                    Translation = new[] { i, j, k },
                    RotationPoint = new[] { x, y, z },
                    RotationAngles = new[] { angleX, angleY, angleZ },
                    Copy = makeCopy,
                    Copies = makeCopy ? numberOfCopies : 0,
                },
            };
            var copy = 0;
            for (var n = 0; makeCopy && n < numberOfCopies; n++)
            {
                foreach (var body in bodies)
                {
                    var added = body.Copy();
                    added.Name = $"{entry.Name}[{++copy}]";
                    added.Features.Add(entry.Name);
                    _document.Content.Bodies.Add(added);
                }
            }
            foreach (var body in bodies)
            {
                body.Features.Add(entry.Name);
            }
            _document.ClearSelection2(true);
            return (IFeature)_document.AddFeature(entry).Com;
        }

        /// <summary>A Delete/Keep Body feature for the selected bodies.</summary>
        public Feature InsertDeleteBody2(bool keepBodies)
        {
            var bodies = _document.SelectedBodies();
            if (bodies.Count == 0)
            {
                return null;
            }
            var entry = new FeatureEntry
            {
                Name = _document.Content.NewFeatureName("Body-Delete/Keep"),
                Type = "BodyDelete",
                Bodies = bodies.Select(b => b.Name).ToList(),
                KeepBodies = keepBodies,
            };
            _document.ClearSelection2(true);
            return (Feature)_document.AddFeature(entry).Com;
        }
    }

    internal partial class FeatureObject
    {
        /// <summary>The feature's specific object: a light, a reference plane, or a cut-list item's body folder.</summary>
        public object GetSpecificFeature2()
        {
            if (Entry.Light != null)
            {
                return new LightObject(_document, Entry).Com;
            }
            if (Entry.PlaneTransform != null)
            {
                return new RefPlaneObject(_document, Index).Com;
            }
            return CutListItem != null ? new BodyFolderObject(_document, Entry).Com : null;
        }

        /// <summary>A cut-list item's options and properties, given to a CutListFolder feature that has none yet.</summary>
        private CutListEntry CutListItem => Entry.Type == "CutListFolder" ? Entry.CutList ??= new CutListEntry() : Entry.CutList;

        /// <summary>A cut-list item's properties; other features have none.</summary>
        public object CustomPropertyManager =>
            CutListItem == null ? null
            : new CustomPropertyManagerObject(new PropertySet(() => Entry.CutList.Properties, () => _document.Content.Properties, _document.Changed)).Com;

        public bool ExcludeFromCutList
        {
            get => CutListItem?.ExcludeFromCutList ?? false;
            set
            {
                if (CutListItem != null)
                {
                    Entry.CutList.ExcludeFromCutList = value;
                    _document.Changed();
                }
            }
        }
    }

    internal partial class BodyObject : ComObject
    {
        private readonly ModelDocument _document;

        public BodyObject(ModelDocument document, BodyEntry entry)
        {
            _document = document;
            Entry = entry;
        }

        protected override Type ComInterface => typeof(Body2);

        internal BodyEntry Entry { get; }

        /// <summary>The swBodyType_e value of a body entry.</summary>
        internal static int TypeOf(BodyEntry body) =>
            (int)(string.Equals(body.Type, "Sheet", StringComparison.OrdinalIgnoreCase) ? swBodyType_e.swSheetBody : swBodyType_e.swSolidBody);

        public string Name
        {
            get => Entry.Name;
            set { Entry.Name = value; _document.Changed(); }
        }

        public bool Visible => !Entry.Hidden;

        [ApiName("GetType")]
        public int BodyType() => TypeOf(Entry);

        public void HideBody(bool hide)
        {
            Entry.Hidden = hide;
            _document.Changed();
        }

        public bool IsSheetMetal() => Entry.SheetMetal;

        public object GetFeatures() =>
            Entry.Features.Select(n => _document.Content.Features.FindIndex(f => string.Equals(f.Name, n, StringComparison.OrdinalIgnoreCase)))
                .Where(i => i >= 0).Select(i => new FeatureObject(_document, i).Com).ToArray();

        public int GetFeatureCount() => Entry.Features.Count;

        public bool Select2(bool append, SelectData data) => _document.Select(this, append, data?.Mark ?? 0);

        public override bool Equals(object obj) => obj is BodyObject other && other.Entry == Entry;

        public override int GetHashCode() => Entry.GetHashCode();
    }

    /// <summary>A cut-list item's body folder: the bodies in the item, its type and update options.</summary>
    internal partial class BodyFolderObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly FeatureEntry _feature;

        public BodyFolderObject(ModelDocument document, FeatureEntry feature)
        {
            _document = document;
            _feature = feature;
        }

        protected override Type ComInterface => typeof(BodyFolder);

        private List<BodyEntry> Bodies =>
            _document.Content.ModelBodies().Where(b => string.Equals(b.CutList, _feature.Name, StringComparison.OrdinalIgnoreCase)).ToList();

        public object GetBodies() => Bodies.Select(b => new BodyObject(_document, b).Com).ToArray();

        public int GetBodyCount() => Bodies.Count;

        public IFeature GetFeature() => (IFeature)new FeatureObject(_document, _document.Content.Features.IndexOf(_feature)).Com;

        /// <summary>Weldment when it holds a weldment member, sheet metal when all its bodies are, else solid bodies.</summary>
        public int GetCutListType()
        {
            var bodies = Bodies;
            return (int)(bodies.Any(b => b.WeldmentMember) ? swCutListType_e.swWeldmentCutlist
                : bodies.Count > 0 && bodies.All(b => b.SheetMetal) ? swCutListType_e.swSheetmetalCutlist
                : swCutListType_e.swSolidBodyCutList);
        }

        public bool GetAutomaticUpdate() => _feature.CutList.AutomaticUpdate;

        public bool SetAutomaticUpdate(bool update)
        {
            _feature.CutList.AutomaticUpdate = update;
            _document.Changed();
            return true;
        }

        public bool UpdateCutList()
        {
            _feature.CutList.NeedsUpdate = false;
            _document.Changed();
            return true;
        }
    }
}
