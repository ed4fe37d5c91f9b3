// Stand-in for the SolidCAM API (Interop.SolidCAM2Lib, a CAM add-in for SolidWorks; not rebuilt):
// only the members SolidQueue's tasks call. COM interfaces are interfaces, the coclass the code
// creates with `new` is a plain class. No SolidCAM runs here: LaunchFromCAD returns null, which the
// callers report as "Failed to connect to SolidCAM API".
namespace Interop.SolidCAM2Lib
{
    public class LauncherClass
    {
        /// <summary>Connects to the SolidCAM session running inside the CAD system (an IApplication).</summary>
        public virtual object LaunchFromCAD() => null;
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
}
