/*
 * Applies one set of lighting values to a single named light in a part or assembly. The
 * constructor registers six parameters under the ID constants. Execute reads those parameters and
 * finds the feature by name, then turns it into a light and gets its light source name from the
 * light's ID. It then picks the matching get/set pair from the feature's type name. Each failed
 * step logs a warning and ends the run. Only a successful write logs key information.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System.Drawing;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Set Light Properties", 
                    image: "SolidQueue.Tasks.Icons.Light-20x20.png",
                    category: "Visual",
                    description: "Sets the properties of a light (supports ambient, direction, point and spot lights)")]
    public class SetLightProperties : SolidQueueTask
    {
        /// <summary>
        /// These IDs link each parameter registered in the constructor to its lookup in Execute, so
        /// a changed ID must stay the same in both places.
        /// </summary>
        internal const string LIGHT_NAME_PARAM_ID = "Light.Name";
        internal const string LIGHT_AMBIENT_PARAM_ID = "Light.Ambient";
        internal const string LIGHT_DIFFUSE_PARAM_ID = "Light.Diffuse";
        internal const string LIGHT_SPECULAR_PARAM_ID = "Light.Specular";
        internal const string LIGHT_COLOUR_PARAM_ID = "Light.Colour";
        internal const string LIGHT_ENABLED_PARAM_ID = "Light.Enabled";

        public SetLightProperties() : base()
        {
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(id: LIGHT_NAME_PARAM_ID, title: "Light Name", description: "The name of the light for which to set properties"));
            // The three sliders limit values to 0 to 1 in 0.1 steps and default to 0, so a task
            // left unchanged writes zero ambient, diffuse and specular values to the light.
            TaskParameters.RegisterParameter(new SolidQueueSliderParameter<double>(id: LIGHT_AMBIENT_PARAM_ID, title: "Ambient", description: "Controls the intensity of the light source. A higher value results in more light. The level changes equally on all sides of the model.", minValue: 0, maxValue: 1, interval: 0.1, defaultValue: 0));
            TaskParameters.RegisterParameter(new SolidQueueSliderParameter<double>(id: LIGHT_DIFFUSE_PARAM_ID, title: "Brightness (Diffuse)", description: "Controls the brightness of the light source. Move the slider or enter a value between 0 and 1. A higher value results in more light on the side of the model closest to the source.", minValue: 0, maxValue: 1, interval: 0.1, defaultValue: 0));
            TaskParameters.RegisterParameter(new SolidQueueSliderParameter<double>(id: LIGHT_SPECULAR_PARAM_ID, title: "Specularity", description: "Controls the extent to which shiny surfaces exhibit bright highlights where the light strikes them. Move the slider or enter a value between 0 and 1. A higher value results in more dramatic highlights and a shinier appearance.", minValue: 0, maxValue: 1, interval: 0.1, defaultValue: 0));
            // The alpha channel is hidden, so only the RGB part of the picked colour matters to
            // the user.
            TaskParameters.RegisterParameter(new SolidQueueColourPickerParameter(id: LIGHT_COLOUR_PARAM_ID, title: "Colour", description: "Set the colour of the light", showAlphaChannel: false, defaultColour: null));
            // Enabled defaults to true, so the task switches the light on unless this box is
            // cleared.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(id: LIGHT_ENABLED_PARAM_ID, title: "Enabled", description: "Checked to enable the light in SOLIDWORKS", defaultValue: true));
        }

        /// <summary>
        /// Drawings are not listed, so the task only runs against part and assembly documents.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocASSEMBLY, swDocumentTypes_e.swDocPART };

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// This relies on the tier enum being ordered, so Standard and every tier above it include
        /// the task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard;

        public override bool SupportsSolidTask => true;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // The name is read through the typed string parameter, while the others use
            // GetValue<T>; each T must match the type registered in the constructor.
            var lightName = TaskParameters.GetParameter<SolidQueueStringParameter>(LIGHT_NAME_PARAM_ID).Value;
            var ambient = TaskParameters.GetSingleParameter(LIGHT_AMBIENT_PARAM_ID).GetValue<double>();
            var diffuse = TaskParameters.GetSingleParameter(LIGHT_DIFFUSE_PARAM_ID).GetValue<double>();
            var specular = TaskParameters.GetSingleParameter(LIGHT_SPECULAR_PARAM_ID).GetValue<double>();
            var colour = TaskParameters.GetSingleParameter(LIGHT_COLOUR_PARAM_ID).GetValue<Color>();
            var enabled = TaskParameters.GetSingleParameter(LIGHT_ENABLED_PARAM_ID).GetValue<bool>();

            // The local function captures the values read above, so all four light types get the
            // same five shared properties. Type-specific settings in the loaded object stay as
            // they were.
            void UpdateLightProperties(ICommonLightProperties lightProperties)
            {
                lightProperties.Ambient = ambient;
                lightProperties.Diffuse = diffuse;
                lightProperties.Specular = specular;
                lightProperties.Colour = colour;
                lightProperties.Enabled = enabled;
            }

            var swModel = new Model(file.ModelDoc);
            // A missing feature yields null, and the null-conditional call carries that into
            // swLight, so both a missing feature and a non-light feature reach the warning below.
            var swFeature = swModel.FeatureByName(lightName);
            var swLight = swFeature?.GetSpecificFeature<SolidWorks.Interop.sldworks.Light, ModelLight>();

            if (swLight == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"No light found with the specified name '{lightName}'"));
                return;
            }

            // The light source name, resolved from the light's ID, is the key that every Get and
            // Set call below uses.
            var lightSourceName = swModel.GetLightSourceName(swLight.GetID());
            var setProperties = false;

            // The type name string chooses the branch; only these four exact names are handled.
            string featureTypeName = swFeature.GetFeatureTypeName();

            switch (featureTypeName)
            {
                case "AmbientLight":
                    // Existing properties are loaded first, so the write sends back the full
                    // object with only the five shared fields replaced.
                    var ambientLightProperties = swModel.GetAmbientLightProperties(lightSourceName);
                    if (ambientLightProperties == null)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to load existing properties for light '{lightName}'"));
                        return;
                    }
                    UpdateLightProperties(ambientLightProperties);
                    // The boolean returned by the setter is kept and checked after the switch, so
                    // the same failure handling covers every light type.
                    setProperties = swModel.SetAmbientLightProperties(lightSourceName, ambientLightProperties);
                    break;

                case "DirectionLight":
                    var directionLightProperties = swModel.GetDirectionLightProperties(lightSourceName);
                    if (directionLightProperties == null)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to load existing properties for light '{lightName}'"));
                        return;
                    }

                    UpdateLightProperties(directionLightProperties);
                    setProperties = swModel.SetDirectionLightProperties(lightSourceName, directionLightProperties);
                    break;

                case "PointLight":
                    var pointLightProperties = swModel.GetPointLightProperties(lightSourceName);
                    if (pointLightProperties == null)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to load existing properties for light '{lightName}'"));
                        return;
                    }

                    UpdateLightProperties(pointLightProperties);
                    setProperties = swModel.SetPointLightProperties(lightSourceName, pointLightProperties);
                    break;

                case "SpotLight":
                    var spotLightProperties = swModel.GetSpotLightProperties(lightSourceName);
                    if (spotLightProperties == null)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to load existing properties for light '{lightName}'"));
                        return;
                    }

                    UpdateLightProperties(spotLightProperties);
                    setProperties = swModel.SetSpotLightProperties(lightSourceName, spotLightProperties);
                    break;

                // An unsupported light type logs its type name and returns without writing
                // anything.
                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The light '{lightName}' is of type '{featureTypeName}' which is not supported by this task"));
                    return;
            }

            // A setter that returned false gives a warning instead of the success entry.
            if (!setProperties)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to set the specified properties for light '{lightName}'"));
                return;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully set the specified properties for light '{lightName}'"));
        }
    }
}
