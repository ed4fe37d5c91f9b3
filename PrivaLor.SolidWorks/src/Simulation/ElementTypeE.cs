/*
 * Two element kinds, numbered implicitly: Nodal is zero and Elemental is one.
 */
namespace PrivaLor.SolidWorks.Simulation
{
    public enum ElementTypeE
    {
        Nodal,
        Elemental
    }
}
