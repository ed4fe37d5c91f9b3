/*
 * Lists the kinds of fillet item: edge, face or loop, numbered from zero.
 */
namespace PrivaLor.SolidWorks
{
    public enum FilletItemTypeE
    {
        Edge = 0,
        Face = 1,
        Loop = 2
    }
}
