/*
 * Fillet item that exposes its kind, its raw COM object and a typed wrapper.
 */
namespace PrivaLor.SolidWorks
{
    public interface IFilletItem
    {
        FilletItemTypeE FilletItemType { get; }

        object GetCOMObject();
        TWrapper GetItem<TWrapper>() where TWrapper : class;
    }
}
