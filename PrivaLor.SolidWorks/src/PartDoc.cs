/*
 * Wraps a part document, its bodies and its body folders in typed objects over the COM interop
 * interfaces, turning returned arrays into lists, int codes into enums and empty results into
 * null. Part reaches its bodies through GetBodies, and helpers such as GetVertices and the
 * body-based GetMesh build on that by walking each body in turn. CreateMeshBodyAsImportedBody goes
 * the other way and rebuilds a body from mesh triangles. The API works in metres, and lengths are
 * scaled to or from millimetres when inMillimetres is true. Destroy and new-view notifications are
 * public events whose accessors attach the COM handler only while someone is subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using Geo.NET.Geometry;
using Geo.NET.Shapes;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Part document wrapper; the Model view of the same COM object is built on first use and
    /// reused for file paths, feature history and ToString.
    /// </summary>
    public class Part : SolidWorksObject<global::SolidWorks.Interop.sldworks.PartDoc>
    {
        private Model _model;
        public Part(global::SolidWorks.Interop.sldworks.IPartDoc partDocument)
            : base((global::SolidWorks.Interop.sldworks.PartDoc)partDocument) { }
        public Part(global::SolidWorks.Interop.sldworks.PartDoc partDocument)
           : base(partDocument) { }

        public Model Model
        {
            get
            {
                // The wrapper is created once, stored in _model and returned on every later call;
                // the cast relies on the part COM object also implementing IModelDoc2.
                return _model ?? (_model = new Model((IModelDoc2)_baseObject));
            }
        }

        public MaterialPropertyValues MaterialPropertyValues
        {
            get
            {
                // A result that is not a double array is treated as no values and gives null
                // rather than an exception.
                var value = _baseObject.MaterialPropertyValues as double[];
                if (value == null)
                    return null;

                return MaterialPropertyValues.FromSolidWorksArray(value);
            }
            set
            {
                // Assigning null passes null through to the COM property; otherwise the values are
                // flattened into the API's array layout.
                _baseObject.MaterialPropertyValues = value?.ToSolidWorksArray() ?? null;
            }
        }

        /// <summary>
        /// Turns a temporary body into a real feature in the part; a null body throws, and a null
        /// result from the API gives null instead of a wrapper.
        /// </summary>
        public ModelFeature CreateFeatureFromBody(PartBody temporaryBody, bool makeRefSurface, swCreateFeatureBodyOpts_e options)
        {
            if (temporaryBody == null)
                throw new ArgumentNullException("temporaryBody");

            var feature = _baseObject.CreateFeatureFromBody3(temporaryBody.COMObject, makeRefSurface, (int)options) as Feature;
            if (feature == null)
                return null;

            return new ModelFeature(feature);
        }

        public List<PartBody> GetBodies(swBodyType_e bodyType, bool visibleOnly, bool includeTemporary = false)
        {
            // Each returned Body2 is wrapped as a PartBody.
            var bodies = (_baseObject.GetBodies2((int)bodyType, visibleOnly) as Array).GetArrayAsList<Body2, PartBody>();
            // Temporary bodies are removed unless includeTemporary is set, so by default only
            // bodies that belong to the document are returned.
            if (!includeTemporary)
                bodies = bodies.Where(b => !b.IsTemporaryBody()).ToList();

            return bodies;
        }

        /// <summary>
        /// Queries once per body type, in the order given, and concatenates the lists; a repeated
        /// type, or the all-bodies value alongside a specific type, returns the same bodies more
        /// than once.
        /// </summary>
        public List<PartBody> GetBodies(IEnumerable<swBodyType_e> bodyTypes, bool visibleOnly, bool includeTemporary = false)
        {
            if (bodyTypes == null)
                throw new ArgumentNullException("bodyTypes");

            return bodyTypes.SelectMany(bt => GetBodies(bt, visibleOnly, includeTemporary)).ToList();
        }

        public string GetEntityName(ModelEntity entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            return _baseObject.GetEntityName(entity.COMObject);
        }

        public List<PartVertex> GetVertices(bool visibleOnly)
        {
            // (swBodyType_e)(-1) is the all-bodies value, so vertices of every non-temporary body
            // are gathered, body by body.
            return GetBodies((swBodyType_e)(-1), visibleOnly).SelectMany(b => b.GetVertices()).ToList();
        }

        public ModelFeature FeatureByName(string name)
        {
            // Returns null when no feature has that name.
            var feature = _baseObject.FeatureByName(name) as IFeature;
            if (feature == null)
                return null;

            return new ModelFeature(feature);
        }

        public ModelFeature FirstFeature()
        {
            // Returns null when the part has no features.
            var feature = _baseObject.FirstFeature() as IFeature;
            if (feature == null)
                return null;

            return new ModelFeature(feature);
        }

        public bool IsWeldment()
        {
            return _baseObject.IsWeldment();
        }

        public bool ExportToDWG(string filePath,
            swExportToDWG_e exportOption,
            SheetMetalOptionsE sheetMetalOptions,
            bool exportToSingleFile = true,
            CoordinateSystem3D alignment = null, 
            bool isXDirFlipped = false, 
            bool isYDirFlipped=false, 
            List<string> annotationViewNames=null)
        {
            // The alignment is flattened as origin, then X, Y and Z axes; with three components
            // each that gives twelve numbers. With no alignment null is passed.
            double[] alignmentArray = alignment != null ? alignment.Origin.ToArray()
                                                                .ToList()
                                                                .Concat(alignment.XAxis.ToArray())
                                                                .Concat(alignment.YAxis.ToArray())
                                                                .Concat(alignment.ZAxis.ToArray())
                                                                .ToArray() : null;

            // The source path comes from the cached Model, and the enum options are passed as
            // their int codes.
            return _baseObject.ExportToDWG2(filePath, Model.FilePath, (int)exportOption, exportToSingleFile, alignmentArray, isXDirFlipped, isYDirFlipped, (int)sheetMetalOptions,annotationViewNames?.ToArray());
        }

        public void SetMaterialPropertyName(string configurationName, string databaseName, string materialName)
        {
            _baseObject.SetMaterialPropertyName2(configurationName, databaseName, materialName);
        }

        public string GetMaterialPropertyName(string configurationName, out string databaseName)
        {
            return _baseObject.GetMaterialPropertyName2(configurationName, out databaseName);
        }

        /// <summary>
        /// Meshes the part by tessellating each body's faces, skipping bodies that yield no
        /// triangles; the result is null when no body gives any. A call with one bool argument
        /// binds to the other overload, because C# prefers the candidate that needs no default
        /// filled in.
        /// </summary>
        public Mesh GetMesh(bool visibleOnly, bool inMillimetres = true)
        {
            // Temporary bodies are excluded because includeTemporary keeps its default of false.
            var bodies = GetBodies((swBodyType_e)(-1), visibleOnly);
            var meshBodies = new List<MeshBody>();
            foreach (var body in bodies)
            {
                var meshBody = body.GetMeshBody(inMillimetres);
                if (meshBody != null)
                    meshBodies.Add(meshBody);
            }

            if (!meshBodies.Any())
                return null;

            return new Mesh(meshBodies);
        }

        /// <summary>
        /// Builds the mesh from the part's whole tessellation instead of body by body.
        /// </summary>
        public Mesh GetMesh(bool inMillimetres = true)
        {
            // The API returns float arrays; each value is widened to double before the vertex and
            // normal arrays are handed to GeoExtensions.GetMesh together with the unit flag.
            var verticesArray = (_baseObject.GetTessTriangles(true) as float[]).Select(t => (double)t).ToArray();
            var normalsArray = (_baseObject.GetTessNorms() as float[]).Select(n => (double)n).ToArray();

            return GeoExtensions.GetMesh(verticesArray, normalsArray, inMillimetres);
        }

        /// <summary>
        /// Creates one feature per mesh body, in the mesh's order; an entry is null where a body
        /// added no feature, so the list length always equals the body count.
        /// </summary>
        public List<ModelFeature> CreateMeshAsImportedBody(Mesh mesh, bool inMillimetres=true)
        {
            if (mesh == null)
                throw new ArgumentNullException("mesh");

            var features = new List<ModelFeature>();
            foreach (var mb in mesh.MeshBodies)
            {
                features.Add(CreateMeshBodyAsImportedBody(mb, inMillimetres));
            }

            return features;
        }
        /// <summary>
        /// Rebuilds a mesh body as a body by adding one planar trimmed surface per triangle and
        /// joining them; whether a feature came out is judged by comparing the last feature before
        /// and after.
        /// </summary>
        public ModelFeature CreateMeshBodyAsImportedBody(MeshBody meshBody, bool inMillimetres = true)
        {
            if (meshBody == null)
                throw new ArgumentNullException("meshBody");

            // Recorded before any geometry is made so it can be compared with the last feature
            // afterwards.
            var baseFeat = Model.Extension.GetLastFeatureAdded();

            var newBody = (IBody2)_baseObject.CreateNewBody();

            // The triangles are copied into a list before the loop starts.
            foreach ( var mf in meshBody.MeshTriangles.ToList())
            {
                // Millimetre input is divided by 1000 because the API expects metres, so a vertex
                // at (10, 0, 0) mm becomes (0.01, 0, 0); each triangle's vertices are concatenated
                // into one coordinate array.
                var verts = mf.Triangle.Vertices.SelectMany(v => (inMillimetres ? v / 1000.0 : v).ToArray())
                                            .ToArray();
                newBody.CreatePlanarTrimSurfaceDLL(verts, null);
            }

            // Joins all the surfaces added above into the body.
            newBody.CreateBodyFromSurfaces();

            var lastFeat = Model.Extension.GetLastFeatureAdded();
            // If the last feature has not changed, joining the surfaces added no feature and null
            // is returned.
            if (lastFeat == baseFeat)
                return null;
            else
                return lastFeat;
        }
        #region Notifies
        /// <summary>
        /// Relays the item-added notification with the entity type as an enum and always reports 0.
        /// </summary>
        int _baseObject_AddItemNotify(int entityType, string itemName)
        {
            _addItemNotify?.Invoke((swNotifyEntityType_e)entityType, itemName);
            return 0;
        }
        event AddItemNotifyEventHandler _addItemNotify;
        int _baseObject_DeleteItemNotify(int entityType, string itemName)
        {
            _deleteItemNotify?.Invoke((swNotifyEntityType_e)entityType, itemName);
            return 0;
        }
        event DeleteItemNotifyEventHandler _deleteItemNotify;
        /// <summary>
        /// Every subscriber is called, because &amp;= does not short-circuit, and the answer is
        /// false if any one of them returns false; with no subscribers 0 is returned.
        /// </summary>
        int _baseObject_DeleteItemPreNotify(int entityType, string itemName)
        {
            if (_deleteItemPreNotify == null)
                return 0;

            bool ret = true;
            foreach (DeleteItemPreNotifyEventHandler del in _deleteItemPreNotify.GetInvocationList())
            {
                ret &= del((swNotifyEntityType_e)entityType, itemName);
            }

            // The combined answer is turned into the int result the COM event expects.
            return HRESULT.ToHResult(ret);
        }
        event DeleteItemPreNotifyEventHandler _deleteItemPreNotify;
        /// <summary>
        /// Relays the destroy notification with its type as an enum.
        /// </summary>
        int _baseObject_DestroyNotify2(int DestroyType)
        {
            _destroyNotify?.Invoke((swDestroyNotifyType_e)DestroyType);
            return 0;
        }
        /// <summary>
        /// Raised when the document is destroyed. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event DestroyNotifyEventHandler DestroyNotify
        {
            add
            {
                if (_destroyNotify == null)
                    _baseObject.DestroyNotify2 += _baseObject_DestroyNotify2;
                _destroyNotify += value;
            }
            remove
            {
                _destroyNotify -= value;
                if (_destroyNotify == null)
                    _baseObject.DestroyNotify2 -= _baseObject_DestroyNotify2;
            }
        }

        event DestroyNotifyEventHandler _destroyNotify;
        /// <summary>
        /// Same voting as the delete pre-notify: all subscribers run and any false vetoes.
        /// </summary>
        int _baseObject_FileSaveAsNotify2(string FileName)
        {
            if (_fileSaveAsNotify == null)
                return 0;

            bool ret = true;
            foreach (FileSaveNotifyEventHandler del in _fileSaveAsNotify.GetInvocationList())
                ret &= del(FileName);

            return HRESULT.ToHResult(ret);
        }
        event FileSaveNotifyEventHandler _fileSaveAsNotify;
        /// <summary>
        /// Same voting scheme for a plain save.
        /// </summary>
        int _baseObject_FileSaveNotify(string FileName)
        {
            if (_fileSaveNotify == null)
                return 0;

            bool ret = true;
            foreach (FileSaveNotifyEventHandler del in _fileSaveNotify.GetInvocationList())
                ret &= del(FileName);

            return HRESULT.ToHResult(ret);
        }
        event FileSaveNotifyEventHandler _fileSaveNotify;
        /// <summary>
        /// Post-save notification carrying the save type as an enum; subscribers cannot vote, so 0
        /// is returned.
        /// </summary>
        int _baseObject_FileSavePostNotify(int saveType, string FileName)
        {
            _fileSavePostNotify?.Invoke((swFileSaveTypes_e)saveType, FileName);
            return 0;
        }
        event FileSavePostNotifyEventHandler _fileSavePostNotify;
        int _baseObject_LoadFromStorageNotify()
        {
            _loadFromStorageNotify?.Invoke();
            return 0;
        }
        event LoadFromStorageNotifyEventHandler _loadFromStorageNotify;
        int _baseObject_LoadFromStorageStoreNotify()
        {
            _loadFromStorageStoreNotify?.Invoke();
            return 0;
        }
        event LoadFromStorageNotifyEventHandler _loadFromStorageStoreNotify;
        int _baseObject_NewSelectionNotify()
        {
            _newSelectionPostNotify?.Invoke();
            return 0;
        }
        event NewSelectionPostNotifyEventHandler _newSelectionPostNotify;
        /// <summary>
        /// Regeneration pre-notify; all subscribers run and the results are combined with AND.
        /// </summary>
        int _baseObject_RegenNotify()
        {
            if (_regenNotify == null)
                return 0;

            bool ret = true;
            foreach (RegenNotifyEventHandler del in _regenNotify.GetInvocationList())
                ret &= del();

            return HRESULT.ToHResult(ret);
        }
        event RegenNotifyEventHandler _regenNotify;
        /// <summary>
        /// Passes both the old and new names along with the entity type.
        /// </summary>
        int _baseObject_RenameItemNotify(int entityType, string oldName, string newName)
        {
            _renameItemNotify?.Invoke((swNotifyEntityType_e)entityType, oldName, newName);
            return 0;
        }
        event RenameItemNotifyEventHandler _renameItemNotify;
        int _baseObject_SaveToStorageNotify()
        {
            _saveToStorageNotify?.Invoke();
            return 0;
        }
        event SaveToStorageNotifyEventHandler _saveToStorageNotify;
        int _baseObject_SaveToStorageStoreNotify()
        {
            _saveToStorageStoreNotify?.Invoke();
            return 0;
        }
        event SaveToStorageNotifyEventHandler _saveToStorageStoreNotify;
        /// <summary>
        /// Selection pre-notify; each subscriber sees the selection type as an enum, and any false
        /// makes the combined answer false.
        /// </summary>
        int _baseObject_UserSelectionPreNotify(int selectionType)
        {
            if (_userSelectionPreNotify == null)
                return 0;

            bool ret = true;
            foreach (UserSelectionPreNotifyEventHandler del in _userSelectionPreNotify.GetInvocationList())
                ret &= del((swSelectType_e)selectionType);

            return HRESULT.ToHResult(ret);
        }
        event UserSelectionPreNotifyEventHandler _userSelectionPreNotify;
        int _baseObject_UserSelectionPostNotify()
        {
            _userSelectionPostNotify?.Invoke();
            return 0;
        }
        event UserSelectionPostNotifyEventHandler _userSelectionPostNotify;
        /// <summary>
        /// Subscribers get null when the new view is not a ModelView COM object; otherwise it is
        /// wrapped first.
        /// </summary>
        int _baseObject_ViewNewNotify2(object viewBeingAdded)
        {
            SolidWorksModelView modelView = null;
            if (viewBeingAdded is global::SolidWorks.Interop.sldworks.ModelView)
                modelView = new SolidWorksModelView(viewBeingAdded as global::SolidWorks.Interop.sldworks.ModelView);
            _viewNewNotify?.Invoke(modelView);
            return 0;
        }
        /// <summary>
        /// Raised when a new view of the document is made. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event ViewNewNotifyEventHandler ViewNewNotify
        {
            add
            {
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

        event ViewNewNotifyEventHandler _viewNewNotify;
        /// <summary>
        /// The stop feature is wrapped only when it is a Feature; anything else reaches subscribers
        /// as null.
        /// </summary>
        int _baseObject_RegenPostNotify2(object stopFeature)
        {
            var feature = (stopFeature as global::SolidWorks.Interop.sldworks.Feature) != null ? new ModelFeature(stopFeature as global::SolidWorks.Interop.sldworks.Feature) : null;
            _regenPostNotify?.Invoke(feature);
            return 0;
        }
        event RegenPostNotifyEventHandler _regenPostNotify;
        /// <summary>
        /// Wraps the feature when present, casts the three int codes to their enums, and turns the
        /// configuration name array into a list before raising the event.
        /// </summary>
        int _baseObject_SuppressionStateChangeNotify(Feature Feature,
                                                        int NewSuppressionState,
                                                        int PreviousSuppressionState,
                                                        int ConfigurationOption,
                                                        ref object ConfigurationNames)
        {
            var feature = Feature != null ? new ModelFeature(Feature) : null;
            var configurationNames = (ConfigurationNames as Array).GetArrayAsList<string>();

            _suppressionStateChangeNotify?.Invoke(feature, (swFeatureSuppressionAction_e)NewSuppressionState, (swFeatureSuppressionAction_e)PreviousSuppressionState, (swInConfigurationOpts_e)ConfigurationOption, configurationNames);
            return 0;
        }
        event SuppressionStateChangeNotifyEventHandler _suppressionStateChangeNotify;
        #endregion
        /// <summary>
        /// Uses the model's text, so a part prints the same as its Model.
        /// </summary>
        public override string ToString()
        {
            return Model.ToString();
        }
    }

    /// <summary>
    /// Body wrapper that exposes topology, materials, mass and geometry queries and converts COM
    /// results to typed lists and wrappers.
    /// </summary>
    public class PartBody : SolidWorksObject<global::SolidWorks.Interop.sldworks.Body2>
    {
        public PartBody(global::SolidWorks.Interop.sldworks.IBody2 body)
            : base((global::SolidWorks.Interop.sldworks.Body2)body) { }
        public PartBody(global::SolidWorks.Interop.sldworks.Body2 body)
           : base(body) { }

        public string Name
        {
            get { return _baseObject.Name; }
            set { _baseObject.Name = value; }
        }

        public bool Visible
        {
            get
            {
                return _baseObject.Visible;
            }
        }

        public ModelFaultEntity Check
        {
            get
            {
                // Returns null when the body check reports nothing.
                var faultEntity = _baseObject.Check3;
                if (faultEntity == null)
                    return null;

                return new ModelFaultEntity(faultEntity);
            }
        }

        public MaterialPropertyValues MaterialPropertyValues
        {
            get
            {
                // A result that is not a double array is reported as null.
                var values = _baseObject.MaterialPropertyValues2 as double[];
                if (values == null)
                    return null;

                return MaterialPropertyValues.FromSolidWorksArray(values);
            }
            set
            {
                _baseObject.MaterialPropertyValues2 = value?.ToSolidWorksArray() ?? null;
            }
        }

        public bool DeSelect()
        {
            return _baseObject.DeSelect();
        }

        /// <summary>
        /// Calls the body's COM GetType, which returns an int body-type code, not
        /// System.Object.GetType, and casts it to the enum.
        /// </summary>
        public swBodyType_e GetBodyType()
        {
            return (swBodyType_e)_baseObject.GetType();
        }

        public int GetEdgeCount()
        {
            return _baseObject.GetEdgeCount();
        }

        public List<FaceEdge> GetEdges()
        {
            return (_baseObject.GetEdges() as Array).GetArrayAsList<Edge, FaceEdge>();
        }

        public int GetFaceCount()
        {
            return _baseObject.GetFaceCount();
        }

        public List<ModelFace> GetFaces()
        {
            return (_baseObject.GetFaces() as Array).GetArrayAsList<Face2, ModelFace>();
        }

        public int GetFeatureCount()
        {
            return _baseObject.GetFeatureCount();
        }

        public List<ModelFeature> GetFeatures()
        {
            return (_baseObject.GetFeatures() as Array).GetArrayAsList<Feature, ModelFeature>();
        }
        
        public ModelFace GetFirstFace()
        {
            var face = _baseObject.GetFirstFace() as Face2;
            if (face == null)
                return null;

            return new ModelFace(face);
        }

        /// <summary>
        /// The COM result is cast straight to a double array, and the density given is passed
        /// unchanged to the API.
        /// </summary>
        public MassProperties GetMassProperties(double density)
        {
            return new MassProperties((double[])_baseObject.GetMassProperties(density));
        }

        public string GetMaterialIdName()
        {
            return _baseObject.GetMaterialIdName2();
        }

        public string GetMaterialPropertyName(string configurationName, out string databaseName)
        {
            return _baseObject.GetMaterialPropertyName(configurationName, out databaseName);
        }

        public ModelTexture GetTexture(string configurationName)
        {
            var texture = _baseObject.GetTexture(configurationName);
            if (texture == null)
                return null;

            return new ModelTexture(texture);
        }

        public int GetVertexCount()
        {
            return _baseObject.GetVertexCount();
        }

        public List<PartVertex> GetVertices()
        {
            return (_baseObject.GetVertices() as Array).GetArrayAsList<Vertex, PartVertex>();
        }

        public bool HasMaterialPropertyValues()
        {
            return _baseObject.HasMaterialPropertyValues();
        }

        public void HideBody(bool hide)
        {
            _baseObject.HideBody(hide);
        }

        public bool IsSheetMetal()
        {
            return _baseObject.IsSheetMetal();
        }

        public bool IsTemporaryBody()
        {
            return _baseObject.IsTemporaryBody();
        }

        /// <summary>
        /// With no names given, null is passed so only the configuration option decides which
        /// configurations are affected.
        /// </summary>
        public bool RemoveMaterialProperty(swInConfigurationOpts_e configurationOption, List<string> configurationNames = null)
        {
            return _baseObject.RemoveMaterialProperty((int)configurationOption, configurationNames?.ToArray());
        }

        /// <summary>
        /// With no select data, null goes to the API.
        /// </summary>
        public bool Select(bool append, ModelSelectData selectData = null)
        {
            return _baseObject.Select2(append, selectData?.COMObject);
        }

        public bool SetMaterialIdName(string name)
        {
            return _baseObject.SetMaterialIdName2(name);
        }

        public swBodyMaterialApplicationError_e SetMaterialProperty(string configurationName, string databaseName, string materialName)
        {
            return (swBodyMaterialApplicationError_e)_baseObject.SetMaterialProperty(configurationName, databaseName, materialName);
        }

        /// <summary>
        /// Collects the mesh triangles of every face of this body; returns null when there are
        /// none, so callers such as Part.GetMesh can skip the body.
        /// </summary>
        public MeshBody GetMeshBody(bool inMillimetres=true)
        {
            // This is a deferred query: Any() runs it only as far as the first triangle, and
            // MeshBody receives the query itself.
            var mts = GetFaces().SelectMany(f => f.GetMeshTriangles(inMillimetres));
            if(!mts.Any())
                return null;

            return new MeshBody(mts);
        }

        public bool GetExtremePoint(Vector3D vector, out Geo.NET.Geometry.Point3D extremePoint, bool inMillimetres=true)
        {
            // The API result flag is returned as is; the point is built from the out coordinates
            // whatever the flag.
            var res= _baseObject.GetExtremePoint(vector.I, vector.J, vector.K, out double x, out double y, out double z);

            extremePoint = new Geo.NET.Geometry.Point3D(x, y, z);
            // Scales metres to millimetres, so 0.025 becomes 25.
            if (inMillimetres)
                extremePoint = extremePoint * 1000.0;

            return res;
        }

        /// <summary>
        /// Returns the body's bounding box as a cuboid, optionally in millimetres and in the
        /// converted coordinate system.
        /// </summary>
        public Cuboid GetBodyBox(bool inMillimetres=true, bool convertFromSWCoords=true)
        {
            // The first three numbers are one corner and the next three the opposite corner.
            var boxArray= (_baseObject.GetBodyBox() as Array).GetArrayAsList<double>();
            var line = new PolyLine3D(new Point3D[] { new Point3D(boxArray[0], boxArray[1], boxArray[2]), new Point3D(boxArray[3], boxArray[4], boxArray[5]) });

            // Scaling comes before the coordinate conversion, and the cuboid is built only from
            // the two corners after both steps.
            if (inMillimetres)
                line *= 1000.0;

            if (convertFromSWCoords)
                line = line.ConvertFromSolidWorksCoordinateSystem();
            
            return line.AxisAlignedBoundingBox();
        }

        /// <summary>
        /// Gathers the faces of all given bodies in order; a null sequence throws.
        /// </summary>
        public static List<ModelFace> GetFaces(IEnumerable<PartBody> bodies)
        {
            if (bodies == null)
                throw new ArgumentNullException("bodies");

            return bodies.SelectMany(b => b.GetFaces()).ToList();
        }

        public override string ToString()
        {
            return Name;
        }
    }
    /// <summary>
    /// Body folder wrapper for cut lists and the bodies they hold, exposing folder type, cut-list
    /// settings and the owning feature.
    /// </summary>
    public class PartBodyFolder : SolidWorksObject<global::SolidWorks.Interop.sldworks.BodyFolder>
    {
        public PartBodyFolder(global::SolidWorks.Interop.sldworks.IBodyFolder bodyFolder)
            : base((global::SolidWorks.Interop.sldworks.BodyFolder)bodyFolder) { }
        public PartBodyFolder(global::SolidWorks.Interop.sldworks.BodyFolder bodyFolder)
           : base(bodyFolder) { }

        public swBodyFolderFeatureType_e Type
        {
            get
            {
                // The int folder type from the API is cast to its enum.
                return (swBodyFolderFeatureType_e)_baseObject.Type;
            }
        }

        public bool GetAutomaticCutList()
        {
            return _baseObject.GetAutomaticCutList();
        }

        public bool GetAutomaticUpdate()
        {
            return _baseObject.GetAutomaticUpdate();
        }

        public List<PartBody> GetBodies()
        {
            // Each Body2 in the folder is wrapped as a PartBody.
            return (_baseObject.GetBodies() as Array).GetArrayAsList<Body2, PartBody>();
        }

        public int GetBodyCount()
        {
            return _baseObject.GetBodyCount();
        }

        public swCutListType_e GetCutListType()
        {
            // The int cut-list type from the API is cast to its enum.
            return (swCutListType_e)_baseObject.GetCutListType();
        }

        public ModelFeature GetFeature()
        {
            // Returns null when the folder has no feature.
            var feature = _baseObject.GetFeature();
            if (feature == null)
                return null;

            return new ModelFeature(feature);
        }

        public bool SetAutomaticCutList(bool automatic)
        {
            return _baseObject.SetAutomaticCutList(automatic);
        }

        public bool SetAutomaticUpdate(bool update)
        {
            return _baseObject.SetAutomaticUpdate(update);
        }

        public bool UpdateCutList()
        {
            return _baseObject.UpdateCutList();
        }

        public override string ToString()
        {
            // A folder prints as its owning feature.
            return GetFeature().ToString();
        }
    }

}
