/*
 * Sets or clears the toolbox flag of a part from a single boolean parameter, where checked marks
 * it as a toolbox standard part and unchecked marks it as not a toolbox part. Two Execute
 * overloads apply the same change, one through the open SolidWorks model and one through a
 * Document Manager document.
 */
using SolidWorks.Interop.swconst;
using SwDocumentMgr = PrivaLor.SolidWorks.DocumentManager;
using SwDocumentMgrInterop = SolidWorks.Interop.swdocumentmgr;
using SW = PrivaLor.SolidWorks;

namespace SolidQueue.Tasks {
    [SolidQueueTask("Toolbox Flag", "SolidQueue.Tasks.Icons.ToolboxFlag-20x20.png", "Part", "Adds or removes the toolbox flag from a part", "")]
    public class ToolboxFlag : SolidQueueTask {
        /// <summary>
        /// Parameter ID read by both Execute overloads; its default of false means running the task
        /// unchanged removes the flag.
        /// </summary>
        private const string _setToolboxFlagParamId = "SetToolboxFlag";
        #region Constructor
        public ToolboxFlag() : base() {
            // Register the files task parameters
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_setToolboxFlagParamId, "Set toolbox flag", "If checked the toolbox flag is set, otherwise the toolbox flag is removed", false));
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Parts only, since the toolbox flag is set on part documents.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new() { swDocumentTypes_e.swDocPART };
        public override bool IsIncludedInTier(SolidQueueTierE tier) {
            return tier >= SolidQueueTierE.Standard;
        }
        #endregion

        #region Functions
        public override void Execute(SwProcessingFile file, IReportLogger logger) {
            var setToolboxFlag = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_setToolboxFlagParamId).Value;

            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"{(setToolboxFlag ? "Setting" : "Removing")} toolbox flag"));
            
            // Sets the flag through the model extension of the open SolidWorks document.
            new SW.Model(file.ModelDoc).Extension.ToolboxPartType = setToolboxFlag ? swToolBoxPartType_e.swToolboxStandardPart : swToolBoxPartType_e.swNotAToolboxPart;
        }

        public override void Execute(DmProcessingFile file, IReportLogger logger) {
            var setToolboxFlag = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_setToolboxFlagParamId).Value;

            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"{(setToolboxFlag ? "Setting" : "Removing")} toolbox flag"));
            
            // Sets the same flag through the Document Manager document, which uses its own
            // enumeration values.
            new SwDocumentMgr.DMDocument(file.DMDocument).ToolboxPart = setToolboxFlag ? SwDocumentMgrInterop.SwDmToolboxPartType.swDmToolboxStandardPart : SwDocumentMgrInterop.SwDmToolboxPartType.swDmNotAToolboxPart;
        }
        #endregion
    }
}
