/*
 * Combinable sheet metal options: Geometry | BendLines gives 0x5. BoundingBox jumps to 0x800, so
 * bits 0x80 to 0x400 stay unused.
 */
using System;

namespace PrivaLor.SolidWorks
{
    [Flags]
    public enum SheetMetalOptionsE : int
    {
        None = 0x0,
        Geometry = 0x1,
        HiddenEdges = 0x2,
        BendLines = 0x4,
        Sketches = 0x8,
        CoplanarFaces = 0x10,
        LibraryFeatures = 0x20,
        FormingTools = 0x40,
        BoundingBox = 0x800
    }
}
