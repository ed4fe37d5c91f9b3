/*
 * Suppresses or unsuppresses features in the processed model, chosen by a name filter, a
 * feature-type filter or both. The constructor registers the filters as two grouped parameters
 * plus the suppress and all-configurations switches, and RegisterParameterEvents keeps each
 * filter's inputs enabled only while its checkbox is on. Execute reads every setting, rejects a
 * selection that turns on no filter or turns on one with empty input, then narrows the model's
 * feature list first by name and then by type. Each remaining feature gets its own suppression
 * call and its own log entry, so one failure does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivaLor.SolidWorks;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Task for suppressing a named feature
    /// </summary>
    [SolidQueueTask("Set Feature(s) Suppression State", "SolidQueue.Tasks.Icons.ChangeSuppression-20x20.png", ModelCategory,
        "Suppress or unsuppress a named feature(s)", "")]
    public class SetFeatureSuppressionState : SolidQueueTask
    {
        #region Constructeurs et destructeur

        /// <summary>
        /// Constructor, note that all this will be called when the queue is first created too, so don't try and access queue data during construction
        /// </summary>
        public SetFeatureSuppressionState()
        {
            //add the parameters for this task
            SolidQueueBooleanParameter filterOnNameParam = new SolidQueueBooleanParameter(FILTER_ON_NAME_PARAM_ID, "Filter feature name", "Enables the matching of the feature by name", true);
            // Registered only through the name group below; Execute and RegisterParameterEvents
            // still look it up by its own ID.
            var featureNameParam = new SolidQueueStringParameter(FEATURE_NAME, "Feature name", "The name of the feature");
            // IsEqual is the initial search condition; Execute passes the chosen condition to
            // FilterBasedOnSearchString to do the matching.
            var searchTypeParam = new SolidQueueEnumParameter<SearchConditionE>(SEARCH_CONDITION_PARAM_ID, "Search condition", "The search method to utilise to identify features to affect (all case insensitive)", SearchConditionE.IsEqual, true);

            // Groups the name checkbox, name text and search condition under one ID. No code here
            // looks the group up by that ID; the members are always reached by their own IDs.
            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(FEATURE_NAME_MULTI_PARAM_ID, "Feature name search", "Options to match a feature by it's name",
                new SolidQueueMultiParameterItem(filterOnNameParam),
                new SolidQueueMultiParameterItem(featureNameParam, "*"),
                new SolidQueueMultiParameterItem(searchTypeParam)
            ));


            // Off by default, so a new task filters by name only until the user turns this on.
            SolidQueueBooleanParameter filterOnFeatureTypeParam = new SolidQueueBooleanParameter(FEATURE_TYPE_FILTER_PARAM_ID, "Filter feature type", "Enables the feature type(s) filter to limit the type(s) of features that will be affected");
            // Starts with no selection (null). Execute turns a null value into an empty list, so
            // it falls into the "no feature types selected" check rather than throwing.
            var featureTypesParam = new SolidQueueMultiSelectEnumParameter<FeatureTypeE>(FEATURE_TYPE_FILTER_TYPES_PARAM_ID, "Feature type(s) filter", "The type(s) of features to affect (please note this is not an exhaustive list)", null,
                "Please select feature type(s)", true);

            TaskParameters.RegisterParameter(new SolidQueueMultiParameter(FEATURE_TYPE_MULTI_PARAM_ID, "Feature type(s)", "Provides the ability to only affect specific types of features",
                new SolidQueueMultiParameterItem(filterOnFeatureTypeParam),
                new SolidQueueMultiParameterItem(featureTypesParam, "*")
            ));

            // Checked means suppress and unchecked means unsuppress; Execute maps it to
            // swSuppressFeature or swUnSuppressFeature.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(SUPPRESS_TOGGLE, "Suppress Feature", "If checked will suppress the feature, otherwise the feature will be unsuppressed"));
            // Maps to swAllConfiguration or swThisConfiguration in Execute and also chooses the
            // wording of each log entry.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(ALL_CONFIGURATIONS, "Apply to all configurations", "Apply the suppression change to all configurations else just the active configuration", false));
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Register events that all parameter will need to address
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            // GetSingleParameter is used for parameters whose only use here is toggling Enabled,
            // while the checkboxes are fetched typed so their Value and ValueChanged can be used.
            var featureTypeParam = TaskParameters.GetSingleParameter(FEATURE_TYPE_FILTER_TYPES_PARAM_ID);
            SolidQueueBooleanParameter featureTypeFilterParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(FEATURE_TYPE_FILTER_PARAM_ID);

            // The local function captures both parameters, so the handler below and the first call
            // use the same instances.
            void UpdateEnabled() => featureTypeParam.Enabled = featureTypeFilterParam.Value;

            //feature type
            featureTypeFilterParam.ValueChanged += (sender, newValue) => UpdateEnabled();

            // Called once right away so the type list's enabled state matches the checkbox value
            // already loaded, without waiting for a change event.
            UpdateEnabled();

            var featureNameParam = TaskParameters.GetSingleParameter(FEATURE_NAME);
            SolidQueueBooleanParameter filterByNameParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(FILTER_ON_NAME_PARAM_ID);
            var searchTypeParam = TaskParameters.GetSingleParameter(SEARCH_CONDITION_PARAM_ID);

            // The name text and the search condition are both meaningless without the name filter,
            // so they are switched together.
            void UpdateNameEnabled()
            {
                featureNameParam.Enabled = filterByNameParam.Value;
                searchTypeParam.Enabled = filterByNameParam.Value;
            }

            //filter by name feature
            filterByNameParam.ValueChanged += (sender, newValue) => UpdateNameEnabled();

            // Same initial sync as for the type filter, applied to the name inputs.
            UpdateNameEnabled();
        }

        /// <summary>
        /// Run the feature suppression change
        /// </summary>
        /// <param name="file">File to be processed</param>
        /// <param name="logger">A log to be provided to return information during the run</param>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            bool filterByName = TaskParameters.GetParameter<SolidQueueBooleanParameter>(FILTER_ON_NAME_PARAM_ID).Value;

            string featureName = TaskParameters.GetParameter<SolidQueueStringParameter>(FEATURE_NAME).Value;

            SearchConditionE searchType = TaskParameters.GetParameter<SolidQueueEnumParameter<SearchConditionE>>(SEARCH_CONDITION_PARAM_ID).Value;

            bool filterByType = TaskParameters.GetParameter<SolidQueueBooleanParameter>(FEATURE_TYPE_FILTER_PARAM_ID).Value;
            // The null-coalescing fallback guarantees a non-null list for the Any and Contains
            // calls below.
            List<FeatureTypeE> featureTypes = TaskParameters.GetParameter<SolidQueueMultiSelectEnumParameter<FeatureTypeE>>(FEATURE_TYPE_FILTER_TYPES_PARAM_ID).Value?.ToList() ?? new List<FeatureTypeE>();

            bool suppressToggle = TaskParameters.GetParameter<SolidQueueBooleanParameter>(SUPPRESS_TOGGLE).Value;

            bool allConfigurations = TaskParameters.GetParameter<SolidQueueBooleanParameter>(ALL_CONFIGURATIONS).Value;

            // With neither filter on, every feature would be affected, so the run is refused with
            // an error and the model is not touched.
            if (!filterByName && !filterByType)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Invalid filtering selections - you must filter by feature name, type or both"));
                return;
            }

            if (filterByName)
            {
                // Blank or whitespace-only names are rejected only while name filtering is on; a
                // stale name is ignored when the filter is off.
                if (string.IsNullOrWhiteSpace(featureName))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Feature name was not specified"));
                    return;
                }
            }

            if (filterByType)
            {
                // Checked only when the type filter is on, so an empty selection is harmless while
                // that filter is disabled.
                if (!featureTypes.Any())
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Feature type filter is on, but no feature types have been selected"));
                    return;
                }
            }

            //get all features
            PrivaLor.SolidWorks.Model doc = new PrivaLor.SolidWorks.Model(file.ModelDoc);
            List<ModelFeature> features = doc.FeatureManager.GetAllFeatures(false);

            //filter
            List<ModelFeature> filteredFeatures = new List<ModelFeature>(features);

            // Name filtering works on the full feature list and replaces the working copy; when it
            // is off, the copy made just above still holds every feature.
            if (filterByName)
                filteredFeatures = searchType.FilterBasedOnSearchString(featureName, features, f => f.Name).ToList();
            
            // Type filtering runs on whatever the name step left, so with both filters on a
            // feature must pass both (a logical AND).
            if (filterByType)
            {
                FeatureIdentification<FeatureTypeE> featureIdentifier = new FeatureIdentification<FeatureTypeE>();

                filteredFeatures = filteredFeatures.Where(f =>
                {
                    // Features whose type FeatureIdentification cannot determine (null) are always
                    // dropped, even if every listed type is selected.
                    FeatureTypeE? featureType = featureIdentifier.FindFeatureType(f);
                    if (featureType != null)
                        return featureTypes.Contains(featureType.Value);

                    return false;

                }).ToList();
            }

            // An empty match is a warning, not an error, and nothing is changed. Example: name
            // "Fillet1" with both filters on gives "No feature(s) found named 'Fillet1' that
            // matched the selected feature types".
            if (filteredFeatures.Count == 0)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No feature(s) found" + (filterByName ? $" named '{featureName}'" : "") + (filterByType ? " that matched the selected feature types" : "")));
                return;
            }

            //actually suppress
            SolidWorks.Interop.swconst.swFeatureSuppressionAction_e suppression = suppressToggle ? SolidWorks.Interop.swconst.swFeatureSuppressionAction_e.swSuppressFeature : SolidWorks.Interop.swconst.swFeatureSuppressionAction_e.swUnSuppressFeature;
            // One suppression action and one configuration scope are chosen up front and applied
            // to every matched feature.
            SolidWorks.Interop.swconst.swInConfigurationOpts_e configsToAffect = allConfigurations ? SolidWorks.Interop.swconst.swInConfigurationOpts_e.swAllConfiguration : SolidWorks.Interop.swconst.swInConfigurationOpts_e.swThisConfiguration;
            string applyToMsg = allConfigurations ? "all configurations" : "the active configuration";

            foreach (ModelFeature feature in filteredFeatures)
            {
                // Each feature's result is logged on its own line; a false return logs an error
                // and the loop moves on to the next feature.
                if (feature.SetSuppression(suppression, configsToAffect))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully {(suppressToggle ? "suppressed" : "unsuppressed")} '{feature.Name}' in {applyToMsg}"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to {(suppressToggle ? "suppress" : "unsuppress")} '{feature.Name}' in {applyToMsg}"));
                }
            }
        }

        /// <summary>
        /// Determines whether the task is included within a given tier
        /// </summary>
        /// <param name="tier">The tier being queried</param>
        /// <returns></returns>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Available in the Standard tier and any tier that compares greater than it.
            return tier >= SolidQueueTierE.Standard;
        }

        #endregion

        #region Champs privés

        /// <summary>
        /// Parameter keys shared by the constructor, RegisterParameterEvents and Execute; each
        /// lookup must use the same constant that was used to register.
        /// </summary>
        private const string FILTER_ON_NAME_PARAM_ID = "FilterByName";
        private const string SEARCH_CONDITION_PARAM_ID = "SearchCondition";
        private const string FEATURE_NAME = "FeatureName";
        private const string FEATURE_NAME_MULTI_PARAM_ID = "FeatureName.Multi";
        private const string FEATURE_TYPE_MULTI_PARAM_ID = "FeatureType.Multi";
        private const string FEATURE_TYPE_FILTER_PARAM_ID = "FeatureType.Filter";
        private const string FEATURE_TYPE_FILTER_TYPES_PARAM_ID = "FeatureType.Types";
        private const string SUPPRESS_TOGGLE = "SuppressToggle";
        private const string ALL_CONFIGURATIONS = "AllConfigurations";

        #endregion
    }
}
