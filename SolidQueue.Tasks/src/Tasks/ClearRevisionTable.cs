/*
 * Empties the revision tables of a drawing and can add one new revision row in their place. The
 * constructor registers a toggle and three strings for the name, description and author, and
 * RegisterParameterEvents enables the strings only while the toggle is on. Execute checks the
 * revision name, then walks the sheets, deleting every row beyond the first two in each revision
 * table. It optionally adds the new revision to each cleared table and logs each step. A
 * revision-table user preference, read once before the loop, decides whether sheets after the
 * first one with a table are processed.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolidQueue.Tasks;

/// <summary>
/// The attribute supplies the task's display name, icon resource path, category and description.
/// </summary>
[SolidQueueTask("Clear Revision Table",
                @"SolidQueue.Tasks.Icons.RevisionTable-20x20.png",
                "Drawing",
                "Clears any existing revision table(s) and optionally adds a new revision")]
public class ClearRevisionTable : SolidQueueTask
{
    #region Fields

    /// <summary>
    /// These IDs are shared by parameter registration, the enable logic and Execute.
    /// </summary>
    internal const string ADD_NEW_REVISION_PARAM_ID = "AddNewRevision";
    internal const string REVISION_NAME_PARAM_ID = "Revision";
    internal const string REVISION_DESCRIPTION_PARAM_ID = "Description";
    internal const string REVISION_DRAWN_BY_PARAM_ID = "DrawnBy";

    #endregion

    public ClearRevisionTable() : base(null)
    {
        // When this is set, the three string parameters become enabled and Execute adds a revision
        // after clearing.
        this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(ADD_NEW_REVISION_PARAM_ID,
                                                                             "Add a new revision",
                                                                             "Select to add a new revision after clearing the revision table"));
        // Here, and for the description parameter, the ID also serves as the display name.
        this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(REVISION_NAME_PARAM_ID,
                                                                            REVISION_NAME_PARAM_ID,
                                                                            "The name of the revision",
                                                                            "The name of the revision"));
        this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(REVISION_DESCRIPTION_PARAM_ID,
                                                                            REVISION_DESCRIPTION_PARAM_ID,
                                                                            "The revision description",
                                                                            "The revision description"));
        this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(REVISION_DRAWN_BY_PARAM_ID,
                                                                            "Drawn By",
                                                                            "The revision author",
                                                                            "The revision author"));
    }

    public override List<swDocumentTypes_e> SupportedDocumentTypes =>
    [
        swDocumentTypes_e.swDocDRAWING
    ];

    public override bool SupportsSolidTask => true;

    /// <summary>
    /// The three string parameters are only used when a new revision is added, so their enabled
    /// state follows the toggle.
    /// </summary>
    protected override void RegisterParameterEvents()
    {
        SolidQueueBooleanParameter addNewRevisionParam = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(ADD_NEW_REVISION_PARAM_ID);
        ISolidQueueParameter revisionNameParam        = this.TaskParameters.GetSingleParameter(REVISION_NAME_PARAM_ID);
        ISolidQueueParameter revisionDescriptionParam = this.TaskParameters.GetSingleParameter(REVISION_DESCRIPTION_PARAM_ID);
        ISolidQueueParameter revisionDrawnByParam     = this.TaskParameters.GetSingleParameter(REVISION_DRAWN_BY_PARAM_ID);
        void setEnableStateForCustomParams()
        {
            revisionNameParam.Enabled        = addNewRevisionParam.Value;
            revisionDescriptionParam.Enabled = addNewRevisionParam.Value;
            revisionDrawnByParam.Enabled     = addNewRevisionParam.Value;
        }

        // The enabled state is set again on every change to the toggle's value.
        addNewRevisionParam.ValueChanged += (sender, newValue) =>
                                            {
                                                setEnableStateForCustomParams();
                                            };

        // This initial call matches the enabled state to the toggle's current value before any
        // change event fires.
        setEnableStateForCustomParams();
    }

    #region Execute

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        // Values are read by ID with GetValue<T>, so each type argument must match the type of the
        // registered parameter.
        bool addNewRevision = this.TaskParameters.GetSingleParameter(ADD_NEW_REVISION_PARAM_ID).GetValue<bool>();
        string revisionName = this.TaskParameters.GetSingleParameter(REVISION_NAME_PARAM_ID).GetValue<string>();
        string revisionDesc = this.TaskParameters.GetSingleParameter(REVISION_DESCRIPTION_PARAM_ID).GetValue<string>();
        string revisionDrawnBy = this.TaskParameters.GetSingleParameter(REVISION_DRAWN_BY_PARAM_ID).GetValue<string>();

        // Only the name is required; a blank description or author is written as given. This check
        // runs before the model is touched, so nothing is cleared when it fails.
        if (addNewRevision && string.IsNullOrWhiteSpace(revisionName))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Add new revision is selected but no revision name is specified"));
            return;
        }

        Model model     = new(file.ModelDoc);
        Drawing drawing = model.AsDrawing();

        // The preference is read once for the whole document, and only its comparison with 3 is
        // used. That result builds the location text and decides whether later sheets are
        // processed.
        bool showRowIdsOption = model.Extension.GetUserPreferenceInteger(swUserPreferenceIntegerValue_e.swRevisionTableShowRowIDs, swUserPreferenceOption_e.swDetailingNoOptionSpecified) == 3;

        // Loop through all sheets in the drawing
        foreach (DrawingSheet sheet in drawing.GetSheets())
        {
            // Sheets without a revision table are skipped with continue and do not reach the
            // return at the end of the loop body. When the preference check is false, only the
            // first sheet that has a table is cleared.
            ModelRevisionTableAnnotation revisionTable = sheet.RevisionTable;

            if (revisionTable == null)
                continue;

            // Remove all existing rows (that aren't header rows)
            while (revisionTable.TableAnnotation.RowCount > 2)
            {
                // Row number 2 is always the first row after the two that are kept, and each
                // deletion lowers RowCount by one. For example, a table with 5 rows takes three
                // passes and ends with 2 rows.
                int rowId = revisionTable.GetIdForRowNumber(2);
                revisionTable.DeleteRevision(rowId, true);
            }

            // When the preference check is true, the message names the table feature and the
            // sheet; otherwise the location text is empty.
            string locationString = showRowIdsOption ? $" '{revisionTable.RevisionTableFeature.GetFeature().Name}' on sheet '{sheet.Name}'" : string.Empty;

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully cleared all revisions in the revision table{locationString}"));
            // Add a new revision if specified by the user
            if (addNewRevision)
            {
                // AddRevision returns an ID, which is turned into a row number before any cells
                // are written.
                int newRevId  = revisionTable.AddRevision(revisionName);
                int newRowIdx = revisionTable.GetRowNumberForId(newRevId);

                // Column 1 receives the description and column 2 the author, so the table's column
                // order must match this layout.
                revisionTable.TableAnnotation.SetText(newRowIdx, 1, revisionDesc, false);
                revisionTable.TableAnnotation.SetText(newRowIdx, 2, revisionDrawnBy, false);
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully added new revision to the revision table{locationString}"));
            }

            // RevisionTableShowRowIDs option is not enabled, all sheets contain the same revision table
            if (!showRowIdsOption)
                return;
        }
    }

    /// <summary>
    /// The task is offered only in the Standard tier or above, and only when IsLicensed also
    /// returns true.
    /// </summary>
    public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard && IsLicensed();

    /// <summary>
    /// The asynchronous check is waited on through Result, and the task counts as licensed when a
    /// license file comes back for the product name shown.
    /// </summary>
    public override bool IsLicensed() =>
        new PrivaLor.Licensing.Client.ApplicationLicensing().IsFixedProductLicensedAsync("SolidQueue-ClearRevisionTable").Result.LicenseFile is not null;

    #endregion

    #region Helpers

    /// <summary>
    /// Drawings for this task are opened in the Resolved mode.
    /// </summary>
    public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

    #endregion
}
