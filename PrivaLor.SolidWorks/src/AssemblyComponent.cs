using Geo.NET.Geometry;
using Geo.NET.Shapes;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A SolidWorks assembly component.
    /// </summary>
    public class AssemblyComponent : SolidWorksObject<Component2>
    {
        private Model _model;

        /// <summary>
        /// Create a new instance of <see cref="AssemblyComponent"/>.
        /// </summary>
        /// <param name="component">
        /// A matching COM object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="component"/> is <c>null</c>.
        /// </exception>
        public AssemblyComponent(IComponent2 component)
            : base((Component2)component) { }

        /// <summary>
        /// Create a new instance of <see cref="AssemblyComponent"/>.
        /// </summary>
        /// <param name="component">
        /// A matching COM object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="component"/> is <c>null</c>.
        /// </exception>
        public AssemblyComponent(Component2 component)
            : base(component) { }


        /// <summary>
        /// Gets or sets a reference configuration defined for the component.
        /// </summary>
        public string ComponentReference
        {
            get { return _baseObject.ComponentReference; }
            set { _baseObject.ComponentReference = value; }
        }

        /// <summary>
        /// Returns the type of component.
        /// </summary>
        public swDocumentTypes_e ComponentType
        {
            get { return (swDocumentTypes_e)_baseObject.GetType(); }
        }

        /// <summary>
        /// Gets or sets the component's Exclude from BOM property.
        /// </summary>
        public bool ExcludeFromBOM
        {
            get { return _baseObject.ExcludeFromBOM; }
            set { _baseObject.ExcludeFromBOM = value; }
        }

        /// <summary>
        /// Gets the document model of this component.
        /// </summary>
        public Model Model => _model ?? (_model = (_baseObject.GetModelDoc2() as IModelDoc2) is IModelDoc2 m ? new Model(m) : null);

        /// <summary>
        /// Gets the fully resolved path name (including the file name extension) of the file associated with the component.
        /// </summary>
        public string FilePath
        {
            get { return _baseObject.GetPathName(); }
        }

        /// <summary>
        /// Gets whether the component has an associated SpeedPak lightweight document opened in memory.
        /// </summary>
        public bool IsSpeedPak
        {
            get { return _baseObject.IsSpeedPak; }
        }

        /// <summary>
        /// Gets a value indicating whether the component is opened using a virtual component or a Toolbox library component.
        /// </summary>
        public bool IsVirtual
        {
            get { return _baseObject.IsVirtual; }
        }

        /// <summary>
        /// Gets a value indicating whether the component is a part.
        /// </summary>
        public bool IsPart
        {
            get { return ComponentType == swDocumentTypes_e.swDocPART; }
        }


        /// <summary>
        /// Gets a value indicating whether the component is an assembly.
        /// </summary>
        public bool IsAssembly
        {
            get { return ComponentType == swDocumentTypes_e.swDocASSEMBLY; }
        }

        /// <summary>
        /// Gets a value indicating whether the component is a drawing.
        /// </summary>
        public bool IsDrawing
        {
            get { return ComponentType == swDocumentTypes_e.swDocDRAWING; }
        }

        /// <summary>
        /// Gets or sets the material property values of the component's active configuration.
        /// </summary>
        public MaterialPropertyValues MaterialPropertyValues
        {
            // Reads return null whenever no double array is reported for the active configuration.
            get => _baseObject.MaterialPropertyValues is double[] arr ?
                MaterialPropertyValues.FromSolidWorksArray(arr) : null;
            // Assigning null passes null straight through to the component.
            set => _baseObject.MaterialPropertyValues = value?.ToSolidWorksArray() ?? null;
        }

        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        public string Name
        {
            get { return _baseObject.Name2; }
            set { _baseObject.Name2 = value; }
        }

        /// <summary>
        /// Get the SOLVE attribute of the component (SPECIFIED, UNSPECIFIED, or ON).
        /// </summary>
        public swComponentSolvingOption_e Solving => (swComponentSolvingOption_e)_baseObject.Solving;

        /// <summary>
        /// Gets or sets the name of the assembly configuration which this component references.
        /// </summary>
        public string ReferencedConfiguration
        {
            get { return _baseObject.ReferencedConfiguration; }
            set { _baseObject.ReferencedConfiguration = value; }
        }

        /// <summary>
        /// Gets or sets the name of the assembly display state this component references.
        /// </summary>
        public string ReferencedDisplayState
        {
            get { return _baseObject.ReferencedDisplayState2; }
            set { _baseObject.ReferencedDisplayState2 = value; }
        }

        /// <summary>
        /// Gets or sets suppression state of the component in the current configuration.
        /// </summary>
        public swComponentSuppressionState_e SuppressionState
        {
            get { return (swComponentSuppressionState_e)_baseObject.GetSuppression(); }
            set { _baseObject.SetSuppression2((int)value); }
        }


        /// <summary>
        /// Gets or sets the transform of this component.
        /// </summary>
        public SolidWorksMathTransform Transform
        {
            get { return new SolidWorksMathTransform(_baseObject.Transform2); }
            set { _baseObject.Transform2 = value.COMObject; }
        }

        /// <summary>
        /// Get or set the visibility of the component.
        /// </summary>
        public swComponentVisibilityState_e Visibility
        {
            get { return (swComponentVisibilityState_e)_baseObject.Visible; }
            set { _baseObject.Visible = (int)value; }
        }

        /// <summary>
        /// Get the corresponding object within a component.
        /// </summary>
        /// <typeparam name="T">
        /// Some sort of COM object from SolidWorks.Interop.sldworks namespace.
        /// </typeparam>
        /// <typeparam name="TResult">
        /// Wrapper type for <typeparamref name="T"/>.
        /// </typeparam>
        /// <param name="obj">
        /// </param>
        /// <returns>
        /// Returns a corresponding object within this component for the specified <paramref name="obj"/>.
        /// </returns>
        public TResult GetCorresponding<T, TResult>(TResult obj) where T : class
                                                                 where TResult : SolidWorksObject<T>
        {
            // A result that is not of type T, including null, gives null rather than throwing.
            return _baseObject.GetCorresponding(obj.COMObject) is T val ? Helpers.CreateInstance<T, TResult>(val) : null;
        }

        /// <summary>
        /// Return the corresponding feature within a component.
        /// </summary>
        public ModelFeature GetCorresponding(ModelFeature feature)
        {
            return _baseObject.GetCorresponding(feature.COMObject) is IFeature f ? new ModelFeature(f) : null;
        }

        /// <summary>
        /// Return the corresponding model sketch point within a component.
        /// </summary>
        public ModelSketchPoint GetCorresponding(ModelSketchPoint sketchPoint)
        {
            return _baseObject.GetCorresponding(sketchPoint.COMObject) is ISketchPoint s ?
                new ModelSketchPoint(s) : null;
        }

        /// <summary>
        /// Return the corresponding model sketch segment within a component.
        /// </summary>
        public ModelSketchSegment GetCorresponding(ModelSketchSegment sketchSegment)
        {
            return _baseObject.GetCorresponding(sketchSegment.COMObject) is ISketchSegment s ?
                new ModelSketchSegment(s) : null;
        }

        /// <summary>
        /// Return the corresponding model sketch within a component.
        /// </summary>
        public ModelSketch GetCorresponding(ModelSketch sketch)
        {
            return _baseObject.GetCorresponding(sketch.COMObject) is ISketch s ?
                new ModelSketch(s) : null;
        }

        /// <summary>
        /// Return the corresponding model entity within a component.
        /// </summary>
        public ModelEntity GetCorrespondingEntity(ModelEntity entity)
        {
            return _baseObject.GetCorrespondingEntity(entity.COMObject) is Entity e ?
                new ModelEntity(e) : null;
        }

        /// <summary>
        /// Return the corresponding view component drawing object.
        /// </summary>
        public DrawingViewComponent GetDrawingComponent(DrawingView view)
        {
            return _baseObject.GetDrawingComponent(view.COMObject) is DrawingComponent d ? new DrawingViewComponent(d) : null;
        }

        /// <summary>
        /// Return the feature in this component by name.
        /// </summary>
        public ModelFeature FeatureByName(string name)
        {
            return _baseObject.FeatureByName(name) is IFeature f ? new ModelFeature(f) : null;
        }

        /// <summary>
        /// Return the first feature in this component.
        /// </summary>
        public ModelFeature FirstFeature()
        {
            return _baseObject.FirstFeature() is IFeature f ? new ModelFeature(f) : null;
        }

        /// <summary>
        /// Returns an array of solid bodies, sheet bodies, and/or wire bodies that are in the specified component.
        /// </summary>
        public List<PartBody> GetBodies(swBodyType_e bodyType, out List<swBodyInfo_e> bodiesInfo)
        {
            var result = _baseObject.GetBodies3((int)bodyType, out object info);

            // A null bodies array is passed through as a null Array; the info array is converted
            // on its own, so both lists are built from separate results.
            var bodies = Helpers.GetArrayAsList<Body2, PartBody>(result as System.Array);
            bodiesInfo = Helpers.GetArrayAsList<swBodyInfo_e>(info as System.Array);

            return bodies;
        }

        /// <summary>
        /// Gets children of this assembly component.
        /// </summary>
        public List<AssemblyComponent> GetChildren()
        {
            // The children are wrapped in new instances on every call, so wrappers are not shared
            // between calls.
            return Helpers.GetArrayAsList<IComponent2>(_baseObject.GetChildren() as System.Array).
                            Select(c => new AssemblyComponent(c)).ToList();
        }

        /// <summary>
        /// Get the ID of the component.
        /// </summary>
        public int GetID()
        {
            return _baseObject.GetID();
        }

        /// <summary>
        /// Gets the material property values assigned to the specified configurations of the component.
        /// </summary>
        public List<MaterialPropertyValues> GetMaterialPropertyValues(swInConfigurationOpts_e configurationOption,
                                                                      List<string> configurationNames = null)
        {
            // A result that is not a double array yields null rather than an empty list, so
            // callers must tell "no data" apart from "zero configurations".
            if (!(_baseObject.GetMaterialPropertyValues2((int)configurationOption, configurationNames?.ToArray()) is double[] results)) { return null; }

            var output = new List<MaterialPropertyValues>();

            // Each configuration contributes a block of 9 doubles, so 18 values give 2 entries; a
            // trailing partial block is dropped by the integer division.
            var blockCount = results.Length / 9;

            for (int i = 0; i < blockCount; i++)
            {
                // Block i covers indexes i*9 to i*9+8; the second block of an 18-value result is
                // indexes 9 to 17.
                var values = results.Skip(i * 9).Take(9).ToArray();

                // A block whose values are all negative is reported as null, so the output keeps
                // one entry per configuration, in order, even where none is assigned.
                MaterialPropertyValues v = values.All(n => n < 0) ? null : MaterialPropertyValues.FromSolidWorksArray(values);

                output.Add(v);
            }

            return output;
        }

        /// <summary>
        /// Return list of all mates that this component is involved in.
        /// </summary>
        public List<AssemblyMate> GetMates(out List<AssemblyMateInPlace> inPlaceMates)
        {
            // A null mates array is treated as empty, so both lists come back empty.
            var mates = _baseObject.GetMates() as System.Array ?? new object[0];

            var mate2s = new List<Mate2>();
            var mateInPlaces = new List<MateInPlace>();

            // Mates are split by runtime type so in-place mates reach the out list and all others
            // reach the return value.
            foreach (var m in mates)
            {
                if (m is Mate2 mate2)
                {
                    mate2s.Add(mate2);
                }
                else if (m is MateInPlace mateInPlace)
                {
                    mateInPlaces.Add(mateInPlace);
                }
                else
                {
                    // Any element that is neither kind aborts the whole call, and neither list is
                    // returned.
                    throw new System.Exception("At least one mate is not a Mate2 or MateInPlace object!");
                }
            }

            // The out list is assigned only after every element has been sorted, so it stays unset
            // whenever the loop throws.
            inPlaceMates = mateInPlaces.Select(m => new AssemblyMateInPlace(m)).ToList();
            return mate2s.Select(m => new AssemblyMate(m)).ToList();
        }

        /// <summary>
        /// Gets the texture of the specified configuration.
        /// </summary>
        public ModelTexture GetModelTexture(string configurationName)
        {
            return _baseObject.GetModelTexture(configurationName) is Texture t ? new ModelTexture(t) : null;
        }

        /// <summary>
        /// Gets the parent of this component.
        /// </summary>
        public AssemblyComponent GetParent()
        {
            return _baseObject.GetParent() is Component2 c ? new AssemblyComponent(c) : null;
        }

        /// <summary>
        /// Gets the texture of specified configuration.
        /// </summary>
        public ModelTexture GetTexture(string configurationName)
        {
            return _baseObject.GetTexture(configurationName) is Texture t ? new ModelTexture(t) : null;
        }

        /// <summary>
        /// Return the render materials (appearances) of the component instance in the active configuration.
        /// </summary>
        public List<ModelRenderMaterial> GetRenderMaterials(swDisplayStateOpts_e option, IEnumerable<string> displayStateNames = null)
        {
            return Helpers.GetArrayAsList<RenderMaterial, ModelRenderMaterial>(_baseObject.GetRenderMaterials2((int)option, displayStateNames?.ToArray()) as System.Array);
        }

        /// <summary>
        /// Gets the number of render materials (appearances) of the component instance in the active configuration.
        /// </summary>
        public int GetRenderMaterialsCount(swDisplayStateOpts_e option, IEnumerable<string> displayStateNames = null)
        {
            return _baseObject.GetRenderMaterialsCount2((int)option, displayStateNames?.ToArray());
        }

        /// <summary>
        /// Determine whether this component has mass properties defined.
        /// </summary>
        public bool HasMaterialPropertyValues()
        {
            return _baseObject.HasMaterialPropertyValues();
        }

        /// <summary>
        /// Determine whether the component is an envelope.
        /// </summary>
        /// <returns>
        /// Returns whether the component is an envelope.
        /// </returns>
        public bool IsEnvelope()
        {
            return _baseObject.IsEnvelope();
        }

        /// <summary>
        /// Determine whether this component has the fixed constraint.
        /// </summary>
        public bool IsFixed()
        {
            return _baseObject.IsFixed();
        }

        /// <summary>
        /// Determine whether this component is loaded (that is, not lightweight).
        /// </summary>
        public bool IsLoaded()
        {
            return _baseObject.IsLoaded();
        }

        /// <summary>
        /// Gets whether the component is lightweight.
        /// </summary>
        public bool IsLightweight()
        {
            // Both the lightweight and the fully lightweight state count; every other suppression
            // state gives false.
            return SuppressionState == swComponentSuppressionState_e.swComponentLightweight ||
                SuppressionState == swComponentSuppressionState_e.swComponentFullyLightweight;
        }

        /// <summary>
        /// Gets whether this component is mirrored.
        /// </summary>
        public bool IsMirrored()
        {
            return _baseObject.IsMirrored();
        }

        /// <summary>
        /// Gets whether the component instance is part of a pattern.
        /// </summary>
        public bool IsPatternInstance()
        {
            return _baseObject.IsPatternInstance();
        }

        /// <summary>
        /// Gets whether this component is the root of an assembly structure.
        /// </summary>
        public bool IsRoot()
        {
            return _baseObject.IsRoot();
        }

        /// <summary>
        /// Gets whether this component is a smart component.
        /// </summary>
        public bool IsSmartComponent()
        {
            return _baseObject.IsSmartComponent();
        }

        /// <summary>
        /// Remove the material property values from the specified configurations of the component.
        /// </summary>
        public bool RemoveMaterialProperty(swInConfigurationOpts_e configurationOption,
                                           List<string> configurationNames = null)
        {
            return _baseObject.RemoveMaterialProperty2((int)configurationOption, configurationNames?.ToArray());
        }

        /// <summary>
        /// Save this virtual or toolbox component without first opening the assembly or component.
        /// </summary>
        public bool SaveVirtualComponent(string filePath)
        {
            return _baseObject.SaveVirtualComponent(filePath);
        }

        /// <summary>
        /// Select this component.
        /// </summary>
        public bool Select(bool append, ModelSelectData selectData = null, bool showPopup = false)
        {
            return _baseObject.Select4(append, selectData?.COMObject, showPopup);
        }

        /// <summary>
        /// Set this component to use a particular display state during this SOLIDWORKS session.
        /// </summary>
        public bool SetReferencedDisplayStates(string displayState, swDisplayStateOpts_e options,
                                               IEnumerable<string> displayStateNames = null)
        {
            return _baseObject.SetReferencedDisplayStates(displayState, (int)options, displayStateNames?.ToArray());
        }

        /// <summary>
        /// Update the transform of unsuppressed components based on mates, etc.
        /// </summary>
        public bool SetTransformAndSolve(SolidWorksMathTransform transform)
        {
            return _baseObject.SetTransformAndSolve2(transform.COMObject);
        }

        /// <summary>
        /// Sets the material property values for the specified configurations of the component.
        /// </summary>
        /// <param name="materialPropertyValues">
        /// Material property values for each configuration.
        /// </param>
        /// <param name="configurationOption">
        /// Native configurations of the component.
        /// </param>
        /// <param name="configurationNames">
        /// Configurations to use if <paramref name="configurationOption"/> has been set 
        /// to <see cref="swInConfigurationOpts_e.swSpecifyConfiguration"/>. 
        /// </param>
        public void SetMaterialPropertyValues(MaterialPropertyValues materialPropertyValues,
                                              swInConfigurationOpts_e configurationOption,
                                              List<string> configurationNames = null)
        {
            // The component API is never called with null values; callers get an argument
            // exception instead.
            if (materialPropertyValues == null) { throw new System.ArgumentNullException(nameof(materialPropertyValues)); }

            _baseObject.SetMaterialPropertyValues2(
                materialPropertyValues.ToSolidWorksArray(),
                (int)configurationOption,
                configurationNames?.ToArray());
        }

        /// <summary>
        /// Set the component's visibility for specified display state(s).
        /// </summary>
        public bool SetVisibilityInAsmDisplayStates(swComponentVisibilityState_e visibility, swDisplayStateOpts_e options,
                                                    IEnumerable<string> displayStateNames = null)
        {
            return _baseObject.SetVisibilityInAsmDisplayStates((int)visibility, (int)options, displayStateNames?.ToArray());
        }

        /// <summary>
        /// Gets the value of specified custom property aften considering priority of properties present
        /// in model files, custom property configurations, config specific custom properties and displayed values.
        /// </summary>
        public string GetCustomPropertyValueInPriorityOrder(string name)
        {
            // Without a loaded model document there are no properties to read, so an empty string
            // stands in for any value.
            if (Model == null) { return string.Empty; }

            // Lookup goes by the configuration this component references, not the model's active
            // one.
            ModelConfiguration config = Model.GetConfigurationByName(ReferencedConfiguration);

            // When no such configuration is found, only the file-level custom properties are
            // consulted, with a missing property becoming an empty string.
            if (config == null) { return Model.Extension.CustomPropertyManager("").Get(name, true)?.Value ?? string.Empty; }

            return Model.GetCustomPropertyValueInPriorityOrder(name, config);
        }

        /// <summary>
        /// Evaluate syntax like "FileName", "$PRPSHEET:"$PRP:"SW-File Name";FileName@@SW-File Name";$TYPE"
        /// using custom properties and the model name of this component for the referenced configuration.
        /// </summary>
        public string EvaluateSyntax(string syntax)
        {
            // Without a loaded model document every property resolves to an empty string, and
            // the configuration passed on may be null.
            ModelConfiguration config = Model?.GetConfigurationByName(ReferencedConfiguration);

            // Each property name in the syntax is resolved through the same priority order as
            // GetCustomPropertyValueInPriorityOrder.
            return Helpers.EvaluateSyntax(syntax, name => Model?.GetCustomPropertyValueInPriorityOrder(name, config) ?? string.Empty);
        }

        /// <summary>
        /// Gets the mesh representing this component.
        /// </summary>
        public Mesh GetMesh(bool inMillimetres = true)
        {
            // Tessellation values come back as single-precision floats and are widened to double
            // before the mesh is built.
            if (!(_baseObject.GetTessTriangles(true) is float[] tessTriangles) ||
                !(_baseObject.GetTessNorms() is float[] tessNormals)) { return null; }
            var triangles = tessTriangles.Select(t => (double)t).ToArray();
            var normals = tessNormals.Select(n => (double)n).ToArray();

            // Triangles and normals are expected to line up one-to-one, since both come from the
            // same tessellation.
            return triangles.GetMesh(normals, inMillimetres);
        }

        /// <summary>
        /// Gets a string representation of this component.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A simple representation of an assembly component and its child components.
    /// </summary>
    public class AssemblyComponentWithChildren
    {
        private readonly List<AssemblyComponentWithChildren> _childComponents = new List<AssemblyComponentWithChildren>();

        public AssemblyComponentWithChildren(AssemblyComponent component, IEnumerable<AssemblyComponentWithChildren> childComponents)
        {
            Component = component;
            // A null child sequence becomes an empty list, so ChildComponents is never null; the
            // sequence is copied, so later changes to the caller's collection do not show here.
            _childComponents = childComponents?.ToList() ?? new List<AssemblyComponentWithChildren>();
        }

        /// <summary>
        /// Fetched assembly component.
        /// </summary>
        public AssemblyComponent Component { get; }

        /// <summary>
        /// Collection of fetched children.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AssemblyComponentWithChildren> ChildComponents => _childComponents.AsReadOnly();

        /// <summary>
        /// Gets a string representation of this component.
        /// </summary>
        public override string ToString()
        {
            // The child count is appended only when there is at least one child, as in "Bracket[2
            // child components]".
            return Component.Name + (ChildComponents.Count > 0 ? $"[{ChildComponents.Count} child components]" : string.Empty);
        }
    }

    /// <summary>
    /// Represents one component to add to an assembly.
    /// </summary>
    public class AssemblyComponentToAdd
    {
        /// <summary>
        /// Gets or sets whether the transform is given in millimetres.
        /// </summary>
        public bool TransformInMM { get; set; } = true;

        /// <summary>
        /// Create a new instance of <see cref="AssemblyComponentToAdd"/>.
        /// </summary>
        public AssemblyComponentToAdd(string filePath, CoordinateSystem3D transform, string configuration, bool fixComponent)
        {
            // The path and transform must be present at construction, while the configuration may
            // be null.
            FilePath = filePath ?? throw new System.ArgumentNullException(nameof(filePath));
            Transform = transform ?? throw new System.ArgumentNullException(nameof(transform));
            Configuration = configuration;
            FixComponent = fixComponent;
        }

        /// <summary>
        /// Path of the SolidWorks model file to add.
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// Transform to apply to new component.
        /// </summary>
        public CoordinateSystem3D Transform { get; }

        /// <summary>
        /// Specifies whether <see cref="Transform"/> should be converted to SolidWorks coordinate space.
        /// </summary>
        public bool ConvertTransformToSolidWorksCoords { get; set; }

        /// <summary>
        /// Configuration of the component to use.
        /// </summary>
        public string Configuration { get; }

        /// <summary>
        /// Specifies whether the component should be fixed.
        /// </summary>
        public bool FixComponent { get; }
    }
}
