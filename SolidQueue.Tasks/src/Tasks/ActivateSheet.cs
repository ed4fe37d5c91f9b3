/*
 * Activates one sheet of a drawing when the queue runs this task. The constructor registers three
 * parameters (an activation method, a sheet name and a 1-based sheet number) and shows only the
 * one that fits the method. Execute turns the chosen method into a sheet name, using the last
 * sheet for a number past the end. It then asks the drawing to activate that name and logs whether
 * it worked. An unrecognised method logs a warning and returns without activating anything.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Drawing task that activates a sheet either by name or by its 1-based position in the sheet
    /// list.
    /// </summary>
    [SolidQueueTask("Activate Sheet", 
        "SolidQueue.Tasks.Icons.ActivateSheet-20x20.png", "Drawing",
        "Activates a specified sheet based on name or sheet number",
        "")]
    public class ActivateSheet : SolidQueueTask
    {
        /// <summary>
        /// Each key is used once to register its parameter and again to look it up. A key changed
        /// in only one place breaks the lookup.
        /// </summary>
        internal const string SHEET_ACTIVATION_METHOD_PARAM_ID = "SheetActivationMethod";
        internal const string SHEET_NAME_PARAM_ID = "SheetName";
        internal const string SHEET_NUMBER_PARAM_ID = "SheetNumber";
        
        public ActivateSheet() : base(null)
        {
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SheetActivationMethodE>(
                SHEET_ACTIVATION_METHOD_PARAM_ID,
                "Sheet Activation Method",
                "The method in which to activate the sheet",
                SheetActivationMethodE.Name));
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(
                SHEET_NAME_PARAM_ID, 
                "Sheet Name", 
                "The name of the sheet to activate"));
            // There is no real upper bound here, so any value from 1 up is accepted. Execute
            // handles a number past the end.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<int>(
                SHEET_NUMBER_PARAM_ID, 
                "Sheet Number", 
                "The number of the sheet to activate (from 1 - number of sheets). If set to be greater than the number of sheets, then the last sheet will be activated", 
                1, int.MaxValue, 1, 1));
            
            // These lookups come after registration. Both UpdateVisibility and the change handler
            // below capture them.
            var sheetNameParam = TaskParameters.GetSingleParameter(SHEET_NAME_PARAM_ID);
            var sheetActivationMethod = TaskParameters.GetParameter<SolidQueueEnumParameter<SheetActivationMethodE>>(SHEET_ACTIVATION_METHOD_PARAM_ID);
            var sheetNumberParam = TaskParameters.GetSingleParameter(SHEET_NUMBER_PARAM_ID);
            // Only the parameter that matches the chosen method is shown. This runs once at
            // construction and again whenever the method value changes.
            void UpdateVisibility()
            {
                sheetNameParam.Visible = sheetActivationMethod.Value == SheetActivationMethodE.Name;
                sheetNumberParam.Visible = sheetActivationMethod.Value == SheetActivationMethodE.Number;
            }

            // The handler reacts only to changes of Value. Other property notifications from this
            // parameter are ignored.
            sheetActivationMethod.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueEnumParameter<SheetActivationMethodE>.Value))
                {
                    UpdateVisibility();
                }
            };

            UpdateVisibility();
        }

        /// <summary>
        /// Only drawings are supported. The capacity of one matches the single entry.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new(1) { swDocumentTypes_e.swDocDRAWING };

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Only the parameter for the chosen method is read, so a stale value in the hidden one
            // has no effect.
            var sheetActivationMethod = TaskParameters.GetSingleParameter(SHEET_ACTIVATION_METHOD_PARAM_ID)
                .GetValue<SheetActivationMethodE>();
            var drawing = new Model(file.ModelDoc).AsDrawing();
            
            string sheetName;
            switch (sheetActivationMethod)
            {
                case SheetActivationMethodE.Name:
                    sheetName = TaskParameters.GetSingleParameter(SHEET_NAME_PARAM_ID).GetValue<string>();
                    break;
                case SheetActivationMethodE.Number:
                    int sheetNumber = TaskParameters.GetSingleParameter(SHEET_NUMBER_PARAM_ID).GetValue<int>();

                    // A number picks from this list's order. With sheets A, B, C, number 2 gives B
                    // and number 5 gives C.
                    var sheets = drawing.GetSheetNames();
                    // A number past the end falls back to the last sheet instead of failing. The
                    // parameter's minimum of 1 keeps the index below from going negative.
                    if (sheets.Count < sheetNumber)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Sheet number was greater than the number of sheets, activating the last sheet"));
                        sheetName = sheets.Last();
                    }
                    else
                    {
                        // Sheet numbers start at 1, so sheet 3 reads index 2 of the name list.
                        sheetName = sheets[sheetNumber - 1];
                    }
                    
                    break;
                default:
                    // Reached only if the stored value is neither Name nor Number. No activation
                    // is attempted in that case.
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning,"The selected sheet type was not recognised"));
                    return;
            }

            // The name method passes the entered text straight through. A blank or unknown name is
            // only caught here, when activation fails.
            if (drawing.ActivateSheet(sheetName))
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Successfully activated sheet '" + sheetName + "'"));
            else
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning,"Failed to activate sheet '" + sheetName + "'"));
        }

        /// <summary>
        /// The task is included in the Standard tier and in every tier that compares above it.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }

        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;
        
        internal enum SheetActivationMethodE
        {
            [Description("Sheet Name")] Name,
            [Description("Sheet Number")] Number
        }
    }
}
