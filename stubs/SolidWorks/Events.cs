// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the notifications PrivaLor.SolidWorks
// hooks. Each coclass interface carries its events interface, as the interop assembly does.
namespace SolidWorks.Interop.sldworks
{
    public delegate int DSldWorksEvents_FileNewNotify2EventHandler(object NewDoc, int DocType, string TemplateName);
    public delegate int DSldWorksEvents_FileOpenPostNotifyEventHandler(string FileName);
    public delegate int DSldWorksEvents_DocumentLoadNotify2EventHandler(string docTitle, string docPath);
    public delegate int DSldWorksEvents_ActiveDocChangeNotifyEventHandler();

    /// <summary>
    /// Only four application events are declared here. The DSldWorksEvents_Event interface in the
    /// SolidWorks interop assembly has many more, so subscribing to any other notification will not
    /// compile against this stub.
    /// </summary>
    public interface DSldWorksEvents_Event
    {
        event DSldWorksEvents_FileNewNotify2EventHandler FileNewNotify2;
        event DSldWorksEvents_FileOpenPostNotifyEventHandler FileOpenPostNotify;
        event DSldWorksEvents_DocumentLoadNotify2EventHandler DocumentLoadNotify2;
        event DSldWorksEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
    }

    public delegate int DPartDocEvents_DestroyNotify2EventHandler(int DestroyType);
    public delegate int DPartDocEvents_ViewNewNotify2EventHandler(object viewBeingAdded);

    public interface DPartDocEvents_Event
    {
        event DPartDocEvents_DestroyNotify2EventHandler DestroyNotify2;
        event DPartDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;
    }

    public delegate int DAssemblyDocEvents_DestroyNotify2EventHandler(int DestroyType);
    public delegate int DAssemblyDocEvents_ViewNewNotify2EventHandler(object viewBeingAdded);
    public delegate int DAssemblyDocEvents_ComponentStateChangeNotify3EventHandler(object Component, string CompName, short oldCompState, short newCompState);
    public delegate int DAssemblyDocEvents_ComponentDisplayStateChangeNotifyEventHandler(object Component);
    public delegate int DAssemblyDocEvents_ComponentVisualPropertiesChangeNotifyEventHandler(object Component);

    public interface DAssemblyDocEvents_Event
    {
        event DAssemblyDocEvents_DestroyNotify2EventHandler DestroyNotify2;
        event DAssemblyDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;
        event DAssemblyDocEvents_ComponentStateChangeNotify3EventHandler ComponentStateChangeNotify3;
        event DAssemblyDocEvents_ComponentDisplayStateChangeNotifyEventHandler ComponentDisplayStateChangeNotify;
        event DAssemblyDocEvents_ComponentVisualPropertiesChangeNotifyEventHandler ComponentVisualPropertiesChangeNotify;
    }

    public delegate int DDrawingDocEvents_DestroyNotify2EventHandler(int DestroyType);
    public delegate int DDrawingDocEvents_ViewNewNotify2EventHandler(object viewBeingAdded);

    public interface DDrawingDocEvents_Event
    {
        event DDrawingDocEvents_DestroyNotify2EventHandler DestroyNotify2;
        event DDrawingDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;
    }

    public delegate int DModelViewEvents_DestroyNotify2EventHandler(int DestroyType);

    public interface DModelViewEvents_Event
    {
        event DModelViewEvents_DestroyNotify2EventHandler DestroyNotify2;
    }
}
