/*
 * Simulation unit systems with fixed values. IPS and CGS carry Description display text, while SI
 * has none.
 */
using System.ComponentModel;

namespace PrivaLor.SolidWorks.Simulation
{
    public enum FiniteElementUnitE
    {
        SI = 0,

        [Description("Imperial (IPS)")]
        IPS = 1,

        [Description("Metric (CGS)")]
        CGS = 2
    }
}
