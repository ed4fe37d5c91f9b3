/*
 * Sets up, per export format, the handlers that keep dependent task parameters consistent with the
 * options they depend on. Each Setup method looks up its parameters by id from TaskParameters and
 * defines a local Rule. Rule sets the Enabled state (or, for TIF compression, the available
 * choices) of the dependent parameters. The Rule runs from PropertyChanged handlers, which react
 * only to "Value" changes on the controlling parameters.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolidQueue.Tasks
{
	public abstract partial class ExportAsTask : SolidQueueTask
	{
		private void SetupIGESSpecificParameterEvents()
		{
			var igesIGESRepresentationParam = TaskParameters.GetSingleParameter(_igesIGESRepresentationParamId);
			var igesExportSolidAndSurfaceParam = (SolidQueueBooleanParameter)TaskParameters.GetSingleParameter(_igesExportSolidAndSurfaceParamId);
			var igesIGESSystemParam = TaskParameters.GetSingleParameter(_igesIGESSystemParamId);
			var igesIGESCurveRepresentationParam = TaskParameters.GetSingleParameter(_igesIGESCurveRepresentationParamId);
			var igesExportAsWireframeParam = (SolidQueueBooleanParameter)TaskParameters.GetSingleParameter(_igesExportAsWireframeParamId);

			// Solid/surface controls the representation and system options, while wireframe
			// controls the curve representation option.
			void Rule()
			{
				igesIGESRepresentationParam.Enabled = igesExportSolidAndSurfaceParam.Value;
				igesIGESSystemParam.Enabled = igesExportSolidAndSurfaceParam.Value;
				igesIGESCurveRepresentationParam.Enabled = igesExportAsWireframeParam.Value;
			}

			// Keeps at least one of the two IGES export modes on. If clearing solid/surface would
			// leave both false, solid/surface is set back to true before Rule runs.
			igesExportSolidAndSurfaceParam.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Value")
				{
					bool exportSolidAndSurface = igesExportSolidAndSurfaceParam.Value;
					bool exportAsWireframe = igesExportAsWireframeParam.Value;
					if (!exportSolidAndSurface && !exportAsWireframe)
					{
						igesExportSolidAndSurfaceParam.Value = true;
					}
					Rule();
				}
			};
			// Mirrors the solid/surface handler: clearing wireframe while solid/surface is already
			// false turns wireframe back on.
			igesExportAsWireframeParam.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Value")
				{
					bool exportSolidAndSurface = igesExportSolidAndSurfaceParam.Value;
					bool exportAsWireframe = igesExportAsWireframeParam.Value;
					if (!exportSolidAndSurface && !exportAsWireframe)
					{
						igesExportAsWireframeParam.Value = true;
					}
					Rule();
				}
			};
		}

		private void SetupSTLSpecificParameterEvents()
		{
			var stlCheckForInterferenceParam = TaskParameters.GetSingleParameter(_stlCheckForInterferencesParamId);
			var stlSaveAllComponentsIntoOneFileParam = (SolidQueueBooleanParameter)TaskParameters.GetSingleParameter(_stlSaveAllComponentsIntoOneFileParamId);

			// Interference checking is only enabled when all components are saved into one file.
			void Rule()
			{
				stlCheckForInterferenceParam.Enabled = stlSaveAllComponentsIntoOneFileParam.Value;
			}

			stlSaveAllComponentsIntoOneFileParam.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Value")
				{
					Rule();
				}
			};
		}

		private void SetupEDrawingSpecificParameterEvents()
		{
			var eDrawingMotionStudyRecalculateParam = TaskParameters.GetSingleParameter(_eDrawingsRecalculateAnimationParamId);
			var eDrawingMotionStudyOptionParam = (SolidQueueEnumParameter<EDrawingsSaveAnimationToAllConfigsE>)TaskParameters.GetSingleParameter(_eDrawingsSaveAnimationToAllConfigsParamId);

			void Rule()
			{
				// The recalculate option applies only when saving the last calculated animation;
				// any other choice disables it.
				eDrawingMotionStudyRecalculateParam.Enabled = eDrawingMotionStudyOptionParam.Value == EDrawingsSaveAnimationToAllConfigsE.LastCalculatedOnly;
			}

			eDrawingMotionStudyOptionParam.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Value")
				{
					Rule();
				}
			};
		}

		private void SetupTIFSpecificParameterEvents()
		{
			var tifImageTypeParam = (SolidQueueComboBoxParameter<swTiffImageType_e>)TaskParameters.GetSingleParameter(_tifImageTypeParamId);
			var tifCompressionSchemeParam = (SolidQueueComboBoxParameter<swTiffCompressionScheme_e>)TaskParameters.GetSingleParameter(_tifCompressionSchemeParamId);

			// Group 4 compression is offered only for black-and-white images.
			void Rule()
			{
				if (tifImageTypeParam.Value == swTiffImageType_e.swTiffImageType_BlackWhite)
				{
					tifCompressionSchemeParam.SourceData = _tifCompressionSchemeComboBoxSourceData;
				}
				else
				{
					// TakeWhile keeps only the entries listed before Group4, so Group4 and any
					// entry after it in the source list are dropped, not just Group4.
					tifCompressionSchemeParam.SourceData = _tifCompressionSchemeComboBoxSourceData.TakeWhile(t => t.Value != swTiffCompressionScheme_e.swTiffCompressionScheme_Group4).ToList();
					// A selection that is no longer offered falls back to Packbits. For example,
					// switching from black-and-white to another image type while Group4 is
					// selected resets the value to Packbits.
					if (tifCompressionSchemeParam.Value == swTiffCompressionScheme_e.swTiffCompressionScheme_Group4)
					{
						tifCompressionSchemeParam.Value = swTiffCompressionScheme_e.swTiffCompressionScheme_Packbits;
					}
				}
			}

			tifImageTypeParam.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Value")
				{
					Rule();
				}
			};
		}

		/// <summary>
		/// Enables the image options only for print capture. DPI also needs the User
		/// Defined paper size, while width and height depend on the paper size alone.
		/// </summary>
		private void SetupImageSpecificParameterEvents()
		{
			var tifPrintCaptureParam = (SolidQueueEnumParameter<TifScreenPrintCaptureE>)TaskParameters.GetSingleParameter(_tifPrintCaptureParamId);
			var tifPrintCapturePaperSizeParam = (SolidQueueComboBoxParameter<swDwgPaperSizes_e>)TaskParameters.GetSingleParameter(_tifPrintCapturePaperSizeParamId);

			// Collects the PSD, JPG and TIF option ids that follow the capture mode. Paper width
			// and height are removed here because the lines after the loop set them from the paper
			// size alone.
			var paramIdsToEnable = PsdExportOptionParamIds
				.Concat(JpgExportOptionParamIds)
				.Concat(TifExportOptionParamIds)
				.Where(t =>
					t != _tifPrintCapturePaperWidthParamId
					&& t != _tifPrintCapturePaperHeightParamId
				).ToList();

			// Ids in this list need both print capture and the User Defined paper size.
			var paperSizeUserDefinedParamIdsToEnable = new List<string>()
			{
				_tifPrintCaptureDpiParamId
			};

			void Rule()
			{
				foreach (var paramIdToEnable in paramIdsToEnable)
				{
					// Example: with print capture and an A4 paper size, DPI is disabled, while the
					// other listed options are enabled.
					var enabled = tifPrintCaptureParam.Value == TifScreenPrintCaptureE.PrintCapture;
					if (paperSizeUserDefinedParamIdsToEnable.Contains(paramIdToEnable))
					{
						enabled = enabled && tifPrintCapturePaperSizeParam.Value == swDwgPaperSizes_e.swDwgPapersUserDefined;
					}
					TaskParameters.GetSingleParameter(paramIdToEnable).Enabled = enabled;
				}
				// Width and height ignore the capture mode, so they can be enabled even under
				// screen capture when the paper size is User Defined.
				TaskParameters.GetSingleParameter(_tifPrintCapturePaperWidthParamId).Enabled = tifPrintCapturePaperSizeParam.Value == swDwgPaperSizes_e.swDwgPapersUserDefined;
				TaskParameters.GetSingleParameter(_tifPrintCapturePaperHeightParamId).Enabled = tifPrintCapturePaperSizeParam.Value == swDwgPaperSizes_e.swDwgPapersUserDefined;
			}

			tifPrintCaptureParam.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Value")
				{
					Rule();
				}
			};

			// Paper size changes also rerun Rule, because DPI, width and height depend on it.
			tifPrintCapturePaperSizeParam.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Value")
				{
					Rule();
				}
			};
		}
    }
}
