/*
 * Wraps the Visualize add-in and gives access to its add-in manager, returning null rather than a
 * wrapper when the add-in supplies none.
 */
using SolidWorks.Visualize.Interfaces;

namespace PrivaLor.SolidWorks.Visualize
{
    public class VisualizeAddin : SolidWorksObject<IVisualizeAddin>
    {
        public VisualizeAddin(IVisualizeAddin visualizeAddin) : base(visualizeAddin) { }

        public VisualizeAddinManager GetAddinManager()
        {
            var manager = _baseObject.GetAddinManager();
            if (manager == null) return null;

            return new VisualizeAddinManager(manager);
        }
    }
}
