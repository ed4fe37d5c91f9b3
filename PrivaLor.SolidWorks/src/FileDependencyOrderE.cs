/*
 * Defines two orderings, and each carries a Description attribute that gives a readable label.
 */
using System.ComponentModel;

namespace PrivaLor.SolidWorks
{
    public enum FileDependencyOrderE
    {
        [Description("Top Down")]
        TopDown = 0,

        [Description("Bottom Up")]
        BottomUp = 1,
    }
}
