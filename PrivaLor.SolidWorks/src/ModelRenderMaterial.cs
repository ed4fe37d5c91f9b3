/*
 * Wraps a SolidWorks RenderMaterial COM object and forwards each appearance property straight to
 * it. Colors are converted between System.Drawing.Color and the integer color references the COM
 * properties hold. Entities are attached through typed AddEntity overloads, each handing over its
 * wrapper's underlying COM object. They are read back by fetching the raw entity array and keeping
 * only the items of one COM type, each wrapped in its matching class. Every member works on the
 * same inherited _baseObject, so no state of its own is kept here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class ModelRenderMaterial : SolidWorksObject<RenderMaterial>
    {
        #region Constructors

        /// <summary>
        /// Casts the interface to the RenderMaterial type the base class stores, so both
        /// constructors end up wrapping the same kind of object.
        /// </summary>
        public ModelRenderMaterial(IRenderMaterial renderMaterial) : base((RenderMaterial) renderMaterial)
        {
        }

        public ModelRenderMaterial(RenderMaterial renderMaterial) : base(renderMaterial)
        {
        }

        #endregion

        #region Properties

        public double Ambient
        {
            get { return _baseObject.Ambient; }
            set { _baseObject.Ambient = value; }
        }

        public double Brightness
        {
            get { return _baseObject.Brightness; }
            set { _baseObject.Brightness = value; }
        }

        public double Diffuse
        {
            get { return _baseObject.Diffuse; }
            set { _baseObject.Diffuse = value; }
        }

        public double Emission
        {
            get { return _baseObject.Emission; }
            set { _baseObject.Emission = value; }
        }

        public string FileName
        {
            get { return _baseObject.FileName; }
            set { _baseObject.FileName = value; }
        }

        public swRenderMaterialIlluminationTypes_e
            IlluminationShaderType
        {
            get
            {
                // The COM property is a plain int; the enum cast does not check range, so a value
                // with no named member comes back as an unnamed enum value rather than failing.
                return (swRenderMaterialIlluminationTypes_e)
                    _baseObject.IlluminationShaderType;
            }
            set { _baseObject.IlluminationShaderType = (int) value; }
        }

        public bool LinkToFile
        {
            get { return _baseObject.LinkToFile; }
            set { _baseObject.LinkToFile = value; }
        }

        public Color PrimaryColor
        {
            get
            {
                // The stored integer color reference is turned into a Color by the FromColorRef
                // extension, and the setter reverses it with ToColorRef; the other color
                // properties follow the same round trip.
                return _baseObject.PrimaryColor.FromColorRef();
            }
            set { _baseObject.PrimaryColor = value.ToColorRef(); }
        }

        public double Reflectivity
        {
            get { return _baseObject.Reflectivity; }
            set { _baseObject.Reflectivity = value; }
        }

        public double Roughness
        {
            get { return _baseObject.Roughness; }
            set { _baseObject.Roughness = value; }
        }

        public Color SecondaryColor
        {
            get
            {
                return _baseObject.SecondaryColor.FromColorRef();
            }
            set
            {
                _baseObject.SecondaryColor = value.ToColorRef();
            }
        }

        public double Specular
        {
            get { return _baseObject.Specular; }
            set { _baseObject.Specular = value; }
        }

        public Color SpecularColor
        {
            get { return _baseObject.SpecularColor.FromColorRef(); }
            set { _baseObject.SpecularColor = value.ToColorRef(); }
        }

        public Color TertiaryColor
        {
            get { return _baseObject.TertiaryColor.FromColorRef(); }
            set { _baseObject.TertiaryColor = value.ToColorRef(); }
        }

        public string TextureFilename
        {
            get { return _baseObject.TextureFilename; }
            set { _baseObject.TextureFilename = value; }
        }

        public double Translucency
        {
            get { return _baseObject.Translucency; }
            set { _baseObject.Translucency = value; }
        }

        public double Transparency
        {
            get { return _baseObject.Transparency; }
            set { _baseObject.Transparency = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the COM call's own success flag. A null component throws NullReferenceException
        /// on COMObject before SolidWorks is reached; the same holds for every overload below.
        /// </summary>
        public bool AddEntity(AssemblyComponent component)
        {
            return _baseObject.AddEntity(component.COMObject);
        }

        public bool AddEntity(Model model)
        {
            return _baseObject.AddEntity(model.COMObject);
        }

        public bool AddEntity(Part part)
        {
            return _baseObject.AddEntity(part.COMObject);
        }

        public bool AddEntity(ModelFace face)
        {
            return _baseObject.AddEntity(face.COMObject);
        }

        public bool AddEntity(ModelSurface surface)
        {
            return _baseObject.AddEntity(surface.COMObject);
        }

        public bool AddEntity(PartBody body)
        {
            return _baseObject.AddEntity(body.COMObject);
        }

        public bool AddEntity(ModelFeature feature)
        {
            return _baseObject.AddEntity(feature.COMObject);
        }

        /// <summary>
        /// Shared source for every typed Get list below. Each call asks SolidWorks for the entities
        /// again, so two lists taken in turn are not from one snapshot.
        /// </summary>
        private List<object> GetEntityObjects()
        {
            return Helpers.GetArrayAsList<object>(_baseObject.GetEntities() as Array);
        }

        /// <summary>
        /// The as cast yields null for entities of any other type; those nulls pass through the
        /// second Select and are dropped by Where. For entities [face, part, body], this returns
        /// one Part and GetFaces returns one ModelFace, both in the order SolidWorks gave.
        /// </summary>
        public List<Part> GetParts()
        {
            return
                GetEntityObjects()
                    .Select(o => o as PartDoc)
                    .Select(o => o == null ? null : new Part(o))
                    .Where(p => p != null)
                    .ToList();
        }

        public List<ModelFace> GetFaces()
        {
            return
                GetEntityObjects()
                    .Select(o => o as Face2)
                    .Select(o => o == null ? null : new ModelFace(o))
                    .Where(f => f != null)
                    .ToList();
        }

        public List<ModelSurface> GetSurfaces()
        {
            return
                GetEntityObjects()
                    .Select(o => o as Surface)
                    .Select(o => o == null ? null : new ModelSurface(o))
                    .Where(s => s != null)
                    .ToList();
        }

        public List<AssemblyComponent> GetComponents()
        {
            return
                GetEntityObjects()
                    .Select(o => o as Component2)
                    .Select(o => o == null ? null : new AssemblyComponent(o))
                    .Where(c => c != null)
                    .ToList();
        }

        public List<PartBody> GetBodies()
        {
            return
                GetEntityObjects()
                    .Select(o => o as Body2)
                    .Select(o => o == null ? null : new PartBody(o))
                    .Where(b => b != null)
                    .ToList();
        }

        public List<ModelFeature> GetFeatures()
        {
            return
                GetEntityObjects()
                    .Select(o => o as Feature)
                    .Select(o => o == null ? null : new ModelFeature(o))
                    .Where(f => f != null)
                    .ToList();
        }

        /// <summary>
        /// Counts every attached entity whatever its type, so it can exceed the length of any
        /// single typed list, such as 3 against one Part in the example above.
        /// </summary>
        public int GetEntitiesCount()
        {
            return _baseObject.GetEntitiesCount();
        }

        public List<string> GetLinkedDisplayStates()
        {
            return Helpers.GetArrayAsList<string>(_baseObject.GetLinkedDisplayStates() as Array);
        }

        /// <summary>
        /// The two out values are folded into a single ModelRenderMaterialId so callers get type
        /// and index together.
        /// </summary>
        public ModelRenderMaterialId GetMaterialIds()
        {
            int materialType, materialIndex;
            _baseObject.GetMaterialIds(out materialType, out materialIndex);
            return new ModelRenderMaterialId(materialType, materialIndex);
        }

        public void RemoveAllEntities()
        {
            _baseObject.RemoveAllEntities();
        }

        public bool SetLinkedDisplayStates(swDisplayStateOpts_e option, IEnumerable<string> displayStateNames = null)
        {
            // A null name list is passed on as null rather than an empty array. Otherwise the
            // sequence is read once into a string array for the COM call, and the option enum is
            // sent as its int value.
            return _baseObject.SetLinkedDisplayStates((int) option,
                displayStateNames == null ? null : displayStateNames.ToArray());
        }

        #endregion

        #region "Overridden Methods"

        public override string ToString()
        {
            // GetFileNameWithoutExtension returns null for a null file name, so the fallback gives
            // an empty string; a FileName ending in steel.p2m yields steel.
            return Path.GetFileNameWithoutExtension(this.FileName) ?? "";
        }

        #endregion
    }
}
