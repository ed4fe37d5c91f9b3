// Stand-in for the SolidWorks API (a CAD system, not rebuilt): how a model is presented. A
// configuration's scene (inserted from a scene file, or edited and applied), display states (held
// per configuration when linked to configurations, else by the document), the appearances applied
// to the model (by name; removing one's entities takes it off), lights (features of the
// model whose properties the document file keeps), and PhotoView 360, the renderer that is part of
// SolidWorks: loading it as an add-in, and a render, which writes a file recording what was
// rendered. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    /// <summary>A configuration's scene: the scene file it came from and its settings.</summary>
    public partial class SceneEntry
    {
        public string File { get; set; }
        /// <summary>A swSceneBackgroundType_e value, 0 when not set.</summary>
        public int BackgroundType { get; set; }
        /// <summary>Colours are COLORREF values (0x00BBGGRR).</summary>
        public int BackgroundTopGradientColor { get; set; }
        public int BackgroundBottomGradientColor { get; set; }
        public string BackgroundImage { get; set; }
        public string BackgroundEnvImage { get; set; }
        public double EnvironmentRotation { get; set; }
        public bool FloorReflections { get; set; }
        public bool FloorShadows { get; set; }
        public bool FloorAutoSize { get; set; } = true;
        public double FloorDepth { get; set; }
        public double FloorWidth { get; set; }
        public double FloorRotation { get; set; }

        internal SceneEntry Copy() => (SceneEntry)MemberwiseClone();
    }

    /// <summary>
    /// The properties of a light feature (types AmbientLight, DirectionLight, PointLight and
    /// SpotLight). X, Y, Z are a direction light's direction or a point or spot light's position.
    /// </summary>
    public partial class LightEntry
    {
        public double Ambient { get; set; }
        public double Diffuse { get; set; }
        public double Specular { get; set; }
        /// <summary>A COLORREF value (0x00BBGGRR).</summary>
        public int Colour { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Fixed { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double TargetX { get; set; }
        public double TargetY { get; set; }
        public double TargetZ { get; set; }
        /// <summary>A spot light's cone angle in degrees.</summary>
        public double ConeAngle { get; set; }
    }

    public partial class ConfigurationEntry
    {
        public SceneEntry Scene { get; set; }
        /// <summary>The configuration's display states, used while display states are linked to configurations.</summary>
        public List<string> DisplayStates { get; set; } = new();
    }

    public partial class FeatureEntry
    {
        /// <summary>A light feature's properties.</summary>
        public LightEntry Light { get; set; }
    }

    public partial class DocumentFile
    {
        /// <summary>Whether display states are linked to configurations.</summary>
        public bool LinkedDisplayState { get; set; }

        /// <summary>The document's display states, used while they are not linked to configurations.</summary>
        public List<string> DisplayStates { get; set; } = new();

        /// <summary>The appearances (render materials) applied to the model, by name.</summary>
        public List<string> Appearances { get; set; } = new();

        internal List<FeatureEntry> Lights => Features.Where(f => f.Light != null).ToList();
    }

    internal partial class ModelExtensionObject
    {
        /// <summary>The scene file becomes the active configuration's scene.</summary>
        public bool InsertScene(string filePath)
        {
            var configuration = _document.Content.Configuration(_document.Content.ActiveConfiguration);
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath) || configuration == null)
            {
                return false;
            }
            configuration.Scene = new SceneEntry { File = Path.GetFullPath(filePath) };
            _document.Changed();
            return true;
        }

        /// <summary>The appearances applied to the model, in every display state.</summary>
        public object GetRenderMaterials2(int option, string[] displayStateNames) =>
            _document.Content.Appearances.Select(a => new RenderMaterialObject(_document, a).Com).ToArray();

        public bool LinkedDisplayState
        {
            get => _document.Content.LinkedDisplayState;
            set { _document.Content.LinkedDisplayState = value; _document.Changed(); }
        }
    }

    internal partial class RenderMaterialObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly string _name;

        public RenderMaterialObject(ModelDocument document, string name)
        {
            _document = document;
            _name = name;
        }

        protected override Type ComInterface => typeof(RenderMaterial);

        /// <summary>An appearance applied to nothing is no longer on the model.</summary>
        public void RemoveAllEntities()
        {
            _document.Content.Appearances.Remove(_name);
            _document.Changed();
        }
    }

    internal partial class ConfigurationObject
    {
        private List<string> DisplayStateList => _document.Content.LinkedDisplayState ? _entry.DisplayStates : _document.Content.DisplayStates;

        public object GetDisplayStates() => DisplayStateList.ToArray();

        public int GetDisplayStatesCount() => DisplayStateList.Count;

        public bool CreateDisplayState(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || DisplayStateList.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }
            DisplayStateList.Add(name);
            _document.Changed();
            return true;
        }

        public bool DeleteDisplayState(string name)
        {
            var removed = DisplayStateList.RemoveAll(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase)) > 0;
            if (removed)
            {
                _document.Changed();
            }
            return removed;
        }

        /// <summary>An editable copy of the configuration's scene; Modify applies it.</summary>
        public SWScene GetScene() => (SWScene)new SceneObject(_document, _entry).Com;
    }

    internal partial class SceneObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly ConfigurationEntry _configuration;
        private readonly SceneEntry _scene;

        public SceneObject(ModelDocument document, ConfigurationEntry configuration)
        {
            _document = document;
            _configuration = configuration;
            _scene = configuration.Scene?.Copy() ?? new SceneEntry();
        }

        protected override Type ComInterface => typeof(SWScene);

        public int BackgroundType { get => _scene.BackgroundType; set => _scene.BackgroundType = value; }
        public int BackgroundTopGradientColor { get => _scene.BackgroundTopGradientColor; set => _scene.BackgroundTopGradientColor = value; }
        public int BackgroundBottomGradientColor { get => _scene.BackgroundBottomGradientColor; set => _scene.BackgroundBottomGradientColor = value; }
        public string BackgroundImage { get => _scene.BackgroundImage; set => _scene.BackgroundImage = value; }
        public string BackgroundEnvImage { get => _scene.BackgroundEnvImage; set => _scene.BackgroundEnvImage = value; }
        public double EnvironmentRotation { get => _scene.EnvironmentRotation; set => _scene.EnvironmentRotation = value; }
        public bool FloorReflections { get => _scene.FloorReflections; set => _scene.FloorReflections = value; }
        public bool FloorShadows { get => _scene.FloorShadows; set => _scene.FloorShadows = value; }
        public bool FloorAutoSize { get => _scene.FloorAutoSize; set => _scene.FloorAutoSize = value; }
        public double FloorDepth { get => _scene.FloorDepth; set => _scene.FloorDepth = value; }
        public double FloorWidth { get => _scene.FloorWidth; set => _scene.FloorWidth = value; }
        public double FloorRotation { get => _scene.FloorRotation; set => _scene.FloorRotation = value; }

        public bool Modify()
        {
            _configuration.Scene = _scene.Copy();
            _document.Changed();
            return true;
        }
    }

    internal partial class ModelDocument
    {
        public int GetLightSourceCount() => Content.Lights.Count;

        /// <summary>A light's source name is its feature's name; the id is its place among the lights.</summary>
        public string GetLightSourceName(int id) => id >= 0 && id < Content.Lights.Count ? Content.Lights[id].Name : string.Empty;

        /// <summary>The light of the given feature type and name.</summary>
        private LightEntry Light(string name, string type) =>
            Content.Features.FirstOrDefault(f => f.Light != null && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)
                && string.Equals(f.Type, type, StringComparison.OrdinalIgnoreCase))?.Light;

        private bool GetLight(string name, string type, ref double ambient, ref double diffuse, ref double specular, ref int colour, ref bool enabled, ref bool @fixed, out LightEntry light)
        {
            light = Light(name, type);
            if (light == null)
            {
                return false;
            }
            ambient = light.Ambient;
            diffuse = light.Diffuse;
            specular = light.Specular;
            colour = light.Colour;
            enabled = light.Enabled;
            @fixed = light.Fixed;
            return true;
        }

        private LightEntry SetLight(string name, string type, double ambient, double diffuse, double specular, int colour, bool enabled, bool @fixed)
        {
            var light = Light(name, type);
            if (light != null)
            {
                light.Ambient = ambient;
                light.Diffuse = diffuse;
                light.Specular = specular;
                light.Colour = colour;
                light.Enabled = enabled;
                light.Fixed = @fixed;
                Changed();
            }
            return light;
        }

        public bool GetAmbientLightProperties(string name, ref double ambient, ref double diffuse, ref double specular, ref int colour, ref bool enabled, ref bool @fixed) =>
            GetLight(name, "AmbientLight", ref ambient, ref diffuse, ref specular, ref colour, ref enabled, ref @fixed, out _);

        public bool SetAmbientLightProperties(string name, double ambient, double diffuse, double specular, int colour, bool enabled, bool @fixed) =>
            SetLight(name, "AmbientLight", ambient, diffuse, specular, colour, enabled, @fixed) != null;

        public bool GetDirectionLightProperties(string name, ref double ambient, ref double diffuse, ref double specular, ref int colour, ref bool enabled, ref bool @fixed, ref double x, ref double y, ref double z) =>
            GetPlacedLight(name, "DirectionLight", ref ambient, ref diffuse, ref specular, ref colour, ref enabled, ref @fixed, ref x, ref y, ref z, out _);

        public bool SetDirectionLightProperties(string name, double ambient, double diffuse, double specular, int colour, bool enabled, bool @fixed, double x, double y, double z) =>
            SetPlacedLight(SetLight(name, "DirectionLight", ambient, diffuse, specular, colour, enabled, @fixed), x, y, z);

        public bool GetPointLightProperties(string name, ref double ambient, ref double diffuse, ref double specular, ref int colour, ref bool enabled, ref bool @fixed, ref double x, ref double y, ref double z) =>
            GetPlacedLight(name, "PointLight", ref ambient, ref diffuse, ref specular, ref colour, ref enabled, ref @fixed, ref x, ref y, ref z, out _);

        public bool SetPointLightProperties(string name, double ambient, double diffuse, double specular, int colour, bool enabled, bool @fixed, double x, double y, double z) =>
            SetPlacedLight(SetLight(name, "PointLight", ambient, diffuse, specular, colour, enabled, @fixed), x, y, z);

        public bool GetSpotlightProperties(string name, ref double ambient, ref double diffuse, ref double specular, ref int colour, ref bool enabled, ref bool @fixed,
            ref double x, ref double y, ref double z, ref double targetX, ref double targetY, ref double targetZ, ref double coneAngle)
        {
            if (!GetPlacedLight(name, "SpotLight", ref ambient, ref diffuse, ref specular, ref colour, ref enabled, ref @fixed, ref x, ref y, ref z, out var light))
            {
                return false;
            }
            targetX = light.TargetX;
            targetY = light.TargetY;
            targetZ = light.TargetZ;
            coneAngle = light.ConeAngle;
            return true;
        }

        public bool SetSpotlightProperties(string name, double ambient, double diffuse, double specular, int colour, bool enabled, bool @fixed,
            double x, double y, double z, double targetX, double targetY, double targetZ, double coneAngle)
        {
            var light = SetLight(name, "SpotLight", ambient, diffuse, specular, colour, enabled, @fixed);
            if (light != null)
            {
                (light.TargetX, light.TargetY, light.TargetZ, light.ConeAngle) = (targetX, targetY, targetZ, coneAngle);
            }
            return SetPlacedLight(light, x, y, z);
        }

        private bool GetPlacedLight(string name, string type, ref double ambient, ref double diffuse, ref double specular, ref int colour, ref bool enabled, ref bool @fixed,
            ref double x, ref double y, ref double z, out LightEntry light)
        {
            if (!GetLight(name, type, ref ambient, ref diffuse, ref specular, ref colour, ref enabled, ref @fixed, out light))
            {
                return false;
            }
            (x, y, z) = (light.X, light.Y, light.Z);
            return true;
        }

        private bool SetPlacedLight(LightEntry light, double x, double y, double z)
        {
            if (light != null)
            {
                (light.X, light.Y, light.Z) = (x, y, z);
            }
            return light != null;
        }
    }

    /// <summary>A light feature's specific object.</summary>
    internal partial class LightObject : ComObject
    {
        private readonly ModelDocument _document;
        private readonly FeatureEntry _feature;

        public LightObject(ModelDocument document, FeatureEntry feature)
        {
            _document = document;
            _feature = feature;
        }

        protected override Type ComInterface => typeof(Light);

        /// <summary>The light's place among the document's lights, as GetLightSourceName takes it.</summary>
        public int GetID() => _document.Content.Lights.IndexOf(_feature);
    }

    internal partial class SolidWorksApp
    {
        /// <summary>Add-ins that are part of SolidWorks and so can be loaded by name.</summary>
        private static readonly string[] BuiltInAddIns = { "PhotoView 360" };

        private readonly HashSet<string> _loadedAddIns = new(StringComparer.OrdinalIgnoreCase);
        private RayTraceRendererObject _renderer;

        public int LoadAddIn(string fileName)
        {
            if (!BuiltInAddIns.Contains(fileName, StringComparer.OrdinalIgnoreCase))
            {
                return (int)swLoadAddinError_e.swGenericLoadAddinSW_NotFound;
            }
            return (int)(_loadedAddIns.Add(fileName) ? swLoadAddinError_e.swLoadAddinError_NoError : swLoadAddinError_e.swApplicationAlreadyLoaded);
        }

        /// <summary>PhotoView 360's renderer, once that add-in is loaded.</summary>
        public object GetRayTraceRenderer(int rendererType)
        {
            if (rendererType != (int)swRendererType_e.swRtRendererPhotoView360 || !_loadedAddIns.Contains("PhotoView 360"))
            {
                return null;
            }
            return (_renderer ??= new RayTraceRendererObject(this)).Com;
        }

        internal ModelDocument ActiveDocument => _active;
    }

    /// <summary>PhotoView 360: a render writes a file recording the document, its scene and the options.</summary>
    internal partial class RayTraceRendererObject : ComObject
    {
        private readonly SolidWorksApp _application;
        private readonly RayTraceRendererOptionsObject _options = new();

        public RayTraceRendererObject(SolidWorksApp application) { _application = application; }

        protected override Type ComInterface => typeof(RayTraceRenderer);

        public IRayTraceRendererOptions RayTraceRendererOptions => (IRayTraceRendererOptions)_options.Com;

        /// <summary>
        /// The xOffset and yOffset arguments are ignored here; in SolidWorks, RenderToFile renders
        /// an image with them.
        /// </summary>
        public bool RenderToFile(string filePath, int xOffset, int yOffset)
        {
            var document = _application.ActiveDocument;
            var folder = Path.GetDirectoryName(Path.GetFullPath(filePath ?? string.Empty));
            if (document == null || document.Kind == DocumentKind.Drawing || !Directory.Exists(folder) || ModelDocument.IsFileReadOnly(filePath))
            {
                return false;
            }
            var configuration = document.Content.Configuration(document.Content.ActiveConfiguration);
            // The file is JSON text whatever its extension or the options' ImageFormat, unlike
            // PhotoView 360, which writes a rendered image in the chosen format.
            File.WriteAllText(filePath, JsonSerializer.Serialize(new
            {
                renderOf = document.Path,
                renderer = "PhotoView 360",
                configuration = configuration?.Name,
                scene = configuration?.Scene?.File,
                displayMode = Enum.GetName(typeof(swViewDisplayMode_e), document.Content.View.DisplayMode),
                imageWidth = _options.ImageWidth,
                imageHeight = _options.ImageHeight,
                imageFormat = Enum.GetName(typeof(swRayTraceRenderImageFormat_e), _options.ImageFormat),
                finalRenderQuality = Enum.GetName(typeof(swRayTraceRenderQuality_e), _options.FinalRenderQuality),
            }, new JsonSerializerOptions { WriteIndented = true }));
            return true;
        }

        /// <summary>
        /// Does nothing and always returns true here; in SolidWorks it closes the render window
        /// that rendering opened.
        /// </summary>
        public bool CloseRayTraceRender() => true;
    }

    internal partial class RayTraceRendererOptionsObject : ComObject
    {
        protected override Type ComInterface => typeof(RayTraceRendererOptions);

        public int ImageHeight { get; set; }
        public int ImageWidth { get; set; }
        public int ImageFormat { get; set; }
        public int FinalRenderQuality { get; set; }
        public int PreviewRenderQuality { get; set; }
    }
}
