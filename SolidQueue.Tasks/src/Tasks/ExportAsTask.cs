using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;

namespace SolidQueue.Tasks
{
	public abstract partial class ExportAsTask : SolidQueueTask
	{
		#region Constants

		/// <summary>
		/// The internal ids can be used by other code in the assembly, while the private ids below
		/// are used only inside this class and its nested option classes. Each id string is both
		/// the registration key and the lookup key, so a value has to stay the same on both sides.
		/// </summary>
		internal const string SAVE_DIRECTORY_PATH_PARAM_ID = "SaveFolder";
		internal const string SAVE_FILE_NAME_PARAM_ID = "SaveFileName";
		internal const string FILE_TYPE_PARAM_ID = "FileType";
		internal const string OVERWRITE_PARAM_ID = "Overwrite";
		internal const string OVERRIDE_EXPORT_SETTINGS_PARAM_ID = "OverrideExportSettings";
		/// <summary>
		/// The text before the dot groups the ids only for a reader, because no code splits or
		/// matches on it. The visibility groups come from the list properties further down. A new
		/// option therefore needs its constant, its registration, its entry in a group list and its
		/// options class changed together.
		/// </summary>
		private const string _parasolidOutputVersionParamId = "Parasolid.OutputVersion";
		private const string _parasolidFlattenAssemblyHierarchyParamId = "Parasolid.FlattenAssemblyHierarchy";
		private const string _igesExportSolidAndSurfaceParamId = "Iges.ExportSolidAndSurface";
		private const string _igesIGESRepresentationParamId = "Iges.IgesRepresentation";
		private const string _igesExportAsWireframeParamId = "Iges.ExportAsWireframe";
		private const string _igesIGESCurveRepresentationParamId = "Iges.IgesCurveRepresentation";
		private const string _igesIGESSystemParamId = "Iges.IgesSystem";
		private const string _igesExport3DCurvesParamId = "Iges.Export3DCurves";
		private const string _igesExportSketchEntitiesParamId = "Iges.ExportSketchEntities";
		private const string _igesHighTrimCurveAccuracyParamId = "Iges.HighTrimCurveAccuracy";
		private const string _igesSaveAllComponentsIntoOneFileParamId = "Iges.SaveAllComponentsIntoOneFile";
		private const string _igesFlattenAssemblyHierarchyParamId = "Iges.FlattenAssemblyHierarchy";
		private const string _igesExportSplitPeriodicFacesParamId = "Iges.ExportSplitPeriodicFaces";
		private const string _stepGeometryTypeParamId = "Step.GeometryType";
		private const string _stepSetSTEPConfigurationData = "Step.SetStepConfigurationData";
		private const string _stepExportFaceEdgePropertiesParamId = "Step.ExportFaceEdgeProperties";
		private const string _stepSplitPeriodicFacesParamId = "Step.SplitPeriodicFaces";
		private const string _stepExport3DCurvesParamId = "Step.Export3DCurves";
        /// <summary>
        /// Each IFC id matches one user preference in IFCExportOptions: four toggles, followed by
        /// two integer preferences for the units and the IFC4 export type.
        /// </summary>
        private const string _ifcOmniClassParamId = "Ifc.OmniClass";
        private const string _ifcUniClassParamId = "Ifc.UniClass";
        private const string _ifcCustomPropertiesParamId = "Ifc.CustomProperties";
        private const string _ifcMaterialAndMassPropertiesParamId = "Ifc.MaterialAndMassProperties";
        private const string _ifcUnitsParamId = "Ifc.Units";
        private const string _ifcIfc4ExportTypeParamId = "Ifc.Ifc4ExportTypeParam";
        /// <summary>
        /// The ACIS ids match three integer preferences (geometry, version, units) and three
        /// toggles in ACISExportOptions.
        /// </summary>
        private const string _acisGeometryTypeParamId = "Acis.GeometryType";
		private const string _acisVersionParamId = "Acis.Version";
		private const string _acisUnitsParamId = "Acis.Units";
		private const string _acisExportFaceEdgePropertiesParamId = "Acis.ExportFaceEdgeProperties";
		private const string _acisSplitPeriodicFacesParamId = "Acis.SplitPeriodicFaces";
		private const string _acisWriteMultiBodyPartIntoSingleACISBodyParamId = "Acis.WriteMultiBodyPartIntoSingleAcisBody";
		/// <summary>
		/// VRML has three settings: two integer preferences for the version and units, and one
		/// toggle for writing all components to a single file.
		/// </summary>
		private const string _vrmlVersionParamId = "Vrml.Version";
		private const string _vrmlUnitParamId = "Vrml.Unit";
		private const string _vrmlSaveAllComponentsIntoOneFileParamId = "Vrml.SaveAllComponentsIntoOneFile";
		/// <summary>
		/// Of the six STL ids, the unit and quality ids are written as integer preferences and the
		/// other four as toggles, including the binary choice, which the task holds as a combo box
		/// over bool.
		/// </summary>
		private const string _stlOutputAsBinaryParamId = "Stl.OutputAsBinary";
		private const string _stlLengthUnitParamId = "Stl.LengthUnit";
		private const string _stlQualityParamId = "Stl.Quality";
		private const string _stlDontTranslateToPositiveSpace = "Stl.DontTranslateToPositiveSpace";
		private const string _stlSaveAllComponentsIntoOneFileParamId = "Stl.SaveAllComponentsIntoOneFile";
		private const string _stlCheckForInterferencesParamId = "Stl.CheckForInterferences";
		/// <summary>
		/// The six eDrawings ids become five booleans and one enum in EDrawingsExportOptions. All
		/// six are stored in the application as toggles, the enum included.
		/// </summary>
		private const string _eDrawingsAllowMeasureParamId = "eDrawings.AllowMeasure";
		private const string _eDrawingsAllowSTLParamId = "eDrawings.AllowSTL";
		private const string _eDrawingsSaveBomParamId = "eDrawings.SaveBom";
		private const string _eDrawingsSaveAnimationParamId = "eDrawings.SaveAnimation";
		private const string _eDrawingsSaveAnimationToAllConfigsParamId = "eDrawings.SaveAnimationToAllConfigs";
		private const string _eDrawingsRecalculateAnimationParamId = "eDrawings.RecalculateAnimation";
		/// <summary>
		/// The two 3D PDF ids form their own group, Pdf3DExportOptionParamIds, separate from the
		/// plain PDF ids that follow.
		/// </summary>
		private const string _pdf3DAccuracyParamId = "Pdf.3D.Accuracy";
		private const string _pdf3DUseLossyCompressionParamId = "Pdf.3D.UseLossyCompression";
		/// <summary>
		/// Two of the PDF ids, the DPI settings, hold plain ints that go to integer preferences
		/// without a cast. The other six hold flags that go to toggles.
		/// </summary>
		private const string _pdfInColourParamId = "Pdf.InColour";
		private const string _pdfEmbedFontsParamId = "Pdf.EmbedFonts";
		private const string _pdfHighQualityLinesParamId = "Pdf.HighQualityLines";
		private const string _pdfShadedDraftDPIParamId = "Pdf.ShadedDraftDpi";
		private const string _pdfSharpenedOleDpiParamId = "Pdf.SharpenedOleDpi";
		private const string _pdfPrintHeaderAndFooterParamId = "Pdf.PrintHeaderAndFooter";
		private const string _pdfUseSpecifiedPrinterLineWeightsParamId = "Pdf.UseSpecifiedPrintLineWeights";
		private const string _pdfIncludeLayersSetToNotPrintParamId = "Pdf.IncludeLayersSetToNotPrint";
		/// <summary>
		/// These ids are read by PSDPNGExportOptions, and through it by the JPG and TIF subclasses.
		/// A change to any of them therefore reaches all three image option types.
		/// </summary>
		private const string _tifImageTypeParamId = "TifImage.Type";
		private const string _tifPrintCaptureParamId = "TifImage.PrintCapture";
		/// <summary>
		/// The DPI, paper size, width and height ids belong to print capture. Width and height are
		/// kept here in millimetres, while the matching preferences hold metres.
		/// </summary>
		private const string _tifPrintCaptureDpiParamId = "TifImage.PrintCapture.Dpi";
		private const string _tifPrintCapturePaperSizeParamId = "TifImage.PrintCapture.PaperSize";
		private const string _tifPrintCapturePaperWidthParamId = "TifImage.PrintCapture.PaperWidth";
		private const string _tifPrintCapturePaperHeightParamId = "TifImage.PrintCapture.PaperHeight";
        /// <summary>
        /// The JPG compression id and the TIF compression scheme id each form a one-id group and
        /// are read only by their own subclass, on top of the shared image settings.
        /// </summary>
        private const string _jpgCompressionParamId = "Jpg.Compression";
        private const string _tifCompressionSchemeParamId = "Tif.CompressionScheme";
		#endregion

		/// <summary>
		/// Entries are listed newest first so the first item is the default choice of the combo box
		/// when no explicit default is passed.
		/// </summary>
		private readonly List<ComboBoxSourceData<swParasolidOutputVersion_e>> _parasolidOutputVersionComboBoxSource = new List<ComboBoxSourceData<swParasolidOutputVersion_e>>() { new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_Latest, "Latest"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_27_0, "27.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_26_0, "26.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_25_0, "25.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_24_0, "24.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_23_0, "23.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_22_0, "22.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_21_0, "21.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_20_0, "20.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_19_1, "19.1"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_18_1, "18.1"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_17_1, "17.1"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_16_1, "16.1"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_16_0, "16.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_15_1, "15.1"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_15_0, "15.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_14_0, "14.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_13_0, "13.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_12_1, "12.1"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_12_0, "12.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_11_1, "11.1"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_11_0, "11.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_10_0, "10.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_9_1, "9.1"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_9_0, "9.0"), new ComboBoxSourceData<swParasolidOutputVersion_e>(swParasolidOutputVersion_e.swParasolidOutputVersion_8_0, "8.0") };
		/// <summary>
		/// Each entry pairs an enum member with a display label. IGESExportOptions casts the chosen
		/// member to int and writes it to swIgesRepresentation, so only the member reaches the
		/// application and the label text has no effect on the export.
		/// </summary>
		private readonly List<ComboBoxSourceData<swIGESRepresentation_e>> _igesIGESRepresentationComboBoxSource = new List<ComboBoxSourceData<swIGESRepresentation_e>>() { new ComboBoxSourceData<swIGESRepresentation_e>(swIGESRepresentation_e.swIGESRepresentation_TrimmedSurface, "Trimmed Surface (type 144)"), new ComboBoxSourceData<swIGESRepresentation_e>(swIGESRepresentation_e.swIGESRepresentation_BrepRevolve, "Manifold Solid (type 186)"), new ComboBoxSourceData<swIGESRepresentation_e>(swIGESRepresentation_e.swIGESRepresentation_BoundedSurface, "Bounded Surface (type 143)") };
		/// <summary>
		/// There are two curve representations. The chosen member is written as an int to
		/// swIGESCurveRepresentation, separately from the wireframe flag.
		/// </summary>
		private readonly List<ComboBoxSourceData<swIGESCurveRepresentation_e>> _igesIGESCurveRepresentationComboBoxSource = new List<ComboBoxSourceData<swIGESCurveRepresentation_e>>() { new ComboBoxSourceData<swIGESCurveRepresentation_e>(swIGESCurveRepresentation_e.swIGESCurveRepresentation_BSpline, "B-Splines (type 126)"), new ComboBoxSourceData<swIGESCurveRepresentation_e>(swIGESCurveRepresentation_e.swIGESCurveRepresentation_SplineFitToLinesArcs, "Parametric Splines (type 112)") };
		/// <summary>
		/// These are eleven target-system choices, written as an int to swIGESSystem. The
		/// upper-case labels are display text only.
		/// </summary>
		private readonly List<ComboBoxSourceData<swIGESPreferredSystem_e>> _igesIGESSystemComboBoxSource = new List<ComboBoxSourceData<swIGESPreferredSystem_e>>() { new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_Standard, "STANDARD"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_AlgorithmNURBS, "NURBS"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_Alias, "ALIAS"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_Alphacam, "ALPHACAM"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_Ansys, "ANSYS"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_Cosmos, "COSMOS"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_Mastercam, "MASTERCAM"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_Multicam, "MULTICAM"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_SmartCam, "SMARTCAM"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_SurfCam, "SURFCAM"), new ComboBoxSourceData<swIGESPreferredSystem_e>(swIGESPreferredSystem_e.swIGESPreferredSystem_Tekcam, "TEKSOFT") };
		/// <summary>
		/// STEP reuses the ACIS geometry enum and offers Wireframe and Wireframe and sketch as its
		/// second and third entries. STEPExportOptions writes the member's integer to
		/// swStepExportAs, so only the enum's numbering matters to that preference.
		/// </summary>
		private readonly List<ComboBoxSourceData<swAcisOutputGeometryPreference_e>> _stepGeometryTypeComboBoxSource = new List<ComboBoxSourceData<swAcisOutputGeometryPreference_e>>() { new ComboBoxSourceData<swAcisOutputGeometryPreference_e>(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreferenceSolidSurface, "Solid / Surface geometry"), new ComboBoxSourceData<swAcisOutputGeometryPreference_e>(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreferenceWireframe, "Wireframe"), new ComboBoxSourceData<swAcisOutputGeometryPreference_e>(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreferenceWireframeSketch, "Wireframe and sketch entities") };
        /// <summary>
        /// The three IFC4 export types are written as ints to swIfc4ExportType when the IFC options
        /// are applied.
        /// </summary>
        private readonly List<ComboBoxSourceData<swIFCExportSaveType_e>> _ifcGeometryTypeComboBoxSource = new List<ComboBoxSourceData<swIFCExportSaveType_e>>() { new ComboBoxSourceData<swIFCExportSaveType_e>(swIFCExportSaveType_e.swIFCExport_Brep, "BREP"), new ComboBoxSourceData<swIFCExportSaveType_e>(swIFCExportSaveType_e.swIFCExport_BrepTess, "BREP and Tessellation"), new ComboBoxSourceData<swIFCExportSaveType_e>(swIFCExportSaveType_e.swIFCExport_Tess, "Tessellation") };
        /// <summary>
        /// This list uses the same enum type as the STEP list but has 3D curve entries in place of
        /// the wireframe ones. It feeds swAcisOutputGeometryPreference instead of swStepExportAs.
        /// </summary>
        private readonly List<ComboBoxSourceData<swAcisOutputGeometryPreference_e>> _acisGeometryTypeComboBoxSource = new List<ComboBoxSourceData<swAcisOutputGeometryPreference_e>>() { new ComboBoxSourceData<swAcisOutputGeometryPreference_e>(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreferenceSolidSurface, "Solid / Surface geometry"), new ComboBoxSourceData<swAcisOutputGeometryPreference_e>(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreference3dCurves, "3D curves"), new ComboBoxSourceData<swAcisOutputGeometryPreference_e>(swAcisOutputGeometryPreference_e.swAcisOutputGeometryPreference3dCurvesSketch, "3D curves and sketch entities") };
		/// <summary>
		/// The display labels are plain major numbers; the Latest member is shown as "22" rather
		/// than as a separate entry, so it must stay first to act as the default.
		/// </summary>
		private readonly List<ComboBoxSourceData<swAcisOutputVersion_e>> _acisVersionComboBoxSource = new List<ComboBoxSourceData<swAcisOutputVersion_e>>() { new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_Latest, "22"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_21_0, "21"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_20_0, "20"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_19_0, "19"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_18_0, "18"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_17_0, "17"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_16_0, "16"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_15_0, "15"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_14_0, "14"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_13_0, "13"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_12_0, "12"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_11_0, "11"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_10_0, "10"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_9_0, "9"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_8_0, "8"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_7_0, "7"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_6_0, "6"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_5_0, "5"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_4_0, "4"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_3_0, "3"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_2_0, "2"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_1_0, "1"), new ComboBoxSourceData<swAcisOutputVersion_e>(swAcisOutputVersion_e.swAcisOutputVersion_0_0, "0") };
		/// <summary>
		/// One list instance is handed to the four unit parameters of IFC, ACIS, VRML and STL, so
		/// editing this list changes the offered units for all four formats. A snapshot read from
		/// the application is cast to swLengthUnit_e and can hold a unit outside these five.
		/// </summary>
		private readonly List<ComboBoxSourceData<swLengthUnit_e>> _lengthUnitComboBoxSource = new List<ComboBoxSourceData<swLengthUnit_e>>() { new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swMM, "Millimeters"), new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swCM, "Centimeters"), new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swMETER, "Meters"), new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swINCHES, "Inches"), new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swFEET, "Feet") };
		/// <summary>
		/// There are two VRML versions. The VRML parameter passes VRML 1.0 as an explicit default.
		/// </summary>
		private readonly List<ComboBoxSourceData<swVrmlOutputVersion_e>> _vrmlVersionComboBoxSource = new List<ComboBoxSourceData<swVrmlOutputVersion_e>>() { new ComboBoxSourceData<swVrmlOutputVersion_e>(swVrmlOutputVersion_e.swVrmlOutputVersion1_0, "VRML 1.0"), new ComboBoxSourceData<swVrmlOutputVersion_e>(swVrmlOutputVersion_e.swVrmlOutputVersion97, "VRML 97") };
		/// <summary>
		/// Binary comes first and maps to true. The STL parameter also passes true as its default,
		/// so both the position and the explicit default point at Binary.
		/// </summary>
		private readonly List<ComboBoxSourceData<bool>> _stlOutputAsBinaryComboBoxSource = new List<ComboBoxSourceData<bool>>() { new ComboBoxSourceData<bool>(true, "Binary"), new ComboBoxSourceData<bool>(false, "ASCII") };
		/// <summary>
		/// Only Coarse and Fine are offered. A snapshot read from swExportStlQuality is cast to the
		/// enum and may hold any other value, which SetExportOptions then writes back as the same
		/// integer.
		/// </summary>
		private readonly List<ComboBoxSourceData<swSTLQuality_e>> _stlQualityComboBoxSource = new List<ComboBoxSourceData<swSTLQuality_e>>() { new ComboBoxSourceData<swSTLQuality_e>(swSTLQuality_e.swSTLQuality_Coarse, "Coarse"), new ComboBoxSourceData<swSTLQuality_e>(swSTLQuality_e.swSTLQuality_Fine, "Fine") };
		/// <summary>
		/// The values are the real dots per inch. The list is shared by both PDF DPI parameters,
		/// and each of them registers 96, the first entry, as its explicit default.
		/// </summary>
		private readonly List<ComboBoxSourceData<int>> _pdfDPIComboBoxSource = new List<ComboBoxSourceData<int>>() { new ComboBoxSourceData<int>(96, "96"), new ComboBoxSourceData<int>(200, "200"), new ComboBoxSourceData<int>(300, "300"), new ComboBoxSourceData<int>(600, "600") };
		/// <summary>
		/// The labels do not follow the enum names: AbsMin is shown as Low, AbsMax as High and
		/// Default as Maximum. Keep this order if the UI order matters, because the labels are
		/// matched by position in this list only.
		/// </summary>
		private readonly List<ComboBoxSourceData<sw3DPDFAccuracy_e>> _pdfAccuracyComboBoxSource = new List<ComboBoxSourceData<sw3DPDFAccuracy_e>>() { new ComboBoxSourceData<sw3DPDFAccuracy_e>(sw3DPDFAccuracy_e.sw3DPdfAccuracyAbsMin, "Low"), new ComboBoxSourceData<sw3DPDFAccuracy_e>(sw3DPDFAccuracy_e.sw3DPdfAccuracyMed, "Medium"), new ComboBoxSourceData<sw3DPDFAccuracy_e>(sw3DPDFAccuracy_e.sw3DPdfAccuracyAbsMax, "High"), new ComboBoxSourceData<sw3DPDFAccuracy_e>(sw3DPDFAccuracy_e.sw3DPdfAccuracyDefault, "Maximum") };
		/// <summary>
		/// User Defined must stay in this list because the image events enable the width and height
		/// fields only when it is chosen.
		/// </summary>
		private readonly List<ComboBoxSourceData<swDwgPaperSizes_e>> _paperSizesComboBoxSourceData = new List<ComboBoxSourceData<swDwgPaperSizes_e>>() { new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperAsize, "A - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperAsizeVertical, "A - Portrait"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperBsize, "B - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperCsize, "C - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperDsize, "D - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperEsize, "E - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA4size, "A4 - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA4sizeVertical, "A4 - Portrait"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA3size, "A3 - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA2size, "A2 - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA1size, "A1 - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPaperA0size, "A0 - Landscape"), new ComboBoxSourceData<swDwgPaperSizes_e>(swDwgPaperSizes_e.swDwgPapersUserDefined, "User Defined") };
		/// <summary>
		/// There are three TIFF image types. The image parameter passes RgbFullColor, the second
		/// entry, as an explicit default.
		/// </summary>
		private readonly List<ComboBoxSourceData<swTiffImageType_e>> _tifImageTypeComboBoxSourceData = new List<ComboBoxSourceData<swTiffImageType_e>>() { new ComboBoxSourceData<swTiffImageType_e>(swTiffImageType_e.swTiffImageType_BlackWhite, "Black & white (bilevel)"), new ComboBoxSourceData<swTiffImageType_e>(swTiffImageType_e.swTiffImageType_RgbFullColor, "RGB full colour"), new ComboBoxSourceData<swTiffImageType_e>(swTiffImageType_e.swTiffImageType_GrayScale, "Gray scale") };
		/// <summary>
		/// Group 4 Fax must remain the last entry. The TIF rule builds the colour-image list with
		/// TakeWhile up to Group4, so any entry placed after it would also be dropped for colour
		/// and gray images.
		/// </summary>
		private readonly List<ComboBoxSourceData<swTiffCompressionScheme_e>> _tifCompressionSchemeComboBoxSourceData = new List<ComboBoxSourceData<swTiffCompressionScheme_e>>() { new ComboBoxSourceData<swTiffCompressionScheme_e>(swTiffCompressionScheme_e.swTiffCompressionScheme_Uncompressed, "Uncompressed"), new ComboBoxSourceData<swTiffCompressionScheme_e>(swTiffCompressionScheme_e.swTiffCompressionScheme_Packbits, "Packbits"), new ComboBoxSourceData<swTiffCompressionScheme_e>(swTiffCompressionScheme_e.swTiffCompressionScheme_Group4, "Group 4 Fax") };

		/// <summary>
		/// Registers every parameter for all formats once. The derived task decides which groups
		/// are visible through SetExportOptionParameterVisibility, so registration does not depend
		/// on the chosen file type.
		/// </summary>
		public ExportAsTask(IApplicationData applicationData) : base(applicationData)
		{
			// This parameter and the next three have no Category and appear in none of the id
			// lists below, so no format group covers them. The folder default is one FileDirectory
			// special-variable item with empty text.
			TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(SAVE_DIRECTORY_PATH_PARAM_ID, "Export Folder", "The folder to export the file to", defaultDirectory: new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileDirectory, "") }));
			// AllowUniqueNumber lets the file name parameter add a unique number, so repeated
			// exports do not have to collide on the same name.
			TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(SAVE_FILE_NAME_PARAM_ID, "Export File Name", "The file name to export the file as", defaultValue: new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileName, "") })
			{
				AllowUniqueNumber = true
			});
			// The parameter id doubles as its display name here, so renaming the constant also
			// changes the label shown to the user.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERWRITE_PARAM_ID, OVERWRITE_PARAM_ID, "If checked then any existing file will be overwritten", false));

			// category is reassigned before each group, and each object initializer copies its
			// current value into the new parameter. A parameter therefore belongs to whichever
			// category string was last assigned above its registration.
			string category = "Export Options";
			// This flag only shows or hides the option groups through the event in
			// RegisterParameterEvents. Applying and restoring the CAD preferences is left to the
			// derived task using the IExportOptions classes.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERRIDE_EXPORT_SETTINGS_PARAM_ID, "Override export settings", "If checked, allows for the existing Export Options in System Settings to be overridden during file export. Settings will be restored to their original selections once the export is completed. NOTE: This option is only available for the Professional version of SolidQueue or above.", false) { Category = category });

			// The Parasolid group has two settings, which ParasolidExportOptions reads as an enum
			// and a flag.
			category = "Parasolid Export Options";
			// No default is passed, so the combo box starts on the first source entry, the latest
			// Parasolid version.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swParasolidOutputVersion_e>(_parasolidOutputVersionParamId, "Version", "The solid/surface entity type to export", _parasolidOutputVersionComboBoxSource) { Category = category });
			// This flag is written to the swXTAssemSaveFormat toggle when the Parasolid options
			// are applied.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_parasolidFlattenAssemblyHierarchyParamId, "Flatten assembly hierarchy", "Flattens the assembly hierarchy in the Parasolid output", false) { Category = category });

			// The eleven IGES settings registered below are read in this same order by
			// IGESExportOptions, which takes them as positional constructor arguments.
			category = "IGES Export Options";
			// Together with the wireframe flag this defaults to on. The IGES events force at least
			// one of the two to stay true.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_igesExportSolidAndSurfaceParamId, "Export solid / surface entities", "Specifies whether to export data as solid or surface entities") { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swIGESRepresentation_e>(_igesIGESRepresentationParamId, "Solid / surface representation:", "Specifies IGES representation type", _igesIGESRepresentationComboBoxSource) { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_igesExportAsWireframeParamId, "Export wireframe (3D curves)", "Specifies whether to convert solid body to a 3D wireframe representation in the IGES file", false) { Category = category });
			// This value is written as an int to swIGESCurveRepresentation whether or not the
			// wireframe flag above it is set.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swIGESCurveRepresentation_e>(_igesIGESCurveRepresentationParamId, "Wireframe (3D curve) representation:", "Specifies the IGES curve representation", _igesIGESCurveRepresentationComboBoxSource) { Category = category });
			// The target-system choice is written as an int to swIGESSystem.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swIGESPreferredSystem_e>(_igesIGESSystemParamId, "Surface representation / System preference:", "Specifies the IGES system setting", _igesIGESSystemComboBoxSource) { Category = category });
			// IGES has both the wireframe flag above and this 3D curve features flag. They are
			// stored in the separate toggles swIgesExportAsWireframe and swIgesExport3DCurves.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_igesExport3DCurvesParamId, "Export 3D Curve features", "Specifies whether to include 3D curve features in the exported file") { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_igesExportSketchEntitiesParamId, "Export sketch entities", "Specifies whether to export sketch entities", false) { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_igesHighTrimCurveAccuracyParamId, "Use high trim curve accuracy", "Specifies whether to use high-trim curve accuracy") { Category = category });
			// The assembly-only and part-only notes in these three descriptions are text only.
			// IGESExportOptions writes all three preferences on every apply, whatever the document
			// type.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_igesSaveAllComponentsIntoOneFileParamId, "Save all components of an assembly in one file", "Specifies whether to save all assembly components, sub-assemblies, and sub-assembly components in one file; for assemblies only") { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_igesFlattenAssemblyHierarchyParamId, "Flatten assembly hierarchy", "Specifies whether to save assembly in flattened hierarchy (one level); for assemblies only") { Category = category });
			// This flag is stored in the swIGESExportSplitPeriodicFaces toggle.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_igesExportSplitPeriodicFacesParamId, "Split periodic faces", "Specifies whether to split periodic faces; for parts only") { Category = category });

			// The five STEP settings map to swStepExportAs and four toggles in STEPExportOptions.
			category = "STEP Export Options";
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swAcisOutputGeometryPreference_e>(_stepGeometryTypeParamId, "Output as", "The geometry to export", _stepGeometryTypeComboBoxSource) { Category = category });
			// This flag maps to the swStepExportSTEPConfigurationData toggle and is registered as
			// off.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_stepSetSTEPConfigurationData, "Set STEP configuration data", "Specifies whether to export STEP configuration data", false) { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_stepExportFaceEdgePropertiesParamId, "Export face / edge properties", "Specifies whether to export face and edge properties") { Category = category });
			// STEP, IGES and ACIS each register their own split periodic faces flag, and each is
			// kept in a different toggle. Setting one of them leaves the other two unchanged.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_stepSplitPeriodicFacesParamId, "Split periodic faces", "Specifies whether to split periodic faces on export") { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_stepExport3DCurvesParamId, "Export 3D Curve features", "Specifies whether to include 3D curve features in the exported file") { Category = category });

            category = "IFC Export Options";
            // OmniClass and Uniclass are independent flags. Nothing here prevents both from being
            // checked, and each is written to its own toggle.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_ifcOmniClassParamId, "OmniClass", "Output as OmniClass", false) { Category = category });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_ifcUniClassParamId, "Uniclass2015", "Output as Uniclass", false) { Category = category });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_ifcCustomPropertiesParamId, "Custom Properties", "Exports custom properties") { Category = category });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_ifcMaterialAndMassPropertiesParamId, "Material and Mass Properties", "Exports material and mass properties") { Category = category });
            // This uses the shared length-unit list. The chosen swLengthUnit_e member is written
            // as an int to swIfcExportUnits.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swLengthUnit_e>(_ifcUnitsParamId, "Units", "The length units to export the document as", _lengthUnitComboBoxSource) { Category = category });
            // The chosen type is written to swIfc4ExportType. The combo box has no explicit
            // default argument.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swIFCExportSaveType_e>(_ifcIfc4ExportTypeParamId, "IFC4 Export", "The export type for IFC4 files", _ifcGeometryTypeComboBoxSource) { Category = category });

            // ACISExportOptions reads the six ACIS settings in registration order.
            category = "ACIS Export Options";
			// The geometry choice is written as an int to swAcisOutputGeometryPreference.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swAcisOutputGeometryPreference_e>(_acisGeometryTypeParamId, "Output as", "The geometry to export", _acisGeometryTypeComboBoxSource) { Category = category });
			// The default is passed explicitly as Latest, which is also the first entry of the
			// ACIS version list.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swAcisOutputVersion_e>(_acisVersionParamId, "Version", "The version to export", _acisVersionComboBoxSource, swAcisOutputVersion_e.swAcisOutputVersion_Latest) { Category = category });
			// This is the same shared unit list as IFC, VRML and STL. Here the value goes to
			// swAcisOutputUnits.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swLengthUnit_e>(_acisUnitsParamId, "Units", "The length units to export the document as", _lengthUnitComboBoxSource) { Category = category });
			// Face and edge properties are stored in the swAcisExportAttribute toggle.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_acisExportFaceEdgePropertiesParamId, "Export face / edge properties", "Specifies whether to export face and edge properties") { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_acisSplitPeriodicFacesParamId, "Split periodic faces", "Specifies whether to split periodic faces on export") { Category = category });
			// This flag is written to swAcisWriteMultiBodyAsSingleBody and is registered as off.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_acisWriteMultiBodyPartIntoSingleACISBodyParamId, "Write multi body part into a single ACIS Body", "Combines a multi body part into a single ACIS body", defaultValue: false) { Category = category });

			// VRMLExportOptions reads the three VRML settings in this order.
			category = "VRML Export Options";
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swVrmlOutputVersion_e>(_vrmlVersionParamId, "Version", "The version to export", _vrmlVersionComboBoxSource, swVrmlOutputVersion_e.swVrmlOutputVersion1_0) { Category = category });
			// The VRML units go to swExportVrmlUnits as an int.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swLengthUnit_e>(_vrmlUnitParamId, "Units", "The length units to export the document as", _lengthUnitComboBoxSource) { Category = category });
			// This flag is stored in the swExportVrmlWritePart toggle.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_vrmlSaveAllComponentsIntoOneFileParamId, "Save all components of an assembly in one file", "Specifies whether to save all of the components of an assembly to a single VRML (.wrl) file") { Category = category });

			category = "STL Export Options";
			// A combo box over bool maps Binary to true and ASCII to false. It is read back
			// through SolidQueueComboBoxParameter<bool>, not through a boolean parameter.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<bool>(_stlOutputAsBinaryParamId, "Output as", "The data storage method in the STL file", _stlOutputAsBinaryComboBoxSource, true) { Category = category });
			// The STL units go to swExportStlUnit as an int.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swLengthUnit_e>(_stlLengthUnitParamId, "Units", "The length units to export the document as", _lengthUnitComboBoxSource) { Category = category });
			// Coarse, the first quality entry, is also passed as the explicit default.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swSTLQuality_e>(_stlQualityParamId, "Resolution", "The tessellation quality of the STL file", _stlQualityComboBoxSource, swSTLQuality_e.swSTLQuality_Coarse) { Category = category });
			// This flag is stored in the swExportStlOutput toggle, and STLExportOptions reads that
			// toggle back as the do-not-translate flag.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_stlDontTranslateToPositiveSpace, "Do not translate STL output data to positive space", "Specifies whether exported parts maintain original position in global space, relative to origin", false) { Category = category });
			// This flag is stored in swExportStlWritePart and is registered as off.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_stlSaveAllComponentsIntoOneFileParamId, "Save all components of an assembly in a single file", "Specifies whether to save the assembly and its components to a single file", false) { Category = category });
			// Enabled only while saving all components into one file is checked, as enforced in
			// SetupSTLSpecificParameterEvents.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_stlCheckForInterferencesParamId, "Check for interferences", "Specifies whether to check for interference prior to saving assembly document; 'Save all components of an assembly in a single file' must be checked", false) { Category = category });

			// The six eDrawings settings map to five toggles and one enum in
			// EDrawingsExportOptions.
			category = "eDrawings Export Options";
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_eDrawingsAllowMeasureParamId, "Allow Measurement", "Enables measurement of the document in the eDrawings viewer") { Category = category });
			// Allowing STL export in the viewer is registered as off and maps to
			// swEDrawingExportAllowSTLExport.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_eDrawingsAllowSTLParamId, "Allow Export To STL", "Enables export of the document to STL in the eDrawings viewer", defaultValue: false) { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_eDrawingsSaveBomParamId, "Save Table Features", "If checked then includes table information (such as BOM) in the eDrawings document") { Category = category });
			// This flag maps to swEDrawingExportSaveAnimation and is read separately from the
			// configuration choice below it.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_eDrawingsSaveAnimationParamId, "Save Motion Studies", "If checked then includes motion studies in the eDrawings document (this may increase file creation time and size)") { Category = category });
			// The default AllConfigs leaves the recalculate option disabled, because that option
			// is enabled only for LastCalculatedOnly.
			TaskParameters.RegisterParameter(new SolidQueueEnumParameter<EDrawingsSaveAnimationToAllConfigsE>(_eDrawingsSaveAnimationToAllConfigsParamId, "Motion Study Configurations", "Select if only the last calculated configuration, or all configurations should contain motion studies in the eDrawings document", EDrawingsSaveAnimationToAllConfigsE.AllConfigs) { Category = category });
			// This flag is written to swEDrawingExportRecalcMotionStudies and is registered as
			// off.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_eDrawingsRecalculateAnimationParamId, "Recalculate Motion Study", "If checked then recalculates the motion study if the results are out of date", false) { Category = category });

			// PDFExportOptions reads the eight PDF settings in this order: three flags, two DPI
			// values, then three more flags.
			category = "PDF Export Options";
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_pdfInColourParamId, "Export PDF in colour", "Specifies whether to save documents in color when saving to PDF") { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_pdfEmbedFontsParamId, "Embed fonts", "Specifies whether to embed fonts when saving documents  to PDF") { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_pdfHighQualityLinesParamId, "High quality lines", "Specifies whether to save drawing documents in high quality when saving to PDF", false) { Category = category });
			// Both DPI parameters share one list and pass 96 as an explicit default. The chosen
			// number is written unchanged to its integer preference.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<int>(_pdfShadedDraftDPIParamId, "Shaded / Draft geometry DPI", "For drawings only; controls dots per inch (DPI) setting for shaded and draft geometry; increased value improves quality while increasing the file size and the time to save the file", _pdfDPIComboBoxSource, 96) { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<int>(_pdfSharpenedOleDpiParamId, "Sharpened OLE DPI", "For drawings only; controls DPI setting for Object Linking and Embedding (OLE) objects; increased value improves quality while increasing the file size and the time to save the file", _pdfDPIComboBoxSource, 96) { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_pdfPrintHeaderAndFooterParamId, "Print header / footer", "Specifies whether to use the header and footer specified in File > Print > Header Footer when saving documents to PDF", false) { Category = category });
			// The label speaks of specified printer line weights. The value is kept in the
			// UseCurrentPrintLineWeights property and the swPdfExportUseCurrentPrintLineWeights
			// toggle.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_pdfUseSpecifiedPrinterLineWeightsParamId, "Use specified printer line weights (File, Print, Line Weights)", "Specifies whether to use the default printer line weights when saving documents to PDF") { Category = category });
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_pdfIncludeLayersSetToNotPrintParamId, "Include layers set to not print", "Specifies whether to include layers set not to print", false) { Category = category });

			// The 3D PDF accuracy and compression are registered under a category of their own,
			// apart from the plain PDF options.
			category = "3D PDF Export Options";
			// AbsMin, labelled Low, is the explicit default. The chosen member is written as an
			// int to swPdf3DExportAccuracy.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<sw3DPDFAccuracy_e>(_pdf3DAccuracyParamId, "Accuracy", "The accuracy of the 3D PDF", _pdfAccuracyComboBoxSource, sw3DPDFAccuracy_e.sw3DPdfAccuracyAbsMin) { Category = category });
			// This flag is stored in the swPdf3DExportCompression toggle.
			TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_pdf3DUseLossyCompressionParamId, "Use Lossy compression on tessellation", "Specifies whether to use lossy compression on tessellation") { Category = category });

			// The image settings below are read by PSDPNGExportOptions, except the JPG compression
			// and the TIF compression scheme, which only their own subclasses read.
			category = "Image Export Options";
			// RGB full colour is passed as the default even though it is the second list entry.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swTiffImageType_e>(_tifImageTypeParamId, "Image Type", "The type of image to export", _tifImageTypeComboBoxSourceData, swTiffImageType_e.swTiffImageType_RgbFullColor) { Category = category });
			// ScreenCapture is member 0 of TifScreenPrintCaptureE, so this default is written as 0
			// to swTiffScreenOrPrintCapture.
			TaskParameters.RegisterParameter(new SolidQueueEnumParameter<TifScreenPrintCaptureE>(_tifPrintCaptureParamId, "Capture Type", "The type of capture to export", TifScreenPrintCaptureE.ScreenCapture) { Category = category });
			// The slider runs from 1 to 100 with step 1 and a default of 1, which is the least
			// compression. The value is written unchanged to the JPEG compression preference.
			TaskParameters.RegisterParameter(new SolidQueueSliderParameter<int>(_jpgCompressionParamId, "JPG Compression", "The compression to use. 1 is for lowest compression (highest quality), 100 is for the highest compression (lowest quality)", 1, 100, 1, 1) { Category = category });
			// Uncompressed is the explicit default. Only TIFExportOptions writes the scheme, as an
			// int, to swTiffCompressionScheme.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swTiffCompressionScheme_e>(_tifCompressionSchemeParamId, "Compression Scheme", "The compression scheme to use when saving the Tiff image", _tifCompressionSchemeComboBoxSourceData, swTiffCompressionScheme_e.swTiffCompressionScheme_Uncompressed) { Category = category });

			// The DPI choices are built from plain numbers, and the first value, 50, becomes the
			// default.
			List<ComboBoxSourceData<int>> tifPrintCaptureDPIList = ComboBoxSourceData<int>.GetSourceData(new List<int>() { 50, 72, 100, 150, 200, 240, 300, 360, 400, 600, 720, 800, 1200, 1440, 2880 });

			// First() cannot throw here because the literal list above has fifteen entries.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<int>(_tifPrintCaptureDpiParamId, "Print Capture DPI", "The dots per inch (DPI) at which to export the print capture", tifPrintCaptureDPIList, tifPrintCaptureDPIList.First().Value) { Category = category });
			// A landscape is the explicit default paper size. The member is cast to int and
			// written to swTiffPrintPaperSize.
			TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swDwgPaperSizes_e>(_tifPrintCapturePaperSizeParamId, "Paper size", "The paper size at which to export the print capture", _paperSizesComboBoxSourceData, swDwgPaperSizes_e.swDwgPaperAsize) { Category = category });
			// Width and height are kept in millimetres here; the defaults 297 by 210 are the A4
			// landscape sheet. PSDPNGExportOptions divides them by 1000 to get the metres that the
			// preference stores, so 297 becomes 0.297. The minimum is 1 and the step is 25.
			TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_tifPrintCapturePaperWidthParamId, "Width", "The print capture width", 1.0, double.MaxValue, 25, 297, false) { Category = category });
			// Height uses the same minimum of 1, step of 25, double.MaxValue upper bound and final
			// false argument as width.
			TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_tifPrintCapturePaperHeightParamId, "Height", "The print capture height", 1.0, double.MaxValue, 25, 210, false) { Category = category });
        }

		/// <summary>
		/// Each property returns a new list on every access, so callers may change the result
		/// without affecting the class. Derived tasks use these groups to show or hide options for
		/// each format.
		/// </summary>
		protected List<string> ParasolidExportOptionParamIds => new List<string>() { _parasolidOutputVersionParamId, _parasolidFlattenAssemblyHierarchyParamId };
		/// <summary>
		/// This list holds eleven ids, the same set as the IGESExportOptions constructor arguments.
		/// An id registered in the constructor but left out of a list like this one would be missed
		/// by any visibility code that works from the groups.
		/// </summary>
		protected List<string> IgesExportOptionParamIds => new List<string>() { _igesExportSolidAndSurfaceParamId, _igesIGESRepresentationParamId, _igesExportAsWireframeParamId, _igesIGESCurveRepresentationParamId, _igesIGESSystemParamId, _igesExport3DCurvesParamId, _igesExportSketchEntitiesParamId, _igesHighTrimCurveAccuracyParamId, _igesSaveAllComponentsIntoOneFileParamId, _igesFlattenAssemblyHierarchyParamId, _igesExportSplitPeriodicFacesParamId };
		/// <summary>
		/// The STEP, IFC and ACIS lists hold five, six and six ids, one for each parameter
		/// registered in their categories.
		/// </summary>
		protected List<string> StepExportOptionParamIds => new List<string>() { _stepGeometryTypeParamId, _stepSetSTEPConfigurationData, _stepExportFaceEdgePropertiesParamId, _stepSplitPeriodicFacesParamId, _stepExport3DCurvesParamId };
        protected List<string> IfcExportOptionParamIds => new List<string>() { _ifcOmniClassParamId, _ifcUniClassParamId, _ifcCustomPropertiesParamId, _ifcMaterialAndMassPropertiesParamId, _ifcUnitsParamId, _ifcIfc4ExportTypeParamId };
        protected List<string> AcisExportOptionParamIds => new List<string>() { _acisGeometryTypeParamId, _acisVersionParamId, _acisUnitsParamId, _acisExportFaceEdgePropertiesParamId, _acisSplitPeriodicFacesParamId, _acisWriteMultiBodyPartIntoSingleACISBodyParamId };
		/// <summary>
		/// VRML has three ids, STL six and eDrawings six, and each list matches its category in the
		/// constructor one to one.
		/// </summary>
		protected List<string> VrmlExportOptionParamIds => new List<string>() { _vrmlVersionParamId, _vrmlUnitParamId, _vrmlSaveAllComponentsIntoOneFileParamId };
		protected List<string> StlExportOptionParamIds => new List<string>() { _stlOutputAsBinaryParamId, _stlLengthUnitParamId, _stlQualityParamId, _stlDontTranslateToPositiveSpace, _stlSaveAllComponentsIntoOneFileParamId, _stlCheckForInterferencesParamId };
		protected List<string> EDrawingExportOptionParamIds => new List<string>() { _eDrawingsAllowMeasureParamId, _eDrawingsAllowSTLParamId, _eDrawingsSaveBomParamId, _eDrawingsSaveAnimationParamId, _eDrawingsSaveAnimationToAllConfigsParamId, _eDrawingsRecalculateAnimationParamId };
		/// <summary>
		/// The 3D PDF ids are a group of their own, so a derived task can show them without the
		/// plain PDF group, or the reverse.
		/// </summary>
		protected List<string> Pdf3DExportOptionParamIds => new List<string>() { _pdf3DAccuracyParamId, _pdf3DUseLossyCompressionParamId };
		protected List<string> PdfExportOptionParamIds => new List<string>() { _pdfInColourParamId, _pdfEmbedFontsParamId, _pdfHighQualityLinesParamId, _pdfShadedDraftDPIParamId, _pdfSharpenedOleDpiParamId, _pdfPrintHeaderAndFooterParamId, _pdfUseSpecifiedPrinterLineWeightsParamId, _pdfIncludeLayersSetToNotPrintParamId };
		/// <summary>
		/// The PSD group also holds the shared print-capture ids that the JPG and TIF options
		/// inherit through PSDPNGExportOptions.
		/// </summary>
		protected List<string> PsdExportOptionParamIds => new List<string>() { _tifImageTypeParamId, _tifPrintCaptureParamId, _tifPrintCaptureDpiParamId, _tifPrintCapturePaperSizeParamId, _tifPrintCapturePaperWidthParamId, _tifPrintCapturePaperHeightParamId };
        /// <summary>
        /// JPGExportOptions and TIFExportOptions read the PsdExportOptionParamIds parameters as
        /// well as their own single id.
        /// </summary>
        protected List<string> JpgExportOptionParamIds => new List<string>() { _jpgCompressionParamId };
        protected List<string> TifExportOptionParamIds => new List<string>() { _tifCompressionSchemeParamId };

		/// <summary>
		/// Called whenever the override flag or the file type changes, and once at the end of
		/// RegisterParameterEvents, so the derived task must handle any combination of the two.
		/// </summary>
		protected abstract void SetExportOptionParameterVisibility();

		/// <summary>
		/// Expects FILE_TYPE_PARAM_ID to have been registered, which this constructor does not do,
		/// so the derived task must register it before this method runs. The final visibility call
		/// sets the initial state after all handlers are attached.
		/// </summary>
		protected override void RegisterParameterEvents()
		{
			// The += adds a new handler on each call of this method. Calling it twice would run
			// the visibility update twice for every change.
			TaskParameters.GetSingleParameter(OVERRIDE_EXPORT_SETTINGS_PARAM_ID).PropertyChanged += (sender, e) =>
			{
				// Only a Value notification triggers the update, and other property notifications
				// are ignored. The name is compared as a plain string, so it has to match the name
				// the parameter raises.
				if (e.PropertyName == "Value")
				{
					SetExportOptionParameterVisibility();
				}
			};
			// A file-type change takes the same path as a change of the override flag, so
			// switching formats re-runs SetExportOptionParameterVisibility.
			TaskParameters.GetSingleParameter(FILE_TYPE_PARAM_ID).PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Value")
				{
					SetExportOptionParameterVisibility();
				}
			};
			// The dependency rules below run only when a watched value changes, not at setup.
			// Until the first change, the enabled state is the one each parameter was created
			// with.
			SetupIGESSpecificParameterEvents();
			SetupSTLSpecificParameterEvents();
			SetupEDrawingSpecificParameterEvents();
			SetupTIFSpecificParameterEvents();
			SetupImageSpecificParameterEvents();
			SetExportOptionParameterVisibility();
		}

		#region Export Options

		/// <summary>
		/// Each options class has two roles. Built from the task it holds the user's choices; built
		/// from the application it holds a snapshot of the current preferences. Calling
		/// SetExportOptions on a snapshot restores those preferences after an export.
		/// </summary>
		protected class ParasolidExportOptions : IExportOptions
		{
			/// <summary>
			/// The public parameterless constructor produces an empty instance used only to call
			/// the GetExportOptions factories; its property values are defaults.
			/// </summary>
			public ParasolidExportOptions() { }

			/// <summary>
			/// The constructor is private, so a filled instance comes only from the two factory
			/// methods, and both pass the version first and the flatten flag second.
			/// </summary>
			private ParasolidExportOptions(swParasolidOutputVersion_e version, bool flattenAssemblyHierarchy)
			{
				Version = version;
				FlattenAssemblyHierarchy = flattenAssemblyHierarchy;
			}

			/// <summary>
			/// Get-only properties are set once in the constructor, so a captured snapshot keeps
			/// its values until SetExportOptions writes them back.
			/// </summary>
			public swParasolidOutputVersion_e Version { get; }
			public bool FlattenAssemblyHierarchy { get; }

			/// <summary>
			/// This reads the parameter values at the moment of the call. The instance it is called
			/// on contributes nothing, so an empty instance is enough.
			/// </summary>
			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The generic argument must be the type registered under each id: a combo box over
				// swParasolidOutputVersion_e for the version and a boolean parameter for the flag.
				return new ParasolidExportOptions(task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swParasolidOutputVersion_e>>(_parasolidOutputVersionParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_parasolidFlattenAssemblyHierarchyParamId).Value);
			}

			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// Integer preferences are cast straight to the enum, so a value outside the known
				// members passes through unchanged and is written back as-is on restore.
				return new ParasolidExportOptions((swParasolidOutputVersion_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swParasolidOutputVersion), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swXTAssemSaveFormat));
			}

			/// <summary>
			/// This writes the version as its integer and the flag as a toggle, the same two
			/// preferences the application factory reads, so a snapshot round-trips.
			/// </summary>
			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swParasolidOutputVersion, (int)Version);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swXTAssemSaveFormat, FlattenAssemblyHierarchy);
			}
		}

		/// <summary>
		/// Holds the eleven IGES settings. The representation, curve representation and system are
		/// integer preferences, and the other eight are toggles.
		/// </summary>
		protected class IGESExportOptions : IExportOptions
		{
			public IGESExportOptions() { }

			/// <summary>
			/// Eight of the eleven arguments are bools passed by position. Both factories must keep
			/// the same order, because swapping two of them still compiles but stores each value
			/// under the other setting.
			/// </summary>
			private IGESExportOptions(bool exportSolidAndSurface, swIGESRepresentation_e igesRepresentation, bool exportAsWireframe, swIGESCurveRepresentation_e igesCurveRepresentation, swIGESPreferredSystem_e igesSystem, bool export3DCurves, bool exportSketchEntities, bool highTrimCurveAccuracy, bool saveAllComponentsIntoOneFile, bool flattenAssemblyHierarchy, bool exportSplitPeriodic)
			{
				ExportSolidAndSurface = exportSolidAndSurface;
				IGESRepresentation = igesRepresentation;
				ExportAsWireframe = exportAsWireframe;
				IGESCurveRepresentation = igesCurveRepresentation;
				IGESSystem = igesSystem;
				Export3DCurves = export3DCurves;
				ExportSketchEntities = exportSketchEntities;
				HighTrimCurveAccuracy = highTrimCurveAccuracy;
				SaveAllComponentsIntoOneFile = saveAllComponentsIntoOneFile;
				FlattenAssemblyHierarchy = flattenAssemblyHierarchy;
				ExportSplitPeriodic = exportSplitPeriodic;
			}

			public bool ExportSolidAndSurface { get; }
			public swIGESRepresentation_e IGESRepresentation { get; }
			public bool ExportAsWireframe { get; }
			public swIGESCurveRepresentation_e IGESCurveRepresentation { get; }
			public swIGESPreferredSystem_e IGESSystem { get; }
			public bool Export3DCurves { get; }
			public bool ExportSketchEntities { get; }
			public bool HighTrimCurveAccuracy { get; }
			public bool SaveAllComponentsIntoOneFile { get; }
			public bool FlattenAssemblyHierarchy { get; }
			public bool ExportSplitPeriodic { get; }

			/// <summary>
			/// This reads each IGES parameter in registration order, using combo boxes for the
			/// three enum settings and boolean parameters for the rest.
			/// </summary>
			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				return new IGESExportOptions(task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_igesExportSolidAndSurfaceParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swIGESRepresentation_e>>(_igesIGESRepresentationParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_igesExportAsWireframeParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swIGESCurveRepresentation_e>>(_igesIGESCurveRepresentationParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swIGESPreferredSystem_e>>(_igesIGESSystemParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_igesExport3DCurvesParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_igesExportSketchEntitiesParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_igesHighTrimCurveAccuracyParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_igesSaveAllComponentsIntoOneFileParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_igesFlattenAssemblyHierarchyParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_igesExportSplitPeriodicFacesParamId).Value);
			}

			/// <summary>
			/// Reads the same eleven preferences that SetExportOptions writes, in the same order,
			/// so a snapshot taken before an export round-trips exactly.
			/// </summary>
			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				return new IGESExportOptions(solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExportSolidAndSurface),
					(swIGESRepresentation_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIgesRepresentation),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExportAsWireframe),
					(swIGESCurveRepresentation_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIGESCurveRepresentation),
					(swIGESPreferredSystem_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIGESSystem),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExport3DCurves),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExportSketchEntities),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesHighTrimCurveAccuracy),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExportSaveFileOption),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesFlattenAssemblyOption),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIGESExportSplitPeriodicFaces));
			}

			/// <summary>
			/// The enum settings are cast to int for the integer preferences.
			/// SaveAllComponentsIntoOneFile goes to swIgesExportSaveFileOption and
			/// FlattenAssemblyHierarchy to swIgesFlattenAssemblyOption.
			/// </summary>
			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExportSolidAndSurface, ExportSolidAndSurface);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIgesRepresentation, (int)IGESRepresentation);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExportAsWireframe, ExportAsWireframe);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIGESCurveRepresentation, (int)IGESCurveRepresentation);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIGESSystem, (int)IGESSystem);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExport3DCurves, Export3DCurves);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExportSketchEntities, ExportSketchEntities);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesHighTrimCurveAccuracy, HighTrimCurveAccuracy);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesExportSaveFileOption, SaveAllComponentsIntoOneFile);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIgesFlattenAssemblyOption, FlattenAssemblyHierarchy);
				// The split flag uses the swIGESExportSplitPeriodicFaces toggle, which the
				// application factory reads back into ExportSplitPeriodic.
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIGESExportSplitPeriodicFaces, ExportSplitPeriodic);
			}
		}

		/// <summary>
		/// Holds the five STEP settings. GeometryType reuses the ACIS geometry enum and is the only
		/// integer preference among them.
		/// </summary>
		protected class STEPExportOptions : IExportOptions
		{
			public STEPExportOptions() { }

			private STEPExportOptions(swAcisOutputGeometryPreference_e geometryType, bool setSTEPConfigurationData, bool exportFaceEdgeProperties, bool splitPeriodicFaces, bool export3DCurves)
			{
				GeometryType = geometryType;
				SetSTEPConfigurationData = setSTEPConfigurationData;
				ExportFaceEdgeProperties = exportFaceEdgeProperties;
				SplitPeriodicFaces = splitPeriodicFaces;
				Export3DCurves = export3DCurves;
			}

			public swAcisOutputGeometryPreference_e GeometryType { get; }
			public bool SetSTEPConfigurationData { get; }
			public bool ExportFaceEdgeProperties { get; }
			public bool SplitPeriodicFaces { get; }
			public bool Export3DCurves { get; }

			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The geometry combo box is read as swAcisOutputGeometryPreference_e, the type
				// used at registration, followed by the four flags in registration order.
				return new STEPExportOptions(task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swAcisOutputGeometryPreference_e>>(_stepGeometryTypeParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stepSetSTEPConfigurationData).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stepExportFaceEdgePropertiesParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stepSplitPeriodicFacesParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stepExport3DCurvesParamId).Value);
			}

			/// <summary>
			/// STEP stores its geometry choice in swStepExportAs.
			/// </summary>
			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				return new STEPExportOptions((swAcisOutputGeometryPreference_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swStepExportAs), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportSTEPConfigurationData), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportFaceEdgeProps), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportSplitPeriodic), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExport3DCurveFeatures));
			}

			/// <summary>
			/// This writes back the same five preferences the application factory reads, so a
			/// snapshot taken before an export restores all of them.
			/// </summary>
			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swStepExportAs, (int)GeometryType);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportSTEPConfigurationData, SetSTEPConfigurationData);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportFaceEdgeProps, ExportFaceEdgeProperties);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExportSplitPeriodic, SplitPeriodicFaces);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swStepExport3DCurveFeatures, Export3DCurves);
			}
		}

		/// <summary>
		/// Holds the six IFC settings: four toggles, the length unit and the IFC4 export type.
		/// </summary>
		protected class IFCExportOptions : IExportOptions
		{
			public IFCExportOptions() { }

			private IFCExportOptions(bool omniClass, bool uniClass, bool customProperties, bool materialAndMassProperties, swLengthUnit_e units, swIFCExportSaveType_e ifc4ExportType)
			{
				OmniClass = omniClass;
				UniClass = uniClass;
				CustomProperties = customProperties;
				MaterialAndMassProperties = materialAndMassProperties;
				Units = units;
				Ifc4ExportType = ifc4ExportType;
			}

			public bool OmniClass { get; }
			public bool UniClass { get; }
			public bool CustomProperties { get; }
			public bool MaterialAndMassProperties { get; }
			public swLengthUnit_e Units { get; }
			public swIFCExportSaveType_e Ifc4ExportType { get; }

			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The argument order is OmniClass, Uniclass, custom properties, material and mass,
				// units, then export type, and the application factory passes its values in the
				// same order.
				return new IFCExportOptions(task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_ifcOmniClassParamId).Value, 
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_ifcUniClassParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_ifcCustomPropertiesParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_ifcMaterialAndMassPropertiesParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swLengthUnit_e>>(_ifcUnitsParamId).Value,
					task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swIFCExportSaveType_e>>(_ifcIfc4ExportTypeParamId).Value);
			}

			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// Units and export type come back as raw integers cast to their enums, so values
				// outside the listed choices survive a round trip.
				return new IFCExportOptions(solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIfcExportOmniClass),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIfcExportUniClass),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIfcExportCustomProperties),
					solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swIfcExportMaterialAndMassProperties),
					(swLengthUnit_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIfcExportUnits),
					(swIFCExportSaveType_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIfc4ExportType));
			}

			/// <summary>
			/// The toggles are written first and then the two integer preferences, mirroring the
			/// reads in the factory above.
			/// </summary>
			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIfcExportOmniClass, OmniClass);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIfcExportUniClass, UniClass);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIfcExportCustomProperties, CustomProperties);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swIfcExportMaterialAndMassProperties, MaterialAndMassProperties);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIfcExportUnits, (int)Units);
                solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swIfc4ExportType, (int)Ifc4ExportType);
            }
        }

		/// <summary>
		/// Holds six ACIS settings: geometry, version and units as integer preferences, and three
		/// toggles.
		/// </summary>
		protected class ACISExportOptions : IExportOptions
		{
			public ACISExportOptions() { }

			private ACISExportOptions(swAcisOutputGeometryPreference_e geometryType, swAcisOutputVersion_e version, swLengthUnit_e unit, bool exportFaceEdgeProperties, bool splitPeriodicFaces, bool writeMultiBodyPartIntoSingleACISBody)
			{
				GeometryType = geometryType;
				Version = version;
				Unit = unit;
				ExportFaceEdgeProperties = exportFaceEdgeProperties;
				SplitPeriodicFaces = splitPeriodicFaces;
				WriteMultiBodyPartIntoSingleACISBody = writeMultiBodyPartIntoSingleACISBody;
			}

			public swAcisOutputGeometryPreference_e GeometryType { get; }
			public swAcisOutputVersion_e Version { get; }
			public swLengthUnit_e Unit { get; }
			public bool ExportFaceEdgeProperties { get; }
			public bool SplitPeriodicFaces { get; }
			public bool WriteMultiBodyPartIntoSingleACISBody { get; }

			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The version is read from a combo box over swAcisOutputVersion_e. Latest is one
				// of that enum's members, so it is written as whatever integer that member has.
				return new ACISExportOptions(task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swAcisOutputGeometryPreference_e>>(_acisGeometryTypeParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swAcisOutputVersion_e>>(_acisVersionParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swLengthUnit_e>>(_acisUnitsParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_acisExportFaceEdgePropertiesParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_acisSplitPeriodicFacesParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_acisWriteMultiBodyPartIntoSingleACISBodyParamId).Value);
			}

			/// <summary>
			/// The geometry type is read from and written to swAcisOutputGeometryPreference, and
			/// the units go to swAcisOutputUnits. Restore the snapshot after an export so these
			/// preferences are not left changed.
			/// </summary>
			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				return new ACISExportOptions((swAcisOutputGeometryPreference_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swAcisOutputGeometryPreference), (swAcisOutputVersion_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swAcisVersion), (swLengthUnit_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swAcisOutputUnits), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swAcisExportAttribute), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swAcisExportSplitPeriodic), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swAcisWriteMultiBodyAsSingleBody));
			}

			/// <summary>
			/// Face and edge properties go to swAcisExportAttribute and the single-body flag goes
			/// to swAcisWriteMultiBodyAsSingleBody, the same toggles the application factory reads.
			/// </summary>
			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swAcisOutputGeometryPreference, (int)GeometryType);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swAcisVersion, (int)Version);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swAcisOutputUnits, (int)Unit);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swAcisExportAttribute, ExportFaceEdgeProperties);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swAcisExportSplitPeriodic, SplitPeriodicFaces);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swAcisWriteMultiBodyAsSingleBody, WriteMultiBodyPartIntoSingleACISBody);
			}
		}

		/// <summary>
		/// Holds the VRML version, the units and the flag for writing all components to one file.
		/// </summary>
		protected class VRMLExportOptions : IExportOptions
		{
			public VRMLExportOptions() { }

			private VRMLExportOptions(swVrmlOutputVersion_e version, swLengthUnit_e unit, bool saveAllComponentsIntoOneFile)
			{
				Version = version;
				Unit = unit;
				SaveAllComponentsIntoOneFile = saveAllComponentsIntoOneFile;
			}

			public swVrmlOutputVersion_e Version { get; }
			public swLengthUnit_e Unit { get; }
			public bool SaveAllComponentsIntoOneFile { get; }

			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				return new VRMLExportOptions(task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swVrmlOutputVersion_e>>(_vrmlVersionParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swLengthUnit_e>>(_vrmlUnitParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_vrmlSaveAllComponentsIntoOneFileParamId).Value);
			}

			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// The version comes from swExportVrmlOutput, the units from swExportVrmlUnits and
				// the flag from swExportVrmlWritePart.
				return new VRMLExportOptions((swVrmlOutputVersion_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swExportVrmlOutput), (swLengthUnit_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swExportVrmlUnits), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swExportVrmlWritePart));
			}

			/// <summary>
			/// This writes the three values back to the same preferences, with the version and
			/// units cast to int.
			/// </summary>
			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swExportVrmlOutput, (int)Version);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swExportVrmlUnits, (int)Unit);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swExportVrmlWritePart, SaveAllComponentsIntoOneFile);
			}
		}

		/// <summary>
		/// Holds the six STL settings. OutputAsBinary maps to the swSTLBinaryFormat toggle.
		/// </summary>
		protected class STLExportOptions : IExportOptions
		{
			public STLExportOptions() { }

			private STLExportOptions(bool outputAsBinary, swLengthUnit_e unit, swSTLQuality_e quality, bool dontTranslateToPositiveSpace, bool saveAllComponentsIntoOneFile, bool checkForInterferences)
			{
				OutputAsBinary = outputAsBinary;
				Unit = unit;
				Quality = quality;
				DontTranslateToPositiveSpace = dontTranslateToPositiveSpace;
				SaveAllComponentsIntoOneFile = saveAllComponentsIntoOneFile;
				CheckForInterferences = checkForInterferences;
			}

			public bool OutputAsBinary { get; }
			public swLengthUnit_e Unit { get; }
			public swSTLQuality_e Quality { get; }
			public bool DontTranslateToPositiveSpace { get; }
			public bool SaveAllComponentsIntoOneFile { get; }
			public bool CheckForInterferences { get; }

			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The binary flag is read through a combo box over bool, so true means the Binary
				// entry was chosen. The remaining three flags come from boolean parameters.
				return new STLExportOptions(task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<bool>>(_stlOutputAsBinaryParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swLengthUnit_e>>(_stlLengthUnitParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swSTLQuality_e>>(_stlQualityParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stlDontTranslateToPositiveSpace).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stlSaveAllComponentsIntoOneFileParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_stlCheckForInterferencesParamId).Value);
			}

			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// The interference check is mapped to swExportStlPreview and "do not translate" to
				// swExportStlOutput. Keep these preference ids paired with the same properties in
				// SetExportOptions.
				return new STLExportOptions(solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swSTLBinaryFormat), (swLengthUnit_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swExportStlUnit), (swSTLQuality_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swExportStlQuality), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swExportStlOutput), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swExportStlWritePart), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swExportStlPreview));
			}

			/// <summary>
			/// This writes the same six preferences the application factory reads, with the unit
			/// and quality cast to int.
			/// </summary>
			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swSTLBinaryFormat, OutputAsBinary);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swExportStlUnit, (int)Unit);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swExportStlQuality, (int)Quality);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swExportStlOutput, DontTranslateToPositiveSpace);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swExportStlWritePart, SaveAllComponentsIntoOneFile);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swExportStlPreview, CheckForInterferences);
			}
		}

		/// <summary>
		/// Holds six eDrawings settings. SaveAnimationToAllConfigs is the only one not stored one
		/// to one, because it is turned into a toggle.
		/// </summary>
		protected class EDrawingsExportOptions : IExportOptions
		{
			public EDrawingsExportOptions() { }

			private EDrawingsExportOptions(bool allowMeasure, bool allowExportToSTL, bool saveBom, bool saveAnimation, EDrawingsSaveAnimationToAllConfigsE saveAnimationToAllConfigs, bool recalculateAnimation)
			{
				AllowMeasure = allowMeasure;
				AllowExportToSTL = allowExportToSTL;
				SaveBom = saveBom;
				SaveAnimation = saveAnimation;
				SaveAnimationToAllConfigs = saveAnimationToAllConfigs;
				RecalculateAnimation = recalculateAnimation;
			}

			public bool AllowMeasure { get; }
			public bool AllowExportToSTL { get; }
			public bool SaveBom { get; }
			public bool SaveAnimation { get; }
			public EDrawingsSaveAnimationToAllConfigsE SaveAnimationToAllConfigs { get; }
			public bool RecalculateAnimation { get; }

			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The configuration choice is read through an enum parameter rather than a combo
				// box. It is the only enum setting in this class.
				return new EDrawingsExportOptions(task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_eDrawingsAllowMeasureParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_eDrawingsAllowSTLParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_eDrawingsSaveBomParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_eDrawingsSaveAnimationParamId).Value, task.TaskParameters.GetParameter<SolidQueueEnumParameter<EDrawingsSaveAnimationToAllConfigsE>>(_eDrawingsSaveAnimationToAllConfigsParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_eDrawingsRecalculateAnimationParamId).Value);
			}

			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// The preference is a toggle: true maps to AllConfigs and false to
				// LastCalculatedOnly. The setter reverses the same mapping.
				return new EDrawingsExportOptions(solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportAllowMeasure), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportAllowSTLExport), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveBom), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveAnimation), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveAnimationIn1File) ? EDrawingsSaveAnimationToAllConfigsE.AllConfigs : EDrawingsSaveAnimationToAllConfigsE.LastCalculatedOnly, solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportRecalcMotionStudies));
			}

			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportAllowMeasure, AllowMeasure);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportAllowSTLExport, AllowExportToSTL);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveBom, SaveBom);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveAnimation, SaveAnimation);
				// AllConfigs writes true. LastCalculatedOnly, and any other value of the enum,
				// writes false.
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportSaveAnimationIn1File, SaveAnimationToAllConfigs == EDrawingsSaveAnimationToAllConfigsE.AllConfigs);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swEDrawingExportRecalcMotionStudies, RecalculateAnimation);
			}
		}

		/// <summary>
		/// Holds the two 3D PDF settings: accuracy as an integer preference and lossy compression
		/// as a toggle.
		/// </summary>
		protected class PDF3DExportOptions : IExportOptions
		{
			public PDF3DExportOptions() { }

			private PDF3DExportOptions(sw3DPDFAccuracy_e accuracy, bool useLossyCompression)
			{
				Accuracy = accuracy;
				UseLossyCompression = useLossyCompression;
			}

			public sw3DPDFAccuracy_e Accuracy { get; }
			public bool UseLossyCompression { get; }

			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				return new PDF3DExportOptions(task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<sw3DPDFAccuracy_e>>(_pdf3DAccuracyParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_pdf3DUseLossyCompressionParamId).Value);
			}

			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// Accuracy is read as an integer and cast, so a value outside the four listed
				// entries is kept for the restore.
				return new PDF3DExportOptions((sw3DPDFAccuracy_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdf3DExportAccuracy), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdf3DExportCompression));
			}

			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdf3DExportAccuracy, (int)Accuracy);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdf3DExportCompression, UseLossyCompression);
			}
		}

		/// <summary>
		/// Holds eight PDF settings. The two DPI values are plain ints, not enums.
		/// </summary>
		protected class PDFExportOptions : IExportOptions
		{
			public PDFExportOptions() { }

			/// <summary>
			/// Six of the eight arguments are bools passed by position. Both factories keep the
			/// order in colour, fonts, lines, shaded DPI, OLE DPI, header and footer, line weights,
			/// layers.
			/// </summary>
			private PDFExportOptions(bool inColor, bool embedFonts, bool highQualityLines, int shadedDraftDPI, int oleDPI, bool printHeaderFooter, bool useCurrentPrintLineWeights, bool includeLayersNotToPrint)
			{
				InColor = inColor;
				EmbedFonts = embedFonts;
				HighQualityLines = highQualityLines;
				ShadedDraftDPI = shadedDraftDPI;
				OleDPI = oleDPI;
				PrintHeaderFooter = printHeaderFooter;
				UseCurrentPrintLineWeights = useCurrentPrintLineWeights;
				IncludeLayersNotToPrint = includeLayersNotToPrint;
			}

			public bool InColor { get; }
			public bool EmbedFonts { get; }
			public bool HighQualityLines { get; }
			public int ShadedDraftDPI { get; }
			public int OleDPI { get; }
			public bool PrintHeaderFooter { get; }
			public bool UseCurrentPrintLineWeights { get; }
			public bool IncludeLayersNotToPrint { get; }

			public IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The DPI values come from combo boxes over int, so when taken from the task each
				// is one of 96, 200, 300 or 600.
				return new PDFExportOptions(task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_pdfInColourParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_pdfEmbedFontsParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_pdfHighQualityLinesParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<int>>(_pdfShadedDraftDPIParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<int>>(_pdfSharpenedOleDpiParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_pdfPrintHeaderAndFooterParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_pdfUseSpecifiedPrinterLineWeightsParamId).Value, task.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_pdfIncludeLayersSetToNotPrintParamId).Value);
			}

			public IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// The DPI preferences are read as raw integers. A value that is not one of 96,
				// 200, 300 or 600 can therefore come back in a snapshot, and it is restored
				// unchanged.
				return new PDFExportOptions(solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportInColor), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportEmbedFonts), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportHighQualityLines),solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdfExportShadedDrafDpi), solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdfExportSharpenedOleDpi), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportHeaderFooter), solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportUseCurrentPrintLineWeights),solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportIncludeLayersNotToPrint));
			}

			/// <summary>
			/// The DPI values are written without a cast because they are already ints. The other
			/// six values go to toggles.
			/// </summary>
			public void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportInColor, InColor);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportEmbedFonts, EmbedFonts);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportHighQualityLines, HighQualityLines);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdfExportShadedDrafDpi, ShadedDraftDPI);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swPdfExportSharpenedOleDpi, OleDPI);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportHeaderFooter, PrintHeaderFooter);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportUseCurrentPrintLineWeights, UseCurrentPrintLineWeights);
				solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swPdfExportIncludeLayersNotToPrint, IncludeLayersNotToPrint);
			}
		}

		/// <summary>
		/// Base for the image formats. The print-capture settings are shared, and JPG and TIF
		/// derive from it to add their own compression setting.
		/// </summary>
		protected class PSDPNGExportOptions : IExportOptions
		{
			/// <summary>
			/// The parameterless JPG and TIF constructors call this base constructor implicitly, so
			/// their empty instances start from the same property defaults.
			/// </summary>
			public PSDPNGExportOptions() { }

			/// <summary>
			/// Protected so the JPG and TIF subclasses can copy a base instance's values into their
			/// own constructor.
			/// </summary>
			protected PSDPNGExportOptions(swTiffImageType_e imageType, TifScreenPrintCaptureE captureType, int printCaptureDpi, swDwgPaperSizes_e printCapturePaperSize, double printCaptureWidth, double printCaptureHeight)
			{
				ImageType = imageType;
				CaptureType = captureType;
				PrintCaptureDpi = printCaptureDpi;
				PrintCapturePaperSize = printCapturePaperSize;
				PrintCaptureWidth = printCaptureWidth;
				PrintCaptureHeight = printCaptureHeight;
			}

			/// <summary>
			/// All six values are set once. The subclasses reach them only through the protected
			/// constructor.
			/// </summary>
			public swTiffImageType_e ImageType { get; }
			public TifScreenPrintCaptureE CaptureType { get; }
			public int PrintCaptureDpi { get; }
			public swDwgPaperSizes_e PrintCapturePaperSize { get; }
			public double PrintCaptureWidth { get; }
			public double PrintCaptureHeight { get; }

			/// <summary>
			/// This is virtual so the JPG and TIF classes can add their compression value. They
			/// call it through base to get the shared values.
			/// </summary>
			public virtual IExportOptions GetExportOptions(ExportAsTask task)
			{
				// Width and height are read from numeric up-down parameters in millimetres and
				// stored here unchanged.
				return new PSDPNGExportOptions(task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swTiffImageType_e>>(_tifImageTypeParamId).Value, task.TaskParameters.GetParameter<SolidQueueEnumParameter<TifScreenPrintCaptureE>>(_tifPrintCaptureParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<int>>(_tifPrintCaptureDpiParamId).Value, task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swDwgPaperSizes_e>>(_tifPrintCapturePaperSizeParamId).Value, task.TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(_tifPrintCapturePaperWidthParamId).Value, task.TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(_tifPrintCapturePaperHeightParamId).Value);
			}

			public virtual IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// The paper width and height preferences are stored in metres and multiplied by
				// 1000 to give the millimetres used by the task parameters. For example, 0.297
				// becomes 297.
				return new PSDPNGExportOptions((swTiffImageType_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffImageType), (TifScreenPrintCaptureE)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffScreenOrPrintCapture), solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintDPI), (swDwgPaperSizes_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintPaperSize), solidworksApplication.GetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swTiffPrintDrawingPaperWidth) * 1000, solidworksApplication.GetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swTiffPrintDrawingPaperHeight) * 1000);
			}

			/// <summary>
			/// This is virtual so the subclasses can write their own compression preference first
			/// and then call it through base.
			/// </summary>
			public virtual void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// Image type, capture type and paper size are cast to int, and the DPI is already
				// an int.
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffImageType, (int)ImageType);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffScreenOrPrintCapture, (int)CaptureType);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintDPI, PrintCaptureDpi);
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffPrintPaperSize, (int)PrintCapturePaperSize);
				// Converts back from millimetres to metres, the inverse of the read in
				// GetExportOptions, so 210 is written as 0.21.
				solidworksApplication.SetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swTiffPrintDrawingPaperWidth, PrintCaptureWidth / 1000);
				solidworksApplication.SetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e.swTiffPrintDrawingPaperHeight, PrintCaptureHeight / 1000);
			}
		}

		/// <summary>
		/// Adds the JPEG compression value to the shared image settings.
		/// </summary>
		protected class JPGExportOptions : PSDPNGExportOptions
		{
			public JPGExportOptions() { }

			/// <summary>
			/// Copies the six shared values from a base instance into the base constructor, so a
			/// JPG instance carries everything that PSDPNGExportOptions would write.
			/// </summary>
			private JPGExportOptions(int compression, PSDPNGExportOptions psdPngExportOptions) : base(psdPngExportOptions.ImageType, psdPngExportOptions.CaptureType, psdPngExportOptions.PrintCaptureDpi, psdPngExportOptions.PrintCapturePaperSize, psdPngExportOptions.PrintCaptureWidth, psdPngExportOptions.PrintCaptureHeight)
			{
				Compression = compression;
			}

			public int Compression { get; }

			public override IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The base call returns a plain PSDPNGExportOptions; the cast holds because the
				// base method always constructs that type.
				return new JPGExportOptions(task.TaskParameters.GetParameter<SolidQueueSliderParameter<int>>(_jpgCompressionParamId).Value, (PSDPNGExportOptions)base.GetExportOptions(task));
			}

			/// <summary>
			/// base here calls the PSDPNGExportOptions method directly rather than this override,
			/// so the call does not recurse. The compression is taken as the raw integer
			/// preference.
			/// </summary>
			public override IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				return new JPGExportOptions(solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swJPEGCompression), (PSDPNGExportOptions)base.GetExportOptions(solidworksApplication));
			}

			public override void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// JPEG compression is written before the shared image settings. Both are written,
				// so restoring a JPG snapshot also restores the shared print-capture preferences.
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swJPEGCompression, Compression);
				base.SetExportOptions(solidworksApplication);
			}
		}

		/// <summary>
		/// Adds the TIFF compression scheme to the shared image settings in the same way
		/// JPGExportOptions adds its compression.
		/// </summary>
		protected class TIFExportOptions : PSDPNGExportOptions
		{
			public TIFExportOptions() { }

			private TIFExportOptions(swTiffCompressionScheme_e compressionScheme, PSDPNGExportOptions psdPngExportOptions) : base(psdPngExportOptions.ImageType, psdPngExportOptions.CaptureType, psdPngExportOptions.PrintCaptureDpi, psdPngExportOptions.PrintCapturePaperSize, psdPngExportOptions.PrintCaptureWidth, psdPngExportOptions.PrintCaptureHeight)
			{
				CompressionScheme = compressionScheme;
			}

			public swTiffCompressionScheme_e CompressionScheme { get; }

			public override IExportOptions GetExportOptions(ExportAsTask task)
			{
				// The base call returns the shared values read from the task, and the cast holds
				// because that method builds a PSDPNGExportOptions.
				return new TIFExportOptions(task.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swTiffCompressionScheme_e>>(_tifCompressionSchemeParamId).Value, (PSDPNGExportOptions)base.GetExportOptions(task));
			}

			public override IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication)
			{
				// As in the JPG class, base keeps this from recursing into the override. The
				// scheme is cast from its integer preference.
				return new TIFExportOptions((swTiffCompressionScheme_e)solidworksApplication.GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffCompressionScheme), (PSDPNGExportOptions)base.GetExportOptions(solidworksApplication));
			}

			/// <summary>
			/// The scheme is written first, then the shared image preferences through base, so a
			/// TIF snapshot restores both.
			/// </summary>
			public override void SetExportOptions(SolidWorksApplication solidworksApplication)
			{
				solidworksApplication.SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e.swTiffCompressionScheme, (int)CompressionScheme);
				base.SetExportOptions(solidworksApplication);
			}
		}

		/// <summary>
		/// GetExportOptions works as a factory on an empty instance, and the object it returns is
		/// the one to apply or restore with SetExportOptions.
		/// </summary>
		protected interface IExportOptions
		{
			/// <summary>
			/// Builds a new options object from the task's current parameter values.
			/// </summary>
			IExportOptions GetExportOptions(ExportAsTask task);
			/// <summary>
			/// Builds a snapshot from the application's current user preferences.
			/// </summary>
			IExportOptions GetExportOptions(SolidWorksApplication solidworksApplication);
			/// <summary>
			/// On a snapshot this puts the captured preferences back, and on a task-built object it
			/// applies the task's choices.
			/// </summary>
			void SetExportOptions(SolidWorksApplication solidworksApplication);
		}

		/// <summary>
		/// Member order matters because the enum values are stored in a task parameter; only the
		/// AllConfigs to true mapping is tied to the CAD toggle.
		/// </summary>
		protected enum EDrawingsSaveAnimationToAllConfigsE
		{
			/// <summary>
			/// AllConfigs is member 0, the value passed as the parameter's default, and the only
			/// member that writes true to the toggle.
			/// </summary>
			[Description("Save each motion study in every configuration")]
			AllConfigs,
			[Description("Save only in last calculated configuration")]
			LastCalculatedOnly
		}

		/// <summary>
		/// Cast directly to and from the integer preference swTiffScreenOrPrintCapture, so the
		/// member order must match the application's numbering, with screen capture as 0 and print
		/// capture as 1.
		/// </summary>
		protected enum TifScreenPrintCaptureE
		{
			[Description("Screen capture")]
			ScreenCapture,
			[Description("Print capture")]
			PrintCapture
		}
		#endregion
	}
}
