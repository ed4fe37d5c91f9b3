/*
 * Disposable handler for one model view. Init receives the manager, model and view that correspond
 * to its read-only properties.
 */
using System;

namespace PrivaLor.SolidWorks
{
    public interface IDocumentViewEventHandler : IDisposable
    {
        SolidWorksModelView View { get; }
        Model Model { get; }
        IDocumentEventHandlerManager DocumentHandlerManager { get; }
        SolidWorksApplication SolidWorksApplication { get; }

        void Init(IDocumentEventHandlerManager documentHandlerManager, Model model, SolidWorksModelView view);
    }
}
