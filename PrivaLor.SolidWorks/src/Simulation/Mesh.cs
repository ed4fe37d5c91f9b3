/*
 * Wraps a Simulation mesh, exposing its settings and counts as typed properties and turning node
 * data into NodeData and Point3D values. Settable properties write straight through to the COM
 * mesh, with enums cast to and from int.
 */
using Geo.NET.Geometry;
using SolidWorks.Interop.cosworks;
using System;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks.Simulation
{
    public class Mesh : SolidWorksObject<CWMesh>
    {
        public Mesh(ICWMesh mesh) : base((CWMesh)mesh) { }
        public Mesh(CWMesh mesh) : base(mesh) { }
        public int ElementCount => _baseObject.ElementCount;
        public double ElementSize { get => _baseObject.ElementSize; set => _baseObject.ElementSize = value; }
        public swsMesherType_e MesherType { get => (swsMesherType_e)_baseObject.MesherType; set => _baseObject.MesherType = (int)value; }
        public swsMeshState_e MeshState => (swsMeshState_e)_baseObject.MeshState;
        public swsMeshType_e MeshType => (swsMeshType_e)_baseObject.MeshType;
        public int NodeCount => _baseObject.NodeCount;
        public swsMeshQuality_e Quality { get => (swsMeshQuality_e)_baseObject.Quality; set => _baseObject.Quality = (int)value; }
        public swsLinearUnit_e Unit => (swsLinearUnit_e)_baseObject.Unit;
        public List<NodeData> GetNodes()
        {
            // Nodes come back as a flat array of 4 values per node. The id is converted to int,
            // then x, y and z are read as doubles for the Point3D.
            return Helpers.ConvertFlatArray(_baseObject.GetNodes() as Array, 4, (Array array, int index) =>
                new NodeData(Convert.ToInt32(array.GetValue(index)), new Point3D(Convert.ToDouble(array.GetValue(index + 1)), Convert.ToDouble(array.GetValue(index + 2)), Convert.ToDouble(array.GetValue(index + 3)))));
        }
        public Point3D? GetNodeLocation(int nodeId, out swsMeshControlError_e error)
        {
            // The COM method returns its error code and gives the coordinates through out
            // parameters. They are used only when that code is NoError; otherwise the result is
            // null.
            error = (swsMeshControlError_e)_baseObject.GetNodeLocation(nodeId, out var x, out var y, out var z);
            if (error != swsMeshControlError_e.swsMeshControlError_NoError)
                return null;

            return new Point3D(x, y, z);
        }
    }
}
