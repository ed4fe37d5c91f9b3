// Stand-in for the SolidWorks API (a CAD system, not rebuilt): members that these tasks of
// SolidQueue.Tasks call beyond those PrivaLor.SolidWorks and SolidQueue.Core call: the export
// options of ExportAsTask, ExportDrawingAs and ExportAssemblyAs, the units of DocumentUnits, the notes
// of ReplaceNoteText, the bodies of CreateDrawingFromBodies and ExportUniqueCutListBodiesToStep, and
// the structural members of StructuralMemberCondition. Only called members; interface members have default bodies, so the in-memory behaviour
// (Behaviour/) answers them with "does nothing, returns the default" unless it implements them.
namespace SolidWorks.Interop.swconst
{
    public enum sw3DPDFAccuracy_e
    {
        sw3DPdfAccuracyAbsMax = 1,
        sw3DPdfAccuracyAbsMin = 2,
        sw3DPdfAccuracyDefault = 3,
        sw3DPdfAccuracyMed = 4,
    }

    public enum swAcisOutputGeometryPreference_e
    {
        swAcisOutputGeometryPreference3dCurves = 1,
        swAcisOutputGeometryPreference3dCurvesSketch = 2,
        swAcisOutputGeometryPreferenceSolidSurface = 3,
        swAcisOutputGeometryPreferenceWireframe = 4,
        swAcisOutputGeometryPreferenceWireframeSketch = 5,
    }

    public enum swAcisOutputVersion_e
    {
        swAcisOutputVersion_0_0 = 1,
        swAcisOutputVersion_10_0 = 2,
        swAcisOutputVersion_11_0 = 3,
        swAcisOutputVersion_12_0 = 4,
        swAcisOutputVersion_13_0 = 5,
        swAcisOutputVersion_14_0 = 6,
        swAcisOutputVersion_15_0 = 7,
        swAcisOutputVersion_16_0 = 8,
        swAcisOutputVersion_17_0 = 9,
        swAcisOutputVersion_18_0 = 10,
        swAcisOutputVersion_19_0 = 11,
        swAcisOutputVersion_1_0 = 12,
        swAcisOutputVersion_20_0 = 13,
        swAcisOutputVersion_21_0 = 14,
        swAcisOutputVersion_2_0 = 15,
        swAcisOutputVersion_3_0 = 16,
        swAcisOutputVersion_4_0 = 17,
        swAcisOutputVersion_5_0 = 18,
        swAcisOutputVersion_6_0 = 19,
        swAcisOutputVersion_7_0 = 20,
        swAcisOutputVersion_8_0 = 21,
        swAcisOutputVersion_9_0 = 22,
        swAcisOutputVersion_Latest = 23,
    }

    public enum swDxfFormat_e
    {
        swDxfFormatR12 = 1,
        swDxfFormatR13 = 2,
        swDxfFormatR14 = 3,
        swDxfFormatR2000 = 4,
        swDxfFormatR2004 = 5,
        swDxfFormatR2007 = 6,
        swDxfFormatR2010 = 7,
        swDxfFormatR2013 = 8,
    }

    public enum swDxfMultisheet_e
    {
        swDxfActiveSheetOnly = 1,
        swDxfMultiSheet = 2,
        swDxfSeparateSheets = 3,
    }

    public enum swIFCExportSaveType_e
    {
        swIFCExport_Brep = 1,
        swIFCExport_BrepTess = 2,
        swIFCExport_Tess = 3,
    }

    public enum swIGESCurveRepresentation_e
    {
        swIGESCurveRepresentation_BSpline = 1,
        swIGESCurveRepresentation_SplineFitToLinesArcs = 2,
    }

    public enum swIGESPreferredSystem_e
    {
        swIGESPreferredSystem_AlgorithmNURBS = 1,
        swIGESPreferredSystem_Alias = 2,
        swIGESPreferredSystem_Alphacam = 3,
        swIGESPreferredSystem_Ansys = 4,
        swIGESPreferredSystem_Cosmos = 5,
        swIGESPreferredSystem_Mastercam = 6,
        swIGESPreferredSystem_Multicam = 7,
        swIGESPreferredSystem_SmartCam = 8,
        swIGESPreferredSystem_Standard = 9,
        swIGESPreferredSystem_SurfCam = 10,
        swIGESPreferredSystem_Tekcam = 11,
    }

    public enum swIGESRepresentation_e
    {
        swIGESRepresentation_BoundedSurface = 1,
        swIGESRepresentation_BrepRevolve = 2,
        swIGESRepresentation_TrimmedSurface = 3,
    }

    public enum swParasolidOutputVersion_e
    {
        swParasolidOutputVersion_10_0 = 1,
        swParasolidOutputVersion_11_0 = 2,
        swParasolidOutputVersion_11_1 = 3,
        swParasolidOutputVersion_12_0 = 4,
        swParasolidOutputVersion_12_1 = 5,
        swParasolidOutputVersion_13_0 = 6,
        swParasolidOutputVersion_14_0 = 7,
        swParasolidOutputVersion_15_0 = 8,
        swParasolidOutputVersion_15_1 = 9,
        swParasolidOutputVersion_16_0 = 10,
        swParasolidOutputVersion_16_1 = 11,
        swParasolidOutputVersion_17_1 = 12,
        swParasolidOutputVersion_18_1 = 13,
        swParasolidOutputVersion_19_1 = 14,
        swParasolidOutputVersion_20_0 = 15,
        swParasolidOutputVersion_21_0 = 16,
        swParasolidOutputVersion_22_0 = 17,
        swParasolidOutputVersion_23_0 = 18,
        swParasolidOutputVersion_24_0 = 19,
        swParasolidOutputVersion_25_0 = 20,
        swParasolidOutputVersion_26_0 = 21,
        swParasolidOutputVersion_27_0 = 22,
        swParasolidOutputVersion_8_0 = 23,
        swParasolidOutputVersion_9_0 = 24,
        swParasolidOutputVersion_9_1 = 25,
        swParasolidOutputVersion_Latest = 26,
    }

    public enum swSTLQuality_e
    {
        swSTLQuality_Coarse = 1,
        swSTLQuality_Fine = 2,
    }

    public enum swSaveAsmAsPartOptions_e
    {
        swSaveAsmAsPartAllComponents = 1,
        swSaveAsmAsPartExteriorComponents = 2,
        swSaveAsmAsPartExteriorFaces = 3,
    }

    public enum swTiffCompressionScheme_e
    {
        swTiffCompressionScheme_Group4 = 1,
        swTiffCompressionScheme_Packbits = 2,
        swTiffCompressionScheme_Uncompressed = 3,
    }

    public enum swTiffImageType_e
    {
        swTiffImageType_BlackWhite = 1,
        swTiffImageType_GrayScale = 2,
        swTiffImageType_RgbFullColor = 3,
    }

    /// <summary>
    /// The stub numbers these members alphabetically from 1, whereas the SolidWorks interop gives
    /// MKS, IPS and Custom other numbers. So a raw unit-system integer read from a real document
    /// maps to a different member here.
    /// </summary>
    public enum swUnitSystem_e
    {
        swUnitSystem_CGS = 1,
        swUnitSystem_Custom = 2,
        swUnitSystem_IPS = 3,
        swUnitSystem_MKS = 4,
        swUnitSystem_MMGS = 5,
    }

    public enum swUnitsEnergyUnit_e
    {
        swUnitsEnergyUnit_BTU = 1,
        swUnitsEnergyUnit_Erg = 2,
        swUnitsEnergyUnit_Joule = 3,
        swUnitsEnergyUnit_KilowattHour = 4,
    }

    public enum swUnitsMassPropMass_e
    {
        swUnitsMassPropMass_Grams = 1,
        swUnitsMassPropMass_Kilograms = 2,
        swUnitsMassPropMass_Milligrams = 3,
        swUnitsMassPropMass_Pounds = 4,
    }

    public enum swUnitsMassPropVolume_e
    {
        swUnitsMassPropVolume_Angstroms3 = 1,
        swUnitsMassPropVolume_Centiliters = 2,
        swUnitsMassPropVolume_Centimeters3 = 3,
        swUnitsMassPropVolume_Deciliters = 4,
        swUnitsMassPropVolume_Feet3 = 5,
        swUnitsMassPropVolume_Hectoliters = 6,
        swUnitsMassPropVolume_ImperialCubicYard = 7,
        swUnitsMassPropVolume_ImperialGallon = 8,
        swUnitsMassPropVolume_Inches3 = 9,
        swUnitsMassPropVolume_Liters = 10,
        swUnitsMassPropVolume_Meters3 = 11,
        swUnitsMassPropVolume_Microinches3 = 12,
        swUnitsMassPropVolume_Microliters = 13,
        swUnitsMassPropVolume_Microns3 = 14,
        swUnitsMassPropVolume_Milliliters = 15,
        swUnitsMassPropVolume_Millimeters3 = 16,
        swUnitsMassPropVolume_Mils3 = 17,
        swUnitsMassPropVolume_Nanometers3 = 18,
        swUnitsMassPropVolume_USFluidOunce = 19,
        swUnitsMassPropVolume_USGallon = 20,
        swUnitsMassPropVolume_USPint = 21,
    }

    public enum swUnitsPowerUnit_e
    {
        swUnitsPowerUnit_Horsepower = 1,
        swUnitsPowerUnit_Kilowatt = 2,
        swUnitsPowerUnit_Watt = 3,
    }

    public enum swVrmlOutputVersion_e
    {
        swVrmlOutputVersion1_0 = 1,
        swVrmlOutputVersion97 = 2,
    }
}

namespace SolidWorks.Interop.sldworks
{
    public partial interface INote
    {
        /// <summary>The next note in the same view, or null after the last.</summary>
        object GetNext() => null;
    }

    public partial interface IBody2
    {
        /// <summary>Whether this body coincides with another after a rigid transform.</summary>
        bool GetCoincidenceTransform2(object BodyIn, out MathTransform Transform)
        {
            // This default reports no coincidence and hands back a null transform, whatever the
            // two bodies are; SolidWorks instead compares the bodies and, when they match, returns
            // the transform that maps one onto the other.
            Transform = null;
            return false;
        }
    }

    public partial interface IFeatureManager
    {
        /// <summary>Inserts a Delete/Keep Body feature for the selected bodies.</summary>
        Feature InsertDeleteBody2(bool KeepBodies) => null;
    }

    public interface IStructuralMemberFeatureData
    {
        /// <summary>
        /// Reads give null and writes are dropped in this stub, so a path that is set is never read
        /// back; in SolidWorks the property holds the weldment profile path of the structural
        /// member.
        /// </summary>
        string WeldmentProfilePath { get => null; set { } }
    }

    public interface StructuralMemberFeatureData : IStructuralMemberFeatureData
    {
    }
}
