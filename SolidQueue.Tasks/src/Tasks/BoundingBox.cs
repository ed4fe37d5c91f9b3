/*
 * Creates or updates a best-fit bounding box feature on the open part or assembly, using four
 * boolean task parameters registered in the constructor. Execute first refuses to run on
 * SOLIDWORKS versions before 2019. It then looks for existing bounding box features: each one
 * found has its definition opened for editing, refreshed from the parameters and committed back.
 * Only when none exist is a fresh definition created, filled and turned into a feature.
 * UpdateFeatureData is where both paths copy parameter values into the feature data, so an updated
 * feature gets the same settings a new one would.
 */
using System.Collections.Generic;
using System.Linq;

using SolidQueue.Documents;

using PrivaLor.SolidWorks;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

[SolidQueueTask( "Bounding Box", image: "SolidQueue.Tasks.Icons.BoundingBox-20x20.png", category: "Model", description: "Creates (updates if exists) a best fit bounding box feature (available in SOLIDWORKS 2019 or later)" )]
public class BoundingBox : SolidQueueTask
{
	/// <summary>
	/// Registers the four inclusion switches, all off by default; their IDs are the constants at
	/// the bottom of the class and must match the lookups in UpdateFeatureData.
	/// </summary>
	public BoundingBox()
	{
		this.TaskParameters.RegisterParameter( new SolidQueueBooleanParameter( INCLUDE_HIDDEN_COMPONENTS_ID, "Include Hidden Components (assembly only)", "Includes hidden components when calculating the bounding box (assembly only)", false ) );
		this.TaskParameters.RegisterParameter( new SolidQueueBooleanParameter( INCLUDE_ENVELOPE_COMPONENTS_ID, "Include Envelope Components (assembly only)", "Includes envelope components when calculating the bounding box (assembly only)", false ) );
		this.TaskParameters.RegisterParameter( new SolidQueueBooleanParameter( INCLUDE_HIDDEN_BODIES_ID, "Include Hidden Bodies", "Includes hidden bodies when calculating the bounding box", false ) );
		this.TaskParameters.RegisterParameter( new SolidQueueBooleanParameter( INCLUDE_SURFACES_ID, "Include Surfaces", "Includes surfaces when calculating the bounding box", false ) );
	}

	public override void Execute( SwProcessingFile file, IReportLogger logger )
	{
		// This feature is only supported in SOLIDWORKS 2019 or later
		var swVersion = new SolidWorksApplication( file.Sldworks ).GetSolidWorksVersion().Year;
		// The version year is compared as a number, so 2018 logs an error and returns before the
		// model is touched, while 2019 and later continue.
		if( swVersion < 2019 )
		{
			logger.Log( new ReportEntry( ReportEntryTypeE.Error, $"This task creates a feature that is only present in SOLIDWORKS 2019 or later. It cannot be created using SOLIDWORKS {swVersion}" ) );
			return;
		}

		var model = new Model( file.ModelDoc );
		var featMgr = model.FeatureManager;
		// Asks for features whose type name is "BoundingBoxProfileFeat"; a non-empty result
		// switches the task from create to update, so rerunning it does not add a second bounding
		// box.
		var existingFeats = featMgr.GetAllFeatures( true, "BoundingBoxProfileFeat", false, false );
		if( existingFeats.Any() )
		{
			logger.Log( new ReportEntry( ReportEntryTypeE.Information, "Found existing bounding box feature" ) );
			// Feature(s) found - update it
			foreach( var feature in existingFeats )
			{
				// A null definition means the feature data could not be read as bounding box data;
				// that feature is logged and skipped, and the loop moves on to the next.
				var fd = feature.GetDefinition<BoundingBoxFeatureData, ModelBoundingBoxFeatureData>();
				if( fd != null )
				{
					// Selection access is opened on the definition before its fields are changed
					// and ModifyDefinition is called; an assembly also passes the root component
					// of the active configuration.
					if( model.IsAssembly )
					{
						var asm = model.AsAssembly();
						fd.AccessSelections( asm, asm.Model.ConfigurationManager.ActiveConfiguration.GetRootComponent( true ) );
					}
					else
					{
						fd.AccessSelections( model.AsPart() );
					}

					this.UpdateFeatureData( fd );

					if( feature.ModifyDefinition( fd, model ) )
					{
						logger.Log( new ReportEntry( ReportEntryTypeE.Information, $"Successfully updated existing bounding box feature '{feature.Name}'" ) );
					}
					else
					{
						logger.Log( new ReportEntry( ReportEntryTypeE.Information, $"Failed to update existing bounding box feature '{feature.Name}'" ) );
					}
				}
				else
				{
					logger.Log( new ReportEntry( ReportEntryTypeE.Information, $"Failed to update existing bounding box feature '{feature.Name}'" ) );
				}
			}
		}
		else
		{
			logger.Log( new ReportEntry( ReportEntryTypeE.Information, "No existing bounding box feature found" ) );

			// Only reached when no bounding box exists; a null definition ends the task before any
			// feature is created.
			var featData = featMgr.CreateDefinition<BoundingBoxFeatureData, ModelBoundingBoxFeatureData>( swFeatureNameID_e.swFmBoundingBox );
			if( featData == null )
			{
				logger.Log( new ReportEntry( ReportEntryTypeE.Error, "Failed to create bounding box feature data" ) );
				return;
			}

			this.UpdateFeatureData( featData );

			if( featMgr.CreateFeature( featData ) == null )
			{
				logger.Log( new ReportEntry( ReportEntryTypeE.Error, "Failed to create bounding box feature" ) );
				return;
			}

			logger.Log( new ReportEntry( ReportEntryTypeE.Information, "Successfully created bounding box feature" ) );
		}
	}

	/// <summary>
	/// Copies the current parameter values onto the feature data and forces the best-fit
	/// orientation, replacing whatever fit option an existing feature had.
	/// </summary>
	private void UpdateFeatureData( ModelBoundingBoxFeatureData featureData )
	{
		featureData.IncludeEnvelopeComponents = this.TaskParameters.GetSingleParameter( INCLUDE_ENVELOPE_COMPONENTS_ID ).GetValue<bool>();
		featureData.IncludeHiddenComponents = this.TaskParameters.GetSingleParameter( INCLUDE_HIDDEN_COMPONENTS_ID ).GetValue<bool>();
		featureData.IncludeHiddenBodies = this.TaskParameters.GetSingleParameter( INCLUDE_HIDDEN_BODIES_ID ).GetValue<bool>();
		featureData.IncludeSurfaces = this.TaskParameters.GetSingleParameter( INCLUDE_SURFACES_ID ).GetValue<bool>();
		featureData.ReferenceFaceOrPlane = swGlobalBoundingBoxFitOptions_e.swGlobalBoundingBoxFitOptions_BestFit;
	}

	public override List<swDocumentTypes_e> SupportedDocumentTypes => new()
	{
		swDocumentTypes_e.swDocASSEMBLY,
		swDocumentTypes_e.swDocPART
	};

	public override bool IsIncludedInTier( SolidQueueTierE tier ) => tier >= SolidQueueTierE.Standard;

	public override bool SupportsSolidTask => true;

	internal const string INCLUDE_HIDDEN_COMPONENTS_ID = "IncludeHiddenComponents";
	internal const string INCLUDE_ENVELOPE_COMPONENTS_ID = "IncludeEnvelopeComponents";
	internal const string INCLUDE_HIDDEN_BODIES_ID = "IncludeHiddenBodies";
	internal const string INCLUDE_SURFACES_ID = "IncludeSurfaces";
}
