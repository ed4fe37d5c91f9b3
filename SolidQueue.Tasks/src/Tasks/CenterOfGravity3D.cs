using Geo.NET;
using Geo.NET.Geometry;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using swUserPreferenceIntegerValue_e = SolidWorks.Interop.swconst.swUserPreferenceIntegerValue_e;
using swUserPreferenceDoubleValue_e = SolidWorks.Interop.swconst.swUserPreferenceDoubleValue_e;
using swUnitSystem_e = SolidWorks.Interop.swconst.swUnitSystem_e;
using swLengthUnit_e = SolidWorks.Interop.swconst.swLengthUnit_e;
using PrivaLor.SolidWorks;
using SolidWorksApplication = PrivaLor.SolidWorks.SolidWorksApplication;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Solid Queue Task: Center of Gravity 3D
    /// </summary>
    [SolidQueueTask("Center of Gravity", "", "Part", "Add a 3D point at the center of gravity of a part", "")]
    public class CenterOfGravity3D : SolidQueueTask
    {
        /// <summary>
        /// Execute this task
        /// </summary>
        /// <param name="file">The file that was submitted to be processed</param>
        /// <param name="logger">The logger to send user messages to</param>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            SolidWorksApplication swApp = new SolidWorksApplication(file.Sldworks);
            Model model = new Model(file.ModelDoc);

            // Any document that is not a part is skipped without logging anything.
            if (model.IsPart)
            {
                // The mass-properties array starts with the X, Y and Z of the centre of gravity,
                // and only those three values are used here.
                var massProperties = model.COMObject.Extension.GetMassProperties2(0, out _, false);
                if (massProperties == null)
                {
                    return;
                }

                // For example, a returned array beginning {0.01, 0.02, 0.005, ...} becomes the
                // point (0.01, 0.02, 0.005), in the document's base units as given.
                var pointCenterOfGravity = ((double[])massProperties).Take(3).ToArray();
                
                // The sketch has to be open before the point is drawn, and it must be closed
                // afterwards, or the document is left in sketch-edit mode.
                model.SketchManager.CreateSketch(swApp, true, false, null, null, true);
                model.SketchManager.Draw(Point3D.FromArray(pointCenterOfGravity));
                model.SketchManager.CloseSketch(swApp, true);
            }
        }

        /// <summary>
        /// Is the task enabled for this document type
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocPART };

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
