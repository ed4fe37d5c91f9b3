using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Wraps the manager of the model views and FeatureManager tabs of one document.
    /// </summary>
    public class SolidWorksModelViewManager : SolidWorksObject<ModelViewManager>
    {
        public SolidWorksModelViewManager(IModelViewManager modelViewManager) : base((ModelViewManager)modelViewManager) { }
        public SolidWorksModelViewManager(ModelViewManager modelViewManager) : base(modelViewManager) { }

        #region Props

        /// <summary>
        /// Active FeatureManager tab index
        /// </summary>
        public int ActiveFeatureManagerTabIndex
        {
            get { return _baseObject.ActiveFeatureManagerTabIndex; }
            set { _baseObject.ActiveFeatureManagerTabIndex = value; }
        }

        /// <summary>
        /// Retrieves the model document (ModelDoc2 object) that owns the ModelViewManager object.
        /// </summary>
        public Model Document
        {
            get
            {
                ModelDoc2 document = _baseObject.Document as ModelDoc2;

                // If the owner is not a ModelDoc2, null is returned instead of a wrapper.
                if (document == null)
                    return null;
                return new Model(document);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a dedicated FeatureManager tree display window using the given windows handle
        /// </summary>
        /// <param name="iconPath">Complete path to the icon file associated with your tab</param>
        /// <param name="windowHandle">Parent window or control handle for your tab</param>
        /// <param name="tooltip">Tooltip for your tab</param>
        /// <param name="pane">Which pane in FeatureManager in which to display your tab</param>
        /// <returns>The FeatureManager view, or null</returns>
        public SolidWorksFeatureManagerView CreateFeatureMgrWindowFromHandlex64(string iconPath, System.IntPtr windowHandle, string tooltip, swFeatMgrPane_e pane)
        {
            // Converts the pointer with ToInt64 so that the long overload receives the full 64-bit
            // handle.
            return CreateFeatureMgrWindowFromHandlex64(iconPath, windowHandle.ToInt64(), tooltip, pane);
        }

        /// <summary>
        /// Creates a dedicated FeatureManager tree display window using the given windows handle
        /// </summary>
        /// <param name="iconPath">Complete path to the icon file associated with your tab</param>
        /// <param name="windowHandle">Parent window or control handle for your tab</param>
        /// <param name="tooltip">Tooltip for your tab</param>
        /// <param name="pane">Which pane in FeatureManager in which to display your tab</param>
        /// <returns>The FeatureManager view, or null</returns>
        public SolidWorksFeatureManagerView CreateFeatureMgrWindowFromHandlex64(string iconPath, long windowHandle, string tooltip, swFeatMgrPane_e pane)
        {
            // The pane enum is sent as its int value. If no FeatMgrView comes back, the method
            // returns null.
            FeatMgrView fmv = _baseObject.CreateFeatureMgrWindowFromHandlex64(iconPath, windowHandle, tooltip, (int)pane) as FeatMgrView;
            if (fmv == null)
                return null;
            return new SolidWorksFeatureManagerView(fmv);
        }


        /// <summary>
        /// Get the index of the ConfigurationManager tab
        /// </summary>
        /// <returns></returns>
        public int GetConfigurationManagerTabIndex()
        {
            return _baseObject.GetConfigurationManagerTabIndex();
        }

        /// <summary>
        /// Get the index of the DimXpertManager tab
        /// </summary>
        /// <returns></returns>
        public int GetDimXpertManagerTabIndex()
        {
            return _baseObject.GetDimXpertManagerTabIndex();
        }

        /// <summary>
        /// Get the index of the DisplayManager tab
        /// </summary>
        /// <returns></returns>
        public int GetDisplayManagerTabIndex()
        {
            return _baseObject.GetDisplayManagerTabIndex();
        }

        /// <summary>
        /// Get the index of the FeatureManager tree tab
        /// </summary>
        /// <returns></returns>
        public int GetFeatureManagerTreeTabIndex()
        {
            return _baseObject.GetFeatureManagerTreeTabIndex();
        }

        /// <summary>
        /// Get the index of the PropertyManager tab
        /// </summary>
        /// <returns></returns>
        public int GetPropertyManagerTabIndex()
        {
            return _baseObject.GetPropertyManagerTabIndex();
        }
        #endregion
    }
}
