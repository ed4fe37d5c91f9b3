/*
 * Binds a per-document event handler to one SolidWorks model and raises DocumentDestroyed when the
 * model reports that it has been destroyed. The constructor subscribes to DestroyNotify on the
 * part, assembly or drawing. It then creates the handler through the callback and calls the
 * handler's Init with the manager and the model. Dispose reverses this: it disposes the handler
 * first, then unsubscribes and drops all DestroyDestroyed listeners.
 */
using System;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    internal class DocumentHandler<TDocumentEventHandler> : IDisposable where TDocumentEventHandler : IDocumentEventHandler
    {
        /// <summary>
        /// A null manager or model throws before anything is subscribed. The callback is invoked
        /// exactly once, and a null result throws ArgumentNullException naming the callback.
        /// </summary>
        public DocumentHandler(IDocumentEventHandlerManager documentHandlerManager, Model model, Func<TDocumentEventHandler> documentHandlerCallback)
        {
            DocumentHandlerManager = documentHandlerManager ?? throw new ArgumentNullException(nameof(documentHandlerManager));
            Model = model ?? throw new ArgumentNullException(nameof(model));

            AttachEventHandlers();

            var handler = documentHandlerCallback();
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(documentHandlerCallback), "Failed to create document event handler using the provided callback");
            }

            DocumentEventHandler = handler;
            DocumentEventHandler.Init(DocumentHandlerManager, Model);
        }

        public Model Model { get; }
        public IDocumentEventHandlerManager DocumentHandlerManager { get; }
        public SolidWorksApplication SolidWorksApplication => DocumentHandlerManager.SolidWorksApplication;
        public TDocumentEventHandler DocumentEventHandler { get; }

        internal event Action<Model> DocumentDestroyed;

        /// <summary>
        /// At most one branch matches. A model that is not a part, an assembly or a drawing gets no
        /// subscription, so it never raises DocumentDestroyed.
        /// </summary>
        private void AttachEventHandlers()
        {
            if (Model.IsPart)
            {
                Model.AsPart().DestroyNotify += OnDestroy;
            }
            else if (Model.IsAssembly)
            {
                Model.AsAssembly().DestroyNotify += OnDestroy;
            }
            else if (Model.IsDrawing)
            {
                Model.AsDrawing().DestroyNotify += OnDestroy;
            }
        }
        /// <summary>
        /// Tests the document kinds in the same order as AttachEventHandlers, so the handler is
        /// removed from the same event source it was added to.
        /// </summary>
        private void DetachEventHandlers()
        {
            if (Model.IsPart)
            {
                Model.AsPart().DestroyNotify -= OnDestroy;
            }
            else if (Model.IsAssembly)
            {
                Model.AsAssembly().DestroyNotify -= OnDestroy;
            }
            else if (Model.IsDrawing)
            {
                Model.AsDrawing().DestroyNotify -= OnDestroy;
            }
        }
        /// <summary>
        /// Other destroy notification types are ignored. Only swDestroyNotifyDestroy passes the
        /// model on to listeners.
        /// </summary>
        private void OnDestroy(swDestroyNotifyType_e destroyType)
        {
            if (destroyType == swDestroyNotifyType_e.swDestroyNotifyDestroy)
            {
                DocumentDestroyed?.Invoke(Model);
            }
        }

        /// <summary>
        /// Setting the event to null removes every subscriber, so this object keeps no references
        /// to them after disposal.
        /// </summary>
        public void Dispose()
        {
            DocumentEventHandler.Dispose();
            DetachEventHandlers();
            DocumentDestroyed = null;
        }
    }
}
