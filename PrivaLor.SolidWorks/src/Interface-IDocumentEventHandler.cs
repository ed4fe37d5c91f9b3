/*
 * Document-level handler contract in which Init binds a manager and a model, and CanAttachToModel
 * lets a handler turn a model down. The generic variant adds per-view handlers, looked up by view
 * or enumerated, and the internal variant adds attaching to every model view.
 */
using System;

namespace PrivaLor.SolidWorks
{
    public interface IDocumentEventHandler : IDisposable
    {
        IDocumentEventHandlerManager DocumentHandlerManager { get; }
        Model Model { get; }

        void Init(IDocumentEventHandlerManager documentHandlerManager, Model model);

        bool CanAttachToModel(Model model);
    }

    public interface IDocumentEventHandler<T> : IDocumentEventHandler where T: IDocumentViewEventHandler
    {
        T this[SolidWorksModelView view] { get; }
        System.Collections.Generic.IEnumerable<T> ViewHandlers { get; }
    }

    internal interface IDocumentEventHandlerWithViewEventHandler : IDocumentEventHandler
    {
        void AttachToAllModelViews();
    }
}
