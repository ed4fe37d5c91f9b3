// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the Document Manager interop (reads and writes SolidWorks files without SolidWorks).
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface ISwDMApplication
    {
    }

    public interface ISwDMApplication4 : ISwDMApplication
    {
        ISwDMDocument GetDocument(string filePath, SwDmDocumentType arg1, bool readOnly, out SwDmDocumentOpenError openError);
        ISwDMExternalReferenceOption GetExternalReferenceOptionObject2();
        int GetLatestSupportedFileVersion();
        ISwDMSearchOption GetSearchOptionObject();
    }

    public interface ISwDMComponent
    {
    }

    public interface ISwDMComponent9 : ISwDMComponent
    {
        int ConfigurationID { get; }
        string ConfigurationName { get; }
        SwDmDocumentType DocumentType { get; }
        int ExcludeFromBOM { get; set; }
        ISwDMDocument GetDocument2(bool readOnly, SwDMSearchOption arg1, out SwDmDocumentOpenError openError);
        int GetID();
        bool IsEnvelope();
        bool IsHidden();
        bool IsSuppressed();
        bool IsVirtual { get; }
        string Name2 { get; }
        string PathName { get; }
        bool Replace(string filePath, string configurationName, bool reattachMates);
        object Transform { get; }
    }

    public partial interface ISwDMConfiguration
    {
    }

    public interface ISwDMConfiguration14 : ISwDMConfiguration
    {
        bool AddCustomProperty(string name, SwDmCustomInfoType type, string value);
        string AlternateName2 { get; set; }
        ISwDMApplication Application { get; }
        int BOMPartNoSource { get; set; }
        string Comment2 { get; set; }
        bool DeleteCustomProperty(string name);
        string Description { get; set; }
        ISwDMDocument Document { get; }
        void GetAllCustomPropertyNamesAndValues(out object names, out object types, out object linked, out object evaluated);
        object GetComponents();
        object GetCustomPropertyNames();
        string GetCustomPropertyValues(string name, out SwDmCustomInfoType type, out string linked);
        object GetDisplayStates();
        int GetID();
        object GetMassProperties(out SwDmMassPropError errorCode);
        string GetParentConfigurationName();
        bool IsDirty();
        string Name2 { get; set; }
        string PreviewPNGStreamName { get; }
        void SetCustomProperty(string name, string value);
        int type { get; }
    }

    public interface ISwDMConfigurationMgr
    {
        ISwDMApplication Application { get; }
        ISwDMDocument Document { get; }
        string GetActiveConfigurationName();
        ISwDMConfiguration GetConfigurationByName(string name);
        int GetConfigurationCount();
        object GetConfigurationNames();
    }

    public interface ISwDMDocument
    {
    }

    public partial interface ISwDMDocument21 : ISwDMDocument
    {
        bool AddCustomProperty(string name, SwDmCustomInfoType type, string value);
        ISwDMApplication Application { get; }
        string Author { get; set; }
        void CloseDoc();
        string Comments { get; set; }
        ISwDMConfigurationMgr ConfigurationManager { get; }
        long CreationDate2 { get; }
        bool DeleteCustomProperty(string name);
        string FullName { get; }
        object Get3rdPartyStorage(string arg0, bool arg1);
        object Get3rdPartyStorageStore(string arg0, bool arg1);
        string GetActiveSheetName();
        void GetAllCustomPropertyNamesAndValues(out object customPropertyNames, out object customPropertyTypes, out object customPropertyValues, out object resolvedCustomPropertyValues);
        object GetAllExternalReferences5(SwDMSearchOption arg0, out object statuses, out object type, out object timeStamps, out object configReferences);
        void GetChangedReferences(out object originalRefs, out object changedRefs);
        int GetComponentCount();
        object GetCustomPropertyNames();
        string GetCustomPropertyValues(string name, out SwDmCustomInfoType type, out string value);
        int GetExternalFeatureReferences2(SwDMExternalReferenceOption2 arg0);
        int GetSheetCount();
        object GetSheetNames();
        object GetSheets();
        SwDMTable GetTable(string tableName);
        object GetTableNames(SwDmTableType tableType);
        int GetVersion();
        object GetViews();
        bool HasFrozenFeatures(out bool frozenFeatureNeedsUpdate);
        bool IsDetachedDrawing();
        bool IsSmartComponentDocument();
        string LastSavedBy { get; }
        long LastSavedDate2 { get; }
        bool Release3rdPartyStorage(string name);
        bool Release3rdPartyStorageStore(string name);
        void ReplaceReference(string originalFilePath, string replacementFilePath);
        SwDmDocumentSaveError Save();
        SwDmDocumentSaveError SaveAs(string filePath);
        void SetCustomProperty(string name, string value);
        string Subject { get; set; }
        string Title { get; set; }
        SwDmToolboxPartType ToolboxPart { get; set; }
        object WhereUsed(SwDMSearchOption arg0);
    }

    public interface ISwDMExternalReferenceOption
    {
    }

    public interface ISwDMExternalReferenceOption2 : ISwDMExternalReferenceOption
    {
        object BrokenStatus { get; }
        object ExternalReferences { get; }
        object IDs { get; }
        object ReferencedConfigurations { get; }
        SwDMSearchOption SearchOption { get; set; }
    }

    public interface ISwDMSearchOption
    {
    }

    public interface ISwDMSheet
    {
    }

    public interface ISwDMSheet4 : ISwDMSheet
    {
        object CustomPropertyView { get; }
        int GetID();
        object GetViews();
        string Name { get; }
    }

    public interface ISwDMTable
    {
    }

    public interface ISwDMTable5 : ISwDMTable
    {
        bool DisplayAsOneItem { get; }
        bool Hidden { get; }
        string Name { get; }
        int PartConfigurationGrouping { get; }
    }

    public interface ISwDMView
    {
    }

    public interface ISwDMView2 : ISwDMView
    {
        string Name { get; set; }
        string ReferencedConfiguration { get; }
        int ReferencedConfigurationID { get; }
        string ReferencedDocument { get; }
        SwDMSheet Sheet { get; set; }
        string SheetName { get; set; }
    }

    public interface SwDMApplication : ISwDMApplication
    {
    }

    public interface SwDMApplication4 : ISwDMApplication4, SwDMApplication
    {
    }

    /// <summary>
    /// The Document Manager's class factory, made with new. It hands out the application only for a
    /// valid licence key; the stand-in knows none and refuses every key (returns null), as a refusing
    /// licence check does.
    /// </summary>
    public class SwDMClassFactory
    {
        public SwDMApplication GetApplication(string licenseKey) { return default; }
    }

    public interface SwDMComponent : ISwDMComponent
    {
    }

    public interface SwDMComponent9 : ISwDMComponent9, SwDMComponent
    {
    }

    public interface SwDMConfiguration : ISwDMConfiguration
    {
    }

    public interface SwDMConfiguration14 : ISwDMConfiguration14, SwDMConfiguration
    {
    }

    public interface SwDMConfigurationMgr : ISwDMConfigurationMgr
    {
    }

    public interface SwDMDocument : ISwDMDocument
    {
    }

    public interface SwDMDocument21 : ISwDMDocument21, SwDMDocument
    {
    }

    public interface SwDMExternalReferenceOption : ISwDMExternalReferenceOption
    {
    }

    public interface SwDMExternalReferenceOption2 : ISwDMExternalReferenceOption2, SwDMExternalReferenceOption
    {
    }

    public interface SwDMSearchOption : ISwDMSearchOption
    {
    }

    public interface SwDMSheet : ISwDMSheet
    {
    }

    public interface SwDMSheet4 : ISwDMSheet4, SwDMSheet
    {
    }

    public interface SwDMTable : ISwDMTable
    {
    }

    public interface SwDMTable5 : ISwDMTable5, SwDMTable
    {
    }

    public interface SwDMView : ISwDMView
    {
    }

    public interface SwDMView2 : ISwDMView2, SwDMView
    {
    }

    public enum SwDmCustomInfoType
    {
        swDmCustomInfoText = 1,
    }

    public enum SwDmDocumentOpenError
    {
        swDmDocumentOpenErrorNone = 0,
        swDmDocumentOpenErrorFail = 1,
        swDmDocumentOpenErrorNonSW = 2,
        swDmDocumentOpenErrorFileNotFound = 4,
        swDmDocumentOpenErrorFileReadOnly = 8,
        swDmDocumentOpenErrorNoLicense = 16,
        swDmDocumentOpenErrorFutureVersion = 32,
    }

    public enum SwDmDocumentSaveError
    {
        swDmDocumentSaveErrorNone = 0,
        swDmDocumentSaveErrorReadOnly = 1,
        swDmDocumentSaveErrorFail = 2,
    }

    public enum SwDmDocumentType
    {
        swDmDocumentPart = 1,
        swDmDocumentAssembly = 2,
        swDmDocumentDrawing = 3,
        swDmDocumentUnknown = 4,
    }

    public enum SwDmMassPropError
    {
        swDmMassPropErrFileSavedInOldVersion = 1,
    }

    /// <summary>
    /// Declared empty here, as are SwDmTableType, swDMPartConfigurationGrouping and
    /// swDmConfigurationType. The Document Manager's enums of these names define named values, so
    /// in this stub a value of any of them can only be a cast number.
    /// </summary>
    public enum SwDmReferenceStatus
    {
    }

    public enum SwDmTableType
    {
    }

    public enum SwDmToolboxPartType
    {
        swDmNotAToolboxPart = 1,
        swDmToolboxStandardPart = 2,
    }

    public enum swDMPartConfigurationGrouping
    {
    }

    public enum swDmConfigurationType
    {
    }
}
