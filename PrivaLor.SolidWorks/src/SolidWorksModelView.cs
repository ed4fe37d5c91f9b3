using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Geo.NET.Shapes;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Wraps a model view. The enum properties cast to and from the int values the COM interface
    /// uses.
    /// </summary>
    public class SolidWorksModelView : SolidWorksObject<ModelView>
    {
        public SolidWorksModelView(IModelView modelView) : base((ModelView)modelView) { }
        public SolidWorksModelView(ModelView modelView) : base(modelView) { }

        #region Props

        /// <summary>
        /// Current display mode for the model view
        /// </summary>
        public swViewDisplayMode_e DisplayMode
        {
            get { return (swViewDisplayMode_e)_baseObject.DisplayMode; }
            set { _baseObject.DisplayMode = (int)value; }
        }

        /// <summary>
        /// Specifies whether or not to enable graphics updates for this model view
        /// </summary>
        public bool EnableGraphicsUpdate
        {
            get { return _baseObject.EnableGraphicsUpdate; }
            set { _baseObject.EnableGraphicsUpdate = value; }
        }

        /// <summary>
        /// Height of the view area for the model view object
        /// </summary>
        public int FrameHeight
        {
            get { return _baseObject.FrameHeight; }
            set { _baseObject.FrameHeight = value; }
        }

        /// <summary>
        /// Width of the view area for the model view object
        /// </summary>
        public int FrameWidth
        {
            get { return _baseObject.FrameWidth; }
            set { _baseObject.FrameWidth = value; }
        }

        /// <summary>
        /// State of the view area for the model view object
        /// </summary>
        public swWindowState_e FrameState
        {
            get { return (swWindowState_e)_baseObject.FrameState; }
            set { _baseObject.FrameState = (int)value; }
        }

        /// <summary>
        /// Viewing transform of the model view
        /// </summary>
        public SolidWorksMathTransform Transform { get { return new SolidWorksMathTransform(_baseObject.Transform); } }

        public SolidWorksMathTransform Orientation
        {
            get { return new SolidWorksMathTransform(_baseObject.Orientation3); }
            // Only the wrapped COM transform is assigned to the view.
            set { _baseObject.Orientation3 = value.COMObject; }
        }

        /// <summary>
        /// The number of sizes away from the object that the camera is.
        /// </summary>
        public double ObjectSizesAway
        {
            get { return _baseObject.ObjectSizesAway; }
            set { _baseObject.ObjectSizesAway = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Activates this model view. Activating a model view causes SolidWorks to display the contents of the model view in a viewport in the SolidWorks graphics area.
        /// </summary>
        public void Activate()
        {
            _baseObject.Activate();
        }

        public void AddPerspective()
        {
            _baseObject.AddPerspective();
        }

        /// <summary>
        /// Retrieves the Mouse object that is associated with this ModelView object
        /// </summary>
        /// <returns>Mouse object</returns>
        public SolidWorksMouse GetMouse()
        {
            Mouse mouse = _baseObject.GetMouse() as Mouse;
            if (mouse == null)
                return null;
            return new SolidWorksMouse(mouse);
        }

        /// <summary>
        /// Retrieves the next model view in this ModelDoc2 object’s model view chain
        /// </summary>
        /// <returns></returns>
        public SolidWorksModelView GetNext()
        {
            ModelView mv = _baseObject.GetNext() as ModelView;

            if (mv == null)
                return null;
            return new SolidWorksModelView(mv);
        }

        /// <summary>
        /// Redraws this model View object.
        /// Usage Notes
        /// In addition to updated graphics regions, SolidWorks uses internal processes to determine when to update graphics. As a result, the current graphics region may be cleared and re-displayed.
        /// </summary>
        public void GraphicsRedraw(Rectangle2D region = null)
        {
            if (region != null)
            {
                // The region is sent as six values: the xyz of the origin of its coordinate system
                // followed by the xyz of its transformed extremity.
                List<double> data = new List<double>();
                data.AddRange(region.CoordinateSystem.Origin.ToArray());
                data.AddRange(region.TransformedExtremity.ToArray());

                _baseObject.GraphicsRedraw(data.ToArray());
            }
            else
            {
                // Null is passed through here, not an empty array, when no region is given.
                _baseObject.GraphicsRedraw(null);
            }
        }

        /// <summary>
        /// Returns true is this model view has perspective
        /// </summary>
        /// <returns></returns>
        public bool HasPerspective()
        {
            return _baseObject.HasPerspective();
        }

        /// <summary>
        /// Remove perspective from this model view
        /// Usage Notes
        /// • This method applies only to model views. It does not apply to drawing views.
        /// • If you use ModelView.RemovePerspective after using ModelView.AddPerspective and the model view does not have perspective, SolidWorks displays the message Nothing to Undo.
        /// </summary>
        public void RemovePerspective()
        {
            _baseObject.RemovePerspective();
        }
        #endregion

        #region Events
        private event BufferSwapNotifyEventHandler _bufferSwapNotify;
        /// <summary>
        /// These handlers return 0 back to the COM event source. When no subscriber is attached,
        /// the null-conditional call does nothing.
        /// </summary>
        private int _baseObject_BufferSwapNotify()
        {
            _bufferSwapNotify?.Invoke();
            return 0;
        }

        /// <summary>
        /// Raised when the view is destroyed. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event DestroyNotifyEventHandler DestroyNotify
        {
            add
            {
                if (_destroyNotify == null)
                    _baseObject.DestroyNotify2 += _baseObject_DestroyNotify2;
                _destroyNotify += value;
            }
            remove
            {
                _destroyNotify -= value;
                if (_destroyNotify == null)
                    _baseObject.DestroyNotify2 -= _baseObject_DestroyNotify2;
            }
        }

        private event DestroyNotifyEventHandler _destroyNotify;
        private int _baseObject_DestroyNotify2(int DestroyType)
        {
            // The raw int is cast to the enum without a range check, so unknown values pass
            // through unchanged.
            _destroyNotify?.Invoke((swDestroyNotifyType_e)DestroyType);
            return 0;
        }

        private event GraphicsRenderPostNotifyEventHandler _graphicsRenderPostNotify;
        private int _baseObject_GraphicsRenderPostNotify()
        {
            _graphicsRenderPostNotify?.Invoke();
            return 0;
        }
        #endregion
    }
}
