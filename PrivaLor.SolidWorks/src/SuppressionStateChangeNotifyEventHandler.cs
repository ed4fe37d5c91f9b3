/*
 * Suppression change callback that gives the feature, the new and old actions, the configuration
 * option and a list of configuration names.
 */
using SolidWorks.Interop.swconst;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
    public delegate void SuppressionStateChangeNotifyEventHandler(ModelFeature feature, swFeatureSuppressionAction_e newState, swFeatureSuppressionAction_e oldState, swInConfigurationOpts_e configurationOption, List<string> configurationNames);
}
