/*
 * Wraps a SolidWorks Pack and Go object, passing option properties and calls straight through to
 * it and turning its COM out parameters into lists. GetDocumentNames and GetDocumentSaveToNames
 * return data for the documents being packed that lines up by position, and GetPackAndGoDocuments
 * joins the two into one record per document. When a list-returning call's underlying method
 * reports failure, it returns null instead of a list, so callers must check for null before using
 * the result.
 */
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class ModelPackAndGo : SolidWorksObject<PackAndGo>
    {
        public ModelPackAndGo(IPackAndGo packAndGo) : base((PackAndGo)packAndGo)
        {

        }

        /// <summary>
        /// Routes through the interface constructor, which casts back to the concrete PackAndGo
        /// before handing it to the base class.
        /// </summary>
        public ModelPackAndGo(PackAndGo packAndGo) : this((IPackAndGo)packAndGo)
        {
        }

        public string AddPrefix
        {
            get => _baseObject.AddPrefix;
            set => _baseObject.AddPrefix = value;
        }

        public string AddSuffix
        {
            get => _baseObject.AddSuffix;
            set => _baseObject.AddSuffix = value;
        }

        public bool FlattenToSingleFolder
        {
            get => _baseObject.FlattenToSingleFolder;
            set => _baseObject.FlattenToSingleFolder = value;
        }

        public bool IncludeDrawings
        {
            get => _baseObject.IncludeDrawings;
            set => _baseObject.IncludeDrawings = value;
        }

        public bool IncludeSimulationResults
        {
            get => _baseObject.IncludeSimulationResults;
            set => _baseObject.IncludeSimulationResults = value;
        }

        public bool IncludeToolboxComponents
        {
            get => _baseObject.IncludeToolboxComponents;
            set => _baseObject.IncludeToolboxComponents = value;
        }

        public bool AddExternalDocuments(params string[] documentFilePaths)
        {
            // Enumerable.ToArray copies the caller's array before the underlying call, and a null
            // array throws here rather than reaching SolidWorks.
            return _baseObject.AddExternalDocuments(documentFilePaths.ToArray());
        }

        public bool AddExternalDocuments(List<string> documentFilePaths)
        {
            // The list is converted and sent through the params overload, so both overloads share
            // one path to the wrapped object.
            return AddExternalDocuments(documentFilePaths.ToArray());
        }

        public List<string> GetDocumentNames()
        {
            // The names come back through an untyped out parameter that is cast to a string array;
            // a false return from the call gives null, not an empty list.
            if (!_baseObject.GetDocumentNames(out object names)) return null;
            return ((string[])names).ToList();
        }

        public int GetDocumentNamesCount()
        {
            return _baseObject.GetDocumentNamesCount();
        }

        public List<PackAndGoDocumentSaveData> GetDocumentSaveToNames()
        {
            // Save paths and status codes arrive as two separate arrays whose entries correspond
            // by position.
            if (!_baseObject.GetDocumentSaveToNames(out object filePaths,
                out object fileStatus))
                return null;
            var filePathsArray = (string[])filePaths;
            var fileStatusArray = (int[])fileStatus;

            // Arrays of different lengths cannot be paired, so null is returned just as for a
            // failed call.
            if (filePathsArray.Length != fileStatusArray.Length) return null;
            var result = new List<PackAndGoDocumentSaveData>();
            for (var i = 0; i < filePathsArray.Length; i++)
            {
                // Each raw integer status is cast to swPackAndGoDocumentStatus_e; for example,
                // index 2 pairs the third path with the third status code.
                result.Add(new PackAndGoDocumentSaveData(filePathsArray[i], (swPackAndGoDocumentStatus_e)fileStatusArray[i]));
            }
            return result;
        }

        public List<PackAndGoDocument> GetPackAndGoDocuments()
        {
            var documentInternalPaths = GetDocumentNames();
            var documentSaveData = GetDocumentSaveToNames();
            // Pairing by index relies on both calls listing documents in the same order; if either
            // call fails or the counts differ, null is returned.
            if (documentInternalPaths == null || documentSaveData == null || documentInternalPaths.Count != documentSaveData.Count)
                return null;
            var result = new List<PackAndGoDocument>();
            for (int i = 0; i < documentInternalPaths.Count; i++)
            {
                // Combines the document's own path from GetDocumentNames with its destination and
                // status from GetDocumentSaveToNames.
                result.Add(new PackAndGoDocument(documentInternalPaths[i], documentSaveData[i].SaveFilePath, documentSaveData[i].Status));
            }
            return result;
        }

        public List<string> GetExternalDocuments()
        {
            // Follows the same rule as GetDocumentNames: failure gives null.
            if (!_baseObject.GetExternalDocuments(out object docs)) return null;
            return ((string[])docs).ToList();
        }

        public string GetSaveToName()
        {
            return _baseObject.GetSaveToName();
        }

        public bool RemoveExternalDocuments(params string[] documentPaths)
        {
            return _baseObject.RemoveExternalDocuments(documentPaths);
        }

        public bool RemoveExternalDocuments(List<string> documentPaths)
        {
            return RemoveExternalDocuments(documentPaths.ToArray());
        }

        public bool SetSaveToName(bool overrideIndividualNames,
            string path)
        {
            // The flag and target path go straight to the wrapped object, and its boolean result
            // is returned unchanged.
            return _baseObject.SetSaveToName(overrideIndividualNames, path);
        }

        public bool SetDocumentSaveToNames(List<string> filePaths)
        {
            // The list is copied into an array because the underlying call takes an array.
            return _baseObject.SetDocumentSaveToNames(filePaths.ToArray());
        }
    }
}
