// Stand-in for the SolidWorks API (a CAD system, not rebuilt): what the feature manager does to the
// feature list beyond listing it. Feature definitions (feature data objects) are copies of what the
// feature entry keeps: creating a feature from one adds an entry, modifying a feature writes the copy
// back. The freeze bar and the rollback bar are positions in the (flat) feature list, kept in the
// document file by feature name. Suppression is one state for all configurations, as IsSuppressed2
// reads it.
using System;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    /// <summary>The settings of a bounding box feature (BoundingBoxFeatureData).</summary>
    public partial class BoundingBoxEntry
    {
        public bool IncludeEnvelopeComponents { get; set; }
        public bool IncludeHiddenBodies { get; set; }
        public bool IncludeHiddenComponents { get; set; }
        public bool IncludeSurfaces { get; set; }
        public int ReferenceFaceOrPlane { get; set; }

        public BoundingBoxEntry Copy() => (BoundingBoxEntry)MemberwiseClone();
    }

    public partial class FeatureEntry
    {
        /// <summary>The definition of a bounding box feature ("BoundingBoxProfileFeat"); null for others.</summary>
        public BoundingBoxEntry BoundingBox { get; set; }
    }

    public partial class DocumentFile
    {
        /// <summary>The last feature above the freeze bar (frozen); null when nothing is frozen.</summary>
        public string FreezeBar { get; set; }

        /// <summary>The first feature below the rollback bar (rolled back); null when nothing is rolled back.</summary>
        public string RollbackBar { get; set; }
    }

    internal partial class FeatureManagerObject
    {
        /// <summary>The freeze bar locations (swMoveFreezeBarTo_e): end, before a feature, after it, top.</summary>
        private const int FreezeToEnd = 1, FreezeBeforeFeature = 2, FreezeAfterFeature = 3, FreezeToTop = 4;

        /// <summary>EditFreeze2's result: 0 moved, 1 not (no such feature or location).</summary>
        private const int FreezeFailed = 1;

        public object CreateDefinition(int type) =>
            type == (int)swFeatureNameID_e.swFmBoundingBox ? new BoundingBoxDataObject(new BoundingBoxEntry()).Com : null;

        /// <summary>Adds a feature at the end of the list from a definition made by CreateDefinition.</summary>
        public object CreateFeature(object featureData)
        {
            var data = ComObject.From<BoundingBoxDataObject>(featureData);
            if (data == null)
            {
                return null;
            }
            var features = _document.Content.Features;
            var number = Enumerable.Range(1, features.Count + 1)
                .First(n => !features.Any(f => string.Equals(f.Name, $"Bounding Box{n}", StringComparison.OrdinalIgnoreCase)));
            features.Add(new FeatureEntry { Name = $"Bounding Box{number}", Type = "BoundingBoxProfileFeat", BoundingBox = data.Entry.Copy() });
            _document.Changed();
            return new FeatureObject(_document, features.Count - 1).Com;
        }

        public int EditFreeze2(int location, string featureName, bool updateAllConfigs, bool unlockConfigs)
        {
            var features = _document.Content.Features;
            var index = features.FindIndex(f => string.Equals(f.Name, featureName, StringComparison.OrdinalIgnoreCase));
            int last;
            switch (location)
            {
                case FreezeToTop: last = -1; break;
                case FreezeToEnd: last = features.Count - 1; break;
                case FreezeBeforeFeature when index >= 0: last = index - 1; break;
                case FreezeAfterFeature when index >= 0: last = index; break;
                default: return FreezeFailed;
            }
            _document.Content.FreezeBar = last < 0 ? null : features[last].Name;
            _document.Changed();
            return 0;
        }

        public bool EditRollback(int location, string featureName)
        {
            var features = _document.Content.Features;
            var index = features.FindIndex(f => string.Equals(f.Name, featureName, StringComparison.OrdinalIgnoreCase));
            int first;
            switch ((swMoveRollbackBarTo_e)location)
            {
                case swMoveRollbackBarTo_e.swMoveRollbackBarToEnd: first = features.Count; break;
                case swMoveRollbackBarTo_e.swMoveRollbackBarToBeforeFeature when index >= 0: first = index; break;
                case swMoveRollbackBarTo_e.swMoveRollbackBarToAfterFeature when index >= 0: first = index + 1; break;
                default: return false;
            }
            _document.Content.RollbackBar = first < features.Count ? features[first].Name : null;
            _document.Changed();
            return true;
        }
    }

    internal partial class FeatureObject
    {
        public bool SetSuppression2(int action, int configurationOption, string[] configurationNames)
        {
            if (action != (int)swFeatureSuppressionAction_e.swSuppressFeature && action != (int)swFeatureSuppressionAction_e.swUnSuppressFeature)
            {
                return false;
            }
            Entry.Suppressed = action == (int)swFeatureSuppressionAction_e.swSuppressFeature;
            _document.Changed();
            return true;
        }
    }

    /// <summary>A bounding box feature definition (BoundingBoxFeatureData) over a copy of the settings.</summary>
    internal partial class BoundingBoxDataObject : ComObject
    {
        public BoundingBoxDataObject(BoundingBoxEntry entry) { Entry = entry; }

        protected override Type ComInterface => typeof(BoundingBoxFeatureData);

        internal BoundingBoxEntry Entry { get; }

        public bool IncludeEnvelopeComponents { get => Entry.IncludeEnvelopeComponents; set => Entry.IncludeEnvelopeComponents = value; }
        public bool IncludeHiddenBodies { get => Entry.IncludeHiddenBodies; set => Entry.IncludeHiddenBodies = value; }
        public bool IncludeHiddenComponents { get => Entry.IncludeHiddenComponents; set => Entry.IncludeHiddenComponents = value; }
        public bool IncludeSurfaces { get => Entry.IncludeSurfaces; set => Entry.IncludeSurfaces = value; }
        public int ReferenceFaceOrPlane { get => Entry.ReferenceFaceOrPlane; set => Entry.ReferenceFaceOrPlane = value; }
    }
}
