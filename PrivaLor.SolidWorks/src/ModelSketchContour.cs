using System;
using SolidWorks.Interop.sldworks;

using ISketchContour = SolidWorks.Interop.sldworks.ISketchContour;

namespace PrivaLor.SolidWorks
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Represents a 2D or 3D sketch contour in a part, assembly, or drawing document.
    /// </summary>
    public class ModelSketchContour : SolidWorksObject<SketchContour>
    {
        /// <summary>
        /// The parent sketch wrapper is made on first use and then reused, even if the contour is
        /// later moved.
        /// </summary>
        private ModelSketch _sketch = null;
        /// <summary>
        /// Represents a 2D or 3D sketch contour in a part, assembly, or drawing document.
        /// </summary>
        /// <param name="sketchContour">The <see cref="ISketchContour"/> base object.</param>
        /// <exception cref="ArgumentNullException"/>
        public ModelSketchContour(ISketchContour sketchContour) : base((SketchContour)sketchContour) { }

        /// <summary>
        /// Represents a 2D or 3D sketch contour in a part, assembly, or drawing document.
        /// </summary>
        /// <param name="sketchContour">The <see cref="SketchContour"/> base object.</param>
        /// <exception cref="ArgumentNullException"/>
        public ModelSketchContour(SketchContour sketchContour) : base(sketchContour) { }

        #region Properties

        /// <summary>
        /// Gets the sketch to which this contour belongs.
        /// </summary>
        public ModelSketch Sketch => _sketch ?? (_sketch = Helpers.GetObject<Sketch, ModelSketch>(_baseObject.Sketch));

        #endregion

        #region Methods

        /// <summary>
        /// Deselects the <see cref="ModelSketchContour"/>.
        /// </summary>
        /// <returns>True if the <see cref="ModelSketchContour"/> is deselected, false otherwise. False is also returned if the <see cref="ModelSketchContour"/> was already deselected.</returns>
        public bool DeSelect()
        {
            // Returns false both on failure and when the contour is already deselected, so false
            // alone cannot tell the two apart.
            return _baseObject.DeSelect();
        }

        /// <summary>
        /// Gets the edges in the <see cref="ModelSketchContour"/>.
        /// </summary>
        public List<FaceEdge> GetEdges()
        {
            // Edges are wrapped as FaceEdge from the COM Edge objects.
            return Helpers.GetArrayAsList<Edge, FaceEdge>(_baseObject.GetEdges() as System.Array);
        }

        /// <summary>
        /// Gets the number of edges in the <see cref="ModelSketchContour"/>.
        /// </summary>
        public int GetEdgesCount()
        {
            return _baseObject.GetEdgesCount();
        }

        /// <summary>
        /// Gets the sketch segments in the <see cref="ModelSketchContour"/>.
        /// </summary>
        public List<ModelSketchSegment> GetSketchSegments()
        {
            return Helpers.GetArrayAsList<SketchSegment, ModelSketchSegment>(_baseObject.GetSketchSegments() as System.Array);
        }

        /// <summary>
        /// Gets the number of sketch segments in the <see cref="ModelSketchContour"/>.
        /// </summary>
        public int GetSketchSegmentsCount()
        {
            return _baseObject.GetSketchSegmentsCount();
        }

        /// <summary>
        /// Determines whether the <see cref="ModelSketchContour"/> is closed.
        /// </summary>
        public bool IsClosed()
        {
            return _baseObject.IsClosed();
        }

        /// <summary>
        /// Selects this <see cref="ModelSketchContour"/>.
        /// </summary>
        /// <param name="append">
        /// <c>true</c> if appending selection, or existing selection should be cleared <c>false</c>
        /// </param>
        /// <param name="selectData">The <see cref="ModelSelectData"/> object specifying parameters pertaining to the selection of the <see cref="ModelSketchContour"/>.</param>
        public bool Select(bool append, ModelSelectData selectData = null)
        {
            // Calls Select2, not Select; a null selectData goes through as null.
            return _baseObject.Select2(append, selectData?.COMObject);
        }
        #endregion
    }
}
