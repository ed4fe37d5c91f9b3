using System.Collections.Generic;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Model manipulation task that updates a design table
    /// </summary>
    [SolidQueueTask("Update Design Table", "SolidQueue.Tasks.Icons.UpdateDesignTable-20x20.png", ModelCategory,
        "Updates design table", "")]
    public class UpdateDesignTable : SolidQueueTask
    {
        #region Propriétés et indexeurs

        /// <summary>
        /// The supported document types for this task
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes
        {
            // Drawings are excluded because a design table belongs to a part or assembly.
            get
            {
                return new List<swDocumentTypes_e>
                {
                    swDocumentTypes_e.swDocPART,
                    swDocumentTypes_e.swDocASSEMBLY
                };
            }
        }

        /// <summary>
        /// Determines what documents the task supports
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode
        {
            get { return OpenAssemblyModeE.Resolved; }
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Run the design table update
        /// </summary>
        /// <param name="file">File to be processed</param>
        /// <param name="logger">A log to be provided to return information during the run</param>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            Model doc = new Model(file.ModelDoc);

            if (doc.Extension.HasDesignTable())
            {
                var designTable = doc.GetDesignTable();
                // The table is attached before updating and detached afterwards whatever the
                // result; keep any new early return after the Detach call.
                designTable.Attach();

                // Updates every part of the table in one call; the result decides whether success
                // or an error is logged.
                if (designTable.UpdateTable(swDesignTableUpdateOptions_e.swUpdateDesignTableAll, true))
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Design table updated successfully"));
                else
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to update design table"));

                designTable.Detach();
            }
            else
            {
                // A model without a design table is reported as a warning rather than a failure.
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "The model has no design table"));
            }

        }

        /// <summary>
        /// Determines whether the task is included within a given tier
        /// </summary>
        /// <param name="tier">The tier being queried</param>
        /// <returns></returns>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }

        #endregion
    }
}
