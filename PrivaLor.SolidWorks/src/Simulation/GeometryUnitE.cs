/*
 * Length units with fixed values from zero (millimetres) to four (feet).
 */
namespace PrivaLor.SolidWorks.Simulation
{
    public enum GeometryUnitE
    {
        Millimetres = 0,
        Centimetres = 1,
        Metres = 2,
        Inches = 3,
        Feet = 4
    }
}
