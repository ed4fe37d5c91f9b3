/*
 * Deletes the features of a part or assembly that pass a name filter, a feature-type filter, or
 * both. The constructor registers the filter and deletion-option parameters.
 * RegisterParameterEvents keeps each filter's dependent inputs enabled only while that filter is
 * switched on. Execute reads and validates the parameters, narrows the model's feature list, and
 * deletes each remaining feature by selecting it. The deletion options become flags passed to
 * every delete call and are echoed in each log message.
 */
using System.Collections.Generic;
using System.Linq;

using SolidQueue.Documents;

using PrivaLor.SolidWorks;

using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

[SolidQueueTask( "Delete Feature(s)", image: "SolidQueue.Tasks.Icons.Delete-20x20.png", category: "Model", description: "Delete features that match a given name" )]
public class DeleteFeature : SolidQueueTask
{
	/// <summary>
	/// Groups the name switch, name text and search condition into one multi-parameter, and the
	/// type switch and type list into another; name filtering starts on with IsEqual matching, type
	/// filtering starts off with no types chosen, and both deletion options start off.
	/// </summary>
	public DeleteFeature()
	{
		var filterByNameParam = new SolidQueueBooleanParameter( FILTER_ON_NAME_PARAM_ID, "Filter feature name", "Enables the matching of the feature by name", true );
		var featureNameParam = new SolidQueueStringParameter( FEATURE_NAME, "Feature name", "The name of the feature" );
		var searchTypeParam = new SolidQueueEnumParameter<SearchConditionE>( SEARCH_CONDITION_PARAM_ID, "Search condition", "The search method to utilise to identify features to affect (all case insensitive)", SearchConditionE.IsEqual, true );
		this.TaskParameters.RegisterParameter(
			new SolidQueueMultiParameter( FEATURE_NAME_MULTI_PARAM_ID, "Feature name search", "Options to match a feature by it's name", new SolidQueueMultiParameterItem( filterByNameParam, "Auto" ), new SolidQueueMultiParameterItem( featureNameParam, "*" ), new SolidQueueMultiParameterItem( searchTypeParam, "Auto" ) ) );

		var featureTypeFilterParam = new SolidQueueBooleanParameter( FEATURE_TYPE_FILTER_PARAM_ID, "Filter feature type", "Enables the feature type(s) filter to limit the type(s) of features that will be affected", false );
		var featureTypeParam = new SolidQueueMultiSelectEnumParameter<FeatureTypeE>( FEATURE_TYPE_FILTER_TYPES_PARAM_ID, "Feature type(s) filter", "The type(s) of features to affect (please note this is not an exhaustive list)", null, "Please select feature type(s)", true );
		this.TaskParameters.RegisterParameter(
			new SolidQueueMultiParameter( FEATURE_TYPE_MULTI_PARAM_ID, "Feature type(s)", "Provides the ability to only affect specific types of features",
				new SolidQueueMultiParameterItem( featureTypeFilterParam, "Auto" ),
				new SolidQueueMultiParameterItem( featureTypeParam, "*" ) ) );

		this.TaskParameters.RegisterParameter( new SolidQueueBooleanParameter( DELETE_ABSORBED_FEATURES, "Delete absorbed features", "Deletes absorbed features (for example a Sketch absorbed by a Boss Extrude)", false ) );
		this.TaskParameters.RegisterParameter( new SolidQueueBooleanParameter( DELETE_CHILD_FEATURES, "Delete child features", "Deletes child features (for example a Cut Extrude that cuts into a Boss Extrude)", false ) );
	}

	public override void Execute( SwProcessingFile file, IReportLogger logger )
	{
		var filterByName = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>( FILTER_ON_NAME_PARAM_ID ).Value;
		var featureName = this.TaskParameters.GetParameter<SolidQueueStringParameter>( FEATURE_NAME ).Value;
		var searchType = this.TaskParameters.GetParameter<SolidQueueEnumParameter<SearchConditionE>>( SEARCH_CONDITION_PARAM_ID ).Value;
		var filterByType = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>( FEATURE_TYPE_FILTER_PARAM_ID ).Value;
		// A null selection becomes an empty list, so the type checks below can call Any and
		// Contains without a null test.
		var featureTypes = this.TaskParameters.GetParameter<SolidQueueMultiSelectEnumParameter<FeatureTypeE>>( FEATURE_TYPE_FILTER_TYPES_PARAM_ID ).Value?.ToList() ?? new List<FeatureTypeE>();
		var deleteAbsorbedFeatures = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>( DELETE_ABSORBED_FEATURES ).Value;
		var deleteChildFeatures = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>( DELETE_CHILD_FEATURES ).Value;

		// Validate filtering info
		if( !filterByName && !filterByType )
		{
			logger.Log( new ReportEntry( ReportEntryTypeE.Error, "Invalid filtering selections - you must filter by feature name, type or both" ) );
			return;
		}

		// Each active filter must have something to match with: a blank or whitespace-only name,
		// or an empty type list, ends the task before the model is read.
		if( filterByName && string.IsNullOrWhiteSpace( featureName ) )
		{
			logger.Log( new ReportEntry( ReportEntryTypeE.Error, "Feature name was not specified" ) );
			return;
		}

		if( filterByType && !featureTypes.Any() )
		{
			logger.Log( new ReportEntry( ReportEntryTypeE.Error, "Feature type filter is on, but no feature types have been selected" ) );
			return;
		}

		// Starts from no flags and ORs in one flag per enabled option, so the value stays zero
		// when neither is chosen.
		var deleteSelectionOptions = default( swDeleteSelectionOptions_e );
		if( deleteAbsorbedFeatures )
		{
			deleteSelectionOptions |= swDeleteSelectionOptions_e.swDelete_Absorbed;
		}

		if( deleteChildFeatures )
		{
			deleteSelectionOptions |= swDeleteSelectionOptions_e.swDelete_Children;
		}

		// Builds the suffix added to every delete log: both options give " including absorbed
		// features and child features", absorbed alone gives " including absorbed features",
		// children alone give " including child features", and no options give an empty string.
		var deletionOptions = deleteSelectionOptions > 0 ? $" including {( deleteAbsorbedFeatures ? "absorbed features" + ( deleteChildFeatures ? " and " : "" ) : "" )}{( deleteChildFeatures ? "child features" : "" )}" : string.Empty;

		var model = new Model( file.ModelDoc );
		// Requests features with topLevelOnly off. The name filter runs on this full list and the
		// type filter then runs on what the name filter kept. With both filters on, a feature must
		// pass both; with only types on, the type filter sees every feature.
		var features = model.FeatureManager.GetAllFeatures(topLevelOnly: false);
		var matchedFeatures = features.ToList();
		if( filterByName )
		{
			matchedFeatures = searchType.FilterBasedOnSearchString( featureName, features, f => f.Name ).ToList();
		}

		if( filterByType )
		{
			var featureIdentifier = new FeatureIdentification<FeatureTypeE>();
			matchedFeatures = matchedFeatures.Where( f =>
			{
				// A feature whose type cannot be identified yields null and is dropped, so with
				// the type filter on only recognised types can be deleted.
				var type = featureIdentifier.FindFeatureType( f );
				return type != null && featureTypes.Contains( type.Value );
			} ).ToList();
		}

		if( matchedFeatures.Count == 0 )
		{
			// The message names only the active filters; for example, name 'Sketch1' with types on
			// gives "No feature(s) found named 'Sketch1' that matched the selected feature types".
			logger.Log( new ReportEntry( ReportEntryTypeE.Warning, "No feature(s) found" + ( filterByName ? " named '" + featureName + "'" : "" ) + ( filterByType ? " that matched the selected feature types" : "" ) ) );
			return;
		}

		foreach( var feature in matchedFeatures )
		{
			// Selecting with append off replaces the current selection, so DeleteSelection acts on
			// this feature alone; a feature that cannot be selected is logged and skipped.
			if( !feature.Select(append: false) )
			{
				logger.Log( new ReportEntry( ReportEntryTypeE.Error, $"Failed to select feature '{feature.Name}', it will not be deleted" ) );
				continue;
			}

			if( model.Extension.DeleteSelection( deleteSelectionOptions ) )
			{
				logger.Log( new ReportEntry( ReportEntryTypeE.Information, $"Successfully deleted feature '{feature.Name}'{deletionOptions}" ) );
			}
			else
			{
				logger.Log( new ReportEntry( ReportEntryTypeE.Error, $"Failed to delete feature '{feature.Name}'{deletionOptions}" ) );
			}
		}
	}

	/// <summary>
	/// Each local update function reads its switch's current value, is hooked to that switch's
	/// ValueChanged event and is also called once right away, so the dependent inputs start in the
	/// right enabled state instead of waiting for the first change.
	/// </summary>
	protected override void RegisterParameterEvents()
	{
		// When the feature type filter is enabled, enable the multi select feature types parameter, otherwise disable it
		var featureTypeFilterParam = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>( FEATURE_TYPE_FILTER_PARAM_ID );
		var featureTypeParam = this.TaskParameters.GetSingleParameter( FEATURE_TYPE_FILTER_TYPES_PARAM_ID );
		void UpdateFeatureTypeParamState() => featureTypeParam.Enabled = featureTypeFilterParam.Value;
		featureTypeFilterParam.ValueChanged += ( sender, newValue ) => UpdateFeatureTypeParamState();
		UpdateFeatureTypeParamState();

		// If filter by name is enabled, then enable the feature name and search type parameters
		// otherwise disable these parameters
		// This is to enable the user to only filter by feature type - and not by name
		var filterByNameParam = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>( FILTER_ON_NAME_PARAM_ID );
		var featureNameParam = this.TaskParameters.GetSingleParameter( FEATURE_NAME );
		var searchTypeParam = this.TaskParameters.GetSingleParameter( SEARCH_CONDITION_PARAM_ID );
		void UpdateFilterByNameParamState()
		{
			featureNameParam.Enabled = filterByNameParam.Value;
			searchTypeParam.Enabled = filterByNameParam.Value;
		}

		filterByNameParam.ValueChanged += ( sender, newValue ) => UpdateFilterByNameParamState();
		UpdateFilterByNameParamState();
	}

	public override bool IsIncludedInTier( SolidQueueTierE tier ) => tier >= SolidQueueTierE.Standard;

	/// <summary>
	/// Parameter IDs shared by registration, lookup and the enabling logic; the two Multi IDs only
	/// identify the grouping parameters and are not read in Execute.
	/// </summary>
	internal const string FILTER_ON_NAME_PARAM_ID = "FilterByName";
	internal const string SEARCH_CONDITION_PARAM_ID = "SearchCondition";
	internal const string FEATURE_NAME = "FeatureName";
	internal const string FEATURE_NAME_MULTI_PARAM_ID = "FeatureName.Multi";
	internal const string FEATURE_TYPE_MULTI_PARAM_ID = "FeatureType.Multi";
	internal const string FEATURE_TYPE_FILTER_PARAM_ID = "FeatureType.Filter";
	internal const string FEATURE_TYPE_FILTER_TYPES_PARAM_ID = "FeatureType.Types";
	internal const string DELETE_ABSORBED_FEATURES = "DeletionOption.Absorbed";
	internal const string DELETE_CHILD_FEATURES = "DeletionOption.Child";
}
