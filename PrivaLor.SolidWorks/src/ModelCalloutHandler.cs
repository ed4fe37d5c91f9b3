namespace PrivaLor.SolidWorks
{
    using System.Runtime.InteropServices;
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swpublished;

    /// <summary>
    /// Handles model callout events.
    /// </summary>
    [ComVisible(true)]
    public abstract class ModelCalloutHandler : ISwCalloutHandler
    {
        /// <summary>
        /// A value has changed within the callout.
        /// </summary>
        /// <param name="callout">The callout the event is called from.</param>
        /// <param name="rowId">The ID of the row the value changed for.</param>
        /// <param name="newText">The new text value.</param>
        /// <returns><c>true</c> if the calling function should set the value, <c>false</c> if it shouldn't.</returns>
        public abstract bool OnStringValueChanged(ModelCallout callout, int rowId, string newText);

        /// <summary>
        /// Explicit implementation so the host sees the COM signature while subclasses see a typed
        /// callout; the callout is null when the manipulator is not a Callout.
        /// </summary>
        bool ISwCalloutHandler.OnStringValueChanged(object pManipulator, int rowId, string text)
        {
            ModelCallout callout = pManipulator is Callout calloutObject ? new ModelCallout(calloutObject) : null;

            return this.OnStringValueChanged(callout, rowId, text);
        }
    }
}
