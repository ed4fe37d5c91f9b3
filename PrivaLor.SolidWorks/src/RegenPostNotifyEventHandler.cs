/*
 * Post-regeneration callback that receives a ModelFeature as stopFeature and returns nothing.
 */
namespace PrivaLor.SolidWorks
{
    public delegate void RegenPostNotifyEventHandler(ModelFeature stopFeature);
}
