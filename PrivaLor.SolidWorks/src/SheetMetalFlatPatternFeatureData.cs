using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Collections.Generic;
using System.Linq;
using IFlatPatternFeatureData = SolidWorks.Interop.sldworks.IFlatPatternFeatureData;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Contains information for a flat pattern feature.
    /// </summary>
    public class SheetMetalFlatPatternFeatureData : SolidWorksObject<FlatPatternFeatureData>
    {
        /// <summary>
        /// Contains information for a flat pattern feature.
        /// </summary>
        /// <param name="flatPatternFeatureData">The <see cref="IFlatPatternFeatureData"/> base object.</param>
        /// <exception cref="ArgumentNullException"/>
        public SheetMetalFlatPatternFeatureData(IFlatPatternFeatureData flatPatternFeatureData) : base((FlatPatternFeatureData)flatPatternFeatureData) {}

        /// <summary>
        /// Contains information for a flat pattern feature.
        /// </summary>
        /// <param name="flatPatternFeatureData">The <see cref="FlatPatternFeatureData"/> base object.</param>
        /// <exception cref="ArgumentNullException"/>
        public SheetMetalFlatPatternFeatureData(FlatPatternFeatureData flatPatternFeatureData) : base(flatPatternFeatureData) { }

        #region Properties

        /// <summary>
        /// Gets or sets the value of flat pattern break corner radius.
        /// </summary>
        public double BreakCornerRadius
        {
            // The value is passed to and from the COM object unchanged, with no unit conversion,
            // unlike the Angle property of sketch block instances, which converts to Angle.
            get => _baseObject.BreakCornerRadius;
            set => _baseObject.BreakCornerRadius = value;
        }

        /// <summary>
        /// Gets or sets the value of flat pattern break corner type.
        /// </summary>
        public swBreakCornerTypes_e BreakCornerType
        {
            // The COM property is an int, so the cast keeps the enum and the int in step; an int
            // outside the enum still casts without error.
            get => (swBreakCornerTypes_e)_baseObject.BreakCornerType;
            set => _baseObject.BreakCornerType = (int)value;
        }

        /// <summary>
        /// Gets or sets whether corner treatment is applied to the flat pattern.
        /// </summary>
        public bool CornerTreatment
        {
            get => _baseObject.CornerTreatment;
            set => _baseObject.CornerTreatment = value;
        }

        /// <summary>
        /// Gets or sets the value of the gap width to sheet metal thickness
        /// when <see cref="CornerTrimReliefType"/> is <see cref="swCornerReliefType_e.swCornerReliefType_Tear"/>.
        /// </summary>
        public double CornerTrimRatioToThickness
        {
            // This ratio applies only while CornerTrimReliefType is Tear; the wrapper does not
            // check the type before reading or writing it.
            get => _baseObject.CornerTrimRatioToThickness;
            set => _baseObject.CornerTrimRatioToThickness = value;
        }

        /// <summary>
        /// Gets or sets the value of corner trim relief width
        /// when <see cref="CornerTrimReliefType"/> is other than <see cref="swCornerReliefType_e.swCornerReliefType_NoRelief"/>.
        /// </summary>
        public double CornerTrimReliefDistance
        {
            get => _baseObject.CornerTrimReliefDistance;
            set => _baseObject.CornerTrimReliefDistance = value;
        }

        /// <summary>
        /// Gets or sets the corner trim relief type.
        /// </summary>
        public swCornerReliefType_e CornerTrimReliefType
        {
            // The COM property is an int, so values outside swCornerReliefType_e pass through the
            // cast unchecked.
            get => (swCornerReliefType_e)_baseObject.CornerTrimReliefType;
            set => _baseObject.CornerTrimReliefType = (int)value;
        }

        /// <summary>
        /// Gets or sets the value of the flat pattern exclude faces.
        /// </summary>
        public List<ModelFace> ExcludedFaces
        {
            // The COM property returns an untyped array, so a result that is not an array reaches
            // Helpers.GetArrayAsList as null.
            get => Helpers.GetArrayAsList<Face2, ModelFace>(_baseObject.ExcludedFaces as System.Array);
            // Setting null throws here in Select, before anything reaches the COM object, and the
            // array passed holds the raw Face2 objects.
            set => _baseObject.ExcludedFaces = value.Select(f => f.COMObject).ToArray();
        }

        /// <summary>
        /// Gets or sets the value of flat pattern fixed face.
        /// Flat pattern fixed face is static when the flat pattern state is unfolded.
        /// </summary>
        public ModelEntity FixedFace
        {
            // FixedFace2 is read as an Entity; any other result becomes null before
            // Helpers.GetObject wraps it.
            get => Helpers.GetObject<Entity, ModelEntity>(_baseObject.FixedFace2 as Entity);
            // Setting null throws a NullReferenceException when COMObject is read, so this setter
            // cannot clear the fixed face.
            set => _baseObject.FixedFace2 = value.COMObject;
        }

        /// <summary>
        /// Gets or sets whether the flat pattern faces are merged.
        /// </summary>
        public bool MergeFace
        {
            get => _baseObject.MergeFace;
            set => _baseObject.MergeFace = value;
        }

        /// <summary>
        /// Gets or sets whether slits are shown in the flat pattern corner reliefs.
        /// </summary>
        public bool ShowSlitInCornerRelief
        {
            get => _baseObject.ShowSlitInCornerRelief;
            set => _baseObject.ShowSlitInCornerRelief = value;
        }

        /// <summary>
        /// Gets or sets whether bends in the flat pattern are simplified.
        /// </summary>
        public bool SimplifyBends
        {
            get => _baseObject.SimplifyBends;
            set => _baseObject.SimplifyBends = value;
        }

        /// <summary>
        /// Gets or sets whether the gap width is based on the sheet metal thickness.
        /// </summary>
        public bool UseRatioToThickness
        {
            get => _baseObject.UseRatioToThickness;
            set => _baseObject.UseRatioToThickness = value;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Accesses the feature's selections.
        /// </summary>
        /// <param name="topLevelDocument">The SOLIDWORKS <see cref="Model"/> containing the assembly.</param>
        /// <param name="component">The <see cref="AssemblyComponent"/> feature is selected from in <paramref name="topLevelDocument"/>.</param>
        /// <returns>True if the accessing the selection succeeds, false if it fails.</returns>
        public bool AccessSelections(Model topLevelDocument, AssemblyComponent component = null)
        {
            // A null component passes null through to the COM call, which is the case for a
            // feature selected directly in the top-level document.
            return _baseObject.AccessSelections(topLevelDocument.COMObject, component?.COMObject);
        }
               
        /// <summary>
        /// Accesses the feature's selections.
        /// </summary>
        /// <param name="assembly">The SOLIDWORKS <see cref="Assembly"/> to look for the feature to adjust.</param>
        /// <param name="component">The <see cref="AssemblyComponent"/> where the feature is located.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <returns>True if the accessing the selection succeeds, false if it fails.</returns>
        public bool AccessSelections(Assembly assembly, AssemblyComponent component)
        {
            // Forwards the assembly's Model, so a null assembly throws before any COM call is
            // made.
            return AccessSelections(assembly.Model, component);
        }

        /// <summary>
        /// Accesses the feature's selections.
        /// </summary>
        /// <param name="part">The SOLIDWORKS <see cref="Part"/> the for the feature to adjust.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <returns>True if the accessing the selection succeeds, false if it fails.</returns>
        public bool AccessSelections(Part part)
        {
            // Passes no component, because a part's features are selected directly in that part.
            return AccessSelections(part.Model);
        }

        /// <summary>
        /// Releases the feature's selections.
        /// </summary>
        public void ReleaseSelectionAccess()
        {
            // Call this after a successful AccessSelections so the selection access is not left
            // open.
            _baseObject.ReleaseSelectionAccess();
        }

        #endregion
    }
}
