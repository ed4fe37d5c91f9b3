using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.swconst;
using PrivaLor.SolidWorks;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Solid Queue Task: Autoballoon
    /// </summary>
    [SolidQueueTask("AutoBalloon", "", "Drawing", "Autoballoon drawing", "")]
    public class AutoBalloon : SolidQueueTask
    {
        /// <summary>
        /// Execute this task
        /// </summary>
        /// <param name="file">The file that was submitted to be processed</param>
        /// <param name="logger">The logger to send user messages to</param>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var drawing = new Model(file.ModelDoc);

            // Any document that is not a drawing is left untouched without an error, because the
            // task is only meant to act on drawings.
            if (drawing.IsDrawing)
            {
                var theDrawing = drawing.AsDrawing();
                var balloonOptions = theDrawing.CreateAutoBalloonOptions();
                var sheets = theDrawing.GetSheets();

                var views = new List<DrawingView>();
                foreach (var sheet in sheets)
                    views.Concat(sheet.GetViews());

                // Balloons are created through the drawing-level call, so every sheet is covered
                // without going through the per-sheet view list.
                var balloons = theDrawing.AutoBalloon(balloonOptions);

                // The balloon count is logged first, then each balloon's text on its own entry, so
                // an empty result still leaves one line in the report.
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, balloons.Count.ToString()));
                balloons.ForEach(b => { 
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, "text: " + b.GetText()));
                });
            }
        }

        /// <summary>
        /// Is the task enabled for this document type
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() 
            { swDocumentTypes_e.swDocDRAWING };

        /// <summary>
        /// Specsifies whether the task should be enabled for a release tier
        /// </summary>
        /// <param name="tier">Tier to check</param>
        /// <returns>true if is intended to be enabled in this tier by default</returns>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Returning false for every tier keeps this task out of all tiers by default.
            return false;
        }
    }
}
