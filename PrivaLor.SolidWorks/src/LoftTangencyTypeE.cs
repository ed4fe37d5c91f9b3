/*
 * Loft tangency choices with fixed values from zero to three.
 */
namespace PrivaLor.SolidWorks
{
    public enum LoftTangencyTypeE
    {
        None = 0,
        NormalToProfile = 1,
        TangentToVector = 2,
        TangentToAllAdjacentFacesSharingEdgeWithStartProfile = 3
    }
}
