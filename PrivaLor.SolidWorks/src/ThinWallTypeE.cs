/*
 * Thin wall direction choices with fixed int values from zero to three.
 */
namespace PrivaLor.SolidWorks
{
    public enum ThinWallTypeE : int
    {
        OneDirection = 0,
        OneDirectionReverse = 1,
        MidPlane = 2,
        TwoDirection = 3
    }
}
