/*
 * Declares a callback type that receives one DrawingView wrapper and returns nothing.
 */
namespace PrivaLor.SolidWorks
{
	public delegate void FeatureManagerViewNotifyEventHandler(DrawingView drwaingView);
}
