// Stand-in for the SolidWorks API (a CAD system, not rebuilt): mass properties and the checks of a
// model, both computed from the document file. A body entry keeps its volume, the faults found in
// it and the gaps a diagnosis finds; a face keeps its faults; a feature keeps its rebuild error.
// The surface area is the sum of the areas of the bodies' faces, and an assembly adds up its
// unsuppressed components. No geometry.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swdocumentmgr;

namespace SolidWorks.StandIn
{
    public partial class BodyEntry
    {
        /// <summary>The body's volume, in cubic metres.</summary>
        public double Volume { get; set; }
        /// <summary>What a check finds wrong with the body itself: swFaultEntityErrorCode_e values.</summary>
        public List<int> Faults { get; set; } = new();
        /// <summary>The gaps a diagnosis finds in the body.</summary>
        public int Gaps { get; set; }
    }

    public partial class FaceEntry
    {
        /// <summary>What a check finds wrong with the face: swFaultEntityErrorCode_e values.</summary>
        public List<int> Faults { get; set; } = new();
    }

    public partial class FeatureEntry
    {
        /// <summary>The error the feature's rebuild gives; 0 none.</summary>
        public int RebuildError { get; set; }
    }

    public partial class DocumentFile
    {
        /// <summary>
        /// Volume and surface area: of a part's bodies, or added up over an assembly's
        /// unsuppressed components (load gives a referenced document's content). Null when there
        /// are no bodies.
        /// </summary>
        internal (double Volume, double Area)? Mass(string path, Func<string, DocumentFile> load)
        {
            var parts = KindOf(path) == DocumentKind.Assembly
                ? References.Where(r => !r.Suppressed)
                    .Select(r => Resolve(path, r.Path))
                    .Select(p => load(p)?.Mass(p, load))
                : ModelBodies().Select(b => ((double Volume, double Area)?)(b.Volume, b.Faces.Sum(f => f.Area)));
            var found = parts.Where(p => p != null).Select(p => p.Value).ToList();
            return found.Count == 0 ? null : (found.Sum(p => p.Volume), found.Sum(p => p.Area));
        }
    }

    internal partial class ModelExtensionObject
    {
        /// <summary>The rebuild errors: features whose rebuild gives an error.</summary>
        public int GetWhatsWrongCount() => _document.Content.Features.Count(f => f.RebuildError != 0);

        /// <summary>The document's mass properties; null when it has no bodies.</summary>
        public object CreateMassProperty2()
        {
            var mass = _document.Content.Mass(_document.Path, _document.ReferencedContent);
            return mass == null ? null : new MassPropertyObject(mass.Value.Volume, mass.Value.Area).Com;
        }
    }

    internal partial class MassPropertyObject : ComObject
    {
        public MassPropertyObject(double volume, double surfaceArea)
        {
            Volume = volume;
            SurfaceArea = surfaceArea;
        }

        protected override Type ComInterface => typeof(MassProperty2);

        public double Volume { get; }
        public double SurfaceArea { get; }
    }

    internal partial class DMConfigurationObject
    {
        /// <summary>
        /// Centre of mass (x, y, z), volume, surface area, mass, the six moments of inertia and
        /// whether hidden bodies are included: only the volume and area are known. Null when the
        /// document has no bodies.
        /// </summary>
        public object GetMassProperties(out SwDmMassPropError errorCode)
        {
            errorCode = default;
            var mass = _document.Content.Mass(_document.Path, SolidWorksApp.TryLoad);
            return mass == null ? null : new double[] { 0, 0, 0, mass.Value.Volume, mass.Value.Area, 0, 0, 0, 0, 0, 0, 0, 0 };
        }
    }

    internal partial class BodyObject
    {
        /// <summary>What is wrong with the body and with its faces.</summary>
        public object Check3 => new FaultEntityObject(Entry.Faults.Concat(Entry.Faces.SelectMany(f => f.Faults)).ToList()).Com;

        public object Diagnose() => new DiagnoseResultObject(Entry.Gaps).Com;
    }

    internal partial class FaceObject
    {
        public object Check => new FaultEntityObject(_face?.Faults ?? new List<int>()).Com;
    }

    /// <summary>The faults a check finds.</summary>
    internal partial class FaultEntityObject : ComObject
    {
        private readonly List<int> _faults;

        public FaultEntityObject(List<int> faults) { _faults = faults; }

        protected override Type ComInterface => typeof(FaultEntity);

        public int Count => _faults.Count;
    }

    internal partial class DiagnoseResultObject : ComObject
    {
        private readonly int _gaps;

        public DiagnoseResultObject(int gaps) { _gaps = gaps; }

        protected override Type ComInterface => typeof(DiagnoseResult);

        public int GetGapsCount() => _gaps;
    }
}
