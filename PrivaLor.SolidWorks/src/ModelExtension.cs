/*
 * Wraps a SolidWorks ModelDocExtension COM object so callers work with the library's own wrapper
 * types and enums instead of raw ints, object arrays and COM interfaces. Most members forward to a
 * single _baseObject call: enums are cast to int on the way in, returned ints are cast back to
 * enums, returned COM objects are wrapped or turned into null, and returned object arrays become
 * typed lists through GetArrayAsList. A few methods do real work: GetDependencies and
 * GetMaterialPropertyValues cut flat arrays into fixed-size records,
 * GetDisplayStateSpecMaterialPropertyValues pairs a flat array with entities and display-state
 * names, and Get3rdPartyStorageStore ties the storage it returns to a release callback. Apart from
 * the wrapped object, the only state is a lazily created Model behind Document.
 */
using Geo.NET.Geometry;
using Geo.NET.Units;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swcommands;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.OLE.Interop;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Can be built from either the interface or the class form of the extension; every member then
    /// reaches SolidWorks through the inherited _baseObject.
    /// </summary>
    public class ModelExtension : SolidWorksObject<ModelDocExtension>
    {
        /// <summary>
        /// Backing cache for Document; it stays null until Document is first read with a non-null
        /// underlying document.
        /// </summary>
        private Model _document;

        /// <summary>
        /// The interface is cast to the concrete ModelDocExtension before it reaches the base
        /// constructor, so an object that can't be cast to that class throws InvalidCastException
        /// here rather than later.
        /// </summary>
        public ModelExtension(IModelDocExtension modelDocExtension)
            : base((ModelDocExtension)modelDocExtension)
        { }

        public ModelExtension(ModelDocExtension modelDocExtension)
            : base(modelDocExtension)
        { }

        public int AnnotationViewCount => _baseObject.AnnotationViewCount;
        /// <summary>
        /// The raw result is treated as an Array and each AnnotationView element is wrapped as a
        /// ModelAnnotationView, in the order SolidWorks returned them.
        /// </summary>
        public List<ModelAnnotationView> AnnotationViews => (_baseObject.AnnotationViews as Array).GetArrayAsList<AnnotationView, ModelAnnotationView>();
        /// <summary>
        /// The Model is created on first access and reused afterwards; when the underlying document
        /// is null, null is stored, so ?? sees it as empty and the next read asks SolidWorks again
        /// instead of keeping a cached null.
        /// </summary>
        public Model Document => _document ?? (_document = _baseObject.Document == null ? null : new Model(_baseObject.Document));


        /// <summary>
        /// Using as Array with ?. turns a missing or non-array result into null, which is passed
        /// back as null rather than as an empty list; each int is cast straight to swDisplayMode_e
        /// without a range check.
        /// </summary>
        public List<swDisplayMode_e> GetDisplayMode(ModelDisplayStateSetting displayStateSetting)
        {
            List<int> displayModes = (_baseObject.get_DisplayMode(displayStateSetting.COMObject) as Array)?.GetArrayAsList<int>();
            return displayModes == null ? null : displayModes.Select(dm => (swDisplayMode_e)dm).ToList();
        }

        /// <summary>
        /// The modes are copied once into an int[] in enumeration order; a null displayModes throws
        /// ArgumentNullException from Select before SolidWorks is called.
        /// </summary>
        public void SetDisplayMode(ModelDisplayStateSetting displayStateSetting, IEnumerable<swDisplayMode_e> displayModes)
        {
            _baseObject.set_DisplayMode(displayStateSetting.COMObject, displayModes.Select(dm => (int)dm).ToArray());
        }

        /// <summary>
        /// Same conversion as GetDisplayMode, with swTransparencyState_e values: null in, null out;
        /// otherwise one enum per returned int.
        /// </summary>
        public List<swTransparencyState_e> GetTransparency(ModelDisplayStateSetting displayStateSetting)
        {
            List<int> transparency = (_baseObject.get_Transparency(displayStateSetting.COMObject) as Array)?.GetArrayAsList<int>();
            return transparency == null ? null : transparency.Select(state => (swTransparencyState_e)state).ToList();
        }

        /// <summary>
        /// Enumerates the states once into an int[]; a null sequence throws from Select before the
        /// COM call.
        /// </summary>
        public void SetTransparency(ModelDisplayStateSetting displayStateSetting, IEnumerable<swTransparencyState_e> transparency)
        {
            _baseObject.set_Transparency(displayStateSetting.COMObject, transparency.Select(state => (int)state).ToArray());
        }

        /// <summary>
        /// Same conversion as GetDisplayMode, with swVisibilityState_e values.
        /// </summary>
        public List<swVisibilityState_e> GetVisibility(ModelDisplayStateSetting displayStateSetting)
        {
            List<int> visibility = (_baseObject.get_Visibility(displayStateSetting.COMObject) as Array)?.GetArrayAsList<int>();
            return visibility == null ? null : visibility.Select(state => (swVisibilityState_e)state).ToList();
        }

        /// <summary>
        /// Enumerates the states once into an int[]; a null sequence throws from Select before the
        /// COM call.
        /// </summary>
        public void SetVisibility(ModelDisplayStateSetting displayStateSetting, IEnumerable<swVisibilityState_e> visibilty)
        {
            _baseObject.set_Visibility(displayStateSetting.COMObject, visibilty.Select(state => (int)state).ToArray());
        }

        public bool LinkedDisplayState { get => _baseObject.LinkedDisplayState; set => _baseObject.LinkedDisplayState = value; }

        /// <summary>
        /// The int stored by SolidWorks is cast to swToolBoxPartType_e on read and cast back on
        /// write, with no check that it names a defined member.
        /// </summary>
        public swToolBoxPartType_e ToolboxPartType { get => (swToolBoxPartType_e)_baseObject.ToolboxPartType; set => _baseObject.ToolboxPartType = (int)value; }

        /// <summary>
        /// Reads NeedsRebuild2 and casts its int result to swModelRebuildStatus_e.
        /// </summary>
        public swModelRebuildStatus_e NeedsRebuild => (swModelRebuildStatus_e)_baseObject.NeedsRebuild2;

        /// <summary>
        /// A null displayStateNames is sent to SolidWorks as null rather than as an empty array;
        /// the material and instance ids that come back are packed into one ModelRenderMaterialId.
        /// </summary>
        public bool AddDisplayStateSpecificRenderMaterial(ModelRenderMaterial renderMaterial,
                                                          swDisplayStateOpts_e option,
                                                          out ModelRenderMaterialId renderMaterialId,
                                                          IEnumerable<string> displayStateNames = null)
        {
            bool result = _baseObject.AddDisplayStateSpecificRenderMaterial(renderMaterial.COMObject,
                                                                            (int)option,
                                                                            displayStateNames?.ToArray(),
                                                                            out int matId,
                                                                            out int instId);
            // The id object is built only when SolidWorks reports success, so on failure callers
            // get null even though matId and instId were written.
            renderMaterialId = result ? new ModelRenderMaterialId(matId, instId) : null;

            return result;
        }

        /// <summary>
        /// The configuration name is passed through unchanged; a null manager from SolidWorks
        /// becomes null here instead of an empty wrapper.
        /// </summary>
        public ModelCustomPropertyManager CustomPropertyManager(string configurationName = "")
        {
            var customPropMgr = _baseObject.get_CustomPropertyManager(configurationName);
            return customPropMgr == null ? null : new ModelCustomPropertyManager(customPropMgr);
        }

        public MassPropertyData CreateMassProperty()
        {
            // The result of CreateMassProperty2 is cast with as, so a result of another type also
            // gives null.
            var massProperty = _baseObject.CreateMassProperty2() as MassProperty2;
            return massProperty == null ? null : new MassPropertyData(massProperty);
        }

        /// <summary>
        /// The file path goes through unchanged; if SolidWorks returns no material, the method
        /// returns null.
        /// </summary>
        public ModelRenderMaterial CreateRenderMaterial(string filePath)
        {
            var renderMaterial = _baseObject.CreateRenderMaterial(filePath);
            return renderMaterial == null ? null : new ModelRenderMaterial(renderMaterial);
        }

        public bool HasMaterialPropertyValues()
        {
            return _baseObject.HasMaterialPropertyValues();
        }

        /// <summary>
        /// The option is cast to int for SolidWorks; a null setting yields null rather than an
        /// empty wrapper.
        /// </summary>
        public ModelDisplayStateSetting GetDisplayStateSetting(swDisplayStateOpts_e option)
        {
            var displayStateSetting = _baseObject.GetDisplayStateSetting((int)option);
            return displayStateSetting == null ? null : new ModelDisplayStateSetting(displayStateSetting);
        }

        /// <summary>
        /// SolidWorks returns one appearance setting per (entity, name) pair in a flat array; this
        /// method rebuilds those pairs and returns null when the array is missing or its length
        /// doesn't match entity count times name count.
        /// </summary>
        public List<MappedModelAppearanceSetting> GetDisplayStateSpecMaterialPropertyValues(ModelDisplayStateSetting displayStateSetting)
        {
            if (displayStateSetting == null)
            {
                throw new ArgumentNullException(nameof(displayStateSetting));
            }

            var appearanceSettings = (_baseObject.get_DisplayStateSpecMaterialPropertyValues(displayStateSetting.COMObject) as Array)?.GetArrayAsList<AppearanceSetting, ModelAppearanceSetting>();
            // Example: 2 entities and 3 names need exactly 6 settings; 5 or 7 give null. With no
            // entities and an empty array, 0 equals 0 and an empty list is returned.
            if (appearanceSettings == null || appearanceSettings.Count != displayStateSetting.GetEntityCount() * displayStateSetting.GetNameCount())
            {
                return null;
            }

            List<MappedModelAppearanceSetting> mappedModelAppearanceSettings = new List<MappedModelAppearanceSetting>();
            // Entities are the outer loop and names the inner loop, and the list's current Count
            // is the next array index, so for entities A, B and names N1, N2 the indices map as
            // 0:(A,N1), 1:(A,N2), 2:(B,N1), 3:(B,N2).
            foreach (AssemblyComponent component in displayStateSetting.Entities)
            {
                foreach (string name in displayStateSetting.Names)
                {
                    mappedModelAppearanceSettings.Add(new MappedModelAppearanceSetting(component, name, appearanceSettings[mappedModelAppearanceSettings.Count]));
                }
            }

            return mappedModelAppearanceSettings;
        }

        /// <summary>
        /// Both arguments are checked before SolidWorks is called.
        /// </summary>
        public void SetDisplayStateSpecMaterialPropertyValues(ModelDisplayStateSetting displayStateSetting, IEnumerable<ModelAppearanceSetting> appearanceSettings)
        {
            if (displayStateSetting == null)
            {
                throw new ArgumentNullException(nameof(displayStateSetting));
            }

            if (appearanceSettings == null)
            {
                throw new ArgumentNullException(nameof(appearanceSettings));
            }

            // Each setting is unwrapped to its COM object in the order given; a null element
            // throws NullReferenceException inside Select.
            _baseObject.set_DisplayStateSpecMaterialPropertyValues(displayStateSetting.COMObject, appearanceSettings.Select(s => s.COMObject).ToArray());
        }

        /// <summary>
        /// A null setting from SolidWorks becomes null rather than an empty wrapper.
        /// </summary>
        public ModelAppearanceSetting GetAppearanceSetting()
        {
            var appearanceSetting = _baseObject.GetAppearanceSetting();
            return appearanceSetting == null ? null : new ModelAppearanceSetting(appearanceSetting);
        }


        /// <summary>
        /// Returns null with a message in error when the SolidWorks data can't be read, otherwise a
        /// list with error set to empty; the first SolidWorks flag is the inverse of topLevelOnly.
        /// </summary>
        public List<ComponentDependency> GetDependencies(bool topLevelOnly, bool useSearchRules, out string error)
        {
            List<string> dependencies = (_baseObject.GetDependencies(!topLevelOnly, useSearchRules, true, true, true) as Array).GetArrayAsList<string>();

            List<ComponentDependency> deps = new List<ComponentDependency>();
            // An empty array is a success: an empty list with an empty error, not null.
            if (!dependencies.Any())
            {
                error = string.Empty;
                return deps;
            }

            // The array is read in triples, so a length such as 7 can't be split and the whole
            // result is rejected.
            if (dependencies.Count % 3 != 0)
            {
                error = "The dependencies array returned by SolidWorks was invalid";
                return null;
            }

            // Each triple is reference name, path field, read-only text. Example: ["Part1",
            // "new.sldprt|old.sldprt", "False"] gives reference Part1, resolved new.sldprt,
            // unresolved old.sldprt, readOnly false.
            for (int i = 0; i < dependencies.Count; i += 3)
            {
                string referenceName = dependencies[i] ?? string.Empty;
                // The path field is split on '|': a field without '|' becomes the resolved path
                // with an empty unresolved path, and a null field leaves both empty.
                string[] realPaths = dependencies[i + 1]?.Split('|') ?? new string[0];
                string resolvedPath = realPaths.Length > 0 ? realPaths[0] : string.Empty;
                string unresolvedPath = realPaths.Length > 1 ? realPaths[1] : string.Empty;

                // bool.TryParse accepts "True" or "False" in any case with surrounding spaces;
                // anything else, including null, aborts the whole call with null rather than
                // skipping the one entry.
                if (!bool.TryParse(dependencies[i + 2], out bool readOnly))
                {
                    error = "The read only state returned by SolidWorks was invalid";
                    return null;
                }

                deps.Add(new ComponentDependency(referenceName, resolvedPath, unresolvedPath, readOnly));
            }

            error = string.Empty;
            return deps;
        }

        /// <summary>
        /// Only status 0 is treated as success; any other status gives null and the code itself is
        /// not passed on.
        /// </summary>
        public MassProperties GetMassProperties(MassPropertiesAccuracyE accuracy, bool useSelectedComponents)
        {
            // The result is cast directly to double[], so a result of another array type throws
            // InvalidCastException; how the values are laid out is left to MassProperties.
            double[] massProps = (double[])_baseObject.GetMassProperties2((int)accuracy, out int massPropsStatus, useSelectedComponents);

            switch (massPropsStatus)
            {
                case 0:
                    return new MassProperties(massProps);
                default:
                    return null;
            }
        }


        public ModelFeature GetLastFeatureAdded()
        {
            Feature lastFeature = _baseObject.GetLastFeatureAdded();
            return lastFeature == null ? null : new ModelFeature(lastFeature);
        }

        /// <summary>
        /// The raw object is passed straight to GetPersistReference3 and the reference comes back
        /// as an Array, or null if SolidWorks returns something else.
        /// </summary>
        public Array GetPersistReference(object swObj)
        {
            return _baseObject.GetPersistReference3(swObj) as Array;
        }

        /// <summary>
        /// Unwraps a wrapper to its COM object before asking for the reference; T only constrains
        /// TResult, and a null obj throws NullReferenceException.
        /// </summary>
        public Array GetPersistReference<T, TResult>(TResult obj)
            where T : class
            where TResult : SolidWorksObject<T>
        {
            return _baseObject.GetPersistReference3(obj.COMObject) as Array;
        }

        /// <summary>
        /// The returned object is not wrapped; the int status is cast to
        /// swPersistReferencedObjectStates_e for the caller.
        /// </summary>
        public object GetObjectByPersistReference(Array persistentReference, out swPersistReferencedObjectStates_e errorCode)
        {
            object swObj = _baseObject.GetObjectByPersistReference3(persistentReference, out int nErrorCode);
            errorCode = (swPersistReferencedObjectStates_e)nErrorCode;
            return swObj;
        }

        /// <summary>
        /// Wraps the referenced object in TResult through Helpers.CreateInstance.
        /// </summary>
        public TResult GetObjectByPersistReference<T, TResult>(Array persistentReference, out swPersistReferencedObjectStates_e errorCode)
            where T : class
            where TResult : SolidWorksObject<T>
        {
            // The object is cast to T with as, so an object of another type yields null even when
            // errorCode reports a found object; callers need to check both.
            var referencedObject = GetObjectByPersistReference(persistentReference, out errorCode) as T;
            return referencedObject == null ? null : Helpers.CreateInstance<T, TResult>(referencedObject);
        }

        /// <summary>
        /// SolidWorks returns material properties as a flat double array of nine values per
        /// configuration; this method splits it into one MaterialPropertyValues per group.
        /// </summary>
        public List<MaterialPropertyValues> GetMaterialPropertyValues(swInConfigurationOpts_e configurationOption, List<string> configurationNames = null)
        {
            double[] propValues = _baseObject.GetMaterialPropertyValues((int)configurationOption, configurationNames?.ToArray()) as double[];
            if (propValues == null)
            {
                return null;
            }

            var materialPropertyValues = new List<MaterialPropertyValues>();
            // Integer division drops any trailing partial group: 20 values give 2 groups and the
            // last 2 values are ignored.
            int numConfigMatProps = propValues.Length / 9;
            for (int k = 0; k < numConfigMatProps; k++)
            {
                // Group k covers positions k*9 through k*9+8; for k = 1 that is values 9 to 17.
                double[] matProps = propValues.Skip(k * 9).Take(9).ToArray();
                // A group whose nine values are all negative becomes a null entry instead of being
                // skipped, so index k in the list still matches group k.
                var matProp = matProps.All(v => v < 0) ? null : MaterialPropertyValues.FromSolidWorksArray(matProps);
                materialPropertyValues.Add(matProp);
            }

            return materialPropertyValues;
        }

        /// <summary>
        /// A null displayStateNames is sent as null; each returned RenderMaterial is wrapped as a
        /// ModelRenderMaterial.
        /// </summary>
        public List<ModelRenderMaterial> GetRenderMaterials(swDisplayStateOpts_e option, IEnumerable<string> displayStateNames = null)
        {
            return (_baseObject.GetRenderMaterials2((int)option,
                                                    displayStateNames?.ToArray()) as Array).GetArrayAsList<RenderMaterial, ModelRenderMaterial>();
        }

        /// <summary>
        /// Takes the same option and names as GetRenderMaterials but asks SolidWorks only for the
        /// count.
        /// </summary>
        public int GetRenderMaterialsCount(swDisplayStateOpts_e option, IEnumerable<string> displayStateNames = null)
        {
            return _baseObject.GetRenderMaterialsCount2((int)option,
                                                        displayStateNames?.ToArray());
        }

        /// <summary>
        /// The handler is passed to SolidWorks as is, not unwrapped; a null callout result becomes
        /// null.
        /// </summary>
        public ModelCallout CreateCallout(int rowCount, ISwCalloutHandler handler)
        {
            var callout = _baseObject.CreateCallout(rowCount, handler);
            return callout == null ? null : new ModelCallout(callout);
        }

        public List<SolidWorksModelView> GetModelViews()
        {
            return (_baseObject.GetModelViews() as Array).GetArrayAsList<ModelView, SolidWorksModelView>();
        }

        /// <summary>
        /// Packs the coordinates into a Point3D and uses the Point3D overload, so both overloads
        /// make the same SelectByID2 call.
        /// </summary>
        public bool SelectByID(string name, string type, double x, double y, double z, bool append, int mark, ModelCallout callout = null, swSelectOption_e selectOption = swSelectOption_e.swSelectOptionDefault)
        {
            return SelectByID(name, type, new Point3D(x, y, z), append, mark, callout, selectOption);
        }

        public bool SelectByID(string name, string type, Point3D point, bool append, int mark, ModelCallout callout = null, swSelectOption_e selectOption = swSelectOption_e.swSelectOptionDefault)
        {
            // A null callout is sent as null through ?.; selectOption is cast to int.
            return _baseObject.SelectByID2(name, type, point.X, point.Y, point.Z, append, mark, callout?.COMObject, (int)selectOption);
        }

        public bool SelectByRay(Point3D point, Vector3D rayVector, double rayRadius, swSelectType_e selectType, bool append, int mark = 0, swSelectOption_e selectOption = swSelectOption_e.swSelectOptionDefault)
        {
            // The ray direction is sent as its I, J and K components, with the origin and radius
            // passed unchanged.
            return _baseObject.SelectByRay(point.X, point.Y, point.Z, rayVector.I, rayVector.J, rayVector.K, rayRadius, (int)selectType, append, mark, (int)selectOption);
        }

        /// <summary>
        /// Accepts a mix of library wrappers and raw COM objects; the int that MultiSelect2 returns
        /// is passed back unchanged.
        /// </summary>
        public int MultiSelect(IEnumerable<object> objects, bool append, ModelSelectData selectData = null)
        {
            if (objects == null)
            {
                throw new ArgumentNullException(nameof(objects));
            }

            var unwrappedObjects = new List<object>();
            foreach (var obj in objects)
            {
                // Wrappers are replaced by their COM objects and all other items are kept as is,
                // so the array sent to SolidWorks holds only raw objects, in the original order.
                if (obj is ISolidWorksObject swObj)
                {
                    unwrappedObjects.Add(swObj.COMObject);
                }
                else
                {
                    unwrappedObjects.Add(obj);
                }
            }

            // The array goes through Helpers.GetDispatchWrapperArray before MultiSelect2; a null
            // selectData is sent as null.
            return _baseObject.MultiSelect2(Helpers.GetDispatchWrapperArray(unwrappedObjects.ToArray()), append, selectData?.COMObject);
        }

        public bool DeleteSelection(swDeleteSelectionOptions_e options = 0)
        {
            return _baseObject.DeleteSelection2((int)options);
        }

        /// <summary>
        /// The point is sent as separate X, Y, Z values, and the int result is cast to
        /// swCreateOrdDimError_e.
        /// </summary>
        public swCreateOrdDimError_e AddOrdinateDimension(swAddOrdinateDims_e dimensionType, Point3D location)
        {
            return (swCreateOrdDimError_e)_baseObject.AddOrdinateDimension((int)dimensionType, location.X, location.Y, location.Z);
        }

        /// <summary>
        /// A null options object from SolidWorks becomes null here.
        /// </summary>
        public DrawingBalloonOptions CreateBalloonOptions()
        {
            var balloonOptions = _baseObject.CreateBalloonOptions();
            return balloonOptions == null ? null : new DrawingBalloonOptions(balloonOptions);
        }

        /// <summary>
        /// options must not be null, since its COMObject is read before the call.
        /// </summary>
        public ModelNote InsertBomBalloon(DrawingBalloonOptions options)
        {
            var note = _baseObject.InsertBOMBalloon2(options.COMObject);
            return note == null ? null : new ModelNote(note);
        }

        /// <summary>
        /// A null options object from SolidWorks becomes null here.
        /// </summary>
        public DrawingStackedBalloonOptions CreateStackedBalloonOptions()
        {
            var balloonOptions = _baseObject.CreateStackedBalloonOptions();
            return balloonOptions == null ? null : new DrawingStackedBalloonOptions(balloonOptions);
        }

        /// <summary>
        /// options must not be null, since its COMObject is read before the call.
        /// </summary>
        public ModelNote InsertStackedBalloon(DrawingStackedBalloonOptions options)
        {
            var note = _baseObject.InsertStackedBalloon2(options.COMObject);
            return note == null ? null : new ModelNote(note);
        }

        /// <summary>
        /// This overload inserts the table from a template file; the anchor, row and column slots
        /// get 0.
        /// </summary>
        public ModelTableAnnotation InsertGeneralTableAnnotation(Point2D position, string tableTemplateFilePath)
        {
            var tableAnnotation = _baseObject.InsertGeneralTableAnnotation(false,
                                                                           position.X,
                                                                           position.Y,
                                                                           0,
                                                                           tableTemplateFilePath,
                                                                           0,
                                                                           0);
            return tableAnnotation == null ? null : new ModelTableAnnotation(tableAnnotation);
        }

        /// <summary>
        /// This overload builds the table from an anchor type and row and column counts, with an
        /// empty template path; both overloads pass the same leading false.
        /// </summary>
        public ModelTableAnnotation InsertGeneralTableAnnotation(Point2D position, swBOMConfigurationAnchorType_e anchorType, int rows, int columns)
        {
            var tableAnnotation = _baseObject.InsertGeneralTableAnnotation(false,
                                                                           position.X,
                                                                           position.Y,
                                                                           (int)anchorType,
                                                                           string.Empty,
                                                                           rows,
                                                                           columns);
            return tableAnnotation == null ? null : new ModelTableAnnotation(tableAnnotation);
        }

        /// <summary>
        /// A blank configuration is replaced by the name of the document's active configuration
        /// before SolidWorks is called.
        /// </summary>
        public ModelBomTableAnnotation InsertBomTable(string template,
                                                      Point2D location,
                                                      swBomType_e type,
                                                      string configuration = null,
                                                      bool hidden = false,
                                                      swNumberingType_e indentedNumberingType = (swNumberingType_e)3,
                                                      bool detailedCutList = false)
        {
            if (string.IsNullOrWhiteSpace(configuration))
            {
                configuration = Document.ConfigurationManager.ActiveConfiguration.Name;
            }
            // The location is cast to int, which truncates toward zero, so an X of 12.7 is sent as
            // 12.
            BomTableAnnotation tableAnnotation = _baseObject.InsertBomTable3(template,
                                                                          (int)location.X,
                                                                          (int)location.Y,
                                                                          (int)type,
                                                                          configuration,
                                                                          hidden,
                                                                          (int)indentedNumberingType,
                                                                          detailedCutList);
            return tableAnnotation == null ? null : new ModelBomTableAnnotation(tableAnnotation);
        }

        /// <summary>
        /// The DVASPECT value is cast to int and the position sent as separate X, Y, Z values; a
        /// null object from SolidWorks becomes null.
        /// </summary>
        public OLEObject InsertObjectFromFile(string filePath, bool createLink, DVASPECT aspect, Point3D position)
        {
            var oleObject = _baseObject.InsertObjectFromFile(filePath,
                                                             createLink,
                                                             (int)aspect,
                                                             position.X,
                                                             position.Y,
                                                             position.Z);
            return oleObject == null ? null : new OLEObject(oleObject);
        }

        public bool IsFutureVersion()
        {
            return _baseObject.IsFutureVersion();
        }

        /// <summary>
        /// IsSamePersistentID returns an int; only swObjectSame maps to true and any other return
        /// value gives false.
        /// </summary>
        public bool IsSamePersistentId(Array firstPersistentReference, Array secondPersistentReference)
        {
            return _baseObject.IsSamePersistentID(firstPersistentReference,
                                                                   secondPersistentReference) == (int)swObjectEquality_e.swObjectSame;
        }

        /// <summary>
        /// Each SwOLEObject in the returned array is wrapped as an OLEObject.
        /// </summary>
        public List<OLEObject> GetOLEObjects(swOleObjectOptions_e options)
        {
            return (_baseObject.GetOLEObjects((int)options) as Array).GetArrayAsList<SwOLEObject, OLEObject>();
        }

        public int GetOLEObjectCount(swOleObjectOptions_e options)
        {
            return _baseObject.GetOLEObjectCount((int)options);
        }

        /// <summary>
        /// The name overload sends -1 as the view id, while the enum overload sends an empty name,
        /// so each call supplies exactly one of the two.
        /// </summary>
        public bool UpdateStandardViews(string viewName)
        {
            // A whitespace-only name is rejected just like null.
            if (string.IsNullOrWhiteSpace(viewName))
            {
                throw new ArgumentNullException(nameof(viewName));
            }
            return _baseObject.UpdateStandardViews(viewName, -1);
        }

        public bool UpdateStandardViews(swStandardViews_e viewId)
        {
            // Isometric, trimetric and dimetric view ids are rejected before SolidWorks is called;
            // any other enum value is passed on.
            if (viewId == swStandardViews_e.swIsometricView ||
                viewId == swStandardViews_e.swTrimetricView ||
                viewId == swStandardViews_e.swDimetricView)
            {
                throw new ArgumentOutOfRangeException(nameof(viewId), "This method does not support dimetric, isometric or trimetric views");
            }
            return _baseObject.UpdateStandardViews(string.Empty, (int)viewId);
        }

        public bool UpgradeLegacyCustomProperties(bool includeAssemblyComponents)
        {
            return _baseObject.UpgradeLegacyCustomProperties(includeAssemblyComponents);
        }

        public bool ResetStandardViews()
        {
            return _baseObject.ResetStandardViews();
        }

        /// <summary>
        /// Defaults to a silent save in the current version; errors and warnings are filled even
        /// when the returned status is true, so callers can inspect both.
        /// </summary>
        public bool SaveAs(string savePathWithExtension,
                           out swFileSaveError_e errors,
                           out swFileSaveWarning_e warnings,
                           swSaveAsOptions_e options = swSaveAsOptions_e.swSaveAsOptions_Silent,
                           SolidWorksExportPdfData exportData = null,
                           swSaveAsVersion_e version = swSaveAsVersion_e.swSaveAsCurrentVersion)
        {
            if (string.IsNullOrWhiteSpace(savePathWithExtension))
            {
                throw new ArgumentNullException(nameof(savePathWithExtension));
            }

            // Path.HasExtension is false for "part" and for "part.", so both throw, while
            // "part.sldprt" passes.
            if (!Path.HasExtension(savePathWithExtension))
            {
                throw new ArgumentException("Does not include extension", nameof(savePathWithExtension));
            }
            int errorTemp = 0;
            int warnTemp = 0;

            var status = _baseObject.SaveAs(savePathWithExtension,
                                            (int)version,
                                            (int)options,
                                            exportData?.COMObject,
                                            ref errorTemp,
                                            ref warnTemp);
            // Each int is cast as a whole, so several bits set at once stay combined in one enum
            // value.
            errors = (swFileSaveError_e)errorTemp;
            warnings = (swFileSaveWarning_e)warnTemp;

            return status;
        }

        public bool LoadDraftingStandard(string fileName)
        {
            return _baseObject.LoadDraftingStandard(fileName);
        }

        public bool HasDesignTable()
        {
            return _baseObject.HasDesignTable();
        }

        /// <summary>
        /// The configuration name is passed through unchanged; a null texture from SolidWorks
        /// becomes null.
        /// </summary>
        public ModelTexture GetTexture(string configurationName)
        {
            var texture = _baseObject.GetTexture(configurationName);
            return texture == null ? null : new ModelTexture(texture);
        }

        /// <summary>
        /// The angle is normalised through Angle.Normalise and sent in degrees; scale, blend and
        /// the file path go through unchanged.
        /// </summary>
        public ModelTexture CreateTexture(string textureFilePath, double scale, Angle angle, bool blend)
        {
            // Note: SW takes angles within +/-360degrees
            var texture = _baseObject.CreateTexture(textureFilePath, scale, angle.Normalise(false).Degrees, blend);
            return texture == null ? null : new ModelTexture(texture);
        }

        public int GetWhatsWrongCount()
        {
            return _baseObject.GetWhatsWrongCount();
        }

        /// <summary>
        /// Returns null when SolidWorks reports failure, otherwise one tuple per feature built from
        /// three parallel arrays.
        /// </summary>
        public List<(ModelFeature Feature, swFeatureError_e ErrorCode, bool Warning)> GetWhatsWrong()
        {
            if (_baseObject.GetWhatsWrong(out object features,
                                          out object errorCodes,
                                          out object isWarning))
            {
                List<(ModelFeature Feature, swFeatureError_e ErrorCode, bool Warning)> result = new List<(ModelFeature, swFeatureError_e, bool)>();

                var swFeatures = (features as Array).GetArrayAsList<Feature, ModelFeature>();
                // The error codes are cast to int[] and then to enums; a null array becomes an
                // empty list.
                var swErrorCodes = ((int[])errorCodes)?.Select(i => (swFeatureError_e)i).ToList() ?? new List<swFeatureError_e>();
                var swIsWarning = (isWarning as Array).GetArrayAsList<bool>();

                // Entries are zipped by position: feature i is paired with error code i and
                // warning flag i, and the feature count sets how many tuples are built.
                for (int i = 0; i < swFeatures.Count; i++)
                {
                    result.Add((swFeatures[i], swErrorCodes[i], swIsWarning[i]));
                }

                return result;
            }
            return null;
        }

        /// <summary>
        /// Files from a future version get null without SolidWorks being asked for a pack-and-go
        /// object.
        /// </summary>
        public ModelPackAndGo GetPackAndGo()
        {
            if (IsFutureVersion())
            {
                return null;
            }

            var packAndGo = _baseObject.GetPackAndGo();
            return packAndGo == null ? null : new ModelPackAndGo(packAndGo);
        }

        public List<swPackAndGoSaveStatus_e> SavePackAndGo(ModelPackAndGo packAndGo)
        {
            // Unlike most members, a null status array gives an empty list rather than null;
            // packAndGo must not be null.
            var statusArray = (int[])_baseObject.SavePackAndGo(packAndGo.COMObject);
            return statusArray?.Select(i => (swPackAndGoSaveStatus_e)i).ToList() ?? new List<swPackAndGoSaveStatus_e>();
        }

        /// <summary>
        /// A null configurationNames is sent as null; the option is cast to int.
        /// </summary>
        public bool RemoveMaterialProperty(swInConfigurationOpts_e configurationOption, List<string> configurationNames = null)
        {
            return _baseObject.RemoveMaterialProperty((int)configurationOption, configurationNames?.ToArray());
        }

        public bool RunCommand(swCommands_e command, string pmpTitle = null)
        {
            // A null title is replaced by an empty string, since SolidWorks is always given a
            // string.
            return _baseObject.RunCommand((int)command, pmpTitle ?? string.Empty);
        }

        /// <summary>
        /// Opens a named third-party storage stream inside the model file and hands StorageStore a
        /// callback that calls Release3rdPartyStorageStore with the same name.
        /// </summary>
        public StorageStore Get3rdPartyStorageStore(string name, bool readOnly)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            try
            {
                // readOnly is inverted for the SolidWorks flag; a result that isn't an IStorage
                // yields null.
                IStorage storage = _baseObject.IGet3rdPartyStorageStore(name, !readOnly) as IStorage;
                return storage == null ? null : new StorageStore(storage, name, readOnly, null, () => Release3rdPartyStorageStore(name));
            }
            catch (Exception)
            {
                // On any exception the named store is released before returning null, so one
                // obtained before the failure is not left held.
                Release3rdPartyStorageStore(name);
                return null;
            }
        }

        /// <summary>
        /// A whitespace-only name is rejected like null; the bool from SolidWorks is returned
        /// unchanged.
        /// </summary>
        public bool Release3rdPartyStorageStore(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            return _baseObject.IRelease3rdPartyStorageStore(name);
        }

        /// <summary>
        /// The values are turned into an array with ToSolidWorksArray; a null configurationNames is
        /// sent as null.
        /// </summary>
        public void SetMaterialPropertyValues(MaterialPropertyValues materialPropertyValues,
                                              swInConfigurationOpts_e configurationOption,
                                              List<string> configurationNames = null)
        {
            if (materialPropertyValues == null)
            {
                throw new ArgumentNullException(nameof(materialPropertyValues));
            }

            _baseObject.SetMaterialPropertyValues(materialPropertyValues.ToSolidWorksArray(), (int)configurationOption, configurationNames?.ToArray());
        }

        /// <summary>
        /// The int from SolidWorks is cast to sw3DExperienceModelType_e without a range check.
        /// </summary>
        public sw3DExperienceModelType_e Get3DExperienceModelType()
        {
            return (sw3DExperienceModelType_e)_baseObject.Get3DExperienceModelType();
        }

        public bool InsertScene(string filePath)
        {
            return _baseObject.InsertScene(filePath);
        }

        /// <summary>
        /// All user-preference getters and setters default to swDetailingNoOptionSpecified and cast
        /// both enum arguments to int.
        /// </summary>
        public double GetUserPreferenceDouble(swUserPreferenceDoubleValue_e userPreferenceValue, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.GetUserPreferenceDouble((int)userPreferenceValue, (int)option);
        }

        /// <summary>
        /// The out values are set to 0 first because they go into SolidWorks as ref arguments,
        /// which C# requires to be definitely assigned; the int result is returned unchanged.
        /// </summary>
        public int GetUserPreferenceDoubleValueRange(swUserPreferenceDoubleValue_e userPreferenceValue, out double value, out double minValue, out double maxValue)
        {
            value = default;
            minValue = default;
            maxValue = default;
            return _baseObject.GetUserPreferenceDoubleValueRange((int)userPreferenceValue, ref value, ref minValue, ref maxValue);
        }

        public int GetUserPreferenceInteger(swUserPreferenceIntegerValue_e userPreferenceValue, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.GetUserPreferenceInteger((int)userPreferenceValue, (int)option);
        }

        public string GetUserPreferenceString(swUserPreferenceStringValue_e userPreferenceValue, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.GetUserPreferenceString((int)userPreferenceValue, (int)option);
        }

        public bool GetUserPreferenceToggle(swUserPreferenceToggle_e userPreferenceValue, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.GetUserPreferenceToggle((int)userPreferenceValue, (int)option);
        }

        /// <summary>
        /// A null text format from SolidWorks becomes null rather than an empty wrapper.
        /// </summary>
        public AnnotationTextFormat GetUserPreferenceTextFormat(swUserPreferenceTextFormat_e userPreferenceValue, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            var textFormat = _baseObject.GetUserPreferenceTextFormat((int)userPreferenceValue, (int)option);
            return textFormat == null ? null : new AnnotationTextFormat(textFormat);
        }

        /// <summary>
        /// The wrapper takes the value before the option, but SolidWorks expects the option first,
        /// so the arguments are reordered here; the other setters do the same.
        /// </summary>
        public bool SetUserPreferenceDouble(swUserPreferenceDoubleValue_e userPreferenceValue, double value, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.SetUserPreferenceDouble((int)userPreferenceValue, (int)option, value);
        }

        public bool SetUserPreferenceInteger(swUserPreferenceIntegerValue_e userPreferenceValue, int value, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.SetUserPreferenceInteger((int)userPreferenceValue, (int)option, value);
        }
        
        public bool SetUserPreferenceString(swUserPreferenceStringValue_e userPreferenceValue, string value, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.SetUserPreferenceString((int)userPreferenceValue, (int)option, value);
        }

        public bool SetUserPreferenceToggle(swUserPreferenceToggle_e userPreferenceValue, bool value, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.SetUserPreferenceToggle((int)userPreferenceValue, (int)option, value);
        }

        /// <summary>
        /// value must not be null, since its COMObject is read before the call.
        /// </summary>
        public bool SetUserPreferenceTextFormat(swUserPreferenceTextFormat_e userPreferenceValue, AnnotationTextFormat value, swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            return _baseObject.SetUserPreferenceTextFormat((int)userPreferenceValue, (int)option, value.COMObject);
        }
    }
}
