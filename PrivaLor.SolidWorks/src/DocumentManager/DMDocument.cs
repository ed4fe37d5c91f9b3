/*
 * Wraps a Document Manager document (SwDMDocument21) and exposes its summary fields, custom
 * properties, external references, tables, sheets, views and third-party storage as typed .NET
 * members. Most members forward to the COM object held by the base class. Array outputs are turned
 * into lists with GetArrayAsList. Where several parallel arrays are returned, they are zipped by
 * index into record objects, and some methods first check that the lengths match. The Application
 * and ConfigurationManager wrappers are built lazily and cached, and every custom property
 * existence check re-reads the full name list and compares names without regard to case. Disposing
 * the wrapper closes the document and then runs the base disposal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.VisualStudio.OLE.Interop;
using IStorage = Microsoft.VisualStudio.OLE.Interop.IStorage;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace PrivaLor.SolidWorks.DocumentManager
{
    using DocumentManager = global::SolidWorks.Interop.swdocumentmgr;

    /// <summary>
    /// Both constructors cast their argument to SwDMDocument21. For a COM object this cast queries
    /// for that interface and throws InvalidCastException if the object lacks it.
    /// </summary>
    public class DMDocument : SolidWorksObject<DocumentManager.SwDMDocument21>
    {
        /// <summary>
        /// Stays null until Application is first read, and after that the same wrapper is returned
        /// each time.
        /// </summary>
        DMApplication _application = null;
        /// <summary>
        /// Stays null until ConfigurationManager is first read. Priority-order lookups read it, so
        /// the first such lookup creates it.
        /// </summary>
        DMConfigurationManager _configurationManager = null;

        /// <summary>
        /// Accepts the ISwDMDocument interface. The sibling constructor accepts the SwDMDocument
        /// coclass, and both end at the same cast.
        /// </summary>
        public DMDocument(DocumentManager.ISwDMDocument document) : base((DocumentManager.SwDMDocument21)document)
        {
        }

        public DMDocument(DocumentManager.SwDMDocument document) : base((DocumentManager.SwDMDocument21)document)
        {
        }

        /// <summary>
        /// Only the first read wraps the COM Application and stores it, so later reads return that
        /// same instance.
        /// </summary>
        public DMApplication Application => _application ?? (_application = new DMApplication(_baseObject.Application));

        public string Author
        {
            get => _baseObject.Author;
            set => _baseObject.Author = value;
        }

        public string Comments
        {
            get => _baseObject.Comments;
            set => _baseObject.Comments = value;
        }

        /// <summary>
        /// Cached the same way as Application, so all configuration lookups share one
        /// DMConfigurationManager.
        /// </summary>
        public DMConfigurationManager ConfigurationManager => _configurationManager ?? (_configurationManager = new DMConfigurationManager(_baseObject.ConfigurationManager));

        /// <summary>
        /// CreationDate2 is read as seconds since the Unix epoch. DateTimeOffset.DateTime drops the
        /// offset, so the result holds UTC clock time with Kind Unspecified. For example, 86400
        /// becomes midnight one day after the epoch.
        /// </summary>
        public DateTime CreationDate => DateTimeOffset.FromUnixTimeSeconds((long)_baseObject.CreationDate2).DateTime;

        public string FullName => _baseObject.FullName;

        public string LastSavedBy => _baseObject.LastSavedBy;

        /// <summary>
        /// Uses the same Unix-seconds conversion as CreationDate, applied to LastSavedDate2, and
        /// the result is also UTC with Kind Unspecified.
        /// </summary>
        public DateTime LastSavedDate => DateTimeOffset.FromUnixTimeSeconds((long)_baseObject.LastSavedDate2).DateTime;

        public string Subject
        {
            get => _baseObject.Subject;
            set => _baseObject.Subject = value;
        }

        public string Title
        {
            get => _baseObject.Title;
            set => _baseObject.Title = value;
        }

        public DocumentManager.SwDmToolboxPartType ToolboxPart
        {
            get => _baseObject.ToolboxPart;
            set => _baseObject.ToolboxPart = value;
        }

        /// <summary>
        /// Dispose also calls this, so an explicit call followed by Dispose closes the document
        /// twice through COM.
        /// </summary>
        public void CloseDoc() => _baseObject.CloseDoc();

        /// <summary>
        /// Looks a name up in the configuration first and then in the document. A null name throws,
        /// a null configuration means the active one, and the result is null when neither level has
        /// the name.
        /// </summary>
        public string GetCustomPropertyValueInPriorityOrder(string name, DMConfiguration configuration = null)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            var configurationManager = ConfigurationManager;
            // For a reference type, default is null, so leaving out the argument selects the
            // active configuration.
            if (configuration == default)
            {
                configuration = configurationManager.GetActiveConfiguration();
            }

            // A configuration value that exists but is blank or whitespace falls through to the
            // document level. For example, configuration Material = " " and document Material =
            // "Steel" returns "Steel".
            if (configuration.CustomPropertyExists(name))
            {
                var customProperty = configuration.GetCustomProperty(name);
                var value = customProperty?.EvaluatedValue;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value;
                }
            }

            // The document-level value is returned as it is, even when blank or null, and no
            // further fallback follows.
            if (CustomPropertyExists(name))
            {
                var customProperty = GetCustomProperty(name);
                var value = customProperty?.EvaluatedValue;
                return value;
            }

            return default;
        }

        /// <summary>
        /// Every name the helper asks to resolve goes through GetCustomPropertyValueInPriorityOrder
        /// with this same configuration argument, so null again means the active configuration.
        /// </summary>
        public string EvaluateSyntax(string syntax, DMConfiguration configuration = null)
        {
            return Helpers.EvaluateSyntax(syntax, (name) => GetCustomPropertyValueInPriorityOrder(name, configuration));
        }
        
        /// <summary>
        /// A single COM call fills four parallel arrays, and the elements at one index describe one
        /// property: its name, type, raw value and resolved value.
        /// </summary>
        public List<DMCustomProperty> GetAllCustomPropertiesWithValues()
        {
            object customPropertyNames, customPropertyTypes, customPropertyValues, resolvedCustomPropertyValues;
            _baseObject.GetAllCustomPropertyNamesAndValues(out customPropertyNames, out customPropertyTypes, out customPropertyValues, out resolvedCustomPropertyValues);

            List<string> customPropertyNames_List = (customPropertyNames as Array).GetArrayAsList<string>();
            List<DocumentManager.SwDmCustomInfoType> customPropertyTypes_List = (customPropertyTypes as Array).GetArrayAsList<DocumentManager.SwDmCustomInfoType>();
            List<string> customPropertyValues_List = (customPropertyValues as Array).GetArrayAsList<string>();
            List<string> resolvedCustomPropertyValues_List = (resolvedCustomPropertyValues as Array).GetArrayAsList<string>();

            List<DMCustomProperty> customProperties = new List<DMCustomProperty>();

            // The names list decides the loop length, and index i is read from each of the other
            // three lists.
            for (int i = 0; i < customPropertyNames_List.Count; i++)
            {
                customProperties.Add(new DMCustomProperty(customPropertyNames_List[i], customPropertyTypes_List[i], customPropertyValues_List[i], resolvedCustomPropertyValues_List[i]));
            }

            return customProperties;
        }

        /// <summary>
        /// A null name or value throws ArgumentNullException before COM is reached. The bool
        /// returned is the COM call's own result.
        /// </summary>
        public bool AddCustomProperty(string name, DocumentManager.SwDmCustomInfoType type, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            return _baseObject.AddCustomProperty(name, type, value);
        }

        public bool DeleteCustomProperty(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return _baseObject.DeleteCustomProperty(name);
        }

        /// <summary>
        /// Changes only a property that already exists, matching the name without regard to case.
        /// Success is judged by reading the value back.
        /// </summary>
        public bool SetCustomProperty(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            //Check that the custom property exists
            if (!CustomPropertyExists(name))
            {
                // A missing name is not created here; that needs AddCustomProperty.
                return false;
            }

            _baseObject.SetCustomProperty(name, value);

            // The evaluated value read back is compared ordinally with the text written. A value
            // whose evaluated form differs from that text therefore returns false even though it
            // was written, and a property that vanished returns false through the null check.
            return GetCustomProperty(name)?.EvaluatedValue == value;
        }

        /// <summary>
        /// Returns null when the name is absent. Otherwise one COM call returns the resolved value
        /// and fills the type and raw value through out parameters.
        /// </summary>
        public DMCustomProperty GetCustomProperty(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (!CustomPropertyExists(name))
            {
                return default;
            }
            else
            {
                var resolvedValue = _baseObject.GetCustomPropertyValues(name, out var type, out var value);
                return new DMCustomProperty(name, type, value, resolvedValue);
            }
        }

        /// <summary>
        /// Fetches the names from COM on every call with no caching, so additions and deletions
        /// show at once.
        /// </summary>
        public List<string> GetCustomPropertyNames()
        {
            var names = Helpers.GetArrayAsList<string>(_baseObject.GetCustomPropertyNames() as Array);
            return names.ToList();
        }

        /// <summary>
        /// Matches names by ordinal comparison that ignores case, so "PartNo" finds an existing
        /// "PARTNO". Every call fetches the whole name list again.
        /// </summary>
        public bool CustomPropertyExists(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return GetCustomPropertyNames().Any(p => p.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The COM call returns the paths and fills four parallel out arrays. Statuses are cast to
        /// SwDmReferenceStatus, the bool array gives each reference's type flag, and timestamps are
        /// read as Unix seconds.
        /// </summary>
        public List<ExternalReference> GetAllExternalReferences(DMSearchOption searchOption)
        {
            var pathNames = Helpers.GetArrayAsList<string>(_baseObject.GetAllExternalReferences5(searchOption.COMObject, out var statuses, out var type, out var timeStamps, out var configReferences) as Array);
            var referenceStatuses = (statuses as Array).GetArrayAsList<int>().Select(s => (DocumentManager.SwDmReferenceStatus)s).ToList();
            var referenceTypes = (type as Array).GetArrayAsList<bool>();
            // Each int timestamp is converted the same way as CreationDate, into UTC clock time
            // with Kind Unspecified.
            var referenceTimeStamps = (timeStamps as Array).GetArrayAsList<int>().Select(t => DateTimeOffset.FromUnixTimeSeconds(t).DateTime).ToList();
            var configurationReferences = Helpers.GetArrayAsList<string>(configReferences as Array);

            // Validation
            var pathNamesCount = pathNames.Count;
            // If any list's length differs from the path count, the whole call fails with a
            // general Exception instead of returning partial data.
            if (referenceStatuses.Count != pathNamesCount
                || referenceTypes.Count != pathNamesCount
                || referenceTimeStamps.Count != pathNamesCount
                || configurationReferences.Count != pathNamesCount)
            {
                throw new Exception("The external reference data lists are not aligned");
            }

            // Coalesce
            var result = new List<ExternalReference>();
            // The same index in every list describes one reference, which becomes one
            // ExternalReference.
            for (var i = 0; i < pathNamesCount; i++)
            {
                result.Add(new ExternalReference(pathNames[i], configurationReferences[i], referenceTypes[i], referenceStatuses[i], referenceTimeStamps[i]));
            }

            return result;
        }

        /// <summary>
        /// Pairs each original reference path with the changed path at the same index. Lists of
        /// unequal length throw before any pair is built.
        /// </summary>
        public List<(string originalFilePath, string changedFilePath)> GetChangedReferences()
        {
            _baseObject.GetChangedReferences(out var originalRefs, out var changedRefs);

            var originalRefs_List = (originalRefs as Array).GetArrayAsList<string>();
            var changedRefs_List = (changedRefs as Array).GetArrayAsList<string>();

            if (originalRefs_List.Count != changedRefs_List.Count) throw new Exception("The changed references file path lists are not aligned");

            var result = new List<(string originalFilePath, string changedFilePath)>();

            for (int i = 0; i < originalRefs_List.Count; i++)
            {
                result.Add((originalRefs_List[i], changedRefs_List[i]));
            }

            return result;
        }

        /// <summary>
        /// The COM call fills the option object and returns a count. The option's IDs,
        /// ExternalReferences, ReferencedConfigurations and BrokenStatus lists are read only after
        /// that call, and each must hold exactly the count returned.
        /// </summary>
        public List<ExternalFeatureReference> GetExternalFeatureReferences(DMExternalReferenceOption externalReferenceOption)
        {
            int externalReferencesCount = _baseObject.GetExternalFeatureReferences2(externalReferenceOption.COMObject);

            List<int> ids_List = externalReferenceOption.IDs;
            List<string> externalRefs_List = externalReferenceOption.ExternalReferences;
            List<string> referencedConfigurations_List = externalReferenceOption.ReferencedConfigurations;
            List<DocumentManager.SwDmReferenceStatus> brokenStatuses_List = externalReferenceOption.BrokenStatus;

            if (ids_List.Count != externalReferencesCount
                || externalRefs_List.Count != externalReferencesCount
                || referencedConfigurations_List.Count != externalReferencesCount
                || brokenStatuses_List.Count != externalReferencesCount)
            {
                // A length mismatch in any list aborts the call with a general Exception.
                throw new Exception("The external feature reference data lists are not aligned");
            }

            var result = new List<ExternalFeatureReference>();

            for (int i = 0; i < externalReferencesCount; i++)
            {
                result.Add(new ExternalFeatureReference(ids_List[i], externalRefs_List[i], referencedConfigurations_List[i], brokenStatuses_List[i]));
            }

            return result;
        }

        /// <summary>
        /// A null COM table maps to null rather than to an empty wrapper.
        /// </summary>
        public DMTable GetTable(string tableName)
        {
            DocumentManager.SwDMTable table = _baseObject.GetTable(tableName);
            if (table == null) return null;
            return new DMTable(table);
        }

        public List<string> GetTableNames(DocumentManager.SwDmTableType tableType)
        {
            return (_baseObject.GetTableNames(tableType) as Array).GetArrayAsList<string>();
        }

        public int GetVersion() => _baseObject.GetVersion();

        public bool HasFrozenFeatures(out bool frozenFeatureNeedsUpdate) => _baseObject.HasFrozenFeatures(out frozenFeatureNeedsUpdate);

        public bool IsDetachedDrawing() => _baseObject.IsDetachedDrawing();

        public bool IsSmartComponentDocument() => _baseObject.IsSmartComponentDocument();

        public void ReplaceReference(string originalFilePath, string replacementFilePath) => _baseObject.ReplaceReference(originalFilePath, replacementFilePath);

        public DocumentManager.SwDmDocumentSaveError Save() => _baseObject.Save();

        /// <summary>
        /// Returns the Document Manager save error enum from COM unchanged; nothing here throws on
        /// a failed save.
        /// </summary>
        public DocumentManager.SwDmDocumentSaveError SaveAs(string filePath)
        {
            return _baseObject.SaveAs(filePath);
        }

        public List<string> WhereUsed(DMSearchOption searchOption)
        {
            return (_baseObject.WhereUsed(searchOption.COMObject) as Array).GetArrayAsList<string>();
        }

        /// <summary>
        /// Opens a named third-party stream. The COM call takes a write flag, so readOnly is
        /// inverted. The StorageStream it returns receives a callback that calls
        /// Release3rdPartyStorageStream with the same name.
        /// </summary>
        public StorageStream Get3rdPartyStorageStream(string name, bool readOnly)
        {
            // A null, empty or whitespace name throws ArgumentNullException, including the empty
            // string.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            try
            {
                var stream = _baseObject.Get3rdPartyStorage($"{name}", !readOnly) as IStream;
                // A result that is not an IStream, or is null, yields null with no wrapper and no
                // release callback.
                return stream == null ? default : new StorageStream(stream, name, readOnly, () => Release3rdPartyStorageStream(name));
            }
            catch (Exception)
            {
                // On any exception the named storage is released before returning null. If the
                // release itself throws, that exception escapes from the catch.
                Release3rdPartyStorageStream(name);
                return default;
            }
        }

        /// <summary>
        /// Returns the COM release result, using the same name check as Get3rdPartyStorageStream.
        /// </summary>
        public bool Release3rdPartyStorageStream(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            return _baseObject.Release3rdPartyStorage(name);
        }

        /// <summary>
        /// Mirrors Get3rdPartyStorageStream for a storage, inverting readOnly into the write flag
        /// and wrapping a non-null IStorage in a StorageStore.
        /// </summary>
        public StorageStore Get3rdPartyStorageStore(string name, bool readOnly)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            try
            {
                var storage = _baseObject.Get3rdPartyStorageStore($"{name}", !readOnly) as IStorage;
                // Passes null as the fourth StorageStore argument. The release callback reuses the
                // same name.
                return storage == null ? default : new StorageStore(storage, name, readOnly, null, () => Release3rdPartyStorageStore(name));
            }
            catch (Exception)
            {
                // On failure the store is released by name and null is returned. An exception from
                // the release propagates.
                Release3rdPartyStorageStore(name);
                return default;
            }
        }

        public bool Release3rdPartyStorageStore(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            return _baseObject.Release3rdPartyStorageStore(name);
        }

        #region COMObject Methods that can be improved

        public int GetComponentCount()
        {
            return _baseObject.GetComponentCount();
        }

        public string GetActiveSheetName()
        {
            // A null sheet name from COM becomes an empty string, so
            // GetReferencedViewForCustomProperties can compare names without null checks.
            return _baseObject.GetActiveSheetName() ?? string.Empty;
        }

        public int GetSheetCount()
        {
            return _baseObject.GetSheetCount();
        }

        public List<string> GetSheetNames()
        {
            return (_baseObject.GetSheetNames() as Array).GetArrayAsList<string>();
        }

        public List<DMSheet> GetSheets()
        {
            // The two-type GetArrayAsList call yields DMSheet wrappers from the SwDMSheet4
            // elements, and GetViews below does the same for views.
            return (_baseObject.GetSheets() as Array).GetArrayAsList<DocumentManager.SwDMSheet4, DMSheet>();
        }

        public List<DMView> GetViews()
        {
            return (_baseObject.GetViews() as Array).GetArrayAsList<DocumentManager.SwDMView2, DMView>();
        }

        /// <summary>
        /// Finds the sheet whose name matches the active sheet name, ignoring case, and returns its
        /// custom property view. On either failure it returns null with a message in error; on
        /// success error is empty.
        /// </summary>
        public DMView GetReferencedViewForCustomProperties(out string error)
        {
            var sheetName = GetActiveSheetName();
            var sheet = GetSheets().FirstOrDefault(s => s.Name.Equals(sheetName, StringComparison.OrdinalIgnoreCase));

            if (sheet == null)
            {
                // This message is reached, for example, when the active sheet name is empty and no
                // sheet has that name.
                error = $"The active sheet '{sheetName}' could not be found.";
                return null;
            }

            var refView = sheet.CustomPropertyView;

            if (refView == null)
            {
                error = $"The custom property view for sheet '{sheetName}' could not be found.";
                return null;
            }

            {
                error = string.Empty;
                return refView;
            }
        }

        #endregion

        /// <summary>
        /// Shows only the file name, so a FullName of C:\Parts\bracket.SLDPRT displays as
        /// bracket.SLDPRT.
        /// </summary>
        public override string ToString() => Path.GetFileName(FullName);

        #region IDisposable Support

        /// <summary>
        /// Calls CloseDoc before base.Dispose, so disposing the wrapper also closes the underlying
        /// document.
        /// </summary>
        public override void Dispose()
        {
            CloseDoc();
            base.Dispose();
        }

        #endregion
    }
}
