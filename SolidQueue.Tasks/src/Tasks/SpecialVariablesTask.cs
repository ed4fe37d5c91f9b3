/*
 * Registers two special-variable text parameters and an open-file parameter. For each processed
 * file it builds that file's special variables and logs the first two parameters' text with those
 * variables evaluated. The SolidWorks overload builds the variables from the model; the Document
 * Manager overload builds them from the document and its configuration. Both overloads hand the
 * variables to one shared logging method.
 */
using SolidQueue;
using SolidQueue.Tasks;

namespace SolidQueue.Tasks;
[SolidQueueTask("Special Variables",
                       "SolidQueue.Tasks.Icons.CALDAVIOLogo-20x20.png",
                       "Testing",
                       "Tests the special variables text box")]
public class SpecialVariablesTask : SolidQueueTask
{
    private const string _fileNameParamId = "FileName";
    private const string _fileNameParam2Id = "FileName2";
    private const string _filePathParamId = "FilePath";

    public SpecialVariablesTask() : base(null)
    {
        // Both special-variable parameters share the description "The file name" and differ only
        // in id and label.
        TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(
            _fileNameParamId, "File Name", "The file name"));

        TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(
            _fileNameParam2Id, "File Name 2", "The file name"));

        // The filter limits the browser to SolidWorks part files (*.sldprt).
        TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(
            _filePathParamId, "File Path", "The file path", "SolidWorks Parts (*.sldprt)|*.sldprt"));
    }

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        // The variables are built once per file and passed down, so every parameter is evaluated
        // against the same SpecialVariables instance.
        SpecialVariables specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
        LogSelections(specialVariables, logger);
    }

    public override void Execute(DmProcessingFile file, IReportLogger logger)
    {
        // Document Manager files need the configuration as well as the document to build the
        // variables.
        SpecialVariables specialVariables = SpecialVariables.GetSpecialVariables(file.DMDocument, file.DMConfiguration, logger);
        LogSelections(specialVariables, logger);
    }

    /// <summary>
    /// Takes its variables from the caller, so it does not depend on which file kind is being
    /// processed.
    /// </summary>
    private void LogSelections(SpecialVariables specialVariables, IReportLogger logger)
    {
        var evaluatedString = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(_fileNameParamId)
            .GetEvaluatedString(specialVariables);
        var evaluatedString2 = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(_fileNameParam2Id)
           .GetEvaluatedString(specialVariables);
        var evaluatedString3 = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(_filePathParamId)
           .GetEvaluatedString(specialVariables);
        logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Evaluated string: " + evaluatedString));
        logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Evaluated string2 : " + evaluatedString2));
    }

    /// <summary>
    /// Returning false for every tier keeps this task out of all tiers.
    /// </summary>
    public override bool IsIncludedInTier(SolidQueueTierE tier)
    {
        return false;
    }
}
