/*
 * Sets the exclude-from-cut-list flag on every cut list folder of a part to one value taken from a
 * single boolean option. Execute finds the folders by their feature type name, keeps each folder's
 * name for log messages, and sets each flag in turn, logging a line for every folder.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

// ReSharper disable once InconsistentNaming
[SolidQueueTask(
    name: "Include / Exclude Cut List Items",
    image: "SolidQueue.Tasks.Icons.SheetMetalGaugeTable-20x20.png",
    category: "Part",
    description: "Sets all cut list items to be included or excluded in the cut list.")]
public class IncludeExcludeCutListItems : SolidQueueTask
{
    /// <summary>
    /// The default is false, so running the task without changing this option excludes every cut
    /// list item.
    /// </summary>
    protected const string _includeInCutListParamId = "IncludeInCutList";

    public IncludeExcludeCutListItems() : base(null)
    {
        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
            id: _includeInCutListParamId,
            title: "Include in cut list",
            description: "If checked then the cut list items will be included in the cut list; otherwise the items will be set to be excluded from the cut list.",
            defaultValue: false));
    }

    public override List<swDocumentTypes_e> SupportedDocumentTypes => new()
    {
        swDocumentTypes_e.swDocPART,
        swDocumentTypes_e.swDocIMPORTED_PART
    };

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        var includeInCutList = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_includeInCutListParamId).Value;

        var part = new PrivaLor.SolidWorks.Model(file.ModelDoc);

        // Folders are found by the "CutListFolder" type name; each folder's name is captured
        // before conversion so that a failed conversion can still be reported by name.
        var cutListFeatures = part.FeatureManager
            .GetAllFeatures(false)
            .Where(f => f.GetFeatureTypeName() == "CutListFolder")
            .Select(f => (featureName: f.Name, feature: f.GetSpecificFeature<BodyFolder, PartBodyFolder>()))
            .ToList();
        
        // A part without cut list folders ends the task with a warning and makes no change.
        if (!cutListFeatures.Any())
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "This part does not contain any cut list folders"));
            return;
        }

        foreach (var (featureName, cutListBodyFolder) in cutListFeatures)
        {
            var feature = cutListBodyFolder.GetFeature();
            // A folder whose feature cannot be obtained is logged as an error and skipped; the
            // remaining folders are still processed.
            if (feature == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to obtain feature for cut list item '{featureName}'"));
            }
            else
            {
                feature.ExcludeFromCutList = !includeInCutList; // "ExcludeFromCutList" is inverted from the description of the task

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Set cut list item '{featureName}' to be {(includeInCutList ? "included in" : "excluded from")} the cut list"));
            }
        }
    }

    /// <summary>
    /// Like the export task, this requires Premium tier or higher together with a passing license
    /// check.
    /// </summary>
    public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Premium && IsLicensed();

    public override bool IsLicensed() =>
        new PrivaLor.Licensing.Client.ApplicationLicensing().IsFixedProductLicensedAsync("SolidQueue-InternalTasks").Result.LicenseFile != null;
}
