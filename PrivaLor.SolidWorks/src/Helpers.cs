/*
 * Tracks the open SolidWorks documents and their model views, creating one caller-supplied event
 * handler per accepted document and per view, and disposing it when SolidWorks reports that the
 * document or view is destroyed. DocumentsHandler listens to application notifications and rescans
 * the whole document list on each one. AttachDocument uses a probe handler's CanAttachToModel to
 * decide whether a model is tracked. The part, assembly and drawing bases narrow Model to a typed
 * object during initialisation. The generic bases also keep a dictionary of view handlers that is
 * rescanned whenever a new view appears. Assembly bases pass resolved components back to every
 * documents handler, and the remaining classes are thin wrappers that forward PropertyManager page
 * control members to the underlying COM object.
 */
using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Generic;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{


    /// <summary>
    /// Holds one DocumentHandler wrapper per Model that a probe handler accepted. Models that were
    /// rejected are not stored, so the callback is invoked again for them on every later rescan.
    /// </summary>
    internal class DocumentsHandler<TDocumentHandler> : IDocumentsHandler<TDocumentHandler>
        where TDocumentHandler : IDocumentEventHandler
    {

        public IDocumentEventHandlerManager DocumentHandlerManager { get; }

        /// <summary>
        /// Entries are added only by AttachDocument, removed when the wrapper raises
        /// DocumentDestroyed, and cleared by Dispose.
        /// </summary>
        public Dictionary<Model, DocumentHandler<TDocumentHandler>> OpenModels { get; } = new Dictionary<Model, DocumentHandler<TDocumentHandler>>();

        /// <summary>
        /// Both arguments are required. The constructor already attaches to every document open at
        /// that point, so the handlers exist as soon as construction returns.
        /// </summary>
        public DocumentsHandler(IDocumentEventHandlerManager documentHandlerManager, Func<TDocumentHandler> documentHandlerCallback)
        {
            DocumentHandlerManager = documentHandlerManager ?? throw new ArgumentNullException(nameof(documentHandlerManager));
            // This must be assigned before AttachEventHandlers runs, because the initial scan
            // invokes the callback. If it were assigned after that call, the scan would hit a null
            // delegate.
            DocumentHandlerCallback = documentHandlerCallback ?? throw new ArgumentNullException(nameof(documentHandlerCallback));
            AttachEventHandlers();
        }

        private Func<TDocumentHandler> DocumentHandlerCallback { get; }

        public SolidWorksApplication SolidWorksApplication => DocumentHandlerManager.SolidWorksApplication;

        /// <summary>
        /// Returns default (null for reference handler types) for a model that is not tracked,
        /// including a model whose probe handler rejected it.
        /// </summary>
        public TDocumentHandler this[Model model] =>
            OpenModels.TryGetValue(model, out var documentHandler) ?
                documentHandler.DocumentEventHandler :
                default;



        /// <summary>
        /// Subscribes to the application notifications first and then scans the documents that are
        /// already open.
        /// </summary>
        private void AttachEventHandlers()
        {
            AttachSolidWorksEvents();
            AttachToAllOpenedDocuments();
        }
        private void AttachSolidWorksEvents()
        {
            SolidWorksApplication.ActiveWindowChangedNotify += ActiveWindowChangedNotify;
            SolidWorksApplication.DocumentLoadNotify += DocumentLoadNotify;
            SolidWorksApplication.FileNewNotify += FileNewNotify;
            SolidWorksApplication.FileOpenPostNotify += FileOpenPostNotify;
        }


        /// <summary>
        /// Removes exactly the four subscriptions added in AttachSolidWorksEvents. Dispose calls
        /// this first.
        /// </summary>
        private void DetachSolidWorksEvents()
        {
            SolidWorksApplication.ActiveWindowChangedNotify -= ActiveWindowChangedNotify;
            SolidWorksApplication.DocumentLoadNotify -= DocumentLoadNotify;
            SolidWorksApplication.FileNewNotify -= FileNewNotify;
            SolidWorksApplication.FileOpenPostNotify -= FileOpenPostNotify;
        }


        /// <summary>
        /// Every application notification is handled the same way, with a full rescan. A repeat
        /// scan adds no duplicates, because AttachDocument only refreshes views for models that are
        /// already tracked.
        /// </summary>
        private void ActiveWindowChangedNotify()
        {
            AttachToAllOpenedDocuments();
        }

        private void DocumentLoadNotify(string title, string filePath)
        {
            AttachToAllOpenedDocuments();
        }


        private void FileOpenPostNotify(string filePath)
        {
            AttachToAllOpenedDocuments();
        }

        private void FileNewNotify(Model model, swDocumentTypes_e DocType, string templateName)
        {
            AttachToAllOpenedDocuments();
        }

        public void AttachToAllOpenedDocuments()
        {
            // Walks the application's document chain until GetNext returns null. With no documents
            // open, the loop body never runs.
            for (Model model = SolidWorksApplication.GetFirstDocument(); model != null; model = model.GetNext())
            {
                AttachDocument(model);
            }
        }
        /// <summary>
        /// For an untracked model, a handler is created only to ask CanAttachToModel. If it
        /// accepts, a separate DocumentHandler wrapper is built with the same callback and stored.
        /// For example, with a part-only handler type, an assembly model is rejected and left out
        /// of OpenModels.
        /// </summary>
        public void AttachDocument(Model model)
        {
            if (!OpenModels.ContainsKey(model))
            {
                var documentHandler = DocumentHandlerCallback.Invoke();
                // A callback that returns null fails the scan with ArgumentNullException. This
                // propagates out of whichever notification or constructor started the scan.
                if (documentHandler == null) throw new ArgumentNullException(nameof(DocumentHandlerCallback), $"Failed to create document event handler using the provided callback");
                if (documentHandler.CanAttachToModel(model))
                {
                    var documentHandlerCOMProxy = new DocumentHandler<TDocumentHandler>(DocumentHandlerManager, model, DocumentHandlerCallback);
                    documentHandlerCOMProxy.DocumentDestroyed += DocHandler_DocumentDestroyed;
                    OpenModels.Add(model, documentHandlerCOMProxy);
                }
            }
            else
            {
                // An already tracked model whose handler tracks views gets its views rescanned.
                // This is how a component change in an assembly, routed here through
                // ComponentStateChange, picks up views opened since the model was first attached.
                if (OpenModels[model].DocumentEventHandler is IDocumentEventHandlerWithViewEventHandler documentHandlerWithViewEventHandler)
                {
                    documentHandlerWithViewEventHandler.AttachToAllModelViews();
                }
            }
        }

        /// <summary>
        /// Expects the model to still be in OpenModels, since only wrappers stored there subscribe
        /// to this handler. The wrapper is disposed before its entry is removed.
        /// </summary>
        private void DocHandler_DocumentDestroyed(Model model)
        {
            OpenModels[model].Dispose();
            OpenModels.Remove(model);
        }

        /// <summary>
        /// Detaching first stops application notifications from adding models while the existing
        /// wrappers are being disposed. The dictionary is emptied afterwards.
        /// </summary>
        public void Dispose()
        {
            DetachSolidWorksEvents();
            foreach (DocumentHandler<TDocumentHandler> handler in OpenModels.Values)
            {
                handler.Dispose();
            }
            OpenModels.Clear();
        }
    }

    /// <summary>
    /// Pairs one model view with one caller-created view handler. It raises ViewDestroyed so that
    /// the owning document handler can drop and dispose it.
    /// </summary>
    internal class DocumentViewHandler<TDocumentViewEventHandler> : IDisposable
        where TDocumentViewEventHandler : IDocumentViewEventHandler
    {



        public DocumentViewHandler(IDocumentEventHandlerManager documentHandlerManager, Model model, SolidWorksModelView view, Func<TDocumentViewEventHandler> viewHandlerCallback)
        {
            DocumentHandlerManager = documentHandlerManager ?? throw new ArgumentNullException(nameof(documentHandlerManager));
            Model = model ?? throw new ArgumentNullException(nameof(model));
            View = view ?? throw new ArgumentNullException(nameof(view));
            // DestroyNotify is subscribed before the view handler is created. The callback is
            // checked for null only after this subscription.
            AttachEventHandlers();
            if (viewHandlerCallback == null) throw new ArgumentNullException(nameof(viewHandlerCallback));
            var documentViewEventHandler = viewHandlerCallback.Invoke();
            if (documentViewEventHandler == null) throw new ArgumentNullException(nameof(viewHandlerCallback), $"Failed to create document event handler using the provided callback");
            DocumentViewEventHandler = documentViewEventHandler;
            // Init sets the manager, model and view on the handler. For
            // DocumentViewEventHandlerBase subclasses, it then runs OnInitialise followed by
            // AttachEventHandlers.
            DocumentViewEventHandler.Init(DocumentHandlerManager, Model, View);
        }

        public SolidWorksModelView View { get; private set; }
        public Model Model { get; private set; }
        public IDocumentEventHandlerManager DocumentHandlerManager { get; private set; }

        public SolidWorksApplication SolidWorksApplication => DocumentHandlerManager.SolidWorksApplication;

        public TDocumentViewEventHandler DocumentViewEventHandler { get; }

        /// <summary>
        /// The owning DocumentEventHandlerBase subscribes to this event. Its handler disposes this
        /// object and removes it from OpenViews.
        /// </summary>
        internal event Action<SolidWorksModelView> ViewDestroyed;

        private void AttachEventHandlers()
        {
            View.DestroyNotify += OnDestroy;
        }
        private void DetachEventHandlers()
        {
            View.DestroyNotify -= OnDestroy;
        }

        /// <summary>
        /// Only swDestroyNotifyDestroy is acted on. Any other destroy type leaves the view tracked.
        /// </summary>
        private void OnDestroy(swDestroyNotifyType_e destroyType)
        {
            if (destroyType == swDestroyNotifyType_e.swDestroyNotifyDestroy)
            {
                ViewDestroyed?.Invoke(View);
            }
        }

        /// <summary>
        /// The user handler is disposed first, then the DestroyNotify subscription is removed.
        /// Setting ViewDestroyed to null drops the owner's subscription.
        /// </summary>
        public void Dispose()
        {
            DocumentViewEventHandler.Dispose();
            DetachEventHandlers();
            ViewDestroyed = null;
        }
    }



    /// <summary>
    /// Assembly handler without per-view handlers. It also listens for component state and
    /// appearance changes so that component documents get attached by every documents handler.
    /// </summary>
    public abstract class AssemblyEventHandlerBase : DocumentEventHandlerBase
    {
        public Assembly Assembly { get; private set; }

        /// <summary>
        /// Init calls OnInitialise before this method, so Assembly is still null inside
        /// OnInitialise. The private AttachEventHandlers in this class hides the abstract one of
        /// the same name, and this call binds to the private method. Init then calls the subclass's
        /// override separately.
        /// </summary>
        internal override void InternalInitialise()
        {
            base.InternalInitialise();
            Assembly = Model.AsAssembly() ?? throw new ArgumentException("The model is not an assembly", nameof(Model));
            AttachEventHandlers();
        }

        /// <summary>
        /// Sealed so that subclasses cannot accept other model types. DocumentsHandler relies on
        /// this check to skip parts and drawings.
        /// </summary>
        public sealed override bool CanAttachToModel(Model model)
        {
            return model.IsAssembly;
        }

        private void AttachEventHandlers()
        {
            Assembly.ComponentStateChangeNotify += ComponentStateChangeNotify;
            Assembly.ComponentDisplayStateChangeNotify += ComponentDisplayStateOrVisualPropertiesChangeNotify;
            Assembly.ComponentVisualPropertiesChangeNotify += ComponentDisplayStateOrVisualPropertiesChangeNotify;
        }

        private void DetachEventHandlers()
        {
            Assembly.ComponentStateChangeNotify -= ComponentStateChangeNotify;
            Assembly.ComponentDisplayStateChangeNotify -= ComponentDisplayStateOrVisualPropertiesChangeNotify;
            Assembly.ComponentVisualPropertiesChangeNotify -= ComponentDisplayStateOrVisualPropertiesChangeNotify;
        }

        /// <summary>
        /// The old state is ignored; only the new suppression state decides whether anything is
        /// attached.
        /// </summary>
        private void ComponentStateChangeNotify(AssemblyComponent component, string compName, swComponentSuppressionState_e oldCompState, swComponentSuppressionState_e newCompState)
        {
            ComponentStateChange(component.Model, newCompState);
        }

        /// <summary>
        /// A display-state or visual-property change is treated as if the component had just been
        /// resolved, so its model goes through the same attach path.
        /// </summary>
        private void ComponentDisplayStateOrVisualPropertiesChangeNotify(AssemblyComponent component)
        {
            ComponentStateChange(component.Model, swComponentSuppressionState_e.swComponentResolved);
        }

        /// <summary>
        /// Only resolved or fully resolved components are passed on; other states such as
        /// suppressed or lightweight are ignored. The component's model goes to every documents
        /// handler of the manager, so handlers of any type get a chance to accept it. For example,
        /// a part component becoming resolved lets a part-handler DocumentsHandler attach that
        /// part's model.
        /// </summary>
        private void ComponentStateChange(Model componentModel, swComponentSuppressionState_e newComponentState)
        {
            if (newComponentState == swComponentSuppressionState_e.swComponentResolved ||
                newComponentState == swComponentSuppressionState_e.swComponentFullyResolved)
            {
                foreach (IDocumentsHandler documentsHandler in DocumentHandlerManager.DocumentsHandlers)
                {
                    documentsHandler.AttachDocument(componentModel);
                }
            }
        }

        /// <summary>
        /// base.Dispose runs the subclass's DetachEventHandlers override. The private
        /// DetachEventHandlers here then removes the three component subscriptions.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DetachEventHandlers();
        }
    }
    /// <summary>
    /// Supplies a parameterless factory that creates a new TDocumentViewEventHandler for each view,
    /// for view handler types that have a public parameterless constructor.
    /// </summary>
    public abstract class AssemblyEventHandlerBase<TDocumentViewEventHandler> : AssemblyEventHandlerWithConstructorBase<TDocumentViewEventHandler>
        where TDocumentViewEventHandler : IDocumentViewEventHandler, new()
    {
        public AssemblyEventHandlerBase() : base(() => new TDocumentViewEventHandler())
        {
        }
    }

    /// <summary>
    /// Same assembly behaviour as the non-generic base, plus per-view handlers built with the given
    /// callback.
    /// </summary>
    public abstract class AssemblyEventHandlerWithConstructorBase<TDocumentViewEventHandler> : DocumentEventHandlerBase<TDocumentViewEventHandler>
        where TDocumentViewEventHandler : IDocumentViewEventHandler
    {
        public AssemblyEventHandlerWithConstructorBase(Func<TDocumentViewEventHandler> viewHandlerCallback) : base(viewHandlerCallback)
        {
        }

        public Assembly Assembly { get; private set; }

        /// <summary>
        /// base.InternalInitialise attaches all current views and the new-view notification before
        /// Assembly is assigned. A non-assembly model would therefore already have view handlers
        /// when this throws.
        /// </summary>
        internal override void InternalInitialise()
        {
            base.InternalInitialise();
            Assembly = Model.AsAssembly() ?? throw new ArgumentException("The model is not an assembly", nameof(Model));
            AttachEventHandlers();
        }

        public sealed override bool CanAttachToModel(Model model)
        {
            return model.IsAssembly;
        }

        /// <summary>
        /// Private and hiding the inherited abstract method of the same name, so only calls made
        /// inside this class reach it.
        /// </summary>
        private void AttachEventHandlers()
        {
            Assembly.ComponentStateChangeNotify += ComponentStateChangeNotify;
            Assembly.ComponentDisplayStateChangeNotify += ComponentDisplayStateOrVisualPropertiesChangeNotify;
            Assembly.ComponentVisualPropertiesChangeNotify += ComponentDisplayStateOrVisualPropertiesChangeNotify;
        }

        private void DetachEventHandlers()
        {
            Assembly.ComponentStateChangeNotify -= ComponentStateChangeNotify;
            Assembly.ComponentDisplayStateChangeNotify -= ComponentDisplayStateOrVisualPropertiesChangeNotify;
            Assembly.ComponentVisualPropertiesChangeNotify -= ComponentDisplayStateOrVisualPropertiesChangeNotify;
        }

        private void ComponentStateChangeNotify(AssemblyComponent component, string compName, swComponentSuppressionState_e oldCompState, swComponentSuppressionState_e newCompState)
        {
            ComponentStateChange(component.Model, newCompState);
        }

        private void ComponentDisplayStateOrVisualPropertiesChangeNotify(AssemblyComponent component)
        {
            ComponentStateChange(component.Model, swComponentSuppressionState_e.swComponentResolved);
        }

        /// <summary>
        /// Identical rule to the non-generic assembly base: only resolved or fully resolved
        /// components are forwarded to every documents handler.
        /// </summary>
        private void ComponentStateChange(Model componentModel, swComponentSuppressionState_e newComponentState)
        {
            if (newComponentState == swComponentSuppressionState_e.swComponentResolved ||
                newComponentState == swComponentSuppressionState_e.swComponentFullyResolved)
            {
                foreach (IDocumentsHandler documentsHandler in DocumentHandlerManager.DocumentsHandlers)
                {
                    documentsHandler.AttachDocument(componentModel);
                }
            }
        }

        /// <summary>
        /// The subclass's detach runs through base.Dispose, which also disposes all view handlers.
        /// The component subscriptions are removed after that.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DetachEventHandlers();
        }
    }

    /// <summary>
    /// Common document handler base. Init is reachable only through IDocumentEventHandler and fixes
    /// the start-up order for all derived handlers.
    /// </summary>
    public abstract class DocumentEventHandlerBase : IDocumentEventHandler
    {
        protected abstract void AttachEventHandlers();
        protected abstract void DetachEventHandlers();
        public abstract bool CanAttachToModel(Model model);


        public IDocumentEventHandlerManager DocumentHandlerManager { get; private set; }

        public SolidWorksApplication SolidWorksApplication => DocumentHandlerManager.SolidWorksApplication;

        public Model Model { get; private set; }


        /// <summary>
        /// No argument checks are made here. The order is OnInitialise (subclass hook), then
        /// InternalInitialise (typed model and views in the library bases), then the subclass's
        /// AttachEventHandlers.
        /// </summary>
        void IDocumentEventHandler.Init(IDocumentEventHandlerManager documentHandlerManager, Model model)
        {
            DocumentHandlerManager = documentHandlerManager;
            Model = model;
            OnInitialise();
            InternalInitialise();
            AttachEventHandlers();
        }

        /// <summary>
        /// Empty at this level. The typed bases override it to set Part, Assembly or Drawing and,
        /// in the generic bases, to attach views.
        /// </summary>
        internal virtual void InternalInitialise()
        {

        }
        protected virtual void OnInitialise()
        {

        }

        /// <summary>
        /// Only the subclass's own subscriptions are removed here. The derived bases extend Dispose
        /// to remove theirs.
        /// </summary>
        public virtual void Dispose()
        {
            DetachEventHandlers();
        }
    }
    /// <summary>
    /// Adds per-view tracking: one DocumentViewHandler per model view, created with
    /// ViewHandlerCallback.
    /// </summary>
    public abstract class DocumentEventHandlerBase<TDocumentViewEventHandler> : DocumentEventHandlerBase, IDocumentEventHandler<TDocumentViewEventHandler>, IDocumentEventHandlerWithViewEventHandler
        where TDocumentViewEventHandler : IDocumentViewEventHandler
    {

        /// <summary>
        /// Keyed by view. Entries are added by AttachModelView and removed on ViewDestroyed or
        /// Dispose.
        /// </summary>
        internal Dictionary<SolidWorksModelView, DocumentViewHandler<TDocumentViewEventHandler>> OpenViews { get; } = new Dictionary<SolidWorksModelView, DocumentViewHandler<TDocumentViewEventHandler>>();

        public DocumentEventHandlerBase(Func<TDocumentViewEventHandler> viewHandlerCallback)
        {
            ViewHandlerCallback = viewHandlerCallback ?? throw new ArgumentNullException(nameof(viewHandlerCallback));
        }

        private Func<TDocumentViewEventHandler> ViewHandlerCallback { get; }
        /// <summary>
        /// Returns default when the view is not tracked.
        /// </summary>
        public TDocumentViewEventHandler this[SolidWorksModelView view] => OpenViews.TryGetValue(view, out var viewHandlerCOMProxy) ? viewHandlerCOMProxy.DocumentViewEventHandler : default;

        /// <summary>
        /// Lazily enumerates OpenViews. If a view is added or destroyed while a caller is still
        /// iterating, the dictionary enumerator throws InvalidOperationException.
        /// </summary>
        public IEnumerable<TDocumentViewEventHandler> ViewHandlers
        {
            get
            {
                foreach (var pair in OpenViews)
                {
                    yield return pair.Value.DocumentViewEventHandler;
                }
            }
        }

        /// <summary>
        /// Existing views are attached before subscribing to new-view notifications. The base
        /// InternalInitialise is not called.
        /// </summary>
        internal override void InternalInitialise()
        {
            AttachToAllModelViews();

            AttachNewViewEventHandlers();
        }

        /// <summary>
        /// Exactly one branch runs. A model that is none of part, assembly or drawing gets no
        /// new-view subscription, but its existing views are still attached.
        /// </summary>
        private void AttachNewViewEventHandlers()
        {
            if (Model.IsPart)
            {
                Model.AsPart().ViewNewNotify += OnNewView;
            }
            else if (Model.IsAssembly)
            {
                Model.AsAssembly().ViewNewNotify += OnNewView;
            }
            else if (Model.IsDrawing)
            {
                Model.AsDrawing().ViewNewNotify += OnNewView;
            }
        }

        /// <summary>
        /// Checks the model type in the same way, so it removes the subscription added by
        /// AttachNewViewEventHandlers.
        /// </summary>
        private void DetachNewViewEventHandlers()
        {
            if (Model.IsPart)
            {
                Model.AsPart().ViewNewNotify -= OnNewView;
            }
            else if (Model.IsAssembly)
            {
                Model.AsAssembly().ViewNewNotify -= OnNewView;
            }
            else if (Model.IsDrawing)
            {
                Model.AsDrawing().ViewNewNotify -= OnNewView;
            }
        }

        private void OnNewView(SolidWorksModelView newView)
        {
            // Called when a new view is created.
            AttachToAllModelViews();
        }

        /// <summary>
        /// Explicit interface entry point that DocumentsHandler.AttachDocument calls for models
        /// that are already tracked.
        /// </summary>
        void IDocumentEventHandlerWithViewEventHandler.AttachToAllModelViews()
        {
            AttachToAllModelViews();
        }

        private void AttachToAllModelViews()
        {
            // Walks the model's view chain until GetNext returns null. Views that are already
            // tracked are skipped by AttachModelView.
            for (var modelView = Model.GetFirstModelView(); modelView != null; modelView = modelView.GetNext())
            {
                AttachModelView(modelView);
            }
        }

        /// <summary>
        /// The wrapper's constructor invokes the callback and calls Init on the new view handler. A
        /// failure there leaves OpenViews unchanged.
        /// </summary>
        private void AttachModelView(SolidWorksModelView view)
        {
            if (!OpenViews.ContainsKey(view))
            {
                var viewHandlerCOMProxy = new DocumentViewHandler<TDocumentViewEventHandler>(DocumentHandlerManager, Model, view, ViewHandlerCallback);
                viewHandlerCOMProxy.ViewDestroyed += ViewHandler_ViewDestroyed;
                OpenViews.Add(view, viewHandlerCOMProxy);
            }
        }

        /// <summary>
        /// Assumes the view is tracked. The wrapper is disposed before its entry is removed.
        /// </summary>
        private void ViewHandler_ViewDestroyed(SolidWorksModelView view)
        {
            OpenViews[view].Dispose();
            OpenViews.Remove(view);
        }

        /// <summary>
        /// Subclass events are detached first, then the new-view subscription, then every view
        /// handler is disposed and the dictionary emptied.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DetachNewViewEventHandlers();
            foreach (DocumentViewHandler<TDocumentViewEventHandler> viewHandler in OpenViews.Values)
            {
                viewHandler.Dispose();
            }
            OpenViews.Clear();
        }
    }

    /// <summary>
    /// Base for per-view handlers. Init is reachable only through IDocumentViewEventHandler and is
    /// called by DocumentViewHandler's constructor.
    /// </summary>
    public abstract class DocumentViewEventHandlerBase : IDocumentViewEventHandler
    {

        protected abstract void AttachEventHandlers();
        protected abstract void DetachEventHandlers();

        /// <summary>
        /// Null arguments throw before any state is set. OnInitialise runs before
        /// AttachEventHandlers so that a subclass can prepare state its event handlers use.
        /// </summary>
        void IDocumentViewEventHandler.Init(IDocumentEventHandlerManager documentHandlerManager, Model model, SolidWorksModelView view)
        {
            DocumentHandlerManager = documentHandlerManager ?? throw new ArgumentNullException(nameof(documentHandlerManager));
            Model = model ?? throw new ArgumentNullException(nameof(model));
            View = view ?? throw new ArgumentNullException(nameof(view));
            OnInitialise();
            AttachEventHandlers();
        }

        public IDocumentEventHandlerManager DocumentHandlerManager { get; private set; }
        public SolidWorksApplication SolidWorksApplication => DocumentHandlerManager.SolidWorksApplication;
        public Model Model { get; private set; }
        public SolidWorksModelView View { get; private set; }
        protected virtual void OnInitialise()
        {

        }

        /// <summary>
        /// Removes only the subclass's subscriptions. DocumentViewHandler.Dispose calls this before
        /// it unhooks DestroyNotify.
        /// </summary>
        public virtual void Dispose()
        {
            DetachEventHandlers();
        }
    }



    /// <summary>
    /// Drawing handler without per-view handlers. It adds no events of its own, only the typed
    /// Drawing property and the sealed model-type check.
    /// </summary>
    public abstract class DrawingEventHandlerBase : DocumentEventHandlerBase
    {
        public Drawing Drawing { get; private set; }

        /// <summary>
        /// Drawing is assigned after OnInitialise has run, so it is still null inside that hook.
        /// </summary>
        internal override void InternalInitialise()
        {
            base.InternalInitialise();
            Drawing = Model.AsDrawing() ?? throw new ArgumentException("The model is not a drawing", nameof(Model));
        }

        public sealed override bool CanAttachToModel(Model model)
        {
            return model.IsDrawing;
        }
    }
    /// <summary>
    /// Parameterless convenience form that creates view handlers with new
    /// TDocumentViewEventHandler().
    /// </summary>
    public abstract class DrawingEventHandlerBase<TDocumentViewEventHandler> : DrawingEventHandlerWithConstructorBase<TDocumentViewEventHandler>
        where TDocumentViewEventHandler : IDocumentViewEventHandler, new()
    {
        public DrawingEventHandlerBase() : base(() => new TDocumentViewEventHandler())
        {
        }
    }

    public abstract class DrawingEventHandlerWithConstructorBase<TDocumentViewEventHandler> : DocumentEventHandlerBase<TDocumentViewEventHandler>
        where TDocumentViewEventHandler : IDocumentViewEventHandler
    {
        public DrawingEventHandlerWithConstructorBase(Func<TDocumentViewEventHandler> viewHandlerCallback) : base(viewHandlerCallback)
        {
        }

        public Drawing Drawing { get; private set; }

        /// <summary>
        /// Views are attached by base.InternalInitialise before the model type is confirmed here.
        /// </summary>
        internal override void InternalInitialise()
        {
            base.InternalInitialise();
            Drawing = Model.AsDrawing() ?? throw new ArgumentException("The model is not a drawing", nameof(Model));
        }

        public sealed override bool CanAttachToModel(Model model)
        {
            return model.IsDrawing;
        }
    }



    /// <summary>
    /// Part handler without per-view handlers, with the typed Part property and a sealed part-only
    /// check.
    /// </summary>
    public abstract class PartEventHandlerBase : DocumentEventHandlerBase
    {
        public Part Part { get; private set; }

        internal override void InternalInitialise()
        {
            base.InternalInitialise();
            Part = Model.AsPart() ?? throw new ArgumentException("The model is not a part", nameof(Model));
        }

        public sealed override bool CanAttachToModel(Model model)
        {
            return model.IsPart;
        }
    }
    /// <summary>
    /// Parameterless convenience form that creates view handlers with new
    /// TDocumentViewEventHandler().
    /// </summary>
    public abstract class PartEventHandlerBase<TDocumentViewEventHandler> : PartEventHandlerWithConstructorBase<TDocumentViewEventHandler>
        where TDocumentViewEventHandler : IDocumentViewEventHandler, new()
    {
        public PartEventHandlerBase() : base(() => new TDocumentViewEventHandler())
        {
        }
    }

    public abstract class PartEventHandlerWithConstructorBase<TDocumentViewEventHandler> : DocumentEventHandlerBase<TDocumentViewEventHandler>
        where TDocumentViewEventHandler : IDocumentViewEventHandler
    {
        public PartEventHandlerWithConstructorBase(Func<TDocumentViewEventHandler> viewHandlerCallback) : base(viewHandlerCallback)
        {
        }

        public Part Part { get; private set; }

        /// <summary>
        /// As with the other typed bases, view attachment runs before Part is assigned.
        /// </summary>
        internal override void InternalInitialise()
        {
            base.InternalInitialise();
            Part = Model.AsPart() ?? throw new ArgumentException("The model is not a part", nameof(Model));
        }

        public sealed override bool CanAttachToModel(Model model)
        {
            return model.IsPart;
        }
    }



    /// <summary>
    /// Base for application-level handlers. Init stores the add-in and then calls the subclass's
    /// AttachEventHandlers.
    /// </summary>
    public abstract class SolidWorksEventHandlerBase : ISolidWorksEventHandler
    {
        protected abstract void AttachEventHandlers();
        protected abstract void DetachEventHandlers();

        public ISolidWorksAddin Addin { get; private set; }

        /// <summary>
        /// Addin is cast to IDocumentEventHandlerManager on every access. An add-in that does not
        /// implement it causes InvalidCastException, and access before Init fails because Addin is
        /// null.
        /// </summary>
        public SolidWorksApplication SolidWorksApplication => ((IDocumentEventHandlerManager)Addin).SolidWorksApplication;

        void ISolidWorksEventHandler.Init(ISolidWorksAddin addin)
        {
            Addin = addin;
            AttachEventHandlers();
        }

        public virtual void Dispose()
        {
            DetachEventHandlers();
        }
    }




    /// <summary>
    /// Wraps a PropertyManager ActiveX control. The interface overload casts to the class type
    /// before handing it to the base.
    /// </summary>
    public class SolidWorksPropertyManagerPageActiveX : SolidWorksObject<PropertyManagerPageActiveX>
    {
        public SolidWorksPropertyManagerPageActiveX(IPropertyManagerPageActiveX activeX) : base((PropertyManagerPageActiveX)activeX)
        {

        }

        public SolidWorksPropertyManagerPageActiveX(PropertyManagerPageActiveX activeX) : base(activeX)
        {

        }

        /// <summary>
        /// Each access builds a new control wrapper around the same COM object, cast to
        /// PropertyManagerPageControl.
        /// </summary>
        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        public short Height
        {
            get
            {
                return _baseObject.Height;
            }
            set
            {
                _baseObject.Height = value;
            }
        }

    }

    public class SolidWorksPropertyManagerPageBitmap : SolidWorksObject<PropertyManagerPageBitmap>
    {
        public SolidWorksPropertyManagerPageBitmap(IPropertyManagerPageBitmap bitmap) : base((PropertyManagerPageBitmap)bitmap)
        {

        }

        public SolidWorksPropertyManagerPageBitmap(PropertyManagerPageBitmap bitmap) : base(bitmap)
        {

        }

        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        /// <summary>
        /// Passes both file paths through and returns the COM call's success flag.
        /// </summary>
        public bool SetBitmapByName(string colourBitmapFilePath, string maskBitmapFilePath)
        {
            return _baseObject.SetBitmapByName(colourBitmapFilePath, maskBitmapFilePath);
        }


        public bool SetStandardBitmap(swBitmapControlStandardTypes_e standardBitmap)
        {
            // The enum value is passed to the COM call as its underlying int.
            return _baseObject.SetStandardBitmap((int)standardBitmap);
        }
    }


    public class SolidWorksPropertyManagerPageBitmapButton : SolidWorksObject<PropertyManagerPageBitmapButton>
    {
        public SolidWorksPropertyManagerPageBitmapButton(IPropertyManagerPageBitmapButton bitmapButton) : base((PropertyManagerPageBitmapButton)bitmapButton)
        {

        }

        public SolidWorksPropertyManagerPageBitmapButton(PropertyManagerPageBitmapButton bitmapButton) : base(bitmapButton)
        {

        }

        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        public bool Checked
        {
            get
            {
                return _baseObject.Checked;
            }
            set
            {
                _baseObject.Checked = value;
            }
        }

        public bool IsCheckable
        {
            get
            {
                return _baseObject.IsCheckable;
            }
        }


        public bool SetStandardBitmaps(swPropertyManagerPageBitmapButtons_e standardBitmaps)
        {
            return _baseObject.SetStandardBitmaps((int)standardBitmaps);
        }

        /// <summary>
        /// Null images throws ArgumentNullException. When no mask list is given, a same-length
        /// array of nulls is passed instead; for example, 3 images with no masks send a string[3]
        /// of nulls. An empty image list sends two empty arrays.
        /// </summary>
        public bool SetBitmapsByName(List<string> images, List<string> maskImages = null)
        {
            if (images == null) throw new ArgumentNullException(nameof(images));
            var maskImagesArray = maskImages?.ToArray();
            if (maskImagesArray == null)
            {
                maskImagesArray = new string[images.Count];
            }
            return _baseObject.SetBitmapsByName3(images.ToArray(), maskImagesArray);
        }

    }


    public class SolidWorksPropertyManagerPageButton : SolidWorksObject<PropertyManagerPageButton>
    {
        public SolidWorksPropertyManagerPageButton(IPropertyManagerPageButton button) : base((PropertyManagerPageButton)button)
        {

        }

        public SolidWorksPropertyManagerPageButton(PropertyManagerPageButton button) : base(button)
        {

        }

        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        /// <summary>
        /// Reads and writes the caption directly on the COM button.
        /// </summary>
        public string Caption { get => _baseObject.Caption; set => _baseObject.Caption = value; }
    }



    public class SolidWorksPropertyManagerPageCheckbox : SolidWorksObject<PropertyManagerPageCheckbox>
    {
        public SolidWorksPropertyManagerPageCheckbox(IPropertyManagerPageCheckbox checkbox) : base((PropertyManagerPageCheckbox)checkbox)
        {

        }

        public SolidWorksPropertyManagerPageCheckbox(PropertyManagerPageCheckbox checkbox) : base(checkbox)
        {

        }

        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        public string Caption
        {
            get
            {
                return _baseObject.Caption;
            }
            set
            {
                _baseObject.Caption = value;
            }
        }

        public bool Checked
        {
            get
            {
                return _baseObject.Checked;
            }
            set
            {
                _baseObject.Checked = value;
            }
        }

        /// <summary>
        /// The COM state is an int, so it is converted to and from swPropertyManagerCheckboxState_e
        /// with plain casts in both directions.
        /// </summary>
        public swPropertyManagerCheckboxState_e State
        {
            get
            {
                return (swPropertyManagerCheckboxState_e)_baseObject.State;
            }
            set
            {
                _baseObject.State = (int)value;
            }
        }

    }
}
