/*
 * Disposable wrapper that exposes its underlying COM object as a plain object.
 */
namespace PrivaLor
{
    public interface ISolidWorksObject : System.IDisposable
    {
        object COMObject { get; }
    }
}
