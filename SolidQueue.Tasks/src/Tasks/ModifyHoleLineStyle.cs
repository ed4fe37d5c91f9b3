/*
 * Sets the line style of hole outlines on every sheet of a drawing. Each view is scanned according
 * to the model at its root. For a part view, visible edges whose curve is a circle are collected.
 * For an assembly view, each child component's visible faces are checked for inner loops that
 * start with a circular edge. Once every sheet has been scanned, the selection is cleared, all
 * collected edges are selected together, and the chosen style is applied to that selection by
 * name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrivaLor;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Part = PrivaLor.SolidWorks.Part;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Modify line style of hole outlines", "",
        "Drawing", "Modify the outline of all hole outlines in a drawing", "")]
    public class ModifyHoleLineStyle : SolidQueueTask
    {
        /// <summary>
        /// Key under which the line style parameter is registered and later read back in Execute.
        /// </summary>
        internal const string LINE_STYLE_PARAM_ID = "LineStyle";

        public ModifyHoleLineStyle() : base(null)
        {
            // Continuous is the default when the user picks nothing.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<swLineStleE>(LINE_STYLE_PARAM_ID,
                "Line Style", "New line style for the hole outlines", swLineStleE.Continuous, true));
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var sw = new SolidWorksApplication(file.Sldworks);
            var drawing = new Model(file.ModelDoc);
            // Other document types end the task silently, with nothing logged.
            if (!drawing.IsDrawing) return;

            var lineStyle = TaskParameters.GetParameter<SolidQueueEnumParameter<swLineStleE>>(LINE_STYLE_PARAM_ID).Value;
            Drawing d = drawing.AsDrawing();
            DrawingDoc dDoc = file.ModelDoc as DrawingDoc;
            List<DrawingSheet> sheets = d.GetSheets();
            List<FaceEdge> circularEdges = new List<FaceEdge>();

            List<FaceLoop> face_loops = new List<FaceLoop>();


            foreach (DrawingSheet sheet in sheets)
            {
                foreach (DrawingView view in sheet.GetViews())
                {
                    // The type of the view's root model decides which of the two gathering paths
                    // below runs.
                    AssemblyComponent rootComp = view.RootDrawingComponent.Component;
                    // For a part view only circular edges are gathered.
                    if (rootComp.Model.IsPart)
                    {
                        foreach (FaceEdge e in view.GetVisibleEntities<Edge, FaceEdge>(rootComp))
                        {
                            EdgeCurve c = e.GetCurve();
                            // Edges without a curve are skipped along with non-circular ones.
                            if (c != null && c.IsCircle())
                            {
                                circularEdges.Add(e);
                            }
                        }
                    }

                    if (rootComp.Model.IsAssembly)
                    {
                        foreach (AssemblyComponent c in view.RootDrawingComponent.Component.GetChildren())
                        {
                            foreach (ModelFace f in view.GetVisibleEntities<Face2, ModelFace>(c))
                            {
                                List<FaceLoop> innerLoops = f.GetInnerLoops();
                                SolidWorksObject<Surface> surface = f.GetSurface();

                                foreach (FaceLoop l in innerLoops)
                                {
                                    // Only the curve of the loop's first edge is tested. If it is
                                    // a circle, the whole loop is kept, and later every one of its
                                    // edges is selected.
                                    if (!l.IsOuter() && l.GetEdges()[0].GetCurve().IsCircle())
                                    {
                                        face_loops.Add(l);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Earlier selections are cleared so that only the gathered hole edges receive the new style.
            drawing.ClearAllSelections(false);
            foreach (FaceLoop l in face_loops)
            {
                foreach (FaceEdge loopEdge in l.GetEdges())
                {
                    // Passing true appends to the selection, so edges from all sheets and views
                    // build up before the style is set.
                    loopEdge.ModelEntity.Select(true);
                }
            }

            foreach (FaceEdge e in circularEdges)
            {
                e.ModelEntity.Select(true);
            }

            // The style acts on whatever is selected at this point. The enum member's name is
            // passed, so Hidden is sent as "Hidden" and ChainThick as "ChainThick".
            dDoc.SetLineStyle(lineStyle.ToString());
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e> { swDocumentTypes_e.swDocDRAWING };

        /// <summary>
        /// The task is excluded from every tier.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => false;

        /// <summary>
        /// Member names are the style names handed to SetLineStyle.
        /// </summary>
        internal enum swLineStleE
        {
            Continuous,
            Hidden,
            Phantom,
            Chain,
            Centre,
            Stitch,
            [Description("Chain Thick")]
            ChainThick,
            Default
        }
    }
}
