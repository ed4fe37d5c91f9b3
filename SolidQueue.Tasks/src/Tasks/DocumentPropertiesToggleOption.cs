/*
 * Sets one document toggle preference, chosen from a combo box built from the
 * swUserPreferenceToggle_e enumeration, to a chosen boolean value. It then reads the preference
 * back to confirm the change took effect, and logs either the mismatch or the success.
 */
using System.Linq;

using SolidQueue.Documents;

using PrivaLor.SolidWorks;

using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

/// <summary>
///     https://help.solidworks.com/2025/english/api/sldworksapi/SOLIDWORKS.Interop.sldworks~SOLIDWORKS.Interop.sldworks.IModelDocExtension~SetUserPreferenceToggle.html
///     https://help.solidworks.com/2025/English/api/sldworksapi/SOLIDWORKS.Interop.swconst~SOLIDWORKS.Interop.swconst.swUserPreferenceToggle_e.html
/// </summary>
[SolidQueueTask( "Document Properties - Toggle Option", image: "SolidQueue.Tasks.Icons.Options-20x20.png", category: "Model", description: "Sets a given document property toggle option" )]
public class DocumentPropertiesToggleOption : SolidQueueTask
{
	/// <summary>
	/// Options are sorted by display name, and the first one after sorting becomes the default
	/// preference.
	/// </summary>
	public DocumentPropertiesToggleOption()
	{
		var sourceOptions = ComboBoxSourceData<swUserPreferenceToggle_e>.GetSolidWorksEnumSource().OrderBy( e => e.DisplayName ).ToList();
		var preference = new SolidQueueComboBoxParameter<swUserPreferenceToggle_e>( TOGGLE_PREFERENCE_OPTION_PARAM_ID, "Toggle Preference", "The toggle preference to set", sourceOptions, sourceOptions.First().Value );
		this.TaskParameters.RegisterParameter( preference );

		var value = new SolidQueueBooleanParameter( TOGGLE_PREFERENCE_VALUE_PARAM_ID, "Value", "The value to set" );
		this.TaskParameters.RegisterParameter( value );
	}

	public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

	public override void Execute( SwProcessingFile file, IReportLogger logger )
	{
		var model = new Model( file.ModelDoc );
		var pref = this.TaskParameters.GetSingleParameter( TOGGLE_PREFERENCE_OPTION_PARAM_ID ).GetValue<swUserPreferenceToggle_e>();
		var value = this.TaskParameters.GetSingleParameter( TOGGLE_PREFERENCE_VALUE_PARAM_ID ).GetValue<bool>();

		// Both calls use swDetailingNoOptionSpecified, so the read-back queries the same setting
		// that was just written.
		model.Extension.SetUserPreferenceToggle( pref, value, swUserPreferenceOption_e.swDetailingNoOptionSpecified );
		var current = model.Extension.GetUserPreferenceToggle( pref, swUserPreferenceOption_e.swDetailingNoOptionSpecified );

		// Success is judged by reading the value back: a mismatch logs both the requested and
		// actual values and returns before the success entry.
		if( current != value )
		{
			logger.Log( new ReportEntry( ReportEntryTypeE.Error, $"Failed to set the toggle preference '{pref}' to '{value}'. Actual value is '{current}'" ) );
			return;
		}

		logger.Log( new ReportEntry( ReportEntryTypeE.KeyInformation, $"Successfully set toggle preference '{pref}' to '{value}'" ) );
	}

	public override bool IsIncludedInTier( SolidQueueTierE tier ) => tier >= SolidQueueTierE.Standard;

	/// <summary>
	/// IDs linking the two registered parameters to their lookups in Execute.
	/// </summary>
	internal const string TOGGLE_PREFERENCE_OPTION_PARAM_ID = "TogglePreference.Option";
	internal const string TOGGLE_PREFERENCE_VALUE_PARAM_ID = "TogglePreference.Value";
}
