/*
 * Renames the sheets of a drawing in one of three modes chosen by an enum parameter: one named
 * sheet, find-and-replace across sheet names, or adding a prefix and suffix to every name. The
 * constructor registers the mode and six text parameters, then switches their visibility so only
 * the pair for the chosen mode shows. Execute dispatches on the mode to a helper that reads its
 * own pair of parameters. Every rename goes through ChangeSheetName, which assigns the name and
 * reads it back to choose between a success and an error entry. Missing input is logged and the
 * helper returns without throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SolidWorks.Interop.swconst;
using PrivaLor.SolidWorks;
using System.Linq;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Rename Sheet(s)",
        "SolidQueue.Tasks.Icons.RenameDrawingSheets-20x20.png",
        "Drawing",
        "Renames drawing sheets.")]
    public class RenameDrawingSheets : SolidQueueTask
    {
        #region Parameters
        /// <summary>
        /// These strings are the keys used both when registering each parameter and when fetching
        /// it in the helpers, so every parameter is reached through its constant.
        /// </summary>
        internal const string RENAME_TYPE_OPTION_ID = "RenamdTypeOption";
        internal const string SHEET_ORIGINAL_NAME_ID = "SheetOriginalName";
        internal const string SHEET_NEW_NAME_ID = "SheetNewName";
        internal const string FIND_TEXT_ID = "FindText";
        internal const string REPLACE_TEXT_ID = "ReplaceText";
        internal const string PREFIX_TEXT_ID = "PrefixText";
        internal const string SUFFIX_TEXT_ID = "SuffixText";
        #endregion Parameters

        public RenameDrawingSheets()
        {
            #region Parameters
            var renameTypeParameterCategory = "Rename Type";
            // Defaulting to SpecifiedSheet makes the original and new name pair the active inputs
            // until another mode is picked.
            SolidQueueEnumParameter<RenameTypeE> renameTypeOptionParam = new SolidQueueEnumParameter<RenameTypeE>(RENAME_TYPE_OPTION_ID, "Rename Type", "The type of the rename operation.", defaultValue: RenameTypeE.SpecifiedSheet) { Category = renameTypeParameterCategory };
            TaskParameters.RegisterParameter(renameTypeOptionParam);

            var renameParametersCategory = "Rename Parameters";
            SolidQueueStringParameter sheetOriginalNameParam = new SolidQueueStringParameter(SHEET_ORIGINAL_NAME_ID, "Original Name", "The original name of the sheet to rename") { Category = renameParametersCategory };
            TaskParameters.RegisterParameter(sheetOriginalNameParam);
            SolidQueueStringParameter sheetNewNameParam = new SolidQueueStringParameter(SHEET_NEW_NAME_ID, "New Name", "The new name for the specified sheet") { Category = renameParametersCategory };
            TaskParameters.RegisterParameter(sheetNewNameParam);
            SolidQueueStringParameter findTextParam = new SolidQueueStringParameter(FIND_TEXT_ID, "Name to Find", "The sheet name to find") { Category = renameParametersCategory };
            TaskParameters.RegisterParameter(findTextParam);
            SolidQueueStringParameter replaceTextParam = new SolidQueueStringParameter(REPLACE_TEXT_ID, "Replacement Name", "The sheet name to replace") { Category = renameParametersCategory };
            TaskParameters.RegisterParameter(replaceTextParam);
            SolidQueueStringParameter prefixTextParam = new SolidQueueStringParameter(PREFIX_TEXT_ID, "Prefix", "The text to prepend the sheet names with", "Prefix-") { Category = renameParametersCategory };
            TaskParameters.RegisterParameter(prefixTextParam);
            SolidQueueStringParameter suffixTextParam = new SolidQueueStringParameter(SUFFIX_TEXT_ID, "Suffix", "The text to append to the sheet names", "-Suffix") { Category = renameParametersCategory };
            TaskParameters.RegisterParameter(suffixTextParam);

            // Each mode shows exactly two of the six text parameters and hides the other four; for
            // example, FindReplace shows only Name to Find and Replacement Name.
            void UpdateVisibleState()
            {
                sheetOriginalNameParam.Visible = renameTypeOptionParam.Value == RenameTypeE.SpecifiedSheet;
                sheetNewNameParam.Visible = renameTypeOptionParam.Value == RenameTypeE.SpecifiedSheet;
                findTextParam.Visible = renameTypeOptionParam.Value == RenameTypeE.FindReplace;
                replaceTextParam.Visible = renameTypeOptionParam.Value == RenameTypeE.FindReplace;
                prefixTextParam.Visible = renameTypeOptionParam.Value == RenameTypeE.AddPrefixOrSuffix;
                suffixTextParam.Visible = renameTypeOptionParam.Value == RenameTypeE.AddPrefixOrSuffix;
            }

            // Only a change to the Value property refreshes visibility; other property
            // notifications from this parameter are ignored.
            renameTypeOptionParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(renameTypeOptionParam.Value))
                {
                    UpdateVisibleState();
                }
            };

            #endregion Parameters
        }

        /// <summary>
        /// A new list is built on each access, so editing the returned list does not change what
        /// the task reports next time.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocDRAWING };

        public override bool SupportsSolidTask => true;

        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var model = new Model(file.ModelDoc);
            
            var drawing = model.AsDrawing();

            // The mode is read when the task runs, not captured in the constructor, so it reflects
            // the value set at that time.
            switch (TaskParameters.GetParameter<SolidQueueEnumParameter<RenameTypeE>>(RENAME_TYPE_OPTION_ID).Value)
            {
                case RenameTypeE.SpecifiedSheet:
                    RenameSpecifiedSheet(drawing, logger);
                    break;
                case RenameTypeE.FindReplace:
                    FindReplaceTextInSheetNames(drawing, logger);
                    break;
                case RenameTypeE.AddPrefixOrSuffix:
                    AddTextToSheetNames(drawing, logger);
                    break;
                default:
                    // Reached only for a value outside the three declared members, such as an
                    // integer cast to RenameTypeE.
                    throw new ArgumentOutOfRangeException("renameType");
            }
        }

        private void AddTextToSheetNames(Drawing drawing, IReportLogger logger)
        {
            var prefixText = TaskParameters.GetParameter<SolidQueueStringParameter>(PREFIX_TEXT_ID).Value;
            var suffixText = TaskParameters.GetParameter<SolidQueueStringParameter>(SUFFIX_TEXT_ID).Value;

            // A whitespace-only prefix or suffix counts as absent; e.g. prefix "Prefix-", suffix "
            // " and sheet "Sheet1" give "Prefix-Sheet1".
            var hasPrefix = !string.IsNullOrWhiteSpace(prefixText);
            var hasSuffix = !string.IsNullOrWhiteSpace(suffixText);

            // No filter is applied here, so every sheet is renamed; when both texts are blank,
            // each sheet is assigned its current name and the rename is logged as a success.
            foreach (var sheet in drawing.GetSheets())
            {
                var newName = (hasPrefix ? prefixText : "") + sheet.Name + (hasSuffix ? suffixText : "");
                ChangeSheetName(sheet, newName, logger);
            }
        }

        private void FindReplaceTextInSheetNames(Drawing drawing, IReportLogger logger)
        {
            var textToFind = TaskParameters.GetParameter<SolidQueueStringParameter>(FIND_TEXT_ID).Value;
            var replaceText = TaskParameters.GetParameter<SolidQueueStringParameter>(REPLACE_TEXT_ID).Value;

            if (string.IsNullOrWhiteSpace(textToFind))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Text to find was not specified"));
                return;
            }

            // Matching ignores case. ToList fixes the set of matching sheets before any rename, so
            // the loop and the later empty check see the same sheets.
            var sheetsThatMatch = drawing.GetSheets().Where(sheet => sheet.Name.Contains(textToFind, StringComparison.OrdinalIgnoreCase))
                .ToList();

            foreach (var sheet in sheetsThatMatch)
            {
                // Replaces every occurrence regardless of case; e.g. finding "sht" with
                // replacement "Page" turns "SHT1-sht2" into "Page1-Page2". An empty replacement
                // removes the matched text.
                var newName = sheet.Name.Replace(textToFind, replaceText, StringComparison.OrdinalIgnoreCase);
                ChangeSheetName(sheet, newName, logger);
            }

            // Logged only after the loop, when no sheet name contained the text; this is a
            // warning, while missing find text above is an error.
            if (!sheetsThatMatch.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"No sheets found that contained '{textToFind}'"));
                return;
            }
        }

        private void RenameSpecifiedSheet(Drawing drawing, IReportLogger logger)
        {
            string originalSheetName = TaskParameters.GetParameter<SolidQueueStringParameter>(SHEET_ORIGINAL_NAME_ID).Value;
            var newSheetName = TaskParameters.GetParameter<SolidQueueStringParameter>(SHEET_NEW_NAME_ID).Value;

            if (string.IsNullOrWhiteSpace(originalSheetName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Original sheet name is not specified"));
                return;
            }

            if (string.IsNullOrWhiteSpace(newSheetName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"New sheet name is not specified"));
                return;
            }

            // The lookup ignores case and takes the first sheet whose name matches.
            var sheetToRename = drawing.GetSheets().Where(sheet => sheet.Name.Equals(originalSheetName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (sheetToRename == null)
            {
                // A sheet that is not found gives a warning, whereas blank input above gives an
                // error.
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"No sheet with the name '{originalSheetName}' exists in the drawing document"));
                return;
            }

            ChangeSheetName(sheetToRename, newSheetName, logger);
        }

        /// <summary>
        /// Success is judged by reading Name back after assigning it. If the setter leaves the name
        /// unchanged or alters it, the error entry is logged. The comparison is case-sensitive, so
        /// a read-back that differs only in case also counts as a failure.
        /// </summary>
        private void ChangeSheetName(PrivaLor.SolidWorks.DrawingSheet sheet, string newName, IReportLogger logger)
        {
            // Captured before assignment so both log messages can show the old name.
            var originalName = sheet.Name;
            sheet.Name = newName;
            if (sheet.Name == newName)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Sheet '{originalName}' was successfully renamed to '{newName}'"));
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to rename sheet '{originalName}' to '{newName}'"));
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Available to Professional and every tier ordered above it.
            return tier >= SolidQueueTierE.Professional;
        }

        public enum RenameTypeE
        {
            /// <summary>
            /// Each Description attribute holds a readable label for its mode, separate from the
            /// member name.
            /// </summary>
            [Description("Specified Sheet")] SpecifiedSheet,
            [Description("Find and Replace")] FindReplace,
            [Description("Add Prefix or Suffix")] AddPrefixOrSuffix,
        }
    }
}
