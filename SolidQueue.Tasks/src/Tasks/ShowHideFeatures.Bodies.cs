using PrivaLor.SolidWorks;

namespace SolidQueue.Tasks;

public partial class ShowHideFeatures
{
  private partial class ShowHideHandler
  {
    /// <summary>
    /// Shows or hides the solid and surface bodies of a part. Bodies are not features, so they are
    /// taken from the part by body type (GetBodies) instead of from the cached feature list, and the
    /// name filter is applied to the body names here.
    /// </summary>
    public ShowHideHandler HandleBodies()
    {
      // Same guard as the other steps: with the type filter on, bodies are only touched when a
      // body option is among the selected types.
      if (FeatureTypeFilter && !_bodyTypes.Any(FeatureTypes.Contains))
      {
        return this;
      }

      // Only parts hold bodies of their own; assemblies and drawings add nothing in this step.
      Part? part = _model.IsPart ? _model.AsPart() : null;
      if (part is null)
      {
        return this;
      }

      List<PartBody> bodiesToAffect = GetBodies(part, FeatureTypeFilter, FeatureTypes);
      if (FilterByName)
      {
        bodiesToAffect = SearchCondition.FilterBasedOnSearchString(SearchName, bodiesToAffect, b => b.Name).ToList();
      }

      if (bodiesToAffect.Count == 0)
      {
        return this;
      }

      ShowHideBodies(bodiesToAffect);
      FeaturesAffectedCount += bodiesToAffect.Count;
      return this;
    }
  }
}
