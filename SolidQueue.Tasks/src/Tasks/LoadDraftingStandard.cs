/*
 * Loads a drafting standard file into the document being processed. Execute resolves the
 * configured path against the document's special variables and first checks the result. A blank
 * path or a missing file ends the method with an error entry and nothing is thrown. Otherwise the
 * model extension loads the file and the outcome is logged.
 */
using PrivaLor.SolidWorks;
using System.IO;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Load Drafting Standard",
        "SolidQueue.Tasks.Icons.LoadDraftingStandard-20x20.png",
        "Model",
        "Loads a Drafting Standard from an external file")]
    public class LoadDraftingStandard : SolidQueueTask
    {
        /// <summary>
        /// Key used both to register the parameter in the constructor and to look it up in Execute.
        /// </summary>
        private const string _draftingStandardPathParamId = "DraftingStandardPath";

        public LoadDraftingStandard()
        {
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(_draftingStandardPathParamId, "Drafting Standard File", "The file path to the drafting standard file", "SOLIDWORKS Drafting Standards|*.sldstd"));
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var currentSpecialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

            // The path is evaluated for each document, so variables in it can resolve to a
            // different file for each processed model.
            var draftingStandardFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(_draftingStandardPathParamId).GetEvaluatedString(currentSpecialVariables);

            if (string.IsNullOrWhiteSpace(draftingStandardFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The drafting standard file path was not specified"));
                return;
            }

            // File.Exists also returns false for malformed paths or files the process cannot
            // access, so those cases end up in this error too.
            if (!File.Exists(draftingStandardFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The drafting standard file '{draftingStandardFilePath}' does not exist"));
                return;
            }

            var model = new Model(file.ModelDoc);
            if (model.Extension.LoadDraftingStandard(draftingStandardFilePath))
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully loaded the drafting standard"));
            else
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to load the drafting standard"));
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Relies on the tier enum's ordering, so Professional and every tier ordered above it
            // include this task.
            return tier >= SolidQueueTierE.Professional;
        }
    }
}
