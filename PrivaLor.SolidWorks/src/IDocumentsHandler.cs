/*
 * Disposable document handler that can attach to one model or to every open one. The generic form
 * adds an indexer that returns the per-model IDocumentEventHandler.
 */
using System;

namespace PrivaLor.SolidWorks
{
    public interface IDocumentsHandler : IDisposable
    {
        IDocumentEventHandlerManager DocumentHandlerManager { get; }
        SolidWorksApplication SolidWorksApplication { get; }

        void AttachToAllOpenedDocuments();

        void AttachDocument(Model model);
    }

    public interface IDocumentsHandler<T> : IDocumentsHandler where T : IDocumentEventHandler
    {
        T this[Model model] { get; }
    }
}
