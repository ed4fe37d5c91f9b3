/*
 * Wraps the Visualize add-in manager, exposing its render options and passing render requests
 * through.
 */
using SolidWorks.Visualize.Interfaces;

namespace PrivaLor.SolidWorks.Visualize
{
    public class VisualizeAddinManager : SolidWorksObject<IVisualizeAddinManager>
    {
        public VisualizeAddinManager(IVisualizeAddinManager visualizeAddinManager) : base(visualizeAddinManager) { }

        public RenderOptions RenderOptions
        {
            get
            {
                // Each read builds a new RenderOptions wrapper over what the manager returns, or
                // gives null when it returns none.
                var res = _baseObject.RenderOptions;
                if (res == null)
                    return null;

                return new RenderOptions(res);
            }
        }

        public bool Render() => _baseObject.Render();

        /// <summary>
        /// The handler defaults to null and is passed to the COM call as given.
        /// </summary>
        public bool StartRender(IRenderNotificationHandler renderNotificationHandler = null) => _baseObject.StartRender(renderNotificationHandler);
    }
}
