// Stand-in for the SolidCAM API (Interop.SolidCAM2Lib, a CAM add-in for SolidWorks; not rebuilt):
// only the members SolidQueue's tasks call. COM interfaces are interfaces, the coclass the code
// creates with `new` is a plain class. No SolidCAM runs here: LaunchFromCAD connects to the running
// SolidWorks stand-in (null when none was started). The SolidCAM part is the CAM data that the
// active document keeps under "SolidCAM" (whether it is synchronised with the model, and its
// operations, each with the feature its geometry comes from); a document without it is no SolidCAM
// part. The part works on a copy that Close2(true) keeps. An operation calculates when its
// geometry's feature is in the model and not suppressed; generating G-code writes a file beside
// the document (.tap) recording the calculated operations that are not suppressed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.StandIn;

namespace Interop.SolidCAM2Lib
{
    public class LauncherClass
    {
        /// <summary>Connects to the SolidCAM session running inside the CAD system (an IApplication).</summary>
        public virtual object LaunchFromCAD() => SolidWorksAddInHost.Running is { } solidWorks ? new CamApplication(solidWorks) : null;
    }

    public interface IApplication
    {
        /// <summary>The open SolidCAM part (an IPart), or null when the document is not a SolidCAM part.</summary>
        object Part { get; }

        /// <summary>Process id of the SolidCAM process.</summary>
        int pid { get; }
    }

    public interface IPart
    {
        bool CheckSynchronization();

        bool Synchronize();

        /// <summary>The part's operations (an IOperations).</summary>
        object Operations { get; }

        void Close2(bool save);
    }

    public interface IOperations
    {
        int Count { get; }

        /// <summary>The operation at a zero-based index (an IOperation).</summary>
        object Item(int index);

        bool GenerateGCode();
    }

    public interface IOperation
    {
        void Calculate(bool force);

        bool Calculated { get; }

        string Name { get; }

        bool Suppressed { get; set; }
    }

    /// <summary>The SolidCAM part's data as the document keeps it.</summary>
    public class CamPartData
    {
        public bool Synchronized { get; set; }
        public List<CamOperationData> Operations { get; set; } = new();
    }

    public class CamOperationData
    {
        public string Name { get; set; }
        /// <summary>The name of the feature the operation's geometry comes from.</summary>
        public string Geometry { get; set; }
        public bool Suppressed { get; set; }
        public bool Calculated { get; set; }
    }

    internal class CamApplication : IApplication
    {
        private const string AddInName = "SolidCAM";
        private readonly SldWorks _solidWorks;

        public CamApplication(SldWorks solidWorks) { _solidWorks = solidWorks; }

        public object Part =>
            _solidWorks.ActiveDoc is ModelDoc2 model && SolidWorksAddInHost.GetData<CamPartData>(model, AddInName) is { } data
                ? new CamPart(model, data, kept => SolidWorksAddInHost.SetData(model, AddInName, kept))
                : null;

        public int pid => Environment.ProcessId;
    }

    internal class CamPart : IPart
    {
        private readonly ModelDoc2 _model;
        private readonly CamPartData _data;
        private readonly Action<CamPartData> _keep;

        public CamPart(ModelDoc2 model, CamPartData data, Action<CamPartData> keep)
        {
            _model = model;
            _data = data;
            _keep = keep;
        }

        public bool CheckSynchronization() => _data.Synchronized;

        public bool Synchronize() => _data.Synchronized = true;

        public object Operations => new CamOperations(_model, _data);

        public void Close2(bool save)
        {
            if (save)
            {
                _keep(_data);
            }
        }
    }

    internal class CamOperations : IOperations
    {
        private readonly ModelDoc2 _model;
        private readonly CamPartData _data;

        public CamOperations(ModelDoc2 model, CamPartData data)
        {
            _model = model;
            _data = data;
        }

        public int Count => _data.Operations.Count;

        public object Item(int index) => index >= 0 && index < Count ? new CamOperation(_model, _data.Operations[index]) : null;

        /// <summary>Writes the G-code file of the calculated operations that are not suppressed; false when there are none.</summary>
        public bool GenerateGCode()
        {
            var operations = _data.Operations.Where(o => o.Calculated && !o.Suppressed).Select(o => o.Name).ToArray();
            if (operations.Length == 0)
            {
                return false;
            }
            var path = _model.GetPathName();
            File.WriteAllText(Path.ChangeExtension(path, ".tap"), JsonSerializer.Serialize(new { gcodeOf = path, operations }, new JsonSerializerOptions { WriteIndented = true }));
            return true;
        }
    }

    internal class CamOperation : IOperation
    {
        private readonly ModelDoc2 _model;
        private readonly CamOperationData _data;

        public CamOperation(ModelDoc2 model, CamOperationData data)
        {
            _model = model;
            _data = data;
        }

        /// <summary>Calculates when the geometry's feature is in the model and not suppressed.</summary>
        public void Calculate(bool force)
        {
            var feature = string.IsNullOrEmpty(_data.Geometry) ? null
                : ((_model as IPartDoc)?.FeatureByName(_data.Geometry) ?? (_model as IAssemblyDoc)?.FeatureByName(_data.Geometry)) as IFeature;
            _data.Calculated = !_data.Suppressed && feature != null
                && !((feature.IsSuppressed2((int)swInConfigurationOpts_e.swThisConfiguration, null) as bool[])?.FirstOrDefault() ?? false);
        }

        public bool Calculated => _data.Calculated;

        public string Name => _data.Name;

        public bool Suppressed { get => _data.Suppressed; set => _data.Suppressed = value; }
    }
}
