/*
 * Sets every cut list folder in a part to automatic or manual updating, according to one checkbox.
 * Execute finds the folders by feature type name and tries each one in turn. It then reports
 * either the names of the folders that refused the change or a single success message; a part
 * without cut list folders only gets a warning.
 */
using System.Collections.Generic;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

[SolidQueueTask("Set Automatic Cut List Update", "SolidQueue.Tasks.Icons.UpdateCutList-20x20.png", "Part", "Sets whether the cut list in a part should be updated automatically or manually.")]
public class SetAutomaticCutListUpdate : SolidQueueTask
{
    #region Constants

    private const string _enableAutomaticUpdatesParamId = "EnableAutomaticUpdates";

    #endregion

    #region Constructors

    public SetAutomaticCutListUpdate() : base(null)
    {
        // No default value is passed, so the checkbox's starting state comes from the parameter
        // type.
        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_enableAutomaticUpdatesParamId, "Set Automatic Cut List Update", "If checked then automatic cut list updates are enabled; otherwise cut lists must be updated manually"));
    }

    #endregion
    
    #region SolidQueueTask Overrides

    public override List<swDocumentTypes_e> SupportedDocumentTypes
    {
        get { return new List<swDocumentTypes_e> { swDocumentTypes_e.swDocPART }; }
    }
    
    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        bool automaticUpdatesEnabled = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_enableAutomaticUpdatesParamId).Value;

        // Logs the intent before touching the model, so the report shows the requested setting
        // even if a later step stops early.
        logger.Log(new ReportEntry(ReportEntryTypeE.Information, (automaticUpdatesEnabled ? "Enabling" : "Disabling") + " automatic cut list updates"));

        Model model = new Model(file.ModelDoc);
        // Keeps each folder's feature name beside the folder so failures can be reported by name.
        // The null-forgiving operator assumes every CutListFolder feature yields a body folder.
        List<(string Name, PartBodyFolder Folder)> cutListFolders = model.FeatureManager.GetAllFeatures(true).Where(f => f.GetFeatureTypeName() == "CutListFolder").Select(f => (f.Name, f.GetSpecificFeature<BodyFolder, PartBodyFolder>()!)).ToList();

        if (!cutListFolders.Any())
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "This part does not contain any cut list folders"));
            return;
        }

        // A failure doesn't stop the loop, so every folder is attempted. For example, if
        // "Cut-List-Item2" and "Cut-List-Item5" refuse, the warning ends with "Cut-List-Item2,
        // Cut-List-Item5" and the success message is skipped.
        List<string> problemFolderNames = new();       
        foreach ((string folderName, PartBodyFolder folder) in cutListFolders)
        {
            if (!folder.SetAutomaticUpdate(automaticUpdatesEnabled))
            {
                problemFolderNames.Add(folderName);
            }
        }

        if (problemFolderNames.Any())
        {
            string problematicFolders = string.Join(", ", problemFolderNames);
            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Failed to " + (automaticUpdatesEnabled ? "set" : "disable") + " automatic cut list updates for the following cut list folders: " + problematicFolders));
            return;
        }
        
        logger.Log(new ReportEntry(ReportEntryTypeE.Information, "All cut list folders updated successfully"));
    }

    public override bool IsIncludedInTier(SolidQueueTierE tier)
    {
        return tier >= SolidQueueTierE.Standard;
    }

    #endregion
}
