/*
 * Moves the rollback bar of a part or assembly to the end of the feature tree, before or after a
 * named feature, or just past the origin (past the mates in an assembly). Execute casts the chosen
 * location to the SolidWorks enum. For AfterOrigin it instead finds the origin or mates feature
 * and aims at the feature that follows it. For named locations it checks that the feature exists.
 * It then calls EditRollback and logs whether the move succeeded. A missing feature ends the task
 * with a warning, and nothing is moved.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidQueue;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Move Rollback Bar",
               image: "SolidQueue.Tasks.Icons.MoveRollbackBar-20x20.png",
               category: "Model",
               description: "Moves the rollback bar to the specified location in the feature tree")]
    public class MoveRollbackBar : SolidQueueTask
    {
        internal const string ROLLBACK_BAR_LOCATION_PARAM_ID = "RollbackBarLocation";
        internal const string FEATURE_NAME_PARAM_ID = "FeatureName";

        public MoveRollbackBar() : base()
        {
            this.TaskParameters.RegisterParameter(new SolidQueueEnumParameter<RollbackBarLocationE>(ROLLBACK_BAR_LOCATION_PARAM_ID,
                                                                                            "Rollback Bar Location",
                                                                                            "The location to move the rollback bar within the feature tree.",
                                                                                             RollbackBarLocationE.End,
                                                                                             true));

            this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(FEATURE_NAME_PARAM_ID,
                                                                               "Feature Name",
                                                                               "The name of the feature that will determine the rollback bar location.",
                                                                               FEATURE_NAME_PARAM_ID,
                                                                               null));
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes
        {
            get
            {
                return new List<swDocumentTypes_e>()
                { 
                    swDocumentTypes_e.swDocPART,
                    swDocumentTypes_e.swDocASSEMBLY
                };
            }
        }

        /// <summary>
        /// Assemblies are processed only when opened in resolved mode.
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;


        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var model = new Model(file.ModelDoc);
            var rollBackBarLocation = this.TaskParameters.GetParameter<SolidQueueEnumParameter<RollbackBarLocationE>>(ROLLBACK_BAR_LOCATION_PARAM_ID).Value;
            // A direct cast, so the enum values below must equal the matching
            // swMoveRollbackBarTo_e values, except AfterOrigin, which is always replaced below.
            var swMoveRollbackBarTo = (swMoveRollbackBarTo_e)rollBackBarLocation;

            var featureName = string.Empty;

            if (rollBackBarLocation == RollbackBarLocationE.AfterOrigin)
            {
                // Looks for the first feature of type "MateGroup" in an assembly or
                // "OriginProfileFeature" in a part.
                var originFeature = model.FeatureManager.GetAllFeatures(true,
                                                                        false,
                                                                        false)
                                                        .Where(f => f.GetFeatureTypeName() == (model.IsAssembly ? "MateGroup" : "OriginProfileFeature")
                                                        )
                                                        .FirstOrDefault();

                if (originFeature == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to find the {(model.IsAssembly ? "mates" : "origin")} feature, the rollback bar has not been moved."));
                    return;
                }

                // AfterOrigin becomes "before the next feature". In a part with Origin followed by
                // Boss-Extrude1, the bar moves before Boss-Extrude1.
                var featureAfterOriginFeature = originFeature.GetNextFeature();
                if (featureAfterOriginFeature != null)
                {
                    featureName = featureAfterOriginFeature.Name;
                    swMoveRollbackBarTo = swMoveRollbackBarTo_e.swMoveRollbackBarToBeforeFeature;
                }
                else
                {
                    // When nothing follows the origin or mates, moving to the end gives the same
                    // position.
                    swMoveRollbackBarTo = swMoveRollbackBarTo_e.swMoveRollbackBarToEnd;
                }
            }
            else
            {
                swMoveRollbackBarTo = (swMoveRollbackBarTo_e)rollBackBarLocation;
            }

            if (rollBackBarLocation == RollbackBarLocationE.AfterFeature || rollBackBarLocation == RollbackBarLocationE.BeforeFeature)
            {
                // The name is checked before the move, so EditRollback never gets a name that
                // FeatureByName could not find.
                featureName = this.TaskParameters.GetParameter<SolidQueueStringParameter>(FEATURE_NAME_PARAM_ID).Value;
                if (model.FeatureByName(featureName) == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Feature '{featureName}' was not found in the model"));
                    return;
                }
            }

            string actionString;
            switch (rollBackBarLocation)
            {
                case RollbackBarLocationE.AfterOrigin:
                    actionString = "after the origin";
                    break;
                case RollbackBarLocationE.End:
                    actionString = "at the end of the feature tree";
                    break;
                case RollbackBarLocationE.AfterFeature:
                    actionString = $"after feature '{featureName}'";
                    break;
                case RollbackBarLocationE.BeforeFeature:
                    actionString = $"before feature '{featureName}'";
                    break;
                default:
                    // Only a value outside the four enum members gets here.
                    throw new ArgumentOutOfRangeException("rollbackBarLocationfromUI");
            }

            // featureName is empty for End, holds the next feature's name for AfterOrigin, and
            // holds the user's feature for the named locations.
            if (model.FeatureManager.EditRollback(swMoveRollbackBarTo, featureName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully moved the rollback bar to be positioned {actionString}"));
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to move the rollback bar to be positioned {actionString}"));
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Available in the Standard tier and above.
            return tier >= SolidQueueTierE.Standard;
        }

        /// <summary>
        /// AfterOrigin is resolved in Execute and never cast on to EditRollback, but the other
        /// values are cast directly.
        /// </summary>
        internal enum RollbackBarLocationE
        {
            [Description("After origin feature (after mates for assemblies)")]
            AfterOrigin = 0,
            [Description("End of the feature tree")]
            End = 1,
            [Description("Before named feature")]
            BeforeFeature = 3,
            [Description("After named feature")]
            AfterFeature = 4
        }
    }
}
