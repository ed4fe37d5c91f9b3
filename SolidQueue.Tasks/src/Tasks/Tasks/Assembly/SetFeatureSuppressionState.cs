/*
 * Suppresses or unsuppresses one feature, picked by name, in a part, assembly or drawing. The
 * constructor registers three parameters under the key constants, and Execute reads them back by
 * the same keys, so a key changed in one place must change in both. Execute stops with a logged
 * error or warning at the first failed step: a blank name, an unsupported document type, or a name
 * with no matching feature. Only after all three pass does it apply the change, logging whether
 * the call reported success.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks.Tasks.Assembly
{
    /// <summary>
    /// A task for un/suppressing a named feature.
    /// </summary>
    [SolidQueueTask("Set Feature Suppression State", "SolidQueue.Tasks.Icons.ChangeSuppression-20x20.png", "Model", "Suppress or unsuppress a named feature")]
    public class SetFeatureSuppressionState : SolidQueueTask
    {
        private const string FEATURE_NAME = "FeatureName";
        private const string SUPPRESS_TOGGLE = "SuppressToggle";
        private const string ALL_CONFIGURATIONS = "AllConfigurations";

        public SetFeatureSuppressionState() : base(null)
        {
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(FEATURE_NAME, "Feature Name", "The name of the feature"));
            // Both flags default to false, so an unedited task unsuppresses the feature in the
            // active configuration only.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(SUPPRESS_TOGGLE, "Suppress Feature", "If checked will suppress the feature, otherwise the feature will be unsuppressed", false));
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(ALL_CONFIGURATIONS, "Apply to all configurations", "Apply the suppression change to all configurations else just the active configuration", false));
        }
        /// <inheritdoc/>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var featureName = TaskParameters.GetParameter<SolidQueueStringParameter>(FEATURE_NAME).Value;
            var suppress = TaskParameters.GetParameter<SolidQueueBooleanParameter>(SUPPRESS_TOGGLE).Value;
            var allConfigurations = TaskParameters.GetParameter<SolidQueueBooleanParameter>(ALL_CONFIGURATIONS).Value;

            // Whitespace-only names count as missing, and no lookup is attempted.
            if (string.IsNullOrWhiteSpace(featureName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Feature name was not specified"));
                return;
            }

            var model = new Model(file.ModelDoc);

            ModelFeature feature = null!;
            // The lookup goes through the wrapper for the model's document type; any other type
            // ends the task here with an error.
            switch (model.ModelType)
            {
                case swDocumentTypes_e.swDocPART:
                    feature = model.AsPart().FeatureByName(featureName);
                    break;
                case swDocumentTypes_e.swDocASSEMBLY:
                    feature = model.AsAssembly().FeatureByName(featureName);
                    break;
                case swDocumentTypes_e.swDocDRAWING:
                    feature = model.AsDrawing().FeatureByName(featureName);
                    break;
                default:
                    logger.Log(new(ReportEntryTypeE.Error, "Not a supported document type"));
                    return;
            }

            if (feature == null!)
            {
                logger.Log(new(ReportEntryTypeE.Warning, $"No feature named '{featureName}' found"));
                return;
            }

            // The two flags map straight onto SolidWorks options; for example, suppress true and
            // all configurations false give swSuppressFeature with swThisConfiguration and a
            // message ending "in the active configuration".
            var action = suppress
                ? swFeatureSuppressionAction_e.swSuppressFeature
                : swFeatureSuppressionAction_e.swUnSuppressFeature;
            var where = allConfigurations
                ? swInConfigurationOpts_e.swAllConfiguration
                : swInConfigurationOpts_e.swThisConfiguration;
            var info = allConfigurations
                ? "all configurations"
                : "the active configuration";

            // The boolean from SetSuppression alone decides whether success or an error is logged.
            if (feature.SetSuppression(action, where))
            {
                logger.Log(new(ReportEntryTypeE.Information,
                    $"Successfully {(suppress ? "suppressed" : "unsuppressed")} '{featureName}' in {info}"));
            }
            else
            {
                logger.Log(new(ReportEntryTypeE.Error,
                    $"Failed to {(suppress ? "suppress" : "unsuppress")} '{featureName}' in {info}"));
            }
        }

        /// <inheritdoc/>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
