/*
 * Hides and then shows drawing layers by name, taking two pipe-delimited lists from the task
 * parameters. Execute parses both lists with parseLayerNames and stops with an error only if both
 * are empty. It then looks each name up in the drawing's layer manager, warns about names that are
 * not found and forces a rebuild at the end. Because hiding runs before showing, a name in both
 * lists ends up visible.
 */
using SolidWorks.Interop.swconst;
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Layer Visibility",
                    image: @"SolidQueue.Tasks.Icons.LayerVisibility-20x20.png",
                    category: "Drawing",
                    description: "Sets the visibility of layers in a drawing.")]
    public class LayerVisibility : SolidQueueTask
    {
        #region Parameter IDs:

        internal const string LAYERS_TO_HIDE_ID = "LayersToHide";
        internal const string LAYERS_TO_SHOW_ID = "LayersToShow";

        #endregion

        public LayerVisibility() : base()
        {
            string category = "Layers";

            TaskParameters.RegisterParameter(new SolidQueueStringParameter(
                id: LAYERS_TO_HIDE_ID,
                title: "Layers to hide",
                description: "The names of the layers to be hidden (pipe bar delimited list).",
                defaultValue: "Layer 0|Tables")
            { Category = category });

            TaskParameters.RegisterParameter(new SolidQueueStringParameter(
                id: LAYERS_TO_SHOW_ID,
                title: "Layers to show",
                description: "The names of the layers to be shown (pipe bar delimited list).",
                defaultValue: "FORMAT|Layer 4|Layer5")
            { Category = category });
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes => [swDocumentTypes_e.swDocDRAWING];

        public override bool SupportsSolidTask => true;

        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var layersToHide = parseLayerNames(TaskParameters.GetParameter<SolidQueueStringParameter>(LAYERS_TO_HIDE_ID).Value);
            var layersToShow = parseLayerNames(TaskParameters.GetParameter<SolidQueueStringParameter>(LAYERS_TO_SHOW_ID).Value);

            // The task stops only when both lists are empty; one empty list is accepted and just
            // skips that half of the work.
            if (!layersToHide.Any() && !layersToShow.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No layer names were specified"));
                return;
            }

            var model = new Model(file.ModelDoc);
            model.AsDrawing();
            var layerMgr = model.GetLayerMgr();

            // Shares layerMgr and logger with Execute. A missing layer is only a warning, so the
            // remaining names are still processed.
            void SetLayerVisibility(string layerName, bool visible)
            {
                var layer = layerMgr.GetLayer(layerName);

                if (layer != null)
                {
                    layer.Visible = visible;
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Layer '{layerName}' was {(visible ? "shown" : "hidden")}"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Layer '{layerName}' was not found in the drawing."));
                }
            }

            layersToHide.ForEach(ln => SetLayerVisibility(ln, false));
            layersToShow.ForEach(ln => SetLayerVisibility(ln, true));

            // Runs once, after all visibility changes, even if every lookup failed.
            model.ForceRebuild();
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard;

        /// <summary>
        /// Splits on the separator, removes empty or whitespace-only entries and exact,
        /// case-sensitive duplicates, and keeps first-seen order; a null input gives an empty list.
        /// Example: "A||B|A" becomes [A, B].
        /// </summary>
        internal static List<string> parseLayerNames(string names, string separator = "|")
        {
            List<string> list = names?.Split(separator).ToList() ?? [];

            return list.Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();
        }
    }
}
