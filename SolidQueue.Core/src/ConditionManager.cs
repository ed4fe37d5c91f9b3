/*
 * Holds an ordered, serializable list of conditions and checks a file against them in two phases.
 * PreOpenIsMatch runs before a document is opened, and only for conditions that have a pre-open
 * check and need no model data. IsMatch runs once the SolidWorks model is open. It first runs the
 * pre-open checks that were held back because they need model data, then each post-open check.
 * Both phases stop at the first condition that returns false. A null result counts as passing.
 * Each condition gets its own logger, which tags every report item with that condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;

namespace SolidQueue;

[DataContract]
public class ConditionManager
{
    [DataMember(Name = "Conditions")]
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public RangeObservableCollection<ISolidQueueCondition> Conditions { get; private set; } = new();

    internal ConditionManager()
    {
    }

    internal ConditionManager(IEnumerable<ISolidQueueCondition> conditions)
    {
        if (conditions == null)
        {
            throw new ArgumentNullException(nameof(conditions));
        }

        Conditions = new RangeObservableCollection<ISolidQueueCondition>(conditions);
    }

    /// <summary>
    /// True when at least one condition overrides IsMatchInternal, meaning the document has to be
    /// opened in SolidWorks for the check.
    /// </summary>
    public bool RequiresSolidWorks() => Conditions.Any(c => c.IsMatchImplemented());

    public bool PreOpenIsMatch(IFile file, ISpecialVariablesNonModelData specialVariables, ISolidQueueReportItemLogger logger)
    {
        // Only the file is carried over, and the other three values are null, so nothing that
        // depends on the model is available at this stage.
        SpecialVariables preOpenSpecialVariables = new SpecialVariables(specialVariables.File, null, null, null);
        foreach (ISolidQueueCondition condition in Conditions.Where(c => c.PreOpenImplemented() && !c.ParametersRequireSpecialVariableModelData))
        {
            ReportLogger conditionLogger = new ReportLogger(reportEntry => logger.Log(new SolidQueueReportItem(reportEntry, condition: condition)));
            bool? preOpenIsMatch = condition.PreOpenIsMatch(file, preOpenSpecialVariables, conditionLogger);
            // A null result means the condition could not decide, so it does not reject the file.
            if (preOpenIsMatch.HasValue && !preOpenIsMatch.Value)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsMatch(IFile file, SldWorks sldworks, ModelDoc2 modelDoc, ISpecialVariables specialVariables, ISolidQueueReportItemLogger logger)
    {
        foreach (ISolidQueueCondition condition in Conditions)
        {
            ReportLogger conditionLogger = new ReportLogger(reportEntry => logger.Log(new SolidQueueReportItem(reportEntry, condition: condition)));
            // These conditions were skipped by PreOpenIsMatch because their parameters need model
            // data, so their pre-open check runs here with the full special variables. Pre-open
            // checks that need no model data are not run again.
            if (condition.PreOpenImplemented() && condition.ParametersRequireSpecialVariableModelData)
            {
                bool? preOpenIsMatch = condition.PreOpenIsMatch(file, specialVariables, conditionLogger);
                if (preOpenIsMatch.HasValue && !preOpenIsMatch.Value)
                {
                    conditionLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Condition {condition.Title} [{condition.Name}] did not pass"));
                    return false;
                }
            }
            if (condition.IsMatchImplemented())
            {
                bool? isMatch = condition.IsMatch(file, sldworks, modelDoc, specialVariables, conditionLogger);
                if (isMatch.HasValue && !isMatch.Value)
                {
                    conditionLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Condition {condition.Title} [{condition.Name}] did not pass"));
                    return false;
                }
            }
            // "Passed" is logged for every condition that did not return false, including one that
            // returned null or implements neither check.
            conditionLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Condition {condition.Title} [{condition.Name}] passed"));
        }
        return true;
    }
}
