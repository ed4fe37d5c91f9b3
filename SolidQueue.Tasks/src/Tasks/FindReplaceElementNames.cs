/*
 * Renames sketches, reference planes and mates in a part or assembly by finding text in their
 * names and replacing it, either as plain text or as a regular expression. The constructor
 * registers the task's parameters, and Execute reads them back under the same IDs, bundles the
 * element toggles into a SelectedItems and hands everything to a new FindReplace. FindReplace
 * checks the inputs first and then walks the model. It renames the chosen element kinds in the
 * model itself and, for an assembly, recurses into each component's model. One change counter and
 * one set of visited file paths are shared by the whole walk, and an assembly is saved with its
 * referenced files once its components are done.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;


using PrivaLor.SolidWorks;

using SolidWorks.Interop.sldworks;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(
        "Find and Replace Element Names",
        "SolidQueue.Tasks.Icons.FindReplace-20x20.png",
        "Model",
        "Search for a portion of text within the names of elements and replace with some other text.",
        "")]
    public class FindReplaceElementNames : SolidQueueTask
    {
        #region Constants

        /// <summary>
        /// These keys are shared by the constructor, which registers each parameter under them, and
        /// Execute, which looks the parameters up again, so a key changed in only one of those
        /// places breaks the lookup.
        /// </summary>
        internal const string SEARCH_METHOD_ID = "searchMethod";

        internal const string CASE_SENSITIVE_ID = "caseSensitive";

        internal const string SEARCH_TEXT_ID = "searchText";

        internal const string REPLACE_TEXT_ID = "replaceText";

        internal const string TOP_LEVEL_ONLY = "topLevelOnly";

        internal const string SKETCH_SELECTED_ID = "sketchSelected";

        internal const string REFPLANE_SELECTED_ID = "refPlaneSelected";

        internal const string COMPONENT_SELECTED_ID = "componentSelected";

        internal const string MATE_SELECTED_ID = "mateSelected";

        #endregion

        /// <summary>
        /// The values are fixed at 0 and 1, and the Description attributes attach the labels
        /// "Normal" and "Regular expression".
        /// </summary>
        internal enum SearchMethodE : int
        {
            [Description("Normal")]
            Normal = 0,
            [Description("Regular expression")]
            Regex = 1,
        }

        #region Constructor

        /// <summary>
        /// Every toggle defaults to false and both texts default to null. A run with untouched
        /// defaults therefore fails ValidateInputs with both the "No elements selected" and "Search
        /// text is empty" errors.
        /// </summary>
        public FindReplaceElementNames()
            : base(null)
        {
            this.TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SearchMethodE>(SEARCH_METHOD_ID, "Search method", "Method used to search for the given text.", SearchMethodE.Normal, true));

            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(CASE_SENSITIVE_ID, "Match case", "If checked then the search text must match on case as well.", false));

            this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(SEARCH_TEXT_ID, "Search text", "Text to find within the names.", null, null));

            this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(REPLACE_TEXT_ID, "Replace text", "Text to replace the found text with.", null, null));

            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(TOP_LEVEL_ONLY, "Affect top-level only components in assemblies", "When processing assemblies, only top level components will be affected.", false));

            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(SKETCH_SELECTED_ID, "Sketches", "If checked then sketch names will be searched and replaced.", false));

            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(REFPLANE_SELECTED_ID, "Reference plane", "If checked then reference plane names will be searched and replaced.", false));

            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(COMPONENT_SELECTED_ID, "Components in assemblies", "If checked then component names will be searched and replaced.", false));

            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(MATE_SELECTED_ID, "Mates in assemblies", "If checked then mate names will be searched and replaced.", false));
        }

        #endregion

        #region Public methods

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var searchMethod = this.TaskParameters.GetParameter<SolidQueueEnumParameter<SearchMethodE>>(SEARCH_METHOD_ID).Value;
            var caseSensitive = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(CASE_SENSITIVE_ID).Value;
            var searchText = this.TaskParameters.GetParameter<SolidQueueStringParameter>(SEARCH_TEXT_ID).Value;
            var replaceText = this.TaskParameters.GetParameter<SolidQueueStringParameter>(REPLACE_TEXT_ID).Value;
            var topLevelOnly = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(TOP_LEVEL_ONLY).Value;
            var sketchSelected = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(SKETCH_SELECTED_ID).Value;
            var refPlaneSelected = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(REFPLANE_SELECTED_ID).Value;
            var componentSelected = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(COMPONENT_SELECTED_ID).Value;
            var mateSelected = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(MATE_SELECTED_ID).Value;

            var selected = new SelectedItems()
            {
                SketchSelected = sketchSelected,
                RefPlaneSelected = refPlaneSelected,
                ComponentSelected = componentSelected,
                MateSelected = mateSelected,
            };

            // A new FindReplace is built on each call, so the change count and the set of visited
            // paths start empty for every queued file.
            var findReplace = new FindReplace(searchMethod, caseSensitive, searchText, replaceText, topLevelOnly, selected);
            // Validation runs before the model is wrapped, so with bad inputs the file is left
            // untouched and only the logged errors remain.
            if (!findReplace.ValidateInputs(logger))
            {
                return;
            }

            var model = new Model(file.ModelDoc);
            findReplace.ProcessModel(model, logger);
        }

        /// <summary>
        /// A new list is built on each read, holding only parts and assemblies.
        /// </summary>
        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes
        {
            get
            {
                return new()
                {
                    SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART,
                    SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY,
                };
            }
        }

        /// <summary>
        /// Components are asked for in resolved mode, and ProcessModel still guards against a
        /// component whose Model comes back null.
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// Returns false for every tier passed in.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return false;
        }

        #endregion

        #region Find and replace

        /// <summary>
        /// Holds one run's settings and walks a model tree, renaming the selected element kinds.
        /// ValidateInputs is meant to be called before ProcessModel, because Replace uses
        /// SearchText with a null-forgiving operator.
        /// </summary>
        internal class FindReplace
        {
            private int _changes;

            /// <summary>
            /// File paths are compared ignoring case, so two paths that differ only in letter case
            /// count as the same model and are visited once.
            /// </summary>
            private readonly HashSet<string> _processedModels = new(StringComparer.OrdinalIgnoreCase);

            public FindReplace(SearchMethodE searchMethod, bool caseSensitive, string searchText, string replaceText, bool topLevelOnly, SelectedItems selected)
            {
                SearchMethod = searchMethod;
                CaseSensitive = caseSensitive;
                SearchText = searchText;
                ReplaceText = replaceText;
                TopLevelOnly = topLevelOnly;
                Selected = selected;
            }

            #region Properties

            public SearchMethodE SearchMethod { get; private set; }

            public bool CaseSensitive { get; private set; }

            public string? SearchText { get; private set; }

            public string? ReplaceText { get; private set; }

            public bool TopLevelOnly { get; private set; }

            public SelectedItems Selected { get; set; }

            #endregion

            #region Public methods

            /// <summary>
            /// Runs every check instead of stopping at the first failure, so the user sees all
            /// input errors in a single report.
            /// </summary>
            public bool ValidateInputs(IReportLogger logger)
            {
                var success = true;

                if (!this.Selected.IsAtLeastOneSelected)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No elements selected for rename"));
                    success = false;
                }

                if (string.IsNullOrEmpty(this.SearchText))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Search text is empty"));
                    success = false;
                }

                // This check applies only to plain text. In regex mode an identical replacement
                // can still change a name: pattern "a." with replacement "a." turns "ab" into
                // "a.".
                if (this.SearchMethod == SearchMethodE.Normal && this.SearchText == this.ReplaceText)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Search text is the same as replace text"));
                    success = false;
                }

                if (this.SearchMethod == SearchMethodE.Normal)
                {
                    return success;
                }

                // Matching against an empty input only forces the pattern to compile, and an
                // invalid pattern throws ArgumentException. A null pattern throws
                // ArgumentNullException, which derives from ArgumentException, so it is also
                // caught here and logged after "Search text is empty".
                try
                {
                    Regex.Match("", this.SearchText);
                }
                catch (ArgumentException)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Regex pattern is not valid"));
                    // Returns at once, because the result is false whatever the earlier checks
                    // found.
                    return false;
                }

                return success;
            }

            /// <summary>
            /// The model's own sketches, planes and mates are renamed before any component is
            /// visited. Because _changes keeps growing across the recursion, each logged total is a
            /// running count and not a per-file count.
            /// </summary>
            public void ProcessModel(Model? model, IReportLogger logger)
            {
                if (model == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Model is empty, the file is likely in lightweight mode"));
                    return;
                }

                // A part used more than once, or reached again through a subassembly, is renamed
                // once only.
                if (!this._processedModels.Add(model.FilePath))
                {
                    return;
                }

                this.ProcessSketches(model, logger);
                this.ProcessPlanes(model, logger);
                this.ProcessMates(model, logger);

                if (model.IsAssembly)
                {
                    // TopLevelOnly is passed through here and to every GetSpecificFeatures call,
                    // so the same toggle affects both which components are visited and which
                    // features are collected.
                    var components = model.AsAssembly().GetComponents(this.TopLevelOnly);
                    if (!components.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No components found in this file"));
                    }

                    foreach (var component in components)
                    {
                        this.ProcessModel(component.Model, logger);
                    }

                    // Only assemblies are saved in this method. The flags ask for a silent save
                    // that also writes the referenced files, which covers the component models
                    // renamed in the recursive calls above.
                    model.Save(out _, out _, SolidWorks.Interop.swconst.swSaveAsOptions_e.swSaveAsOptions_Silent | SolidWorks.Interop.swconst.swSaveAsOptions_e.swSaveAsOptions_SaveReferenced);
                    // Trace: the assembly renames 1 mate, giving a count of 1. Part A then renames
                    // 2 sketches and logs 3, part B renames nothing and logs 3 again, and finally
                    // the assembly logs 3.
                    this.EvaluateChanges(logger);
                }
                else
                {
                    this.EvaluateChanges(logger);
                }
            }

            #endregion

            #region Private methods

            /// <summary>
            /// A total of zero is reported as a warning, and any other total is logged as key
            /// information.
            /// </summary>
            private void EvaluateChanges(IReportLogger logger)
            {
                if (this._changes == 0)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No changes were made to the model."));
                    return;
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"{this._changes} occurrences were replaced in the model."));
            }

            /// <summary>
            /// Mates, planes and sketches follow the same pattern. When the toggle is on, each
            /// matching feature is renamed, then selected with true passed to Select, and a
            /// completion message is logged even when none were found.
            /// </summary>
            private void ProcessMates(Model model, IReportLogger logger)
            {
                if (this.Selected.MateSelected)
                {
                    var mates = model.FeatureManager.GetSpecificFeatures<Mate2, AssemblyMate>(this.TopLevelOnly, false, false);
                    foreach (var mate in mates)
                    {
                        this.Replace(mate.ModelFeature);
                        mate.ModelFeature.Select(true);
                    }

                    if (!mates.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "No mates found in this file"));
                    }

                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Find and replace complete for mates"));
                }
            }

            private void ProcessPlanes(Model model, IReportLogger logger)
            {
                if (this.Selected.RefPlaneSelected)
                {
                    var planes = model.FeatureManager.GetSpecificFeatures<RefPlane, ModelReferencePlane>(this.TopLevelOnly, false, false);
                    foreach (var plane in planes)
                    {
                        this.Replace(plane.ModelFeature);
                        plane.ModelFeature.Select(true);
                    }

                    if (!planes.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "No reference planes found in this file"));
                    }

                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Find and replace complete for reference planes"));
                }
            }

            private void ProcessSketches(Model model, IReportLogger logger)
            {
                if (this.Selected.SketchSelected)
                {
                    // Here the "none found" message is logged before the loop, whereas mates and
                    // planes log it after their loops; either order yields the same entries.
                    var sketches = model.FeatureManager.GetSpecificFeatures<Sketch, ModelSketch>(this.TopLevelOnly, false, false);
                    if (!sketches.Any())
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "No sketches found in this file"));
                    }

                    foreach (var sketch in sketches)
                    {
                        this.Replace(sketch.ModelFeature);
                        sketch.ModelFeature.Select(true);
                    }

                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Find and replace complete for sketches"));
                }
            }

            /// <summary>
            /// Example: in Normal mode, ignoring case, searching "sketch" and replacing with
            /// "Profile" turns "Sketch1" into "Profile1". Normal mode compares with the current
            /// culture. A null ReplaceText removes the matches, and regex mode maps it to an empty
            /// string first, because Regex.Replace does not accept null.
            /// </summary>
            private void Replace(ModelFeature feature)
            {
                var before = feature.Name;

                var replacement = this.SearchMethod switch
                {
                    SearchMethodE.Normal => feature.Name.Replace(this.SearchText!, this.ReplaceText, this.CaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase),
                    SearchMethodE.Regex => Regex.Replace(feature.Name, this.SearchText!, this.ReplaceText ?? string.Empty, this.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase),
                    _ => throw new Exception($"Enum {nameof(SearchMethodE)} has an unhandled member"),
                };

                feature.Name = replacement;

                // The name is read back after assignment, and one change is counted per renamed
                // feature, not per match: with search "A" and replace "B", "A_A" becomes "B_B" but
                // adds 1.
                this._changes += before == feature.Name ? 0 : 1;
            }

            /// <summary>
            /// Works like the feature overload, except that plain-text matching uses ordinal
            /// comparison instead of the current culture.
            /// </summary>
            private void Replace(AssemblyComponent component)
            {
                var before = component.Name;

                var replacement = this.SearchMethod switch
                {
                    SearchMethodE.Normal => component.Name.Replace(this.SearchText!, this.ReplaceText, this.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase),
                    SearchMethodE.Regex => Regex.Replace(component.Name, this.SearchText!, this.ReplaceText ?? string.Empty, this.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase),
                    _ => throw new Exception($"Enum {nameof(SearchMethodE)} has an unhandled member"),
                };

                component.Name = replacement;

                this._changes += before == component.Name ? 0 : 1;
            }

            #endregion
        }

        #endregion
    }
}
