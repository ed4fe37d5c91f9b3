using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Object representing a Part Vertex
    /// </summary>
    public class PartVertex : SolidWorksObject<Vertex>
    {
        #region private fields
        /// <summary>
        /// Created on first use of ModelEntity and kept, so repeated reads return the same wrapper.
        /// </summary>
        private ModelEntity _modelEntity;
        #endregion

        #region constructor

        /// <summary>
        /// constructor for PartVertex Class
        /// </summary>
        public PartVertex(IVertex vertex) : base((Vertex)vertex)
        {
        }

        /// <summary>
        /// constructor for PartVertex Class
        /// </summary>
        /// <param name="vertex">PartVertex Object</param>
        public PartVertex(Vertex vertex) : base(vertex)
        {
        }
        #endregion

        #region public properties

        /// <summary>
        /// the Vertex object as Model Entity object
        /// </summary>
        public ModelEntity ModelEntity => _modelEntity ?? (_modelEntity = new ModelEntity((Entity)_baseObject));

        #endregion
        #region public methods

        /// <summary>
        /// Displays the vertex
        /// </summary>
        /// <param name="model">the model in which to display the vertex</param>
        /// <param name="colour">the vertex display colour</param>
        /// <param name="scale">the vertex dislay scale</param>
        /// <param name="highlightState">the highlighted state of the vertex. True = Highlighted</param>
        public void Display(Model model, System.Drawing.Color colour, double scale, bool highlightState)
        {
            // The colour is converted to a COLORREF integer before being passed, since the COM
            // call takes no System.Drawing.Color.
            _baseObject.Display(model.COMObject, colour.ToColorRef(), scale, highlightState);
        }

        /// <summary>
        /// Gets the faces that use the vertex
        /// </summary>
        /// <returns>face2-type faces that use the vertex from left to right of the input diagram, beginning with the top face and ending with the back face</returns>
        public System.Collections.Generic.List<ModelFace> GetAdjacentFaces()
        {
            // An empty or null array from the COM call is passed straight to the helper, which
            // decides what list comes back.
            return Helpers.GetArrayAsList<Face2, ModelFace>(_baseObject.GetAdjacentFaces() as System.Array);
        }

        /// <summary>
        /// Gets the point coordinates of the vertex in the part coordinate system.
        /// </summary>
        /// <param name="inMillimetres">if True the output point will be in millimetres rather than metres. True by default.</param>
        public Point3D GetPoint(bool inMillimetres = true)
        {
            // The COM call returns coordinates in metres as a double array of X, Y and Z.
            var point= (Point3D.FromArray((double[])_baseObject.GetPoint()));
            // Scaling by 1000 converts metres to millimetres, so a vertex at 0.025 m becomes 25
            // mm.
            return inMillimetres ? point*1000 : point;

        }
        #endregion

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            // Uses metres, not the millimetre default of GetPoint, so the text shows the raw model
            // values.
            return GetPoint(false).ToString();
        }
    }
}
