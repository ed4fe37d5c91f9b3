/*
 * Wraps a FeatureManager view object so callers can activate, deactivate or delete it. Each notify
 * callback turns the raw drawing-view argument into a DrawingView wrapper and raises the matching
 * private event.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksFeatureManagerView : SolidWorksObject<FeatMgrView>
    {
        /// <summary>
        /// The explicit cast to FeatMgrView throws if the interface instance is not that concrete
        /// type.
        /// </summary>
        public SolidWorksFeatureManagerView(IFeatMgrView featureManagerView)
            : base((FeatMgrView)featureManagerView)
        { }

        public SolidWorksFeatureManagerView(FeatMgrView featureManagerView)
            : base(featureManagerView)
        { }

        /// <summary>
        /// The raw integer result is cast to swFeatMgrPane_e; no range check is done, so an unknown
        /// value passes through as an unnamed enum value.
        /// </summary>
        public swFeatMgrPane_e ActivateView() => (swFeatMgrPane_e)_baseObject.ActivateView();

        public bool DeActivateView() => _baseObject.DeActivateView();

        public bool DeleteView() => _baseObject.DeleteView();

        private event FeatureManagerViewNotifyEventHandler _featureManagerViewActivateNotify;
        private int FeatureManagerViewActivateNotify(ref object drawingView)
        {
            // The argument arrives as an untyped object; anything that is not a View gives null,
            // and subscribers then receive null rather than a wrapper.
            var view = drawingView as View;
            _featureManagerViewActivateNotify?.Invoke(view != null ? new DrawingView(view) : null);
            // Returns 0 whether or not anyone is subscribed.
            return 0;
        }

        private event FeatureManagerViewNotifyEventHandler _featureManagerViewDeactivateNotify;
        private int FeatureManagerViewDeactivateNotify(ref object drawingView)
        {
            var view = drawingView as View;
            _featureManagerViewDeactivateNotify?.Invoke(view != null ? new DrawingView(view) : null);
            return 0;
        }

        private event FeatureManagerViewNotifyEventHandler _featureManagerViewDestroyNotify;
        private int FeatureManagerViewDestroyNotify(ref object drawingView)
        {
            var view = drawingView as View;
            _featureManagerViewDestroyNotify?.Invoke(view != null ? new DrawingView(view) : null);
            return 0;
        }
    }
}
