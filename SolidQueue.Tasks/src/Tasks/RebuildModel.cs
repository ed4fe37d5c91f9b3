/*
 * Rebuilds the processed SolidWorks model with a rebuild or a force rebuild, chosen through a task
 * parameter, and logs one report entry with the outcome. The constructor registers three
 * parameters under the ID constants at the bottom of the class, and Execute reads them back
 * through the same IDs. Drawings go through the drawing rebuild call and ignore the configuration
 * and sub-assembly settings; parts and assemblies go through the model's rebuild methods with
 * those settings.
 */
using System;
using System.ComponentModel;
using System.IO;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Model manipulation task that rebuilds a model
    /// </summary>
    [SolidQueueTask("Rebuild Model", "SolidQueue.Tasks.Icons.RebuildModel-20x20.png", ModelCategory,
        "Rebuilds the model", "")]
    public class RebuildModel : SolidQueueTask
    {
        #region Constructeurs et destructeur

        /// <summary>
        /// Constructor, note that all this will be called when the queue is first created too, so don't try and access queue data during construction
        /// </summary>
        public RebuildModel() : base()
        {
            // Rebuild is given as the parameter's starting value, so a newly created task does a
            // normal rebuild unless the user picks Force Rebuild.
            SolidQueueEnumParameter<RebuildTypeE> rebuildTypeParam = new SolidQueueEnumParameter<RebuildTypeE>(REBUILD_TYPE_PARAM_ID, "Rebuild Type", "Determines the rebuild method", RebuildTypeE.Rebuild, true);
            TaskParameters.RegisterParameter(rebuildTypeParam);

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(ALL_CONFIGURATIONS_PARAM_ID, "All configurations (does not affect drawings)", "Rebuilds all configurations if checked, otherwise only rebuilds the active configuration (does not affect drawings)", false));

            SolidQueueBooleanParameter includeAssembliesParam = new SolidQueueBooleanParameter(INCLUDE_SUB_ASSEMBLIES_PARAM_ID, "Include sub-assemblies (does not affect drawings)", "Will also force rebuild sub-assemblies when run upon assemblies, this will be slower (does not affect drawings)", false);
            // The sub-assembly option only matters for a force rebuild, so its Enabled state
            // follows the rebuild type. It is computed once here from the rebuild type's value at
            // construction time.
            includeAssembliesParam.Enabled = rebuildTypeParam.Value == RebuildTypeE.ForceRebuild;
            TaskParameters.RegisterParameter(includeAssembliesParam);
        }

        #endregion

        #region Propriétés et indexeurs

        /// <summary>
        /// Determines what documents the task supports
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode
        {
            // Resolved is reported as the supported open mode for assemblies, which the force
            // rebuild of sub-assemblies relies on having loaded components.
            get { return OpenAssemblyModeE.Resolved; }
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Run the rebuild
        /// </summary>
        /// <param name="file">File to be processed</param>
        /// <param name="logger">A log to be provided to return information during the run</param>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            Model doc = new Model(file.ModelDoc);

            // All three settings are read before the document type is checked, so the sub-assembly
            // and configuration values are fetched even for drawings, where the branches below do
            // not use them.
            RebuildTypeE rebuildType = TaskParameters.GetParameter<SolidQueueEnumParameter<RebuildTypeE>>(REBUILD_TYPE_PARAM_ID).Value;
            bool allConfigs = TaskParameters.GetParameter<SolidQueueBooleanParameter>(ALL_CONFIGURATIONS_PARAM_ID).Value;
            bool includeSubAssemblies = TaskParameters.GetParameter<SolidQueueBooleanParameter>(INCLUDE_SUB_ASSEMBLIES_PARAM_ID).Value;

            // Drawings take a separate path because the drawing rebuild call takes a
            // swRebuildOptions_e value rather than configuration flags.
            bool isDrawing = doc.ModelType == swDocumentTypes_e.swDocDRAWING;

            bool result;

            switch (rebuildType)
            {
                case RebuildTypeE.Rebuild:
                    // A normal rebuild is swRebuildAll on a drawing, or EditRebuild with the
                    // all-configurations flag on a part or assembly.
                    result = isDrawing ? doc.AsDrawing().Rebuild(swRebuildOptions_e.swRebuildAll) : doc.EditRebuild(allConfigs);
                    break;

                case RebuildTypeE.ForceRebuild:
                    // A force rebuild is swForceRebuildAll on a drawing, or ForceRebuild with both
                    // the all-configurations and sub-assembly flags on a part or assembly.
                    result = isDrawing ? doc.AsDrawing().Rebuild(swRebuildOptions_e.swForceRebuildAll) : doc.ForceRebuild(allConfigs, includeSubAssemblies);
                    break;

                // Only reached by a value outside the two declared members, such as an
                // out-of-range integer cast to the enum; nothing is rebuilt and no success or
                // failure entry follows.
                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Rebuild type '{rebuildType}' was not known"));
                    return;
            }

            var message = result ? "Successfully ran" : "Failed to run";

            // Example: a successful force rebuild on an assembly with all configurations on and
            // sub-assemblies off gives "Successfully ran a force rebuild on all configurations,
            // excluding sub-assemblies". The sub-assembly suffix appears only for a force rebuild
            // on a non-drawing.
            string msg = $"{message} a {rebuildType.GetEnumDescription().ToLower()} on {(isDrawing ? "the drawing" : (allConfigs ? "all configurations" : "the active configuration"))}" +
                        (!isDrawing ? (rebuildType != RebuildTypeE.ForceRebuild ? "" : ", " + (includeSubAssemblies ? "including" : "excluding") + " sub-assemblies") : "");

            // A failed rebuild is logged as an error with the same wording, so the result shows up
            // in the report without stopping the queue.
            logger.Log(new ReportEntry(result ? ReportEntryTypeE.Information : ReportEntryTypeE.Error, msg));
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

        #region Classes Internes

        /// <summary>
        /// The Description attributes supply the text that Execute lowercases into its log message,
        /// so changing them changes the report wording.
        /// </summary>
        internal enum RebuildTypeE
        {
            /// <summary>
            /// Rebuild
            /// </summary>
            [Description("Rebuild")]
            Rebuild,

            /// <summary>
            /// Force Rebuild
            /// </summary>
            [Description("Force rebuild")]
            ForceRebuild
        }

        #endregion

        #region Champs privés

        /// <summary>
        /// These IDs are the keys that tie registration in the constructor to lookup in Execute;
        /// both sides must use the same constant.
        /// </summary>
        internal const string REBUILD_TYPE_PARAM_ID = "RebuildType";
        internal const string ALL_CONFIGURATIONS_PARAM_ID = "AllConfigurations";
        internal const string INCLUDE_SUB_ASSEMBLIES_PARAM_ID = "IncludeSubAssemblies";

        #endregion
    }
}
