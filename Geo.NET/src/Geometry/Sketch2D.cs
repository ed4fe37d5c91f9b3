using System;
using System.Collections.Generic;
using System.Linq;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// A loose collection of 2D sketch elements, drawn together.
    /// </summary>
    public class Sketch2D
    {
        private readonly List<ISketchElement2D> _sketchElements;

        public Sketch2D(IEnumerable<ISketchElement2D> sketchElements)
        {
            _sketchElements = sketchElements?.ToList() ?? throw new ArgumentNullException(nameof(sketchElements));
        }

        public IEnumerable<ISketchElement2D> SketchElements => _sketchElements.ToList();
    }

    /// <summary>
    /// A loose collection of 3D sketch elements, drawn together.
    /// </summary>
    public class Sketch3D
    {
        private readonly List<ISketchElement3D> _sketchElements;

        public Sketch3D(IEnumerable<ISketchElement3D> sketchElements)
        {
            _sketchElements = sketchElements?.ToList() ?? throw new ArgumentNullException(nameof(sketchElements));
        }

        public IEnumerable<ISketchElement3D> SketchElements => _sketchElements.ToList();
    }
}
