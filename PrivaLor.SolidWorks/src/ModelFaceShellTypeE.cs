/*
 * Classifies a face by the shell it belongs to, numbered implicitly from zero to two. Each member
 * has a System.ComponentModel Description attribute, so display text can be read through
 * reflection instead of from the member name.
 */
using System.ComponentModel;

namespace PrivaLor.SolidWorks
{
    public enum ModelFaceShellTypeE
    {
        [Description("For example, a face that belongs to a sheet (surface) body or reference surface.")]
        OpenShell,

        [Description("For example, a face that belongs to a cavity. Face helps define an internal volume.")]
        InternalShell,

        [Description("For example, a typical face on a solid body (helps \'hold in\' the body mass). This includes all external faces (faces belonging to bosses, pockets, holes, and so on).")]
        ExternalShell
    }
}
