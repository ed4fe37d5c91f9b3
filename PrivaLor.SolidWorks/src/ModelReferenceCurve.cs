using SolidWorks.Interop.sldworks;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Wrapper for the ReferenceCurve object.<br/>
    /// Access the original object (see <see cref="SolidWorks.Interop.sldworks.ReferenceCurve"/>) through <see cref="SolidWorksObject{T}.COMObject"/>.
    /// </summary>
    public class ModelReferenceCurve : SolidWorksObject<ReferenceCurve>
    {
        /// <summary>
        /// Casts the interface to the concrete class the base expects. Any other implementation
        /// throws InvalidCastException.
        /// </summary>
        public ModelReferenceCurve(IReferenceCurve referenceCurve) :
            base((ReferenceCurve)referenceCurve)
        {
        }

        public ModelReferenceCurve(ReferenceCurve referenceCurve) :
            base(referenceCurve)
        {
        }
        #region ReferenceCurve Methods

        /// <summary>
        /// Returns the first segment of the composite curve.
        /// </summary>
        /// <returns>The first Edge edge in the segment, or null if none</returns>
        public FaceEdge GetFirstSegment()
        {
            // Starts the segment iteration on the COM object. A segment that is not an Edge, or
            // the absence of any segment, returns null.
            var edge = COMObject.GetFirstSegment() as Edge;

            return edge != null ? new FaceEdge(edge) : null;
        }

        /// <summary>
        /// Returns consecutive segments of the composite curve, one at a time.
        /// </summary>
        /// <returns>The next segment (a Edge in segment), or null if none</returns>
        public FaceEdge GetNextSegment()
        {
            // Continues from the last GetFirstSegment or GetNextSegment call, so the state lives
            // in the COM object. Interleaving two iterations over the same curve mixes them.
            var edge = COMObject.GetNextSegment() as Edge;

            return edge != null ? new FaceEdge(edge) : null;
        }

        /// <summary>
        /// Gets all of the segments that make up this reference curve.
        /// </summary>
        /// <returns>List of the segments in this reference curve.</returns>
        public List<FaceEdge> GetSegments()
        {
            // Retrieves every segment in one call without disturbing the First/Next iteration. A
            // null or non-array result is handed to the helper as null.
            return Helpers.GetArrayAsList<Edge, FaceEdge>(COMObject.GetSegments() as System.Array);
        }

        /// <summary>
        /// Gets the number of segments that make up the reference curve
        /// </summary>
        public int GetSegmentCount()
        {
            return COMObject.GetSegmentCount();
        }

        /// <summary>
        /// Sets the color of the reference curve.
        /// </summary>
        /// <param name="colour">The colour to give the reference curve.</param>
        /// <returns>True if successful, false if not.</returns>
        public bool SetColour(System.Drawing.Color colour)
        {
            // The colour is converted to a COLORREF integer because that is the form SetColor
            // takes.
            return COMObject.SetColor(colour.ToColorRef());
        }

        /// <summary>
        /// Makes the reference curve visible or hidden.
        /// </summary>
        /// <param name="visible">If true, the reference curve is made visible. If false, the reference curve is made hidden.</param>
        /// <returns>True if successful, false if not.</returns>
        public bool SetVisible(bool visible)
        {
            return COMObject.SetVisible(visible);
        }

        #endregion
    }
}
