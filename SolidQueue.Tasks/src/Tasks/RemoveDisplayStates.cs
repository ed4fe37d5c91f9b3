/*
 * Clears the look of a part or assembly: it can first switch whether display states are linked to
 * configurations, then deletes the active configuration's display states, creates a fresh default
 * one and strips appearances. The single enum parameter registered in the constructor drives both
 * Execute and SupportsRunOnAllConfigurations, so a change to it raises a notification for that
 * property. Execute reads the linking that is in effect after any switch and uses it to pick the
 * new state's name, the log suffix and how widely material properties are removed. Failed
 * deletions and a failed creation are logged as errors rather than stopping the task.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System.ComponentModel;


namespace SolidQueue.Tasks
{
    [SolidQueueTask("Remove all Display States",
        "SolidQueue.Tasks.Icons.RemoveDisplayStates-20x20.png",
        "Visual",
        "Removes all display states in a part or assembly document before creating a new 'default' display state with no appearances. Optionally allows for display states to be changed to be linked or unlinked to configurations. Note that only component level appearances will be removed from assemblies.")]
    public class RemoveDisplayStates : SolidQueueTask
    {
        /// <summary>
        /// Key used both to register the parameter and to read it back in Execute, the change
        /// handler and SupportsRunOnAllConfigurations.
        /// </summary>
        internal const string LINKED_DISPLAY_STATE_PARAM_ID = "LinkDisplayState.Value";

        public RemoveDisplayStates() : base(null)
        {
            // The default MaintainExistingSetting leaves a model's linking untouched unless the
            // user picks another option.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<LinkedDisplayStateOptionE>(
                    LINKED_DISPLAY_STATE_PARAM_ID,
                    "Linked display state option",
                    "Provides the option to change the display state linking option, if desired. Display states may be linked to configurations, or unlinked to configurations within SOLIDWORKS.",
                    LinkedDisplayStateOptionE.MaintainExistingSetting));
        }

        protected override void RegisterParameterEvents()
        {
            // SupportsRunOnAllConfigurations is computed from this parameter, so each value change
            // announces that it may now differ.
            TaskParameters.GetSingleParameter(LINKED_DISPLAY_STATE_PARAM_ID).ValueChanged += (sender, newValue) =>
            {
                NotifyPropertyChanged(nameof(SupportsRunOnAllConfigurations));
            };
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>()
        {
            swDocumentTypes_e.swDocPART,
            swDocumentTypes_e.swDocASSEMBLY
        };

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var linkedDisplayState = TaskParameters.GetSingleParameter(LINKED_DISPLAY_STATE_PARAM_ID).GetValue<LinkedDisplayStateOptionE>();

            Model model = new Model(file.ModelDoc);

            bool currentLinkedDisplayState = model.Extension.LinkedDisplayState;
            // MaintainExistingSetting only logs; the other two options share one branch that
            // compares the wanted setting with the current one.
            switch (linkedDisplayState)
            {
                case LinkedDisplayStateOptionE.MaintainExistingSetting:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Display states are {(currentLinkedDisplayState ? "linked" : "unlinked")} to configurations. This will not be changed."));
                    break;
                case LinkedDisplayStateOptionE.LinkToDisplayState:
                case LinkedDisplayStateOptionE.Unlinked:

                    // Example: Unlinked gives false; if the model is currently linked (true), the
                    // two differ and linking is turned off.
                    bool isNeededLinkedDisplayState = linkedDisplayState == LinkedDisplayStateOptionE.LinkToDisplayState;

                    if (currentLinkedDisplayState != isNeededLinkedDisplayState)
                    {
                        model.Extension.LinkedDisplayState = isNeededLinkedDisplayState;
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Display states were changed to be {(isNeededLinkedDisplayState ? "linked" : "unlinked")} to configurations."));
                    }
                    else
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Display states are {(currentLinkedDisplayState ? "linked" : "unlinked")} to configurations. This matches the current selection and will not be changed."));
                    }

                    break;
            }

            // The rest of Execute depends on this value, not on the parameter, so with
            // MaintainExistingSetting the model's own setting decides the naming and scope.
            bool isLinkedDisplayState = model.Extension.LinkedDisplayState; // Get this again for safety

            var currentConfiguration = model.ConfigurationManager.ActiveConfiguration;

            // Unlinked display states are not tied to one configuration, so the configuration name
            // is left out of the messages.
            var linkedDisplayStateMsg = isLinkedDisplayState ? $" in configuration '{currentConfiguration.Name}'" : string.Empty;

            var currentDisplayStates = currentConfiguration.GetDisplayStates();
            // The names come from a list fetched before the loop, and a failed deletion is logged
            // without stopping the others.
            foreach (string displayState in currentDisplayStates)
            {
                if (currentConfiguration.DeleteDisplayState(displayState))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Deleted display state '{displayState}'{linkedDisplayStateMsg}."));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to delete display state '{displayState}'{linkedDisplayStateMsg}."));
                }
            }

            // Example: linked with active configuration 'Blue' gives 'Default-Blue'; unlinked
            // gives 'Default'.
            var defaultDisplayState = isLinkedDisplayState ? $"Default-{currentConfiguration.Name}" : "Default";

            if (currentConfiguration.CreateDisplayState(defaultDisplayState))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Created default display state '{defaultDisplayState}'{linkedDisplayStateMsg}."));

                // Appearances are only stripped once the new state exists; the entities are
                // removed from every render material across all display states.
                var renderMaterials = model.Extension.GetRenderMaterials(swDisplayStateOpts_e.swAllDisplayState, null);

                foreach (var materials in renderMaterials)
                {
                    materials.RemoveAllEntities();
                }

                // Linked states belong to this configuration alone, so material properties are
                // removed there only; otherwise every configuration is cleared.
                var configurationType = isLinkedDisplayState ?  swInConfigurationOpts_e.swThisConfiguration : swInConfigurationOpts_e.swAllConfiguration;

                model.Extension.RemoveMaterialProperty(configurationType, null);

            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to create default display state{linkedDisplayStateMsg}."));
            }
        }
        /// <summary>
        /// False only for Unlinked; MaintainExistingSetting returns true even when the model's
        /// display states are unlinked.
        /// </summary>
        public override bool SupportsRunOnAllConfigurations =>
            TaskParameters.GetSingleParameter(LINKED_DISPLAY_STATE_PARAM_ID).GetValue<LinkedDisplayStateOptionE>() != LinkedDisplayStateOptionE.Unlinked;
        /// <summary>
        /// Relies on the enum's ordering: Premium and any tier ranked above it include this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Premium;

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        private enum LinkedDisplayStateOptionE
        {
            [Description("Maintain existing setting")]
            MaintainExistingSetting,
            [Description("Link display states to configuration")]
            LinkToDisplayState,
            [Description("Do not link display states to configuration")]
            Unlinked
        }
    }
}
