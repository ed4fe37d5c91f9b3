/*
 * Moves the freeze bar of a part to the top or end of the feature tree, or before or after a named
 * feature, as chosen in the task's parameters. Execute reads the location and checks that a named
 * feature exists. It then builds a phrase for the log. It turns on user preference toggle 461 if
 * it is off and calls EditFreeze. After the call, it switches the toggle back off if it had been
 * off before. The outcome is logged as key information or as a warning, and no exception is raised
 * for a failed move.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SolidQueue;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Move Freeze Bar",
               image: "SolidQueue.Tasks.Icons.MoveFreezeBar-20x20.png",
               category: "Model",
               description: "Moves the freeze bar to the specified location in the feature tree")]
    public class MoveFreezeBar : SolidQueueTask
    {
        private const string _freezeBarLocationParamId = "FreezeBarLocation";
        private const string _featureNameParamId = "FeatureName";

        public MoveFreezeBar()
        {
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<FreezeBarLocationE>(_freezeBarLocationParamId,
                                                                    "Freeze Bar Location",
                                                                    "The location to move the freeze bar within the feature tree.",
                    FreezeBarLocationE.End,
                    true));

            // The feature name is read only for the before and after locations, and it is ignored
            // otherwise.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(_featureNameParamId,
                                                                               "Feature Name",
                                                                               "The name of the feature that will determine the freeze bar location.",
                                                                               _featureNameParamId,
                                                                               null));
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes
        {
            get
            {
                return new List<swDocumentTypes_e>()
                { 
                    swDocumentTypes_e.swDocPART
                };
            }
        }
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var model = new Model(file.ModelDoc);
            var freezeBarLocationfromUI = TaskParameters.GetParameter<SolidQueueEnumParameter<FreezeBarLocationE>>(_freezeBarLocationParamId).Value;
            // The enum value is cast straight to the SolidWorks enum, so FreezeBarLocationE values
            // must equal the matching swMoveFreezeBarTo_e values.
            var swMoveFreezeBarTo = (swMoveFreezeBarTo_e)freezeBarLocationfromUI;
            // Stays empty for Top and End, and the empty string is what EditFreeze receives in
            // those cases.
            var featureName = string.Empty;

            if (freezeBarLocationfromUI == FreezeBarLocationE.AfterFeature ||
                freezeBarLocationfromUI == FreezeBarLocationE.BeforeFeature)
            {
                featureName = TaskParameters.GetParameter<SolidQueueStringParameter>(_featureNameParamId).Value;
                // A missing feature ends the task with a warning before any preference is changed
                // or any move is tried.
                if (model.FeatureByName(featureName) == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Feature '{featureName}' was not found in the model"));
                    return;
                }
            }

            string actionString;
            switch (freezeBarLocationfromUI)
            {
                case FreezeBarLocationE.Top:
                    actionString = "at the top of the feature tree";
                    break;
                case FreezeBarLocationE.End:
                    actionString = "at the end of the feature tree";
                    break;
                case FreezeBarLocationE.AfterFeature:
                    actionString = $"after feature '{featureName}'";
                    break;
                case FreezeBarLocationE.BeforeFeature:
                    actionString = $"before feature '{featureName}'";
                    break;
                default:
                    // Only a value outside the four enum members gets here.
                    throw new ArgumentOutOfRangeException(nameof(freezeBarLocationfromUI));
            }


            // Will try to unsuppress suppressed features when moving FreezeBar so message can appear
            var swApp = new SolidWorksApplication(file.Sldworks);
            // The current state is remembered so that the toggle is restored only when this task
            // changed it.
            var previousUserPreference = swApp.GetUserPreferenceToggle((swUserPreferenceToggle_e)461);
            if (!previousUserPreference)
            {
                swApp.SetUserPreferenceToggle((swUserPreferenceToggle_e)461, true);
            }

            if (model.FeatureManager.EditFreeze(swMoveFreezeBarTo, featureName, true, true))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully moved the freeze bar to be positioned {actionString}"));
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to move the freeze bar to be positioned {actionString}"));
            }

            // If the toggle was already on, it is left on. Otherwise it is set back to false.
            if (!previousUserPreference)
            {
                swApp.SetUserPreferenceToggle((swUserPreferenceToggle_e)461, previousUserPreference);
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Available in the Standard tier and above.
            return tier >= SolidQueueTierE.Standard;
        }

        /// <summary>
        /// The numbers are not sequential because each one is cast directly to the freeze bar enum
        /// that EditFreeze uses.
        /// </summary>
        private enum FreezeBarLocationE
        {
            [Description("Top of the feature tree")]
            Top = 4,
            [Description("End of the feature tree")]
            End = 1,
            [Description("Before named feature")]
            BeforeFeature = 2,
            [Description("After named feature")]
            AfterFeature = 3
        }
    }
}
