/*
 * Wraps a SolidWorks assembly document so callers can list its components as trees, add and remove
 * components, change component settings, create mates and folders, and receive document events as
 * typed .NET events. Many editing methods work through the document's selection: they clear it,
 * select the components involved, then call a COM method that acts on whatever is selected, so any
 * selection the caller had is gone afterwards. The Model property wraps the same COM object and
 * supplies the feature manager, configuration manager, selection clearing and rebuild access used
 * throughout. The private handler methods turn integer codes from COM notifications into enums and
 * wrapper objects before passing them to subscribers. The public events attach to the COM
 * notification only while they have at least one subscriber.
 */
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Holds the COM AssemblyDoc as _baseObject through the base class; every member below either
    /// calls it directly or goes through Model.
    /// </summary>
    public class Assembly : SolidWorksObject<AssemblyDoc>
    {
        /// <summary>
        /// Takes the interface form and casts it to AssemblyDoc, the type the base class stores.
        /// </summary>
        public Assembly(IAssemblyDoc assemblyDocument)
            : base((AssemblyDoc)assemblyDocument)
        { }

        public Assembly(AssemblyDoc assemblyDocument)
            : base(assemblyDocument)
        { }

        /// <summary>
        /// Backing field for Model, filled on first use.
        /// </summary>
        private Model _model;
        /// <summary>
        /// Built once and then reused, so all calls on this instance share one Model wrapper around
        /// the same COM document, cast to IModelDoc2.
        /// </summary>
        public Model Model => _model ?? (_model = new Model((IModelDoc2)_baseObject));

        public List<AssemblyComponent> GetComponents(bool topLevelOnly)
        {
            // COM returns an untyped array; each Component2 in it is wrapped in an
            // AssemblyComponent. topLevelOnly is passed straight to COM.
            return (this._baseObject.GetComponents(topLevelOnly) as Array).GetArrayAsList<Component2, AssemblyComponent>();
        }

        /// <summary>
        /// Builds a component tree in feature-tree order, optionally filtered, with each node
        /// holding its children.
        /// </summary>
        public List<AssemblyComponentWithChildren> GetOrderedComponents(bool topLevelOnly, Func<AssemblyComponent, bool> predicate = null)
        {
            // Starts from the component features of the assembly's own feature tree, so the top
            // level comes back in tree order; the three flags are passed to GetSpecificFeatures
            // unchanged.
            var components = Model.FeatureManager.GetSpecificFeatures<Component2, AssemblyComponent>(true, true, false);

            // The predicate filters the top level here and is also handed to the recursion, so it
            // applies at every depth; a rejected component loses its whole subtree.
            if (predicate != null)
            {
                components = components.Where(predicate).ToList();
            }

            // With topLevelOnly, each kept component becomes a leaf with an empty child array, and
            // no recursion takes place.
            if (topLevelOnly)
            {
                return components.Select(c => new AssemblyComponentWithChildren(c, Array.Empty<AssemblyComponentWithChildren>())).ToList();
            }

            var topComponents = new List<AssemblyComponentWithChildren>();

            foreach (var comp in components)
            {
                // Each top component's subtree is built by walking that component's own feature
                // list.
                var childComps = GetOrderedChildComponentsRecursive(comp, predicate);
                topComponents.Add(new AssemblyComponentWithChildren(comp, childComps));
            }

            return topComponents;
        }

        /// <summary>
        /// Returns the children of one component in the order its features are visited, recursing
        /// into each kept child.
        /// </summary>
        private List<AssemblyComponentWithChildren> GetOrderedChildComponentsRecursive(AssemblyComponent component,
            Func<AssemblyComponent, bool> predicate = null)
        {
            var childComponents = new List<AssemblyComponentWithChildren>();

            component.IsLightweight();

            // Walks the features from first to last through GetNextFeature until it yields null;
            // features that are not components give null from GetSpecificFeature and are passed
            // over.
            var currentFeature = component.FirstFeature();
            while (currentFeature != null)
            {
                var subComponent = currentFeature.GetSpecificFeature<Component2, AssemblyComponent>();
                if (subComponent != null)
                {
                    // A null predicate keeps every sub-component. A rejected one is dropped
                    // together with everything beneath it, because recursion only happens inside
                    // this branch.
                    bool add = predicate?.Invoke(subComponent) ?? true;
                    if (add)
                    {
                        var childs = GetOrderedChildComponentsRecursive(subComponent, predicate);
                        childComponents.Add(new AssemblyComponentWithChildren(subComponent, childs));
                    }
                }
                currentFeature = currentFeature.GetNextFeature();
            }

            return childComponents;
        }

        /// <summary>
        /// Builds the tree from the root component of the active configuration rather than from the
        /// feature tree, so the order is whatever GetChildren gives and no filter is applied.
        /// </summary>
        public List<AssemblyComponentWithChildren> GetChildComponents()
        {
            var rootComponent = Model.ConfigurationManager.ActiveConfiguration.GetRootComponent(true);

            return GetChildComponentsRecursive(rootComponent);
        }

        /// <summary>
        /// Recursion ends at components whose GetChildren yields nothing. For example, a root
        /// holding A, where A holds B, gives a list with A, whose child list holds B, whose child
        /// list is empty.
        /// </summary>
        private List<AssemblyComponentWithChildren> GetChildComponentsRecursive(AssemblyComponent component)
        {
            var assemblyComponents = new List<AssemblyComponentWithChildren>();

            foreach (var childComponent in component.GetChildren())
            {
                assemblyComponents.Add(new AssemblyComponentWithChildren(childComponent,
                    GetChildComponentsRecursive(childComponent)));
            }

            return assemblyComponents;
        }

        /// <summary>
        /// Acts on the assembly's current selection rather than on a given component, so callers
        /// select first, as AddComponent and AddComponents do.
        /// </summary>
        public void FixComponent()
        {
            this._baseObject.FixComponent();
        }

        public void UnfixComponent()
        {
            this._baseObject.UnfixComponent();
        }

        /// <summary>
        /// Inserts one file as a component at the given point. It returns null if COM gives back no
        /// Component2, and otherwise leaves the new component selected on its own and fixed or free
        /// as asked.
        /// </summary>
        public AssemblyComponent AddComponent(string filePath, string configurationName = null, Point3D position = default(Point3D), bool fixComponent = false)
        {
            // A blank or whitespace-only path is rejected with ArgumentNullException, not only a
            // null one.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // This flag is true only when a configuration name is supplied; in that case the name
            // is also passed as the existing configuration to use.
            bool pullExistingComponentOpenInAssembly = !string.IsNullOrWhiteSpace(configurationName);
            var newComponent = this._baseObject.AddComponent5(filePath, 0, String.Empty, pullExistingComponentOpenInAssembly, configurationName, position.X, position.Y, position.Z) as Component2;
            var addedComponent = newComponent == null ? null : new AssemblyComponent(newComponent);

            if (addedComponent == null)
            {
                //failure
                return null;
            }

            // The new component is made the only selected item so the fix or unfix call below
            // affects it and nothing else.
            this.Model.ClearAllSelections(false);
            addedComponent.Select(true, null, false);

            // With fixComponent false, the component is unfixed only if it arrived fixed;
            // otherwise its state is left alone.
            if (fixComponent)
            {
                this.FixComponent();
            }
            else if (addedComponent.IsFixed())
            {
                this.UnfixComponent();
            }

            return addedComponent;
        }

        /// <summary>
        /// Adds several components in one COM call, then applies each request's configuration and
        /// fix setting to the matching result.
        /// </summary>
        public List<AssemblyComponent> AddComponents(List<AssemblyComponentToAdd> componentsToAdd)
        {
            if (componentsToAdd == null)
            {
                throw new ArgumentNullException(nameof(componentsToAdd));
            }

            // Each item's Transform is converted to SolidWorks transform data, honouring its
            // millimetre and coordinate flags. The arrays are joined end to end in list order, so
            // the n-th block belongs to the n-th path.
            var components = this._baseObject.AddComponents3(
                componentsToAdd.Select(c => c.FilePath).ToArray(),
                componentsToAdd
                    .Select(c => c.Transform.GetSolidWorksMathTransformData(inMillimetres: c.TransformInMM, convertToSWCoords: c.ConvertTransformToSolidWorksCoords)).SelectMany(t => t).ToArray(),
                null) as Array;

            var comps = components.GetArrayAsList<Component2, AssemblyComponent>();

            // An empty result is returned as an empty list, not null, so callers can iterate the
            // result without a null check.
            if (!comps.Any())
            {
                //failure
                return new List<AssemblyComponent>();
            }

            // comps[i] is taken as the result for the i-th request; list position is the only link
            // between a request and the component COM returned for it.
            foreach (var compToAdd in componentsToAdd)
            {
                var i = componentsToAdd.IndexOf(compToAdd);

                // A blank configuration leaves the component's referenced configuration as COM set
                // it.
                if (!string.IsNullOrWhiteSpace(compToAdd.Configuration))
                {
                    comps[i].ReferencedConfiguration = compToAdd.Configuration;
                }

                // Selecting with append false makes this component the only selection, so
                // FixComponent fixes just it; if selection fails, the component stays as added.
                if (compToAdd.FixComponent && comps[i].Select(false, null, false))
                {
                    this.FixComponent();
                }
            }

            return comps;
        }

        /// <summary>
        /// Raw-data overload: each transforms entry is one component's transform array, flattened
        /// in the same order as filePaths.
        /// </summary>
        public List<AssemblyComponent> AddComponents(List<string> filePaths, List<double[]> transforms,
            List<string> configurations = null, bool fixPosition = false)
        {
            if (filePaths == null)
            {
                throw new ArgumentNullException(nameof(filePaths));
            }

            if (transforms == null)
            {
                throw new ArgumentNullException(nameof(transforms));
            }

            var components = this._baseObject.AddComponents3(
                filePaths.ToArray(),
                transforms.SelectMany(t => t).ToArray(),
                null) as Array;

            var comps = components.GetArrayAsList<Component2, AssemblyComponent>();

            if (!comps.Any())
            {
                //failure
                return new List<AssemblyComponent>();
            }

            // configurations is read by component index, so it needs at least as many entries as
            // components returned; its entries are assigned as they are, blank ones included.
            if (configurations != null)
            {
                for (var i = 0; i < comps.Count; ++i)
                {
                    comps[i].ReferencedConfiguration = configurations[i];
                }
            }

            // All new components are selected together and fixed with a single FixComponent call.
            if (fixPosition)
            {
                this.Model.ClearAllSelections(false);
                comps.ForEach(comp => comp.Select(true, null, false));
                this.FixComponent();
            }

            return comps;
        }

        /// <summary>
        /// Changes only the solving option of one component. It returns false without changes if
        /// the component cannot be selected.
        /// </summary>
        public bool SetComponentSolvingState(AssemblyComponent component,
            swComponentSolvingOption_e solvingState)
        {
            this.Model.ClearAllSelections(false);

            bool selected = component.Select(false, null, false);
            if (!selected)
            {
                return false;
            }
            // The component's current suppression, visibility, referenced configuration, BOM
            // exclusion and envelope flag are passed back in unchanged, so the solving state is
            // the only setting that differs.
            return this.CompConfigProperties(
                component.SuppressionState, solvingState,
                component.Visibility == swComponentVisibilityState_e.swComponentVisible,
                component.ReferencedConfiguration, component.ExcludeFromBOM, component.IsEnvelope());
        }

        /// <summary>
        /// Applies to the currently selected component; the fourth argument of
        /// CompConfigProperties5 is always passed as true.
        /// </summary>
        public bool CompConfigProperties(
            swComponentSuppressionState_e suppressionState,
            swComponentSolvingOption_e solvingState,
            bool visible,
            string referencedConfigurationName,
            bool excludeFromBom,
            bool isEnvelope)
        {
            return this._baseObject.CompConfigProperties5((int)suppressionState, (int)solvingState, visible, true, referencedConfigurationName, excludeFromBom, isEnvelope);
        }

        public bool RemoveComponentFromAssembly(AssemblyComponent component, out bool notFoundInAssembly,
            IEnumerable<string> configurationsToRemove = null, IEnumerable<string> configurationsToKeep = null)
        {
            // Only the file path is forwarded, so any top-level instance of the same file name is
            // a candidate for removal, not just this instance.
            return this.RemoveComponentFromAssembly(component.FilePath, out notFoundInAssembly, configurationsToRemove, configurationsToKeep);
        }

        public bool RemoveComponentFromAssembly(string componentFilePath, out bool notFoundInAssembly,
            IEnumerable<string> configurationsToRemove = null, IEnumerable<string> configurationsToKeep = null)
        {
            if (string.IsNullOrWhiteSpace(componentFilePath))
            {
                throw new ArgumentNullException(nameof(componentFilePath));
            }

            // Naming the same configuration in both lists is an error, compared without case:
            // removing "Default" while keeping "default" throws.
            if (configurationsToRemove != null && configurationsToKeep != null && configurationsToRemove.Any(removeName => configurationsToKeep.Any(keepName => keepName.Equals(removeName, StringComparison.OrdinalIgnoreCase))))
            {
                throw new ArgumentException("configurationsToRemove and configurationsToKeep contain at least one matching configuration name");
            }

            // Matches top-level components by file name only, ignoring folder and case. For
            // example, a request for C:\a\Bolt.SLDPRT matches a component loaded from
            // D:\lib\bolt.sldprt.
            var assemblyComponents = this.GetComponents(true)
                .Where(c => Path.GetFileName(c.FilePath).Equals(Path.GetFileName(componentFilePath), StringComparison.OrdinalIgnoreCase)).ToList();

            // A non-empty remove list narrows the matches to instances whose referenced
            // configuration is in it; an empty list counts the same as null.
            if (configurationsToRemove != null && configurationsToRemove.Any())
            {
                assemblyComponents = assemblyComponents.Where(c => configurationsToRemove.Contains(c.ReferencedConfiguration, StringComparer.OrdinalIgnoreCase)).ToList();
            }

            // A non-empty keep list then drops instances whose referenced configuration is in it.
            if (configurationsToKeep != null && configurationsToKeep.Any())
            {
                assemblyComponents = assemblyComponents.Where(c =>
                    !configurationsToKeep.Contains(c.ReferencedConfiguration, StringComparer.OrdinalIgnoreCase)).ToList();
            }

            // No match is not treated as a failure: the method reports notFoundInAssembly and
            // returns true without touching the selection.
            if (!assemblyComponents.Any())
            {
                notFoundInAssembly = true;
                return true;
            }

            this.Model.ClearAllSelections(false);

            // Every match is appended to the selection, and all of them are deleted by one
            // DeleteSelections call with option 0, whose result is returned.
            assemblyComponents.ForEach(c => c.COMObject.Select4(true, null, false));

            notFoundInAssembly = false;

            return this._baseObject.DeleteSelections(0);
        }

        /// <summary>
        /// Adds three coincident, aligned mates between the assembly's front, right and top planes
        /// and the same planes of the component. It returns false if any of them fails.
        /// </summary>
        public bool MateStandardPlanesTogether(AssemblyComponent component, out List<AssemblyMate> mates)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }

            mates = new List<AssemblyMate>();

            // The assembly's own planes, listed in front, right, top order to line up by index
            // with the component's planes.
            var (frontPlane, rightPlane, topPlane) = this.Model.GetStandardPlanes();
            var assemblyStandardPlanes =
                new List<ModelReferencePlane>() { frontPlane, rightPlane, topPlane };

            var (frontPlaneComponent, rightPlaneComponent, topPlaneComponent) = component.Model.GetStandardPlanes();
            // Component planes are mapped to their instances inside the assembly, keeping front,
            // right, top order so index i pairs like planes.
            var componentStandardPlanes = new List<ModelReferencePlane>() { frontPlaneComponent, rightPlaneComponent, topPlaneComponent }.Select(p => component.GetCorresponding(p.ModelFeature)).ToList();

            var failure = false;

            // Indexes 0, 1 and 2 pair the front, right and top planes respectively.
            for (var i = 0; i < 3; ++i)
            {
                var assemblyPlane = assemblyStandardPlanes[i];
                var componentModelPlane = componentStandardPlanes[i];

                // Each pass starts from an empty selection so the mate is built from exactly two
                // entities: the first Select2 replaces the selection and the second appends to it.
                this.Model.ClearAllSelections(false);

                //select assembly plane unappended
                assemblyPlane.ModelFeature.COMObject.Select2(false, -1);

                //select component plane appended
                componentModelPlane.COMObject.Select2(true, -1);

                // The mate error code is discarded; a null mate is the only failure signal used
                // here.
                var mate = this.MateSelections(swMateType_e.swMateCOINCIDENT, swMateAlign_e.swMateAlignALIGNED, false, out _);

                // A failed pair is recorded, but the loop goes on so the remaining planes are
                // still mated; mates holds only the mates actually created.
                if (mate == null)
                {
                    failure = true;
                    continue;
                }

                mates.Add(mate);
            }

            // Clearing at the end keeps the last pair of planes from staying selected.
            this.Model.ClearAllSelections(false);

            return !failure;
        }

        /// <summary>
        /// Puts components into a feature folder with the given name, using an existing folder or
        /// creating a new one.
        /// </summary>
        public bool AddToFeatureFolder(List<AssemblyComponent> components, string folderName, out ModelFeatureFolder featureFolder)
        {
            if (components == null)
            {
                throw new ArgumentNullException(nameof(components));
            }

            if (string.IsNullOrWhiteSpace(folderName))
            {
                throw new ArgumentNullException(nameof(folderName));
            }

            var featureManager = this.Model.FeatureManager;

            //move the components into the folder if it already exists
            var folder = featureManager.GetSpecificFeatures<FeatureFolder, ModelFeatureFolder>(false, false, false).SingleOrDefault(f => f.ModelFeature.Name == folderName);

            // The lookup compares names exactly, case included. SingleOrDefault throws if more
            // than one feature folder has this name.
            if (folder != null)
            {
                featureFolder = folder;

                // An existing folder has the components moved to its end. The out folder is set
                // even if the reorder fails, and the reorder result is returned.
                return this._baseObject.ReorderComponents(components.Select(c => c.COMObject).ToArray(), folder.ModelFeature.COMObject, (int)swReorderComponentsWhere_e.swReorderComponents_LastInFolder);
            }

            //folder doesn't exist - select the components and create a new folder
            this.Model.ClearAllSelections(false);

            // For a new folder the components are selected first, then CreateFeatureFolder is
            // called with the name. The result only tells whether a folder came back.
            components.ForEach(c => c.Select(true, null, false));

            featureFolder = featureManager.CreateFeatureFolder(folderName, true);

            return featureFolder != null;
        }

        /// <summary>
        /// Creates one mate from the entities currently selected, so callers select them
        /// beforehand, as MateStandardPlanesTogether does.
        /// </summary>
        public AssemblyMate MateSelections(
            swMateType_e type,
            swMateAlign_e align,
            bool flip,
            out swAddMateError_e error,
            double distance = 0d,
            double distanceAbsUpperLimit = 0d,
            double distanceAbdLowerLimit = 0d,
            double angle = 0d,
            double angleAbsUpperLimit = 0d,
            double angleAbsLowerLimit = 0d,
            bool lockRotation = false,
            swMateWidthOptions_e widthMateOption = swMateWidthOptions_e.swMateWidth_Free)
        {
            // The two arguments after the distance limits are passed as 0 and the one after the
            // angle limits as false; the other options come from the parameters.
            var mate = this._baseObject.AddMate5((int)type, (int)align, flip, distance,
                distanceAbsUpperLimit, distanceAbdLowerLimit,
                0, 0, angle, angleAbsUpperLimit, angleAbsLowerLimit, false,
                lockRotation, (int)widthMateOption, out int errorCode) as Mate2;

            // The COM error code is passed to the caller only on failure; on success error is set
            // to NoError whatever the code holds.
            if (mate == null)
            {
                error = (swAddMateError_e)errorCode;
                return null;
            }

            error = swAddMateError_e.swAddMateError_NoError;

            return new AssemblyMate(mate);
        }

        public ModelFeature FeatureByName(string name)
        {
            var feat = this._baseObject.FeatureByName(name) as IFeature;
            // A missing name gives null rather than a wrapper around nothing.
            return feat == null ? null : new ModelFeature(feat);
        }

        public bool Rebuild(swRebuildOptions_e options)
        {
            // Goes through the model extension; the options enum is passed as its integer value.
            return this.Model.Extension.COMObject.Rebuild((int)options);
        }

        public Model GetEditTarget()
        {
            // Returns a new Model each call, separate from the cached Model property.
            return new Model((IModelDoc2)this._baseObject.GetEditTarget());
        }

        public AssemblyComponent GetEditTargetComponent()
        {
            var comp = this._baseObject.GetEditTargetComponent();
            // A null from COM, meaning no component, is returned as null.
            return comp == null ? null : new AssemblyComponent(comp);
        }

        public AssemblyComponent GetComponentByName(string componentName)
        {
            var comp = this._baseObject.GetComponentByName(componentName);
            return comp == null ? null : new AssemblyComponent(comp);
        }

        public AssemblyComponent GetComponentByID(int componentID)
        {
            // The result is cast with as, so anything that is not an IComponent2 is also returned
            // as null.
            var comp = this._baseObject.GetComponentByID(componentID) as IComponent2;
            return comp == null ? null : new AssemblyComponent(comp);
        }

        /// <summary>
        /// Applies the state to the currently selected components; the enum is passed as its
        /// integer value.
        /// </summary>
        public bool SetComponentSuppression(swComponentSuppressionState_e state)
        {
            return this._baseObject.SetComponentSuppression((int)state);
        }

        public bool LightweightAllResolved()
        {
            return this._baseObject.LightweightAllResolved();
        }

        public swComponentResolveStatus_e ResolveAllLightWeightComponents(bool warnUser = false)
        {
            // The integer status from COM is cast to swComponentResolveStatus_e unchanged.
            return (swComponentResolveStatus_e)this._baseObject.ResolveAllLightWeightComponents(warnUser);
        }

        public AssemblyComponent InsertNewVirtualPart(ModelReferencePlane plane,
            out swInsertNewPartErrorCode_e error)
        {
            // COM always gives back an error code here; comp stays null when no part was created,
            // and then null is returned.
            error = (swInsertNewPartErrorCode_e)this._baseObject.InsertNewVirtualPart(plane.COMObject, out Component2 comp);
            return comp == null ? null : new AssemblyComponent(comp);
        }

        public AssemblyComponent InsertNewVirtualPart(ModelFace face,
            out swInsertNewPartErrorCode_e error)
        {
            // Same as the plane overload, with a face as the entity the new part is placed on.
            error = (swInsertNewPartErrorCode_e)this._baseObject.InsertNewVirtualPart(face.COMObject, out Component2 comp);
            return comp == null ? null : new AssemblyComponent(comp);
        }

        public void ViewCollapseAssembly()
        {
            this._baseObject.ViewCollapseAssembly();
        }

        #region Events

        #region PartEvents

        private event AddItemNotifyEventHandler _addItemNotify;

        #region PartEventsMethods

        /// <summary>
        /// Casts the entity type to swNotifyEntityType_e, forwards it with the item name and always
        /// answers S_OK.
        /// </summary>
        private int _baseObject_AddItemNotify(int entityType, string itemName)
        {
            this._addItemNotify?.Invoke((swNotifyEntityType_e)entityType, itemName);
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event DeleteItemNotifyEventHandler _deleteItemNotify;

        #region PartEventsMethods

        private int _baseObject_DeleteItemNotify(int entityType, string itemName)
        {
            this._deleteItemNotify?.Invoke((swNotifyEntityType_e)entityType, itemName);
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event DeleteItemPreNotifyEventHandler _deleteItemPreNotify;

        #region PartEventsMethods

        /// <summary>
        /// With no subscribers the notification is allowed. Otherwise every subscriber runs in turn
        /// and their answers are combined with AND, so one false turns the whole result false; for
        /// example true, false, true gives false.
        /// </summary>
        private int _baseObject_DeleteItemPreNotify(int entityType, string itemName)
        {
            if (this._deleteItemPreNotify == null)
            {
                return HRESULT.S_OK;
            }

            bool result = true;
            foreach (DeleteItemPreNotifyEventHandler del in this._deleteItemPreNotify.GetInvocationList())
            {
                // &= still calls del when result is already false, so later subscribers run even
                // after one has vetoed.
                result &= del((swNotifyEntityType_e)entityType, itemName);
            }
            return result.ToHResult();
        }

        #endregion PartEventsMethods

        /// <summary>
        /// Raised when the document is destroyed. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event DestroyNotifyEventHandler DestroyNotify
        {
            add
            {
                // The check comes before adding, so only the first subscriber attaches the COM
                // handler, and it is attached once.
                if (_destroyNotify == null)
                    _baseObject.DestroyNotify2 += _baseObject_DestroyNotify2;
                _destroyNotify += value;
            }
            remove
            {
                // Removing first and then checking for null means the COM handler is detached
                // exactly when the last subscriber leaves.
                _destroyNotify -= value;
                if (_destroyNotify == null)
                    _baseObject.DestroyNotify2 -= _baseObject_DestroyNotify2;
            }
        }

        private event DestroyNotifyEventHandler _destroyNotify;

        #region PartEventsMethods

        private int _baseObject_DestroyNotify2(int DestroyType)
        {
            // The integer destroy type is cast to swDestroyNotifyType_e before subscribers see it.
            this._destroyNotify?.Invoke((swDestroyNotifyType_e)DestroyType);
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event FileSaveNotifyEventHandler _fileSaveAsNotify;

        #region PartEventsMethods

        /// <summary>
        /// Same veto rule as the other pre-notify handlers: with subscribers, the AND of their
        /// answers goes back through ToHResult.
        /// </summary>
        private int _baseObject_FileSaveAsNotify2(string FileName)
        {
            if (this._fileSaveAsNotify == null)
            {
                return HRESULT.S_OK;
            }

            bool result = true;
            foreach (FileSaveNotifyEventHandler del in this._fileSaveAsNotify.GetInvocationList())
            {
                result &= del(FileName);
            }
            return result.ToHResult();
        }

        #endregion PartEventsMethods

        private event FileSaveNotifyEventHandler _fileSaveNotify;

        #region PartEventsMethods

        /// <summary>
        /// Uses the same AND-of-answers rule as the save-as handler, applied to the plain save
        /// notification.
        /// </summary>
        private int _baseObject_FileSaveNotify(string FileName)
        {
            if (this._fileSaveNotify == null)
            {
                return HRESULT.S_OK;
            }

            bool result = true;
            foreach (FileSaveNotifyEventHandler del in this._fileSaveNotify.GetInvocationList())
            {
                result &= del(FileName);
            }
            return result.ToHResult();
        }

        #endregion PartEventsMethods

        private event FileSavePostNotifyEventHandler _fileSavePostNotify;

        #region PartEventsMethods

        private int _baseObject_FileSavePostNotify(int saveType, string FileName)
        {
            // The save type is cast to swFileSaveTypes_e; subscribers' answers do not matter here,
            // since S_OK is always returned.
            this._fileSavePostNotify?.Invoke((swFileSaveTypes_e)saveType, FileName);
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods


        private event LoadFromStorageNotifyEventHandler _loadFromStorageNotify;

        #region PartEventsMethods

        private int _baseObject_LoadFromStorageNotify()
        {
            // Takes no arguments and always answers S_OK.
            this._loadFromStorageNotify?.Invoke();
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event LoadFromStorageNotifyEventHandler _loadFromStorageStoreNotify;

        #region PartEventsMethods

        private int _baseObject_LoadFromStorageStoreNotify()
        {
            this._loadFromStorageStoreNotify?.Invoke();
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event NewSelectionPostNotifyEventHandler _newSelectionPostNotify;

        #region PartEventsMethods

        private int _baseObject_NewSelectionNotify()
        {
            // The COM new-selection notification is forwarded to _newSelectionPostNotify.
            this._newSelectionPostNotify?.Invoke();
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event RegenNotifyEventHandler _regenNotify;

        #region PartEventsMethods

        /// <summary>
        /// A rebuild can be vetoed: any subscriber returning false makes the combined answer false.
        /// </summary>
        private int _baseObject_RegenNotify()
        {
            if (this._regenNotify == null)
            {
                return HRESULT.S_OK;
            }

            bool result = true;
            foreach (RegenNotifyEventHandler del in this._regenNotify.GetInvocationList())
            {
                result &= del();
            }
            return result.ToHResult();
        }

        #endregion PartEventsMethods

        private event RenameItemNotifyEventHandler _renameItemNotify;

        #region PartEventsMethods

        private int _baseObject_RenameItemNotify(int entityType, string oldName, string newName)
        {
            // Passes the old and new names through unchanged along with the cast entity type.
            this._renameItemNotify?.Invoke((swNotifyEntityType_e)entityType, oldName, newName);
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event SaveToStorageNotifyEventHandler _saveToStorageNotify;

        #region PartEventsMethods

        private int _baseObject_SaveToStorageNotify()
        {
            // Takes no arguments and always answers S_OK.
            this._saveToStorageNotify?.Invoke();
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event SaveToStorageNotifyEventHandler _saveToStorageStoreNotify;

        #region PartEventsMethods

        private int _baseObject_SaveToStorageStoreNotify()
        {
            this._saveToStorageStoreNotify?.Invoke();
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        private event UserSelectionPreNotifyEventHandler _userSelectionPreNotify;

        #region PartEventsMethods

        /// <summary>
        /// The selection type is cast to swSelectType_e; any subscriber returning false makes the
        /// combined answer false.
        /// </summary>
        private int _baseObject_UserSelectionPreNotify(int selectionType)
        {
            if (this._userSelectionPreNotify == null)
            {
                return HRESULT.S_OK;
            }

            bool result = true;
            foreach (UserSelectionPreNotifyEventHandler del in this._userSelectionPreNotify.GetInvocationList())
            {
                result &= del((swSelectType_e)selectionType);
            }
            return result.ToHResult();
        }

        #endregion PartEventsMethods

        private event UserSelectionPostNotifyEventHandler _userSelectionPostNotify;

        #region PartEventsMethods

        private int _baseObject_UserSelectionPostNotify()
        {
            this._userSelectionPostNotify?.Invoke();
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        /// <summary>
        /// Raised when a new view of the document is made. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event ViewNewNotifyEventHandler ViewNewNotify
        {
            add
            {
                // Attaches the COM handler only for the first subscriber, like DestroyNotify.
                if (_viewNewNotify == null)
                    _baseObject.ViewNewNotify2 += _baseObject_ViewNewNotify2;
                _viewNewNotify += value;
            }
            remove
            {
                _viewNewNotify -= value;
                if (_viewNewNotify == null)
                    _baseObject.ViewNewNotify2 -= _baseObject_ViewNewNotify2;
            }
        }

        private event ViewNewNotifyEventHandler _viewNewNotify;

        #region PartEventsMethods

        private int _baseObject_ViewNewNotify2(object viewBeingAdded)
        {
            // A view object that is not a ModelView reaches subscribers as null.
            var modelView = viewBeingAdded as ModelView;
            var view = modelView == null ? null : new SolidWorksModelView(modelView);
            this._viewNewNotify?.Invoke(view);
            return HRESULT.S_OK;
        }

        #endregion PartEventsMethods

        #endregion PartEvents

        #region FeatureEvents

        private event RegenPostNotifyEventHandler _regenPostNotify;

        #region FeatureEventsMethods

        private int _baseObject_RegenPostNotify2(object stopFeature)
        {
            // A stop feature that is not a Feature, or is absent, reaches subscribers as null.
            var feat = stopFeature as Feature;

            var modelFeat = feat == null ? null : new ModelFeature(feat);

            this._regenPostNotify?.Invoke(modelFeat);

            return HRESULT.S_OK;
        }

        #endregion FeatureEventsMethods

        private event SuppressionStateChangeNotifyEventHandler _suppressionStateChangeNotify;

        #region FeatureEventsMethods

        private int _baseObject_SuppressionStateChangeNotify(Feature Feature, int NewSuppressionState,
            int PreviousSuppressionState, int ConfigurationOption, ref object ConfigurationNames)
        {
            var feat = Feature == null ? null : new ModelFeature(Feature);
            // The names arrive as a ref object holding an array and are copied into a string list;
            // the ref value itself is not changed.
            var configNames = (ConfigurationNames as Array).GetArrayAsList<string>();

            this._suppressionStateChangeNotify?.Invoke(feat, (swFeatureSuppressionAction_e)NewSuppressionState,
                (swFeatureSuppressionAction_e)PreviousSuppressionState,
                (swInConfigurationOpts_e)ConfigurationOption,
                configNames);

            return HRESULT.S_OK;
        }

        #endregion FeatureEventsMethods

        #endregion FeatureEvents

        #region CompEvents

        /// <summary>
        /// Raised when a component's display state changes. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event ComponentDisplayStateChangeNotifyEventHandler ComponentDisplayStateChangeNotify
        {
            add
            {
                // Attaches the COM handler only for the first subscriber.
                if (_componentDisplayStateChangeNotify == null)
                    _baseObject.ComponentDisplayStateChangeNotify += _baseObject_ComponentDisplayStateChangeNotify;
                _componentDisplayStateChangeNotify += value;
            }
            remove
            {
                _componentDisplayStateChangeNotify -= value;
                if (_componentDisplayStateChangeNotify == null)
                    _baseObject.ComponentDisplayStateChangeNotify -= _baseObject_ComponentDisplayStateChangeNotify;
            }
        }

        private event ComponentDisplayStateChangeNotifyEventHandler _componentDisplayStateChangeNotify;

        #region CompEventsMethods

        private int _baseObject_ComponentDisplayStateChangeNotify(object Component)
        {
            // A component that is not a Component2 reaches subscribers as null.
            var comp = Component as Component2;
            var assemblyComp = comp == null ? null : new AssemblyComponent(comp);
            this._componentDisplayStateChangeNotify?.Invoke(assemblyComp);
            return HRESULT.S_OK;
        }

        #endregion CompEventsMethods

        /// <summary>
        /// Raised when a component's suppression state changes. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event ComponentStateChangeNotifyEventHandler ComponentStateChangeNotify
        {
            add
            {
                if (_componentStateChangeNotify == null)
                    _baseObject.ComponentStateChangeNotify3 += _baseObject_ComponentStateChangeNotify3;
                _componentStateChangeNotify += value;
            }
            remove
            {
                _componentStateChangeNotify -= value;
                if (_componentStateChangeNotify == null)
                    _baseObject.ComponentStateChangeNotify3 -= _baseObject_ComponentStateChangeNotify3;
            }
        }

        private event ComponentStateChangeNotifyEventHandler _componentStateChangeNotify;

        #region CompEventsMethods

        private int _baseObject_ComponentStateChangeNotify3(object Component, string CompName, short oldCompState,
            short newCompState)
        {
            // A component that is not a Component2 is passed on as null; the component name and
            // both suppression states are still delivered, with the states cast from short.
            var comp = Component as Component2;
            var assemblyComp = comp == null ? null : new AssemblyComponent(comp);
            this._componentStateChangeNotify?.Invoke(assemblyComp, CompName,
                (swComponentSuppressionState_e)oldCompState, (swComponentSuppressionState_e)newCompState);

            return HRESULT.S_OK;
        }

        #endregion CompEventsMethods

        /// <summary>
        /// Raised when a component's visual properties change. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event ComponentVisualPropertiesChangeNotifyEventHandler ComponentVisualPropertiesChangeNotify
        {
            add
            {
                if (_componentVisualPropertiesChangeNotify == null)
                    _baseObject.ComponentVisualPropertiesChangeNotify += _baseObject_ComponentVisualPropertiesChangeNotify;
                _componentVisualPropertiesChangeNotify += value;
            }
            remove
            {
                _componentVisualPropertiesChangeNotify -= value;
                if (_componentVisualPropertiesChangeNotify == null)
                    _baseObject.ComponentVisualPropertiesChangeNotify -= _baseObject_ComponentVisualPropertiesChangeNotify;
            }
        }

        private event ComponentVisualPropertiesChangeNotifyEventHandler _componentVisualPropertiesChangeNotify;

        #region CompEventsMethods

        private int _baseObject_ComponentVisualPropertiesChangeNotify(object Component)
        {
            // A component that is not a Component2 reaches subscribers as null.
            var comp = Component as Component2;
            var assemblyComp = comp == null ? null : new AssemblyComponent(comp);
            this._componentVisualPropertiesChangeNotify?.Invoke(assemblyComp);
            return HRESULT.S_OK;
        }

        #endregion CompEventsMethods

        #endregion CompEvents

        #endregion Events

        public override string ToString()
        {
            // Delegates to Model, which creates the cached Model wrapper if it does not exist yet.
            return this.Model.ToString();
        }
    }
}
