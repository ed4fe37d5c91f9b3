/*
 * Wraps three SolidWorks BOM COM objects in typed classes: the BOM feature, its table annotations
 * and the sort settings of one table. Most properties read and write straight through to the
 * wrapped object and cast the integer codes to and from the swconst enums. A BomTableFeature lists
 * its table annotations. A ModelBomTableAnnotation lazily builds and keeps wrappers for its
 * feature and its generic table view. Sorting runs in three steps: fetch a ModelBomTableSortData
 * from the annotation, set its per-level column and direction, then hand it back to Sort.
 */
using System;
using System.Collections.Generic;
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// BomTableFeature which contains information abpout the Bom Content and Bom Formatting
    /// </summary>
    public class BomTableFeature : SolidWorksObject<BomFeature>
    {
        /// <summary>
        /// The explicit cast to the concrete BomFeature class throws InvalidCastException when the
        /// object is not a BomFeature; a null argument passes through as null.
        /// </summary>
        public BomTableFeature(IBomFeature bomFeature) : base((BomFeature)bomFeature) { }
        public BomTableFeature(BomFeature bomFeature) : base(bomFeature) { }

        #region Properties
        public String Configuration
        {
            get => _baseObject.Configuration;
            set => _baseObject.Configuration = value;
        }
        public bool DetailedCutList
        {
            get => _baseObject.DetailedCutList;
            set => _baseObject.DetailedCutList = value;
        }
        public bool DisplayAsOneItem
        {
            get => _baseObject.DisplayAsOneItem;
            set => _baseObject.DisplayAsOneItem = value;
        }
        public bool FollowAssemblyOrder
        {
            // Reads and writes the FollowAssemblyOrder2 member of the COM object.
            get => _baseObject.FollowAssemblyOrder2;
            set => _baseObject.FollowAssemblyOrder2 = value;
        }
        public bool KeepCurrentItemNumbers
        {
            get => _baseObject.KeepCurrentItemNumbers;
            set => _baseObject.KeepCurrentItemNumbers = value;
        }
        public bool KeepMissingItems
        {
            get => _baseObject.KeepMissingItems;
            set => _baseObject.KeepMissingItems = value;
        }
        public swNumberingType_e NumberingTypeOnIndentedBOM
        {
            // Any integer round-trips through the enum cast, including codes that match no named
            // swNumberingType_e member.
            get => (swNumberingType_e)_baseObject.NumberingTypeOnIndentedBOM;
            set => _baseObject.NumberingTypeOnIndentedBOM = (int)value;
        }
        public swPartConfigurationGroupingOption_e PartConfigurationGrouping
        {
            get => (swPartConfigurationGroupingOption_e)_baseObject.PartConfigurationGrouping;
            set => _baseObject.PartConfigurationGrouping = (int)value;
        }
        public swRoutingComponentGroupingOption_e RoutingComponentGrouping
        {
            get => (swRoutingComponentGroupingOption_e)_baseObject.RoutingComponentGrouping;
            set => _baseObject.RoutingComponentGrouping = (int)value;
        }
        public int SequenceStartNumber
        {
            get => _baseObject.SequenceStartNumber;
            set => _baseObject.SequenceStartNumber = value;
        }
        public bool StrikeoutMissingItems
        {
            get => _baseObject.StrikeoutMissingItems;
            set => _baseObject.StrikeoutMissingItems = value;
        }
        public swBomType_e TableType
        {
            get => (swBomType_e)_baseObject.TableType;
            set => _baseObject.TableType = (int)value;
        }
        public swZeroQuantityDisplay_e ZeroQuantityDisplay
        {
            get => (swZeroQuantityDisplay_e)_baseObject.ZeroQuantityDisplay;
            set => _baseObject.ZeroQuantityDisplay = (int)value;
        }
        #endregion

        #region Methods
        public ModelFeature GetFeature()
        {
            // The pattern test yields null both when no feature comes back and when the result is
            // not a Feature.
            if (!(_baseObject.GetFeature() is Feature feature))
            {
                return null;
            }
            return new ModelFeature(feature);
        }
        public string GetReferencedModelName() => _baseObject.GetReferencedModelName();
        /// <summary>
        /// GetTableAnnotations returns an untyped object; the as-cast turns any non-array result
        /// into null before each BomTableAnnotation element is wrapped as a
        /// ModelBomTableAnnotation.
        /// </summary>
        public List<ModelBomTableAnnotation> GetTableAnnotations() => Helpers.GetArrayAsList<BomTableAnnotation, ModelBomTableAnnotation>(_baseObject.GetTableAnnotations() as Array);
        public int GetTableAnnotationCount() => _baseObject.GetTableAnnotationCount();
        #endregion
    }
    /// <summary>
    /// ModelBomTableAnnotation which contains Table information abpout the Bom Content and Bom Formatting
    /// </summary>
    public class ModelBomTableAnnotation : SolidWorksObject<BomTableAnnotation>
    {
        /// <summary>
        /// Caches for the two wrapper properties below; each is built on first read and then reused
        /// for the life of this instance.
        /// </summary>
        private BomTableFeature _bomFeature;
        private ModelTableAnnotation _tableAnnotation;
        public ModelBomTableAnnotation(IBomTableAnnotation bomTableAnnotation) : base((BomTableAnnotation)bomTableAnnotation) { }
        public ModelBomTableAnnotation(BomTableAnnotation bomTableAnnotation) : base(bomTableAnnotation) { }

        #region Properties

        public BomTableFeature BomFeature => _bomFeature ??= new BomTableFeature(_baseObject.BomFeature);
        /// <summary>
        /// When the wrapped object is not also a TableAnnotation, the as-cast yields null, and that
        /// null is what ModelTableAnnotation receives.
        /// </summary>
        public ModelTableAnnotation TableAnnotation => _tableAnnotation ??= new ModelTableAnnotation(_baseObject as TableAnnotation);
        #endregion

        #region Methods

        /// <summary>
        /// Passes the row index and configuration name unchanged to GetComponents2 and wraps each
        /// returned Component2 as an AssemblyComponent.
        /// </summary>
        public List<AssemblyComponent> GetComponents(int rowIndex, string configuration = "") => Helpers.GetArrayAsList<Component2, AssemblyComponent>(_baseObject.GetComponents2(rowIndex, configuration) as Array);
        public ModelBomTableSortData GetBomTableSortData()
        {
            // Returns null when the annotation yields no sort data object rather than wrapping
            // nothing.
            if (!(_baseObject.GetBomTableSortData() is BomTableSortData bomTableSortData))
            {
                return null;
            }
            return new ModelBomTableSortData(bomTableSortData);
        }
        /// <summary>
        /// Passes the COM object from inside the wrapper, so a null argument throws here before
        /// Sort is reached.
        /// </summary>
        public bool Sort(ModelBomTableSortData bomTableSortData) => _baseObject.Sort(bomTableSortData.COMObject);
        #endregion
    }
    /// <summary>
    /// ModelBomTableSortData which contains information about the sort data of the Bom table.
    /// </summary>
    public class ModelBomTableSortData : SolidWorksObject<BomTableSortData>
    {
        public ModelBomTableSortData(IBomTableSortData bomTableSortData) : base((BomTableSortData)bomTableSortData) { }
        public ModelBomTableSortData(BomTableSortData bomTableSortData) : base(bomTableSortData) { }

        #region Properties
        public bool DoNotChangeItemNumber
        {
            get => _baseObject.DoNotChangeItemNumber;
            set => _baseObject.DoNotChangeItemNumber = value;
        }
        public swBomTableSortMethod_e SortMethod
        {
            get => (swBomTableSortMethod_e)_baseObject.SortMethod;
            set => _baseObject.SortMethod = (int)value;
        }
        #endregion

        #region Methods
        /// <summary>
        /// sortOrderIndex picks a level of the sort order; each level has its own direction and
        /// column, read and written through the indexed get_/set_ accessors.
        /// </summary>
        public bool Ascending(int sortOrderIndex) => _baseObject.get_Ascending(sortOrderIndex);
        public void SetAscending(int sortOrderIndex, bool ascending) => _baseObject.set_Ascending(sortOrderIndex, ascending);
        /// <summary>
        /// Returns the table column used at the given sort level; SetColumnIndex below changes it,
        /// and the change takes effect only once the data is passed to Sort.
        /// </summary>
        public int ColumnIndex(int sortOrderIndex) => _baseObject.get_ColumnIndex(sortOrderIndex);
        public void SetColumnIndex(int sortOrderIndex, int columnIndex) => _baseObject.set_ColumnIndex(sortOrderIndex, columnIndex); 
        #endregion
    }
}
