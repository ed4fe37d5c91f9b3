/*
 * Callback for the view-new notification that receives a SolidWorksModelView and returns nothing.
 */
namespace PrivaLor.SolidWorks
{
    public delegate void ViewNewNotifyEventHandler(SolidWorksModelView view);
}
