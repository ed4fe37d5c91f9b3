/*
 * Turns a part or assembly to a chosen view and then zooms to fit. The user picks a built-in
 * standard view, or Custom View plus a view name; the name field is enabled only while Custom View
 * is selected. Standard choices are converted to the SolidWorks view enum by member name, and
 * custom names are passed on as strings. Only tiers at or above Professional include the task.
 */
using PrivaLor.SolidWorks;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using Log = SolidQueue.ReportEntry;
using ReportEntryType = SolidQueue.ReportEntryTypeE;
using System.ComponentModel;

namespace SolidQueue.Tasks
{
	[SolidQueueTask(name: "Show Named View",
		 image: "SolidQueue.Tasks.Icons.ShowNamedView-20x20.png",
		 category: VisualCategory,
		 description: "Orientates the model to the specified view and performs a zoom to fit")]
	public class ShowNamedView : SolidQueueTask
	{
		#region Enums

		/// <summary>
		/// Member names after CustomView must match swStandardViews_e names exactly, since Execute
		/// converts by name; Description supplies the text for the log.
		/// </summary>
		internal enum StandardViewsE
		{
			[Description("Custom View")]
			CustomView = 0,
			// The SolidWorks inbuilt standard views and their swStandardViews_e enumeration
			[Description("Front View")]
			swFrontView = 1,
			[Description("Back View")]
			swBackView = 2,
			[Description("Left View")]
			swLeftView = 3,
			[Description("Right View")]
			swRightView = 4,
			[Description("Top View")]
			swTopView = 5,
			[Description("Bottom View")]
			swBottomView = 6,
			[Description("Isometric View")]
			swIsometricView = 7,
			[Description("Trimetric View")]
			swTrimetricView = 8,
			[Description("Dimetric View")]
			swDimetricView = 9
		}

		#endregion

		#region Constants

		internal const string STANDARD_VIEW_PARAM_ID = "StandardView";
		internal const string CUSTOM_VIEW_PARAM_ID = "CustomView";

		#endregion

		public ShowNamedView() : base(null)
		{
			var standardViewParam = 
				new SolidQueueEnumParameter<StandardViewsE>(id: STANDARD_VIEW_PARAM_ID,
				title: "Standard View",
				description: "The standard SolidWorks view to show",
				 defaultValue: StandardViewsE.swIsometricView);

			var customViewParam =
				new SolidQueueStringParameter(id: CUSTOM_VIEW_PARAM_ID,
				 title: "Custom View",
				 description: "The custom view to show");

			// Sets the starting state from the default, Isometric, so the field starts disabled;
			// the handler below keeps it in step afterwards.
			customViewParam.Enabled = standardViewParam.Value == StandardViewsE.CustomView;

			standardViewParam.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(standardViewParam.Value))
				{
					customViewParam.Enabled = standardViewParam.Value == StandardViewsE.CustomView;
				}
			};


			TaskParameters.RegisterParameter(standardViewParam);
			TaskParameters.RegisterParameter(customViewParam);
		}

		/// <summary>
		/// Only parts and assemblies are processed; assemblies are opened resolved.
		/// </summary>
		public override List<swDocumentTypes_e> SupportedDocumentTypes
		{
			get => [swDocumentTypes_e.swDocPART, swDocumentTypes_e.swDocASSEMBLY];
		}

		public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

		#region Main Methods

		public override void Execute(SwProcessingFile file, IReportLogger logger)
		{
			var standardView = TaskParameters.GetParameter<SolidQueueEnumParameter<StandardViewsE>>(STANDARD_VIEW_PARAM_ID).Value;
			var customView = TaskParameters.GetParameter<SolidQueueStringParameter>(CUSTOM_VIEW_PARAM_ID).Value;

			var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);

			if (standardView == StandardViewsE.CustomView)
			{
				// A blank custom name is logged as an error, but the zoom to fit below still runs.
				if (string.IsNullOrWhiteSpace(customView))
				{
					logger.Log(new Log(ReportEntryType.Error, "Selected custom view, but provided no custom view name"));
				} else
				{
					logger.Log(new Log(ReportEntryType.Log, $"Showing custom view '{customView}'"));
					model.ShowNamedView(customView);
				}
			}
			else
			{
				logger.Log(new Log(ReportEntryType.Log, $"Showing standard view '{standardView.GetEnumDescription()}'"));
				// Converts by member name: swTopView parses to the swStandardViews_e member of
				// that same name.
				model.ShowNamedView(Enum.Parse<swStandardViews_e>(standardView.ToString()));
			}

			logger.Log(new Log(ReportEntryType.Log, "Performing zoom to fit"));
			model.ViewZoomToFit();
		}

		public override bool IsIncludedInTier(SolidQueueTierE tier)
		{
			// Compares enum values, so any tier whose value is at least Professional's includes
			// this task.
			return tier >= SolidQueueTierE.Professional;
		}
		#endregion
	}
}
