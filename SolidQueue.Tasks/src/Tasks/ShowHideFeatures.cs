/*
 * Shows or hides sketches, reference geometry, bodies and annotations in a SOLIDWORKS model,
 * choosing them by name, by type or both. The constructor registers the settings,
 * RegisterParameterEvents enables or disables the dependent ones, and Execute reads them, rejects
 * incomplete combinations and passes them to a ShowHideHandler. The handler loads the model's
 * features once, narrowed by name when that filter is on. Each Handle step then narrows that
 * shared list to its own group of types, selects the matches, blanks or unblanks them and adds to
 * one running count. Annotations are gathered separately: from each view in a drawing, or from the
 * model's annotation chain otherwise.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

[SolidQueueTask(
  "Show / Hide Features",
  "SolidQueue.Tasks.Icons.ShowHide-20x20.png",
  "Visual",
  "Show or hide selected features in the SOLIDWORKS feature tree for the active configuration.")]
public partial class ShowHideFeatures : SolidQueueTask
{
  internal enum ShowHideE
  {
    Show,
    Hide
  }

  /// <summary>
  /// Kinds offered by the type filter. FeatureTypeNames lists the SOLIDWORKS feature type strings
  /// grouped under each kind, and Description supplies a spaced label for multi-word members.
  /// Annotations, SolidBodies and SurfaceBodies carry no type names; HandleAnnotations and
  /// GetBodies check them only by membership in the selected list, never against a feature's type.
  /// </summary>
  internal enum ShowHideFeatureOptionsE
  {
    [Description("Reference Axis")]
    [FeatureTypeNames("RefAxis")]
    ReferenceAxis,
    [Description("Reference Plane")]
    [FeatureTypeNames("LiveSection", "GroundPlane", "RefPlane")]
    ReferencePlane,
    [FeatureTypeNames("3DProfileFeature", "ProfileFeature")]
    Sketch,
    [Description("Reference Curve")]    
    [FeatureTypeNames("3DSplineCurve", "CompositeCurve", "ImportedCurve", "RefCurve")]
    ReferenceCurve,
    [Description("Split Line")]    
    [FeatureTypeNames("PLine")]
    SplitLine,
    [Description("Reference Point")]    
    [FeatureTypeNames("RefPoint")]
    ReferencePoint,
    Annotations,
    [Description("Solid Bodies")]    
    SolidBodies,
    [Description("Surface Bodies")]    
    SurfaceBodies
  }

  /// <summary>
  /// Kinds handled together by HandleSketches; all of them go through the sketch blank/unblank
  /// calls, so a reference curve, split line or point is shown or hidden the same way as a sketch.
  /// </summary>
  private static readonly ShowHideFeatureOptionsE[] _sketchTypes =
  [
    ShowHideFeatureOptionsE.Sketch, 
    ShowHideFeatureOptionsE.ReferenceCurve,
    ShowHideFeatureOptionsE.SplitLine,        
    ShowHideFeatureOptionsE.ReferencePoint,       
  ];

  /// <summary>
  /// Kinds handled by HandleReferenceGeom through the reference-geometry blank/unblank calls.
  /// </summary>
  private static readonly ShowHideFeatureOptionsE[] _refGeomTypes =
  [
    ShowHideFeatureOptionsE.ReferenceAxis, 
    ShowHideFeatureOptionsE.ReferencePlane
  ];

  /// <summary>
  /// A one-element array, so HandleAnnotations can use the same Any(FeatureTypes.Contains) test as
  /// the other groups.
  /// </summary>
  private static readonly ShowHideFeatureOptionsE[] _annotations =
  [
    ShowHideFeatureOptionsE.Annotations
  ];

  private static readonly ShowHideFeatureOptionsE[] _bodyTypes =
  [
    ShowHideFeatureOptionsE.SolidBodies,
    ShowHideFeatureOptionsE.SurfaceBodies
  ];

  /// <summary>
  /// Each constant is the single key shared by registration in the constructor and lookups in
  /// RegisterParameterEvents and Execute, so the values must stay distinct.
  /// </summary>
  internal const string FILTER_ON_NAME_PARAM_ID = "FilterByName";
  internal const string SEARCH_CONDITION_PARAM_ID = "SearchCondition";
  internal const string FEATURE_NAME = "FeatureName";
  internal const string FEATURE_NAME_MULTI_PARAM_ID = "FeatureName.Multi";
  internal const string FEATURE_TYPE_MULTI_PARAM_ID = "FeatureType.Multi";
  internal const string FEATURE_TYPE_FILTER_PARAM_ID = "FeatureType.Filter";
  internal const string FEATURE_TYPE_FILTER_TYPES_PARAM_ID = "FeatureType.Types";
  internal const string SHOW_HIDE = "ShowHide";
  internal const string TOP_LEVEL_ONLY = "TopLevelOnly";

  /// <summary>
  /// Makes four registrations: a name group (on/off switch, text, search condition), a type group
  /// (on/off switch, multi-select of ShowHideFeatureOptionsE) and two plain booleans. Defaults are
  /// name filter on with IsEqual, type filter off, hide rather than show, and all features rather
  /// than top-level only.
  /// </summary>
  public ShowHideFeatures() : base(null)
  {
    SolidQueueBooleanParameter filterByNameParam = new(
      FILTER_ON_NAME_PARAM_ID, "Filter feature name", "Enables the matching of the feature by name", true);
    SolidQueueStringParameter featureNameParam = new(
      FEATURE_NAME, "Feature name", "The name of the feature", null);
    SolidQueueEnumParameter<SearchConditionE> searchTypeParam = new(
      SEARCH_CONDITION_PARAM_ID, "Search condition", "The search method to utilise to identify features to affect (all case insensitive)", SearchConditionE.IsEqual, true);

    TaskParameters.RegisterParameter(new SolidQueueMultiParameter(
      FEATURE_NAME_MULTI_PARAM_ID, "Feature name search", "Options to match a feature by it's name",
      [
        new SolidQueueMultiParameterItem(filterByNameParam, "Auto"),
        new SolidQueueMultiParameterItem(featureNameParam, "*"),
        new SolidQueueMultiParameterItem(searchTypeParam, "Auto")
      ]));
    
    SolidQueueBooleanParameter featureTypeFilterParam = new(
      FEATURE_TYPE_FILTER_PARAM_ID, "Filter feature type", "Enables the feature type(s) filter to limit the type(s) of features that will be affected", false);    
    // Defaults to no selection; Execute turns a null value into an empty list, which then fails
    // the type-filter check.
    SolidQueueMultiSelectEnumParameter<ShowHideFeatureOptionsE> featureTypeParam = new(
      FEATURE_TYPE_FILTER_TYPES_PARAM_ID, "Feature type(s) filter", "The type(s) of features to affect (please note this is not an exhaustive list)", null, "Please select feature type(s)", true);
    
    TaskParameters.RegisterParameter(new SolidQueueMultiParameter(
      FEATURE_TYPE_MULTI_PARAM_ID, "Feature type(s)", "Provides the ability to only affect specific types of features",
      [
        new SolidQueueMultiParameterItem(featureTypeFilterParam, "Auto"),
        new SolidQueueMultiParameterItem(featureTypeParam, "*")
      ]));
    
    TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
      SHOW_HIDE, "Show Feature", "If checked will show the feature, otherwise the feature will be hidden", false));
    TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
      TOP_LEVEL_ONLY, "Top-Level Only", "If checked will affect top-level features only", false));
  }

  public override List<swDocumentTypes_e> SupportedDocumentTypes =>
    [swDocumentTypes_e.swDocASSEMBLY, swDocumentTypes_e.swDocPART, swDocumentTypes_e.swDocDRAWING];

  public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

  /// <summary>
  /// Keeps each dependent setting's Enabled flag in step with its switch: the type list follows the
  /// type-filter switch, while the name text and search condition follow the name switch.
  /// </summary>
  protected override void RegisterParameterEvents()
  {
    /* FEATURE TYPE EVENTS*/
    SolidQueueBooleanParameter featureTypeFilterParam =
      TaskParameters.GetParameter<SolidQueueBooleanParameter>(FEATURE_TYPE_FILTER_PARAM_ID);
    ISolidQueueParameter featureTypeParam =
      TaskParameters.GetSingleParameter(FEATURE_TYPE_FILTER_TYPES_PARAM_ID);
    void EnableTypeParam()
    {
      featureTypeParam.Enabled = featureTypeFilterParam.Value;        
    }
    featureTypeFilterParam.ValueChanged += (_, _) => EnableTypeParam();
    // Run once directly so the starting state matches the default switch values (type list
    // disabled, name fields enabled) before any change event fires.
    EnableTypeParam();
    
    /* FEATURE NAME EVENTS */
    SolidQueueBooleanParameter filterByNameParam =
      TaskParameters.GetParameter<SolidQueueBooleanParameter>(FILTER_ON_NAME_PARAM_ID);
    ISolidQueueParameter featureNameParam =
      TaskParameters.GetSingleParameter(FEATURE_NAME);
    ISolidQueueParameter searchTypeParam =
      TaskParameters.GetSingleParameter(SEARCH_CONDITION_PARAM_ID);

    void Enable()
    {
      featureNameParam.Enabled = filterByNameParam.Value;
      searchTypeParam.Enabled = filterByNameParam.Value;
    }
    filterByNameParam.ValueChanged += (_, _) => Enable();
    Enable();
  }

  public override void Execute(SwProcessingFile file, IReportLogger logger)
  {
    bool filterOnName = TaskParameters.GetParameter<SolidQueueBooleanParameter>(FILTER_ON_NAME_PARAM_ID).Value;
    string featureName = TaskParameters.GetParameter<SolidQueueStringParameter>(FEATURE_NAME).Value;
    SearchConditionE searchCondition = TaskParameters.GetParameter<SolidQueueEnumParameter<SearchConditionE>>(SEARCH_CONDITION_PARAM_ID).Value;
    
    bool featureTypeFilter =
      TaskParameters.GetParameter<SolidQueueBooleanParameter>(FEATURE_TYPE_FILTER_PARAM_ID).Value;
    // ?? [] turns a null selection into an empty list, so the Count check below covers both cases.
    List<ShowHideFeatureOptionsE> featureTypes =
      TaskParameters.GetParameter<SolidQueueMultiSelectEnumParameter<ShowHideFeatureOptionsE>>(
        FEATURE_TYPE_FILTER_TYPES_PARAM_ID).Value?.ToList() ?? [];

    bool showToggle = TaskParameters.GetParameter<SolidQueueBooleanParameter>(SHOW_HIDE).Value;
    
    bool topLevelOnly = TaskParameters.GetParameter<SolidQueueBooleanParameter>(TOP_LEVEL_ONLY).Value;

    // Three guards, checked in order, each log an error and end the run before the model is
    // touched: both filters off, a blank or whitespace-only name with the name filter on, and the
    // type filter on with no type selected.
    if (!filterOnName && !featureTypeFilter)
    {
      logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Invalid filtering selections - you must filter by feature name, type or both"));
      return;
    }

    if (filterOnName && string.IsNullOrWhiteSpace(featureName))
    {
      logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Feature name was not specified"));
      return;
    }
    
    if (featureTypeFilter && featureTypes.Count == 0)
    {
      logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Feature type filter is on, but no feature types have been selected"));
      return;
    }

    
    // Every setting is a required init property, so the handler can't be built with one left
    // unset.
    ShowHideHandler showHideHandler = new(new Model(file.ModelDoc))
    {
      FeatureTypeFilter = featureTypeFilter,
      FeatureTypes = featureTypes,
      FilterByName = filterOnName,
      Logger = logger,
      SearchCondition = searchCondition,
      SearchName = featureName,
      ShowToggle = showToggle,
      TopLevelOnly = topLevelOnly
    };
    // Order matters only for the running count: each step adds to FeaturesAffectedCount, and the
    // warning below fires only when all four steps together changed nothing. HandleBodies (in
    // ShowHideFeatures.2.cs) takes the part's bodies by type and filters them by body name.
    showHideHandler
      .HandleSketches()
      .HandleReferenceGeom()
      .HandleBodies()
      .HandleAnnotations();
    
    if (showHideHandler.FeaturesAffectedCount == 0)
    {
      // Example: with the name filter on for "Plane1" and the type filter on, the message reads
      // "No feature(s) found named 'Plane1' that matched the selected feature types"; with a
      // filter off, its clause is omitted.
      logger.Log(new ReportEntry(
        ReportEntryTypeE.Warning, $"No feature(s) found{(filterOnName ? $" named '{featureName}'" : "")}{(featureTypeFilter ? $" that matched the selected feature types" : "")}"));      
      return;
    }
    
    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Total features affected: {showHideHandler.FeaturesAffectedCount}"));
  }

  public override bool IsIncludedInTier(SolidQueueTierE tier)
  {
    // Relies on the enum's declared order: Professional and every tier declared after it include
    // this task.
    return tier >= SolidQueueTierE.Professional;
  }

  private partial class ShowHideHandler
  {
    /// <summary>
    /// Holds the result of LoadModelFeatures; it is null until ModelFeatures is first read.
    /// </summary>
    private ReadOnlyCollection<ModelFeature>? _modelFeatures;
    private readonly Model _model;
    
    public required IReportLogger Logger { private get; init; }
    
    public required bool ShowToggle { private get; init; }
    public required bool TopLevelOnly { private get; init; }
    public required bool FeatureTypeFilter { private get; init; }
    public required bool FilterByName { private get; init; }
    public required List<ShowHideFeatureOptionsE> FeatureTypes { private get; init; }
    public required SearchConditionE SearchCondition { private get; init; }
    public required string SearchName { private get; init; }
    /// <summary>
    /// Running total that each Handle step adds to; Execute reads it after all steps have run.
    /// </summary>
    public int FeaturesAffectedCount { get; private set; }

    /// <summary>
    /// Loads on first access and afterwards returns the same collection, so HandleSketches and
    /// HandleReferenceGeom both work from one snapshot taken with the same TopLevelOnly and name
    /// settings.
    /// </summary>
    private ReadOnlyCollection<ModelFeature> ModelFeatures => _modelFeatures ??= LoadModelFeatures();

    public ShowHideHandler(Model model)
    {
      _model = model;
    }

    private ReadOnlyCollection<ModelFeature> LoadModelFeatures()
    {
      // The name filter is applied here, once, before any type filtering; type filtering happens
      // per group in FeaturesByTypesSelected.
      List<ModelFeature> allFeatures = _model.FeatureManager.GetAllFeatures(TopLevelOnly);

      if (FilterByName)
      {
        return
          new ReadOnlyCollection<ModelFeature>(SearchCondition.FilterBasedOnSearchString(SearchName, allFeatures,
            f => f.Name).ToList());
      }

      return
        new ReadOnlyCollection<ModelFeature>(allFeatures);
    }

    public ShowHideHandler HandleSketches()
    {
      // The cached collection is read-only; ToList gives the List that FeaturesByTypesSelected
      // takes.
      List<ModelFeature> featuresToAffect = ModelFeatures.ToList();
      // With the type filter on, the step is skipped when no sketch type is selected; with it
      // off, every sketch type counts as selected.
      if (FeatureTypeFilter && !_sketchTypes.Any(FeatureTypes.Contains))
      {
        return this;
      }

      // On return, the matching features have already been selected inside
      // FeaturesByTypesSelected.
      featuresToAffect = FeaturesByTypesSelected(featuresToAffect, _sketchTypes);
      if (featuresToAffect.Count == 0)
      {
        return this;
      }
      // The blank and unblank calls take no list, so the features reach them only through this
      // selection, which must be made before ShowHideSketch runs.
      _model.Extension.MultiSelect(featuresToAffect, false);
      ShowHideSketch();
      // Counts the features that were selected, not a result reported by the blank call.
      FeaturesAffectedCount += featuresToAffect.Count;
      return this;
    }
    
    public ShowHideHandler HandleReferenceGeom()
    {
      List<ModelFeature> featuresToAffect = ModelFeatures.ToList();
      if (FeatureTypeFilter && !_refGeomTypes.Any(FeatureTypes.Contains))
      {
        return this;
      }

      featuresToAffect = FeaturesByTypesSelected(featuresToAffect, _refGeomTypes);
      if (featuresToAffect.Count == 0)
      {
        return this;
      }
      // No separate MultiSelect here; ShowHideRefGeom acts on the selection made inside
      // FeaturesByTypesSelected.
      ShowHideRefGeom();
      FeaturesAffectedCount += featuresToAffect.Count;
      return this;
    }

    public ShowHideHandler HandleAnnotations()
    {
      // As with the sketches, with the type filter on annotations are only changed when
      // "Annotations" is among the selected types.
      if (FeatureTypeFilter && !_annotations.Any(FeatureTypes.Contains))
      {
        return this;
      }
      
      // A drawing holds its annotations per view, so it is walked view by view; parts and
      // assemblies are read from the model's own annotation chain.
      List<ModelAnnotation> annotations = _model.IsDrawing ? GetAnnotationsAsDrawing() : GetAnnotationsAsPartAssem();

      // Returning early skips the name filter and leaves the count unchanged.
      if (annotations.Count == 0)
      {
        return this;
      }

      // Uses the same search condition on each annotation's GetName, independent of the feature
      // list and of TopLevelOnly.
      if (FilterByName)
      {
        annotations = SearchCondition.FilterBasedOnSearchString(SearchName, annotations, s => s.GetName()).ToList();
      }

      ShowHideAnnotations(annotations);
      // This can add zero when no annotation name matches.
      FeaturesAffectedCount += annotations.Count;
      return this;
    }

    private List<ModelAnnotation> GetAnnotationsAsPartAssem()
    {
      List<ModelAnnotation> annotations = [];
      // Walks the chain from GetFirstAnnotation2 through GetNext3; a result that is null or not an
      // IAnnotation ends the loop.
      IAnnotation? annot = _model.COMObject.GetFirstAnnotation2() as IAnnotation;
      while (annot is not null)
      {
        annotations.Add(new ModelAnnotation(annot));
        annot = annot.GetNext3() as IAnnotation;
      }

      return annotations;
    }

    private List<ModelAnnotation> GetAnnotationsAsDrawing()
    {
      List<ModelAnnotation> annotations = [];
      // Gathers each view's annotations in view order, following GetNextView until it returns
      // null.
      DrawingView? view = _model.AsDrawing().GetFirstView();
      while (view is not null)
      {
        List<ModelAnnotation> viewAnnotations = view.GetAnnotations();
        annotations.AddRange(viewAnnotations);
        view = view.GetNextView();
      }

      return annotations;
    }

    private List<ModelFeature> FeaturesByTypesSelected(List<ModelFeature> featuresToAffect, ShowHideFeatureOptionsE[] allTypes)
    {
      // Example: with the type filter on, selected types [ReferencePlane, Sketch] intersected with
      // _refGeomTypes give [ReferencePlane]. With the filter off, typesSelected is never read and
      // the list passes through unchanged.
      IEnumerable<ShowHideFeatureOptionsE> typesSelected = !FeatureTypeFilter ? allTypes : FeatureTypes.Intersect(allTypes);
      if (FeatureTypeFilter)
      {
        FeatureIdentification<ShowHideFeatureOptionsE> featureIdentification = new();
        featuresToAffect = featuresToAffect
          .Where(f => featureIdentification.FindFeatureType(f) is { } featureType && typesSelected.Contains(featureType)).ToList();
      }
      
      _model.Extension.MultiSelect(featuresToAffect, false);
      return featuresToAffect;
    }

    private void ShowHideAnnotations(List<ModelAnnotation> annotations)
    {
      // Every annotation in the list gets the same state: visible when ShowToggle is set, hidden
      // otherwise.
      annotations.ForEach(b =>
        b.Visible = ShowToggle ? swAnnotationVisibilityState_e.swAnnotationVisible : swAnnotationVisibilityState_e.swAnnotationHidden);
    }

    private void ShowHideSketch()
    {
      if (ShowToggle)
      {
        _model.UnBlankSketch();
      }
      else
      {
        _model.BlankSketch();
      }
    }

    private void ShowHideRefGeom()
    {
      if (ShowToggle)
      {
        _model.UnBlankRefGeom();
      }
      else
      {
        _model.BlankRefGeom();
      }
    }

    private void ShowHideBodies(List<PartBody> partBodies)
    {
      // HideBody takes true to hide, so ShowToggle is negated.
      partBodies.ForEach(b => b.HideBody(!ShowToggle));
    }
    
    /// <summary>
    /// With the type filter off, returns the part's solid bodies followed by its sheet (surface)
    /// bodies. With it on, each kind is fetched only if selected; for example, selecting
    /// SurfaceBodies alone returns the sheet bodies only.
    /// </summary>
    private static List<PartBody> GetBodies(Part part, bool featureTypeFilter, List<ShowHideFeatureOptionsE> showHideFeatureOptions)
    {
      if (!featureTypeFilter)
      {
        List<PartBody> solidBodies = part.GetBodies(swBodyType_e.swSolidBody, false);
        List<PartBody> surfaceBodies = part.GetBodies(swBodyType_e.swSheetBody, false);
        return [..solidBodies, ..surfaceBodies];        
      }
      
      List<PartBody> solidBodiesFiltered = showHideFeatureOptions.Contains(ShowHideFeatureOptionsE.SolidBodies) ? part.GetBodies(swBodyType_e.swSolidBody, false) : [];
      List<PartBody> surfaceBodiesFiltered = showHideFeatureOptions.Contains(ShowHideFeatureOptionsE.SurfaceBodies) ? part.GetBodies(swBodyType_e.swSheetBody, false) : [];
      return [..solidBodiesFiltered, ..surfaceBodiesFiltered];
    }
  }
}
