// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the swpublished interop, interfaces
// that add-ins and their handlers implement and SolidWorks calls.
namespace SolidWorks.Interop.swpublished
{
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);
        bool DisconnectFromSW();
    }

    public interface ISwCalloutHandler
    {
        bool OnStringValueChanged(object pManipulator, int RowID, string Text);
    }

    /// <summary>
    /// The handler of a PropertyManager page; PrivaLor.SolidWorks only passes it on.
    /// </summary>
    public interface IPropertyManagerPage2Handler9
    {
    }
}
