/*
 * Wraps one SolidWorks face loop and exposes its topology as lists. Edges and vertices come back
 * wrapped as FaceEdge and PartVertex, while co-edges stay as raw ICoEdge objects;
 * ModelFace.GetFacePartners walks those co-edges to reach neighbouring faces. GetNext follows the
 * face's chain of loops and returns null at its end, and ModelFace splits loops into outer and
 * inner sets using IsOuter.
 */
using Geo.NET;
using Geo.NET.Geometry;
using Geo.NET.Shapes;

using System;
using System.Collections.Generic;
using System.Linq;

using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class FaceLoop : SolidWorksObject<Loop2>
    {
        #region Constructors

        public FaceLoop(ILoop2 loop) : base((Loop2)loop)
        {
        }

        public FaceLoop(Loop2 loop) : base(loop)
        {
        }
        #endregion Constructors

        #region Properties

        ModelEntity _modelEntity;
        /// <summary>
        /// Created on first access from the same COM object and reused for the life of this
        /// wrapper.
        /// </summary>
        public ModelEntity ModelEntity => _modelEntity ?? (_modelEntity = new ModelEntity((Entity)_baseObject));

        #endregion Properties Methods
        public int GetCoEdgeCount()
        {
            return _baseObject.GetCoEdgeCount();
        }

        public List<ICoEdge> GetCoEdges()
        {
            return Helpers.GetArrayAsList<ICoEdge>(_baseObject.GetCoEdges() as System.Array);
        }

        public int GetEdgeCount()
        {
            return _baseObject.GetEdgeCount();
        }

        public List<FaceEdge> GetEdges()
        {
            return Helpers.GetArrayAsList<Edge, FaceEdge>(_baseObject.GetEdges() as System.Array);
        }

        public ModelFace GetFace()
        {
            var face = _baseObject.GetFace() as Face2;
            if (face == null) return null;
            return new ModelFace(face);
        }

        /// <summary>
        /// Starting from ModelFace.GetFirstLoop, repeated calls visit each loop of the face until
        /// null is returned.
        /// </summary>
        public FaceLoop GetNext()
        {
            var loop = _baseObject.GetNext() as Loop2;
            if (loop == null) return null;
            return new FaceLoop(loop);
        }

        public int GetVertexCount()
        {
            return _baseObject.GetVertexCount();
        }

        public List<PartVertex> GetVertices()
        {
            return Helpers.GetArrayAsList<Vertex, PartVertex>(_baseObject.GetVertices() as System.Array);
        }

        public bool IsOuter()
        {
            return _baseObject.IsOuter();
        }

        public bool IsSingular()
        {
            return _baseObject.IsSingular();
        }

        /// <summary>
        /// A null edge or selectData is passed through to the COM Select call as null.
        /// </summary>
        public bool Select(bool append, ModelSelectData selectData = null, FaceEdge edge = null)
        {
            return _baseObject.Select(edge?.COMObject, append, selectData?.COMObject);
        }
    }
}
