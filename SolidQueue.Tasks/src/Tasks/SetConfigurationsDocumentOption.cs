/*
 * Sets one document-level toggle preference on a part or assembly and checks it by reading it
 * back. The constructor registers a combo box sourced from DocumentToggleOptionE and a boolean for
 * the value. Execute reads both parameters and stops on None, or when the SolidWorks year is below
 * 2020 and the display-data option is chosen. Otherwise it casts the enum value straight to
 * swUserPreferenceToggle_e for both SetUserPreferenceToggle and GetUserPreferenceToggle.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PrivaLor.SolidWorks;
using SwConst = SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Set Configurations Document Option",
                    "SolidQueue.Tasks.Icons.Options-20x20.png",
                    "Configuration", 
                    "Sets the specified configurations document option")]

    public class SetConfigurationsDocumentOption : SolidQueueTask
    {
        /// <summary>
        /// Both IDs are looked up by string in Execute. The value ID is the option ID followed by
        /// '.Value'.
        /// </summary>
        internal const string TOGGLE_OPTION_PARAM_ID_ID = "DocumentToggleOption";
        internal const string TOGGLE_OPTION_VALUE_PARAM_ID_ID = "DocumentToggleOption.Value";

        public SetConfigurationsDocumentOption() : base(null)
        {
            // Starts on None, so a newly added task only logs a warning until an option is chosen.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<DocumentToggleOptionE>(TOGGLE_OPTION_PARAM_ID_ID,
                                                                                                    "Document Option",
                                                                                                    "The document option to set",
                                                                                                    ComboBoxSourceData<DocumentToggleOptionE>.GetEnumSource(),
                                                                                                    DocumentToggleOptionE.None));

            // Defaults to true, so the chosen option is switched on unless this box is cleared.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(TOGGLE_OPTION_VALUE_PARAM_ID_ID,
                                                                            "Value to set",
                                                                            "The toggle option value to set (on or off)",
                                                                            true));
        }

        /// <summary>
        /// The member values are not ordinals. Execute casts each value directly to
        /// swUserPreferenceToggle_e, so a new member needs the numeric value of the matching member
        /// of that enum. None is 0 and is rejected before any cast.
        /// </summary>
        internal enum DocumentToggleOptionE
        {
            [Description("Please select an option")]
            None = 0,
            [Description("Add Rebuild on Save mark to new configurations")]
            RebuildSaveNewConfig = 569,
            [Description("Add Display Data mark to new configurations")]
            DisplayDataMarkNewConfig = 749
        }

        public override List<SwConst.swDocumentTypes_e> SupportedDocumentTypes => new List<SwConst.swDocumentTypes_e>
        {
            SwConst.swDocumentTypes_e.swDocPART,
            SwConst.swDocumentTypes_e.swDocASSEMBLY
        };

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Both values are read before any check, but neither is used when the option is None.
            var toggleOption = TaskParameters.GetSingleParameter(TOGGLE_OPTION_PARAM_ID_ID).GetValue<DocumentToggleOptionE>();
            var toggleOptionValue = TaskParameters.GetSingleParameter(TOGGLE_OPTION_VALUE_PARAM_ID_ID).GetValue<bool>();

            // None means no option was picked, so the task warns and leaves the document
            // unchanged.
            if (toggleOption == DocumentToggleOptionE.None)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No document option selected"));
                return;
            }

            var solidWorksApp = new SolidWorksApplication(file.Sldworks);
            // The Description text is what appears in every log message below.
            var toggleOptionDesc = toggleOption.GetEnumDescription();
            var solidWorksYear = solidWorksApp.GetSolidWorksVersion().Year;
            // Only the display-data option is restricted by version. Year 2019 with that option
            // stops here, year 2019 with the rebuild option continues, and 2020 or later allows
            // both.
            if (solidWorksYear < 2020 && toggleOption == DocumentToggleOptionE.DisplayDataMarkNewConfig)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The option '{toggleOptionDesc}' is not available prior to SolidWorks 2020 and therefore cannot be set"));
                return;
            }

            var model = new Model(file.ModelDoc);
            // swDetailingNoOptionSpecified is passed to both the set and the get, so the read
            // targets the same preference that was written.
            model.Extension.SetUserPreferenceToggle((SwConst.swUserPreferenceToggle_e)toggleOption, toggleOptionValue, SwConst.swUserPreferenceOption_e.swDetailingNoOptionSpecified);
            // The read-back catches a set that did not take effect. A mismatch is logged as a
            // warning and does not throw.
            if (model.Extension.GetUserPreferenceToggle((SwConst.swUserPreferenceToggle_e)toggleOption, SwConst.swUserPreferenceOption_e.swDetailingNoOptionSpecified) == toggleOptionValue)
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully set document option '{toggleOptionDesc}' to '{toggleOptionValue}'"));
            else
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to set document option '{toggleOptionDesc}' to '{toggleOptionValue}'"));
        }
        /// <summary>
        /// Available for Professional and for any tier ordered above it in SolidQueueTierE.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;
    }
}
