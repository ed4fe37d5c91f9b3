using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Selection data object
    /// </summary>
    public class ModelSelectData : SolidWorksObject<SelectData>
    {
        #region constructor
        /// <summary>
        /// The interface is cast to the concrete COM class, which fails if another implementation
        /// is passed.
        /// </summary>
        public ModelSelectData(ISelectData selectData) : base((SelectData)selectData)
        {
        }

        public ModelSelectData(SelectData selectData) : base(selectData)
        {
        }

        #endregion

        #region public properties

        /// <summary>
        ///  Gets or sets the model's callout from which you retrieve or set the selection data. Read/write
        /// </summary>
        public ModelCallout Callout { get { var c = _baseObject.Callout; return c != null ? new ModelCallout(c) : null; } set { _baseObject.Callout = value?.COMObject; } }

        /// <summary>
        /// Gets or sets the drawing view that contains the SelectData object. Read/write
        /// </summary>
        public DrawingView View { get { var v = _baseObject.View; return v != null ? new DrawingView(v) : null; } set { _baseObject.View = value?.COMObject; } }

        /// <summary>
        /// Gets or sets whether a model entity has been selected as one of multiple inputs for a mirrored feature, pattern, feature, or macro feature. Read/write
        /// </summary>
        public int Mark { get => _baseObject.Mark; set => _baseObject.Mark = value; }

        /// <summary>
        /// Gets or sets the X point of the selection in the model coordinates. Read/write
        /// </summary>
        public double X { get => _baseObject.X; set => _baseObject.X = value; }

        /// <summary>
        /// Gets or sets the Y point of the selection in the model coordinates. Read/write
        /// </summary>
        public double Y { get => _baseObject.Y; set => _baseObject.Y = value; }

        /// <summary>
        /// Gets or sets the Z point of the selection in the model coordinates. Read/write
        /// </summary>
        public double Z { get => _baseObject.Z; set => _baseObject.Z = value; }

        /// <summary>
        /// Gets or sets the selection in the model coordinates as a Point3D
        /// </summary>
        public Point3D SelectionPoint { get => new Point3D(X, Y, Z); set { X = value.X; Y = value.Y; Z = value.Z; } }


        #endregion
    }
}
