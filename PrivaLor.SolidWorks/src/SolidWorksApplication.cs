using PrivaLor.SolidWorks.Simulation;
using PrivaLor.SolidWorks.Visualize;
using SolidWorks.Interop.cosworks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swcommands;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using SolidWorks.Visualize.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using _swPrompForFilenameCause_e = SolidWorks.Interop.swconst.swPrompForFilenameCause_e;
using SwFrame = SolidWorks.Interop.sldworks.Frame;
using SwIModelDoc2 = SolidWorks.Interop.sldworks.IModelDoc2;
using SwIModeler = SolidWorks.Interop.sldworks.IModeler;
using SwMathUtility = SolidWorks.Interop.sldworks.IMathUtility;
using SwMessageBoxResult_e = SolidWorks.Interop.swconst.swMessageBoxResult_e;
using SwMessageBoxIcon_e = SolidWorks.Interop.swconst.swMessageBoxIcon_e;
using SwMessageBoxBtn_e = SolidWorks.Interop.swconst.swMessageBoxBtn_e;
using SwWindowState_e = SolidWorks.Interop.swconst.swWindowState_e;
using Microsoft.Win32;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A class representing a SolidWorks application
    /// </summary>
    public class SolidWorksApplication : SolidWorksObject<SldWorks>
    {
        #region Events
        /// <summary>
        /// A callback function that may be implemented by the host DLL.
        /// Parameters :
        ///  DocType, TemplateName
        ///  Return value : False when the user cancels the dialog box.
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        /// <returns>False when the user cancels the dialog box</returns>
        private event FileNewPreNotifyEventHandler _fileNewPreNotify;
        /// <summary>
        /// Events that return a value are combined across all subscribers with AND. A single false
        /// from any handler makes the overall result false before it is converted to an HRESULT.
        /// </summary>
        private int _baseObject_FileNewPreNotify(int DocType, string TemplateName)
        {
            // With no subscribers, 0 is returned directly and HRESULT conversion is skipped.
            if (_fileNewPreNotify == null) return 0;

            bool result = true;
            // The delegates are invoked one by one through GetInvocationList because a plain
            // multicast invoke would return only the last handler's result. All handlers still
            // run, since &= does not short-circuit the call.
            foreach (FileNewPreNotifyEventHandler subscriberMethod in _fileNewPreNotify.GetInvocationList())
                result &= subscriberMethod((swDocumentTypes_e)DocType, TemplateName);

            return HRESULT.ToHResult(result);
        }

        /// <summary>
        /// A callback function that may be implemented by the host DLL.
        /// Parameters :
        ///   NewDoc  -  Pointer to the new document object
        ///   DocType  -  Type of document (swDocTypes_e)
        ///   TemplateName  -  Name of template used to create the new document
        /// Return value :  None
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        /// <summary>
        /// Raised after a new document is made. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event FileNewNotifyEventHandler FileNewNotify
        {
            add
            {
                if (_fileNewNotify == null)
                    _baseObject.FileNewNotify2 += _baseObject_FileNewNotify2;
                _fileNewNotify += value;
            }
            remove
            {
                _fileNewNotify -= value;
                if (_fileNewNotify == null)
                    _baseObject.FileNewNotify2 -= _baseObject_FileNewNotify2;
            }
        }

        private event FileNewNotifyEventHandler _fileNewNotify;
        private int _baseObject_FileNewNotify2(object NewDoc, int DocType, string TemplateName)
        {
            // Anything that is not a ModelDoc2 is forwarded as a null model, so subscribers must
            // handle null.
            Model newModel = NewDoc is ModelDoc2 doc ? new Model(doc) : null;
            _fileNewNotify?.Invoke(newModel, (swDocumentTypes_e)DocType, TemplateName);
            return 0;
        }

        /// <summary>
        /// A callback function that may be implemented by the host DLL.
        /// Parameters : FileName
        /// Return value : False when the user cancels the dialog box.
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        /// <returns>False to continue current open operation or true to pause current open operation</returns>
        private event FileOpenPreNotifyEventHandler _fileOpenPreNotify;
        private int _baseObject_FileOpenPreNotify(string FileName)
        {
            if (_fileOpenPreNotify  == null) return 0;

            bool result = true;
            foreach (FileOpenPreNotifyEventHandler subscriberMethod in _fileOpenPreNotify.GetInvocationList())
                result &= subscriberMethod(FileName);
            
            return HRESULT.ToHResult(result);
        }

        /// <summary>
        /// A callback function that may be implemented by the client.
        /// Parameters :
        ///     FileName -- The fully qualifed model title.
        ///                 This was the title displayed in the graphics area's title block.
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        /// <summary>
        /// Raised after a document is opened. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event FileOpenNotifyEventHandler FileOpenPostNotify
        {
            add
            {
                if (_fileOpenPostNotify == null)
                    _baseObject.FileOpenPostNotify += _baseObject_FileOpenPostNotify;
                _fileOpenPostNotify += value;
            }
            remove
            {
                _fileOpenPostNotify -= value;
                if (_fileOpenPostNotify == null)
                    _baseObject.FileOpenPostNotify -= _baseObject_FileOpenPostNotify;
            }
        }

        private event FileOpenNotifyEventHandler _fileOpenPostNotify;
        private int _baseObject_FileOpenPostNotify(string FileName)
        {
            _fileOpenPostNotify?.Invoke(FileName);
            return 0;
        }

        /// <summary>
        /// A callback function that may be implemented by the host DLL.
        /// Parameters:
        ///     OpenOrSave -- SolidWorks wants an OPEN or SAVE file
        ///     SuggestedFileName -- The full path of the suggested filename
        ///     DocumentType -- SolidWorks' preferred open/save file type for this file. Shownon the "File type" combo of the 
        ///             Open/Save dialog box (see swDocumentTypes_e)
        ///     Cause -- Reason why SolidWorks is prompting for a filename (see swPrompForFilenameCause_e)
        /// Return value: Note that the file type for DocumentType is machine independent.
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the client.</remarks>
        /// <returns>False to have SolidWorks use the suggested filename, true to have SolidWorks prompt the user for a filename</returns>
        private event PromptForFilenameNotifyEventHandler _promptForFilenameNotify;
        private int _baseObject_PromptForFilenameNotify(
            int openOrSave,
            string suggestedFileName,
            int documentType, 
            int cause
        )
        {
            if (_promptForFilenameNotify == null) return 0;

            SuggestedFileInfo suggestedFileInfo = new SuggestedFileInfo(
                suggestedFileName,
                (swDocumentTypes_e)documentType
            );


            bool result = true;
            foreach (PromptForFilenameNotifyEventHandler subscriberMethod in _promptForFilenameNotify.GetInvocationList())
            {
                result &= subscriberMethod(
                    (PromptForFilenameNotifyOpenOrSaveE)openOrSave,
                    suggestedFileInfo,
                    (_swPrompForFilenameCause_e)cause
                );
            }

            return HRESULT.ToHResult(result);
        }

        private event PromptForMultipleFileNamesNotifyEventHandler _promptForMultipleFileNamesNotify;
        /// <summary>
        /// The names and types arrays are paired by index. The types list must be at least as long
        /// as the names list, or the indexing below throws.
        /// </summary>
        private int _baseObject_PromptForMultipleFileNamesNotify(int openOrSave, ref object suggestedFileNames, ref object documentTypes, int cause)
        {
            if (_promptForMultipleFileNamesNotify == null) return 0;

            // Both COM out arrays are read into lists before any subscriber runs. The ref
            // parameters are never written back.
            List<string> suggestedNames = (suggestedFileNames as Array).GetArrayAsList<string>();
            List<swDocumentTypes_e> docTypes = (documentTypes as Array).GetArrayAsList<swDocumentTypes_e>();

            List<SuggestedFileInfo> suggestedFileInfo = new List<SuggestedFileInfo>();
            for (int i = 0; i < suggestedNames.Count; i++)
            {
                suggestedFileInfo.Add(new SuggestedFileInfo(suggestedNames[i], docTypes[i]));
            }

            bool result = true;
            foreach (PromptForMultipleFileNamesNotifyEventHandler subscriberMethod in _promptForMultipleFileNamesNotify.GetInvocationList())
            {
                result &= subscriberMethod(
                    (PromptForFilenameNotifyOpenOrSaveE)openOrSave,
                    suggestedFileInfo,
                    (_swPrompForFilenameCause_e)cause
                );
            }
            return HRESULT.ToHResult(result);
        }

        /// <summary>
        /// A callback function that may be implemented by the host DLL.
        /// Parameters :
        ///     FileName -- Current referenced file name
        ///     FileStatus -- Indicates the source of the referenced file and also provides
        ///                                   an opportunity to redirect the referenced file  (see swReferencedFileStatus_e)
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        private event ReferencedFilePreNotifyEventHandler _referencedFilePreNotify;
        private int _baseObject_ReferencedFilePreNotify(string FileName, int FileStatus)
        {
            _referencedFilePreNotify?.Invoke(FileName, (swReferencedFileStatus_e)FileStatus);
            return 0;
        }

        /// <summary>
        /// A callback function that may be implemented by the client.
        /// Parameters : FileName
        /// Return value :  Any value.
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        private event ReferenceNotFoundNotifyEventHandler _referencedFileNotFoundNotify;
        private int _baseObject_ReferenceNotFoundNotify(string FileName)
        {
            if (_referencedFileNotFoundNotify == null) return 0;

            bool result = true;
            foreach (ReferenceNotFoundNotifyEventHandler subscriberMethod in _referencedFileNotFoundNotify.GetInvocationList())
                result &= subscriberMethod(FileName);

            return HRESULT.ToHResult(result);
        }

        
        /// <summary>
        /// A callback function that may be implemented by the host DLL.
        /// Note :  This function is only called following a document's first activation. It will not be invoked for a document that has already been activated, even if the document has just been opened.
        /// Parameters : docTitle
        ///              docPath
        /// Return value :  Any value.
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        /// <summary>
        /// Raised when a document is first activated after loading. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event DocumentLoadNotifyEventHandler DocumentLoadNotify
        {
            add
            {
                if (_documentLoadNotify == null)
                    _baseObject.DocumentLoadNotify2 += _baseObject_DocumentLoadNotify2;
                _documentLoadNotify += value;
            }
            remove
            {
                _documentLoadNotify -= value;
                if (_documentLoadNotify == null)
                    _baseObject.DocumentLoadNotify2 -= _baseObject_DocumentLoadNotify2;
            }
        }

        private event DocumentLoadNotifyEventHandler _documentLoadNotify;
        private int _baseObject_DocumentLoadNotify2(string docTitle, string docPath)
        {
            _documentLoadNotify?.Invoke(docTitle, docPath);
            return 0;
        }

        /// <summary>
        /// A callback function that may be implemented by the host DLL.
        /// Parameters : None
        /// Return value :  Any value.
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        private event ActiveModelDocChangedNotifyEventHandler _activeModelDocChangedNotify;
        private int _baseObject_ActiveModelDocChangeNotify()
        {
            _activeModelDocChangedNotify?.Invoke();
            return 0;
        }

        /// <summary>
        /// A callback function that may be implemented by the host DLL.
        /// Parameters : None
        /// Return value :  Any value.
        /// </summary>
        /// <remarks>Version Information :  This callback function is implemented by the host DLL in API mode.</remarks>
        /// <summary>
        /// Raised when another document window becomes active. The first subscriber hooks the COM notification and the last one
        /// to leave unhooks it.
        /// </summary>
        public event ActiveWindowChangedNotifyEventHandler ActiveWindowChangedNotify
        {
            add
            {
                if (_activeWindowChangedNotify == null)
                    _baseObject.ActiveDocChangeNotify += _baseObject_ActiveDocChangeNotify;
                _activeWindowChangedNotify += value;
            }
            remove
            {
                _activeWindowChangedNotify -= value;
                if (_activeWindowChangedNotify == null)
                    _baseObject.ActiveDocChangeNotify -= _baseObject_ActiveDocChangeNotify;
            }
        }

        private event ActiveWindowChangedNotifyEventHandler _activeWindowChangedNotify;
        private int _baseObject_ActiveDocChangeNotify()
        {
            _activeWindowChangedNotify?.Invoke();
            return 0;
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SolidWorksApplication"/> class.
        /// </summary>
        /// <param name="solidworksApplication">The base SolidWorks application COM object.</param>
        public SolidWorksApplication(ISldWorks solidworksApplication) : base((SldWorks)solidworksApplication) { }
        public SolidWorksApplication(SldWorks solidworksApplication) : base(solidworksApplication) { }

        #region Properties

        /// <summary>
        /// Used to identify the type(s) of SolidWorks applications installed with this version of SolidWorks.
        /// </summary>
        public swApplicationType_e ApplicationType => (swApplicationType_e)_baseObject.ApplicationType;

        /// <summary>
        /// Indicates whether a command is executing.
        /// </summary>
        public bool CommandInProgress { get => _baseObject.CommandInProgress; set => _baseObject.CommandInProgress = value; }

        /// <summary>
        /// Indicates whether the process to start SolidWorks has completed.
        /// <para>
        /// Your application should check the status of this property before issuing commands to
        /// the top-level application SldWorks for tasks such as opening, positioning or changing
        /// the visibility of the SolidWorks application window,
        /// </para>
        /// </summary>
        public bool StartupProcessCompleted => _baseObject.StartupProcessCompleted;

        /// <summary>
        /// Sets or gets the SolidWorks window's visibility state (ie. minimized, maximized or normal).  
        /// </summary>
        public SwWindowState_e FrameState { get => (SwWindowState_e)_baseObject.FrameState; set => _baseObject.FrameState = (int)value; }

        /// <summary>
        /// Indicates whether the SolidWorks application is visible.
        /// </summary>
        public bool Visible { get => _baseObject.Visible; set => _baseObject.Visible = value; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the registry key for the currently which SolidWorks version this SolidWorks instance is using
        /// </summary>
        /// <returns>The registry key for the SolidWorks version, or null if not found</returns>
        public SolidWorksVersionRegistryKey GetSolidWorksVersionRegistryKey()
        {
            // GetSolidWorksVersion is evaluated inside the predicate, so the running application
            // is queried once for each installed version. A match is by year only.
            return SolidWorksVersionRegistryKey
                .GetInstalledSolidWorksVersions()
                .FirstOrDefault(k => k.Year == GetSolidWorksVersion().Year);
        }

        /// <summary>
        /// Obtains the latest SolidWorks file version (revision number) supported by the installed SolidWorks build.
        /// </summary>
        /// <returns>The latest supported file version</returns>
        public int GetLatestSupportedFileVersion()
        {
            return _baseObject.GetLatestSupportedFileVersion();
        }

        /// <summary>
        /// Gets the active document in SolidWorks
        /// </summary>
        /// <returns>The active document or null if no document is active</returns>
        public Model GetActiveModel()
        {
            return _baseObject.ActiveDoc is SwIModelDoc2 activeModel ? new Model(activeModel) : null;
        }

        /// <summary>
        /// Gets a list of open documents in SolidWorks
        /// </summary>
        /// <returns>List of open documents</returns>
        public List<Model> GetDocuments()
        {
            return (_baseObject.GetDocuments() as Array).GetArrayAsList<ModelDoc2, Model>();
        }

        /// <summary>
        /// Gets the process ID for this instance of SolidWorks when in server mode.
        /// </summary>
        /// <returns>The process ID</returns>
        public int GetProcessId()
        {
            return _baseObject.GetProcessID();
        }

        /// <summary>
        ///     Get a list of current search folders
        /// </summary>
        /// <param name="folderType">The type of folder to fetch</param>
        /// <returns>The list of search paths.</returns>
        public List<string> GetSearchFolders(swSearchFolderTypes_e folderType = swSearchFolderTypes_e.swDocumentType)
        {
            var currentFolders = _baseObject.GetSearchFolders((int)folderType);
            // Splitting a string with no separator gives a one-element list. An empty setting
            // gives a list holding one empty string, which AddSearchFolders then writes back.
            return currentFolders.Split(';').ToList();
        }

        /// <summary>
        /// Appends folders to the current list of search folders.
        /// </summary>
        /// <param name="searchFolders">The folders to add</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool AddSearchFolders(params string[] searchFolders)
        {
            // This reads the document-type folders only. SetSearchFolders also writes only that
            // type, so the read-modify-write stays consistent. Duplicates are not removed.
            var currentFolders = GetSearchFolders();
            currentFolders.AddRange(searchFolders);
            return SetSearchFolders(currentFolders.ToArray());
        }

        /// <summary>
        /// Sets the search folders of SolidWorks.
        /// </summary>
        /// <param name="searchFolders">The search folders.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetSearchFolders(params string[] searchFolders)
        {
            return _baseObject.SetSearchFolders((int)swSearchFolderTypes_e.swDocumentType, String.Join(";", searchFolders));
        }

        /// <summary>
        /// Gets the dependencies of a SolidWorks document.
        /// </summary>
        /// <param name="documentFilePath">The path to the SolidWorks document.</param>
        /// <param name="topLevelOnly">Only retrieve top level components from a SolidWorks assembly, or recursively retrieve all sub components.</param>
        /// <param name="useSearchRules">Whether to use SolidWorks search rules when retrieving component paths or not retrieve component paths if they do not exist on disk using default paths.</param>
        /// <param name="error">An error message if the method failed.</param>
        /// <returns>The list of dependencies, or null if the method failed.</returns>
        public List<ComponentDependency> GetDocumentDependencies(string documentFilePath, bool topLevelOnly, bool useSearchRules, out string error)
        {
            if (string.IsNullOrWhiteSpace(documentFilePath))
                throw new ArgumentNullException(nameof(documentFilePath));

            // The final true argument is passed unchanged to GetDocumentDependencies2. Its meaning
            // is defined by that API.
            List<string> results = (_baseObject.GetDocumentDependencies2(documentFilePath, !topLevelOnly, useSearchRules, true) as Array).GetArrayAsList<string>();
            List<ComponentDependency> documentDependencies = new List<ComponentDependency>();

            // No dependencies is a success: an empty list with an empty error string.
            if(!results.Any())
            {
                error = string.Empty;
                return documentDependencies;
            }
            else if (results.Count % 3 != 0)
            {
                error = "The dependencies array returned by SolidWorks was invalid";
                return null;
            }

            for (int i = 0; i < results.Count; i+= 3)
            {
                string filePath = results[i] ?? string.Empty;
                string archiveFilePath = results[i + 1] ?? string.Empty;
                // The flag must parse as "True" or "False" in any case. Any other text fails the
                // entire call rather than skipping the one entry.
                if (!bool.TryParse(results[i + 2], out bool isReadOnly))
                {
                    error = "The read only state returned by SolidWorks was invalid";
                    return null;
                }
                documentDependencies.Add(new ComponentDependency(filePath, archiveFilePath, string.Empty, isReadOnly));
            }

            error = string.Empty;
            return documentDependencies;
        }

        /// <summary>
        /// Gets the dependencies of a SolidWorks document recursively.
        /// </summary>
        /// <param name="filePath">The path to the SolidWorks document.</param>
        /// <param name="error">An error message if the method failed.</param>
        /// <param name="resolvedDependencies">List File paths previously resolved</param>
        /// <returns>The dependency tree, or null if the method failed.</returns>
        public List<ComponentDependencyRecursive> GetDocumentDependenciesRecursive(string filePath, out string error, IEnumerable<ComponentDependencyRecursive> resolvedDependencies = null)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException(nameof(filePath));

            resolvedDependencies = resolvedDependencies ?? Array.Empty<ComponentDependencyRecursive>();

            List<ComponentDependencyRecursive> componentDependencyRecursives = new List<ComponentDependencyRecursive>();
            List<ComponentDependency> directDependencies = GetDocumentDependencies(filePath, true, true, out error);
            if (directDependencies == null)
                return null;

            foreach (var directDependency in directDependencies)
            {
                // The root path is passed as the first exclusion, so a reference back to the root
                // stops there.
                List<ComponentDependencyRecursive> childDependencies = GetDocumentDependenciesRecursive(
                    directDependency.FilePath, 
                    new string[] { filePath },
                    out error,
                    resolvedDependencies.Concat(componentDependencyRecursives).ToList()
                );

                // Any subtree failure aborts the whole walk. The error out parameter then holds
                // the message from the failing call.
                if (childDependencies == null)
                    return null;

                componentDependencyRecursives.Add(
                    new ComponentDependencyRecursive(directDependency, childDependencies)
                );
            }

            return componentDependencyRecursives;
        }

        /// <summary>
        /// Inner recursion step for the dependency tree. filePathsToExclude holds every file on the
        /// current path from the root, so a file that references one of its own ancestors is
        /// recorded with no children rather than recursing forever.
        /// </summary>
        private List<ComponentDependencyRecursive> GetDocumentDependenciesRecursive(string filePath, IEnumerable<string> filePathsToExclude, out string error, IEnumerable<ComponentDependencyRecursive> resolvedDependencies)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException(nameof(filePath));

            List<ComponentDependencyRecursive> resolvedDependenciesList = resolvedDependencies.ToList() ?? new List<ComponentDependencyRecursive>();
            List<ComponentDependencyRecursive> newChildren = new List<ComponentDependencyRecursive>();
            List<ComponentDependency> directDependencies = GetDocumentDependencies(filePath, true, true, out error);

            if (directDependencies == null)
                return null;

            foreach (var child in directDependencies)
            {
                List<ComponentDependencyRecursive> childDependencies = new List<ComponentDependencyRecursive>();
                // An ancestor on the current path is added as a leaf with an empty child list. The
                // node is kept, but it is never expanded.
                if (!filePathsToExclude.Contains(child.FilePath, StringComparer.OrdinalIgnoreCase))
                {
                    // If the file has already been checked, add its dependencies
                    ComponentDependencyRecursive resolvedNode = null;
                    if (resolvedDependenciesList?.Count > 0)
                    {
                        // Reuse only searches the resolved nodes and their direct children, not
                        // deeper grandchildren. A file that was first met deeper down is resolved
                        // again by recursion.
                        resolvedNode = resolvedDependenciesList
                        .Concat(resolvedDependenciesList.SelectMany(d => d.Children))
                        .FirstOrDefault(d => d.Component.FilePath.Equals(child.FilePath, StringComparison.OrdinalIgnoreCase));
                    }

                    // If no node was already resolved using the resolvedDependencies list, calculate it now
                    if(resolvedNode != null)
                    {
                        // The reused node shares its Children list instance, so the same list
                        // object can sit in several places in the tree.
                        childDependencies = resolvedNode.Children;
                    }
                    else
                    {
                        // The child path is appended to the exclusions only for this branch.
                        // Sibling branches still see the original exclusion set.
                        var results = GetDocumentDependenciesRecursive(child.FilePath, filePathsToExclude.Concat(new string[] { child.FilePath }), out error, resolvedDependenciesList);
                        // A failed sub-resolution (null) leaves the child with an empty list
                        // instead of aborting. This differs from the public overload, which
                        // returns null on the first failure.
                        if (results != null)
                            childDependencies = results;
                    }
                }

                newChildren.Add(new ComponentDependencyRecursive(child, childDependencies));
                // The children are flattened into the lookup list so that later siblings can reuse
                // them without another call into SolidWorks. Note that the child node itself is
                // not added, only its children.
                resolvedDependenciesList.AddRange(childDependencies);
            }

            return newChildren;
        }

        /// <summary>
        /// Returns an ordered dictionary of the dependencies for each input file paths. 
        /// Where the highest index of the collection contain all dependencies recursively
        /// </summary>
        /// <param name="filePaths">Paths to retrieve dependencies from</param>
        /// <param name="error">An error message if the method failed.</param>
        /// <returns>A dictionarty with the full file name and the level of dependency, 0 being the input files</returns>
        public Dictionary<string, int> GetOrderedDocumentDependencies(IEnumerable<string> filePaths, out string error)
        {
            // A null collection passes this check and then fails at the foreach. Only an empty
            // collection throws here.
            if (filePaths != null && !filePaths.Any())
                throw new ArgumentNullException(nameof(filePaths));

            Dictionary<string, int> files = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            void addOrUpdateFile(string filePath, int level)
            {
                // The lookup uses the dictionary's own comparer, which ignores case, so a path
                // differing only in case updates the existing entry.
                if (!files.ContainsKey(filePath))
                {
                    files.Add(filePath, level);
                }
                else
                {
                    // The deepest level wins, so a file shared by several parents sorts after
                    // every parent that uses it.
                    files[filePath] = Math.Max(files[filePath], level);
                }
            }
            void processDependenciesRecursive(List<ComponentDependencyRecursive> componentDependencies, int level)
            {
                foreach (ComponentDependencyRecursive child in componentDependencies)
                {
                    addOrUpdateFile(child.Component.FilePath, level);
                    processDependenciesRecursive(child.Children, level + 1);
                }
            }

            List<ComponentDependencyRecursive> resolvedDependenciesRecursively = new List<ComponentDependencyRecursive>();
            foreach (string filePath in filePaths)
            {
                // Inputs are registered at level 0 before their trees are processed. If one input
                // is also a dependency of another, it is raised to the deeper level.
                addOrUpdateFile(filePath, 0);
                List<ComponentDependencyRecursive> results = GetDocumentDependenciesRecursive(
                    filePath,
                    out error,
                    resolvedDependenciesRecursively
                );
                if (results == null)
                {
                    return null;
                }
                // Earlier results are accumulated so that later inputs reuse already-resolved
                // subtrees.
                resolvedDependenciesRecursively.AddRange(results);
                processDependenciesRecursive(results, 1);
            }

            error = string.Empty;
            // ToDictionary after OrderBy yields insertion order by level. This works in practice
            // for Dictionary, but ordering is not a documented guarantee of the type. The
            // ignore-case comparer is also not carried over to the new dictionary.
            return files.OrderBy(f => f.Value).ToDictionary(d => d.Key, d => d.Value);
        }

        /// <summary>
        /// Gets the solidworks version based on the installed build number.
        /// </summary>
        /// <returns>The solidworks version information</returns>
        public SolidWorksVersion GetSolidWorksVersion()
        {
            return new SolidWorksVersion(_baseObject.RevisionNumber());
        }

        /// <summary>
        /// Creates a new document for <paramref name="docType"/>
        /// </summary>
        /// <param name="docType">The type of model to create</param>
        /// <returns>The created model. Null if an error occurred.</returns>
        public Model CreateModel(swDocumentTypes_e docType)
        {
            string templateFilePath;

            switch (docType)
            {
                case swDocumentTypes_e.swDocPART:
                    templateFilePath = GetUserPreferenceStringValue(swUserPreferenceStringValue_e.swDefaultTemplatePart);
                    break;
                case swDocumentTypes_e.swDocASSEMBLY:
                    templateFilePath = GetUserPreferenceStringValue(swUserPreferenceStringValue_e.swDefaultTemplateAssembly);
                    break;
                case swDocumentTypes_e.swDocDRAWING:
                    templateFilePath = GetUserPreferenceStringValue(swUserPreferenceStringValue_e.swDefaultTemplateDrawing);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(docType), docType, $"Only parts, assemblies and drawings are valid for this method");
            }

            // The default template path is not checked here. An empty or missing template then
            // throws or returns null inside the other overload.
            return CreateModel(templateFilePath, swDwgPaperSizes_e.swDwgPaperAsize);
        }

        /// <summary>
        /// Creates a new document.
        /// </summary>
        /// <param name="templateFilePath">Full path and name of the template from which to create the new document.</param>
        /// <param name="paperSize">
        /// The paper size of the new document.
        /// </param>
        /// <param name="width">Width of the sheet (meters).</param>
        /// <param name="height">Height of the sheet (meters).</param>
        /// <returns>The new document or null if a model was not created</returns>
        public Model CreateModel(string templateFilePath, swDwgPaperSizes_e paperSize = swDwgPaperSizes_e.swDwgPaperAsize, double width = 0,
            double height = 0)
        {
            if (string.IsNullOrWhiteSpace(templateFilePath))
                throw new ArgumentNullException(nameof(templateFilePath));
            // A template that does not exist returns null instead of throwing, which matches the
            // failure path of NewDocument.
            if(!File.Exists(templateFilePath))
                return null;

            SwIModelDoc2 modelDoc = _baseObject.NewDocument(templateFilePath, (int)paperSize, width, height) as SwIModelDoc2;
            if (modelDoc == null) return null;

            // Every new model is made visible, and all its configurations are set not to suppress
            // new features.
            Model newModel = new Model(modelDoc) { Visible = true };
            newModel.GetConfigurations().ForEach(c => c.SuppressNewFeatures = false);
            return newModel;
        }

        /// <summary>
        /// Opens a document.
        /// </summary>
        /// <param name="filePath">Full path and name of the file to be opened.</param>
        /// <param name="documentType">The type of document to open.</param>
        /// <param name="options">Bitmask of Open Document Options defined in swOpenDocOptions_e.</param>
        /// <param name="configuration">Name of the configuration to be shown. Use an empty string ("") for the active configuration.</param>
        /// <param name="errors">Errors that occurred during the load. If the file was loaded without errors, this parameter will have the value swFileLoadError_e.swGenericSuccess.
        /// If the load fails, the IModelDoc2 object will be returned as NULL and the errors will be returned through this parameter.
        /// If more than one error occurs, only one error will be returned.</param>
        /// <param name="warnings">Warnings that occurred during the load. More than one warning might occur during a load.</param>
        /// <param name="activateModel">Determines whether to the model should get the focus or not.</param>
        /// <param name="visible">Determines whether the model should be visible he moment it's been loaded.</param>
        /// <returns>
        /// If successful, returns the opened document. If unsuccessful, returns null.
        /// </returns>
        public Model OpenDoc(string filePath, swDocumentTypes_e documentType, swOpenDocOptions_e options, string configuration, 
            out swFileLoadError_e errors, out swFileLoadWarning_e warnings, bool activateModel = true, bool visible = true)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException(nameof(filePath));

            // The file is checked before SolidWorks is called, so a missing file reports
            // swFileNotFoundError without a round trip.
            if (!File.Exists(filePath))
            {
                errors = swFileLoadError_e.swFileNotFoundError;
                warnings = default;
                return null;
            }

            // Hiding must happen before OpenDoc6 so the document opens in the background. The
            // visibility setting for that document type is restored afterwards.
            if (!visible)
            {
                DocumentVisible(false, documentType);
            }

            int loadErrors = 0;
            int loadWarnings = 0;
            ModelDoc2 result = _baseObject.OpenDoc6(filePath, (int)documentType, (int)options, configuration, ref loadErrors, ref loadWarnings);

            if (!visible)
            {
                DocumentVisible(true, documentType);
            }

            errors = (swFileLoadError_e)loadErrors;
            warnings = (swFileLoadWarning_e)loadWarnings;

            if (result == null) return null;
            Model model = new Model(result);

            // A hidden model is never activated, even if activateModel is true.
            if (visible && activateModel) ActivateModel(model, out _);

            return model;
        }

        /// <summary>
        /// Sets document visibility
        /// </summary>
        /// <param name="visible">True to layout window, false to background window</param>
        /// <param name="documentType">One of the swDocumentTypes_e values</param>
        public void DocumentVisible(bool visible, swDocumentTypes_e documentType)
        {
            _baseObject.DocumentVisible(visible, (int)documentType);
        }

        /// <summary>
        /// Opens a model.
        /// </summary>
        /// <param name="filePath">Full path and name of the file to be opened.</param>
        /// <param name="options">Bitmask of Open Document Options defined in swOpenDocOptions_e.</param>
        /// <param name="configuration">Name of the configuration to be shown. Use an empty string ("") for the active configuration.</param>
        /// <param name="errors">Errors that occurred during the load. If the file was loaded without errors, this parameter will have the value swFileLoadError_e.swGenericSuccess.
        /// If the load fails, the IModelDoc2 object will be returned as NULL and the errors will be returned through this parameter.
        /// If more than one error occurs, only one error will be returned.</param>
        /// <param name="warnings">Warnings that occurred during the load. More than one warning might occur during a load.</param>
        /// <param name="activateModel">Determines whether to the model should get the focus or not.</param>
        /// <param name="visible">Determines whether the model should be visible he moment it's been loaded.</param>
        /// <returns>
        /// If successful, returns the opened model. If unsuccessful, returns null.
        /// </returns>
        public Model OpenModel(string filePath, out swFileLoadError_e errors, out swFileLoadWarning_e warnings, 
            string configuration = "", bool activateModel = true, bool visible = true, swOpenDocOptions_e options  = swOpenDocOptions_e.swOpenDocOptions_Silent)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException(nameof(filePath));

            if (!File.Exists(filePath))
            {
                errors = swFileLoadError_e.swFileNotFoundError;
                warnings = default;
                return null;
            }

            swDocumentTypes_e documentType;

            // The document type is chosen from the extension in lower case. An unknown extension
            // falls back to part, and OpenDoc6 then reports any mismatch through errors.
            switch(Path.GetExtension(filePath).ToLower())
            {
                case ".sldprt":
                case ".sldlfp":
                    documentType = swDocumentTypes_e.swDocPART;
                    break;
                case ".sldasm":
                    documentType = swDocumentTypes_e.swDocASSEMBLY;
                    break;
                case ".slddrw":
                    documentType = swDocumentTypes_e.swDocDRAWING;
                    break;
                default:
                    documentType = swDocumentTypes_e.swDocPART;
                    break;
            }

            return OpenDoc(filePath, documentType, options, configuration, out errors, out warnings, activateModel, visible);
        }

        /// <summary>
        /// Opens a model.
        /// </summary>
        /// <param name="model">The model whose file should be opened.</param>
        /// <param name="configuration">Name of the configuration to be shown. Use an empty string ("") for the active configuration.</param>
        /// <param name="errors">Errors that occurred during the load. If the file was loaded without errors, this parameter will have the value swFileLoadError_e.swGenericSuccess.
        /// If the load fails, the IModelDoc2 object will be returned as NULL and the errors will be returned through this parameter.
        /// If more than one error occurs, only one error will be returned.</param>
        /// <param name="warnings">Warnings that occurred during the load. More than one warning might occur during a load.</param>
        /// <param name="activateModel">Determines whether to the model should get the focus or not.</param>
        /// <param name="visible">Determines whether the model should be visible he moment it's been loaded.</param>
        /// <param name="options">Bitmask of Open Document Options defined in swOpenDocOptions_e.</param>
        /// <returns>
        /// If successful, returns the opened model. If unsuccessful, returns null.
        /// </returns>
        public Model OpenModel(Model model, out swFileLoadError_e errors, out swFileLoadWarning_e warnings, 
            string configuration = "", bool activateModel = true, bool visible = true, swOpenDocOptions_e options  = swOpenDocOptions_e.swOpenDocOptions_Silent)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            return OpenModel(model.FilePath, out errors, out warnings, configuration, activateModel, visible, options);
        }

        /// <summary>
        /// Gets the document specification for a file.
        /// </summary>
        /// <param name="filePath">Full path and name of the file.</param>
        /// <returns>If successful, returns the requested document specification. If unsuccessful, returns null.</returns>
        public SolidWorksDocumentSpecification GetOpenDocSpec(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException(nameof(filePath));

            return _baseObject.GetOpenDocSpec(filePath) is DocumentSpecification spec ? new SolidWorksDocumentSpecification(spec) : null;
        }

        /// <summary>
        /// Opens a model given a document specification.
        /// </summary>
        /// <param name="documentSpecification">The document specification to open</param>
        /// <param name="activateModel">Determines whether to the model should get the focus or not.</param>
        /// <param name="visible">Determines whether the model should be visible he moment it's been loaded.</param>
        /// <returns>
        /// If successful, returns the opened model. If unsuccessful, returns null.
        /// </returns>
        public Model OpenModel(SolidWorksDocumentSpecification documentSpecification, bool activateModel = true, bool visible = true)
        {
            // There is no null check here, so a null specification throws a NullReferenceException
            // at the first member access.
            if (!visible)
            {
                DocumentVisible(false, documentSpecification.DocumentType);
            }

            var model = _baseObject.OpenDoc7(documentSpecification.COMObject);
            if (!visible)
            {
                DocumentVisible(true, documentSpecification.DocumentType);
            }

            if (model == null) return null;

            Model newModel = new Model(model);

            if (visible && activateModel) ActivateModel(newModel, out _);

            return newModel;
        }

        /// <summary>
        /// Opens a file, using the specified program.
        /// </summary>
        /// <param name="filePath">Full path and name of the file to be opened.</param>
        /// <param name="arguments">
        /// Additional arguments for saving the document. The different arguments can be combined. If multiple arguments are selected and conflict with each other, 
        /// the highest value will be used. 2 is higher than 1, for example. For example, if two arguments are passed in: 1 = read-only and 2 = silent, 
        /// SolidWorks will load the document in silent mode. Use one or more or none of these arguments:
        /// 0 = default. SolidWorks will load the document normally. This is the same as passing in null for the arguments string.
        /// 1 = read-only. SolidWorks will load the document as read-only. You can pass in this flag as well as the silent flag, if desired.
        /// 2 = silent. SolidWorks will not display any additional information about the file, including the summary information or the open document dialog box. 
        ///     You can pass in this flag as well as the read-only flag, if desired.
        /// 4 = reference. SolidWorks may store alternative paths to the file for current drawing views and automatically attempt to use the other path if the first path fails.
        /// 8 = SolidWorks loads this document model for configuration publishing only (eDrawings files only). You cannot modify the document.
        /// </param>
        /// <param name="errors">Returns errors that occur when a file loads.</param>
        /// <returns>
        /// If successful, returns the opened document. If unsuccessful, returns null.
        /// </returns>
        public Model LoadFile(string filePath, string arguments, out swFileLoadError_e errors)
        {
            int loadErrors = 0;
            ModelDoc2 result = _baseObject.LoadFile4(filePath, arguments, null, ref loadErrors);

            errors = (swFileLoadError_e)loadErrors;

            return result == null ? null : new Model(result);
        }

        /// <summary>
        /// Brings the specified document to the front as the active document and updates the menus
        /// </summary>
        /// <param name="modelPath">The path to the document to be activated.</param>
        /// <param name="errors">Errors that occur when the document is activated.</param>
        /// <returns>The activated model, or null if unsuccessful</returns>
        public Model ActivateModel(string modelPath, out swActivateDocError_e errors)
        {
            int activeErrors = 0;
            // The value 2 is passed unchanged as the ActivateDoc3 option argument, and true as its
            // second argument.
            SwIModelDoc2 model = _baseObject.ActivateDoc3(modelPath, true, 2, ref activeErrors) as SwIModelDoc2;
 
            errors = (swActivateDocError_e)activeErrors;

            if (model != null)
            {
                return new Model(model);
            }
                
            return null;
        }

        /// <summary>
        /// Returns only whether activation produced a model. The wrapper itself is discarded.
        /// </summary>
        public bool ActivateModel(Model model, out swActivateDocError_e errors)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));

            return ActivateModel(model.FilePath, out errors) != null;
        }

        /// <summary>
        /// Displays a message box to the user.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="icon">The message icon to display.</param>
        /// <param name="buttons">The message box buttons to display.</param>
        /// <returns>The result from the message box.</returns>
        public SwMessageBoxResult_e SendMessageToUser(string message, SwMessageBoxIcon_e icon = SwMessageBoxIcon_e.swMbWarning, SwMessageBoxBtn_e buttons = SwMessageBoxBtn_e.swMbOk)
        {
            return (SwMessageBoxResult_e)_baseObject.SendMsgToUser2(message, (int)icon, (int)buttons);
        }

        /// <summary>
        /// Gets the mathematical utility object.
        /// </summary>
        /// <returns>The SolidWorks math utility or null if it doesn't exist.</returns>
        public SolidWorksMathUtility GetMathUtility()
        {
            return _baseObject.GetMathUtility() is SwMathUtility mathUtil ? new SolidWorksMathUtility(mathUtil) : null;
        }

        /// <summary>
        /// Gets the modeler COM object from this instance of SolidWorks.
        /// </summary>
        /// <returns>The modeler per SolidWorks instance.</returns>
        public SolidWorksModeler GetModeler()
        {
            return _baseObject.GetModeler() is SwIModeler modeler ? new SolidWorksModeler(modeler) : null;
        }

        /// <summary>
        /// Loads an Add-in into SolidWorks and opens it.
        /// </summary>
        /// <remarks>Calling LoadAddIn causes SldWorks::OnConnect To Be called in the add -in.</remarks>
        /// <param name="fileName">The file name with path.</param>
        /// <returns>Error code indicating whether the Add-in loaded or not</returns>
        public swLoadAddinError_e LoadAddIn(string fileName)
        {
            return (swLoadAddinError_e)_baseObject.LoadAddIn(fileName);
        }

        /// <summary>
        /// Unloads the add-in
        /// </summary>
        /// <param name="fileName">The filename of the add-in to unload</param>
        /// <returns>True if the add-in unloaded otherwise false.</returns>
        public bool UnloadAddin(string fileName)
        {
            // UnloadAddIn returns 0 on success, so any non-zero code is reported as false.
            return _baseObject.UnloadAddIn(fileName) == 0;
        }

        /// <summary>
        /// Runs a SolidWorks command.
        /// </summary>
        /// <param name="command">The command to run.</param>
        /// <param name="pmpTitle">The Property Manager Page title, if applicable, for which to run the command; otherwise, pass an empty string ("") for other commands.</param>
        /// <returns>True if the command executed otherwise false.</returns>
        public bool RunCommand(swCommands_e command, string pmpTitle = null)
        {
            // A null title is sent as an empty string, which is the form the API expects for
            // commands that have no PropertyManager page.
            return _baseObject.RunCommand((int)command, pmpTitle ?? string.Empty);
        }

        public bool RunMacro(string filePath, string moduleName, string procedureName, swRunMacroOption_e options, out swRunMacroError_e error)
        {
            int errorCode;
            bool returnValue = _baseObject.RunMacro2(filePath, moduleName, procedureName, (int)options, out errorCode);
            error = (swRunMacroError_e)errorCode;
            return returnValue;
        }

        public List<string> GetMacroMethods(string filePath, swMacroMethods_e filter)
        {
            return (_baseObject.GetMacroMethods(filePath, (int)filter) as Array).GetArrayAsList<string>();
        }

        /// <summary>
        /// Closes a document without making it active in  SolidWorks.
        /// </summary>
        /// <param name="name">The path of the document to close</param>
        public void CloseDoc(string name)
        {
            _baseObject.CloseDoc(name);
        }

        /// <summary>
        /// Closes a document without making it active in  SolidWorks.
        /// </summary>
        /// <param name="model">The model to close</param>
        public void CloseDoc(Model model)
        {
            // This throws ArgumentException with the parameter name as the message, not
            // ArgumentNullException as the other overloads do.
            if (model == null) throw new ArgumentException(nameof(model));
            CloseDoc(model.FilePath);
        }

        /// <summary>
        /// Forces a document to close without regard to track file in-use status or if it has unsaved changes.
        /// </summary>
        /// <param name="name">The path of the document to close</param>
        public void QuitDoc(string name)
        {
            _baseObject.QuitDoc(name);
        }

        /// <summary>
        /// Forces a document to close without regard to track file in-use status or if it has unsaved changes.
        /// </summary>
        /// <param name="model">The model to close</param>
        public void QuitDoc(Model model)
        {
            if (model == null) throw new ArgumentException(nameof(model));
            QuitDoc(model.FilePath);
        }

        /// <summary>
        /// Gets the first SolidWorks document opened in a session of SolidWorks.
        /// </summary>
        /// <returns>A ModelDoc2 object that represents the first SolidWorks document opened or NULL if no documents are currently active. </returns>
        public Model GetFirstDocument()
        {
            if (_baseObject.GetFirstDocument() is ModelDoc2 modelDoc)
            {
                return new Model(modelDoc);
            }
            return null;
        }

        /// <summary>
        ///     Obtains the version history of a SolidWorks document.
        /// </summary>
        /// <param name="filePath">The path to the SolidWorks file to obtain the version history from.</param>
        /// <returns>A list of strings containing the version history of the SolidWorks file.</returns>
        public List<ModelVersionHistory> VersionHistory(string filePath)
        {
            // The direct cast throws InvalidCastException if the API returns something other than
            // a string array, including null.
            return ((string[]) _baseObject.VersionHistory(filePath)).Select(s => new ModelVersionHistory(s)).ToList();
        }

        /// <summary>
        /// Gets the path where the SolidWorks application is located.
        /// </summary>
        /// <returns>
        /// The path of the SolidWorks application.
        /// </returns>
        public string GetExecutablePath()
        {
            return _baseObject.GetExecutablePath();
        }

        /// <summary>
        /// Gets this SolidWorks window.
        /// </summary>
        /// <returns>The SolidWorks instance's frame</returns>
        public SolidWorksFrame Frame()
        {
            return _baseObject.Frame() is SwFrame frame ? new SolidWorksFrame(frame) : null;
        }

        /// <summary>
        /// Gets the file information required to create PDF or DXF / DWG files without displaying a Save As dialog box.
        /// </summary>
        /// <param name="fileType">The file type (DWG, DXF, or PDF)</param>
        /// <returns>The pdf file information</returns>
        public SolidWorksExportPdfData GetExportFileData(swExportDataFileType_e fileType)
        {
            var returnValue = _baseObject.GetExportFileData((int)fileType);
            return returnValue is ExportPdfData data ? new SolidWorksExportPdfData(data) : null;
        }

        /// <summary>
        /// Gets a ray-tracing renderer.
        /// </summary>
        /// <param name="rendererType">The renderer type (currently only swRendererExpert is supported)</param>
        /// <returns>The ray-tracing renderer of <paramref name="rendererType"/> in SolidWorks.</returns>
        public SolidWorksRayTraceRenderer GetRayTraceRenderer(swRendererType_e rendererType)
        {
            var returnValue = _baseObject.GetRayTraceRenderer((int)rendererType);
            return returnValue is RayTraceRenderer renderer ? new SolidWorksRayTraceRenderer(renderer) : null;
        }

        /// <summary>
        /// Gets the full path name to the materials schema.
        /// </summary>
        /// <returns>The full material schema path name</returns>
        public string GetMaterialSchemaPathName()
        {
            return _baseObject.GetMaterialSchemaPathName();
        }

        /// <summary>
        /// Gets the list of available material databases.
        /// </summary>
        /// <returns>The list of all material databases.</returns>
        public List<MaterialDatabase> GetMaterialDatabases()
        {
            return (_baseObject.GetMaterialDatabases() as Array).GetArrayAsList<string>().Select(d => new MaterialDatabase(d)).ToList();
        }

        /// <summary>
        /// Uploads settings from your local computer to 3DEXPERIENCE CONNECTED SYNC.
        /// </summary>
        /// <param name="systemOptions">Includes System Options.</param>
        /// <param name="fileLocations">Includes File Locations.</param>
        /// <param name="customizations">Includes Tools > Customize settings such as keyboard shortcuts and toolbar buttons.</param>
        /// <returns>The status of uploading the settings.</returns>
        public swConnectedSyncSettingsErrors_e UploadToMySolidWorksSettings(bool systemOptions = true, bool fileLocations = true, bool customizations = true)
        {
            return (swConnectedSyncSettingsErrors_e)_baseObject.UploadToMySolidWorksSettings(systemOptions, fileLocations, customizations);
        }

        /// <summary>
        /// Downloads settings from 3DEXPERIENCE CONNECTED SYNC to your local computer. This overwrites existing local settings.
        /// </summary>
        /// <param name="systemOptions">Includes System Options.</param>
        /// <param name="fileLocations">Includes File Locations.</param>
        /// <param name="customizations">Includes Tools > Customize settings such as keyboard shortcuts and toolbar buttons.</param>
        /// <returns>The status of downloading the settings.</returns>
        public swConnectedSyncSettingsErrors_e DownloadFromMySolidWorksSettings(bool systemOptions = true, bool fileLocations = true, bool customizations = true)
        {
            return (swConnectedSyncSettingsErrors_e)_baseObject.DownloadFromMySolidWorksSettings(systemOptions, fileLocations, customizations);
        }

        /// <summary>
        /// Gets the unique PLM identifier for a SolidWorks document
        /// </summary>
        /// <param name="filePath">The full path to the SolidWorks file</param>
        /// <returns>The PLM id of the file</returns>
        public string GetFilePLMID(string filePath)
        {
            return _baseObject.GetFilePLMID(filePath);
        }

        /// <summary>
        /// Gets an object that defines options for 3DEXPERIENCE CONNECTED saves.
        /// </summary>
        /// <returns>The save options.</returns>
        public Save3DExperienceOptions GetSaveTo3DExperienceOptions()
        {
            return _baseObject.GetSaveTo3DExperienceOptions() is SaveTo3DExperienceOptions options ? new Save3DExperienceOptions(options) : null;
        }

        /// <summary>
        /// Gets the directory that SOLIDWORKS is using as the current working directory
        /// </summary>
        /// <returns>The current working directory</returns>
        public string GetCurrentWorkingDirectory()
        {
            return _baseObject.GetCurrentWorkingDirectory();
        }

        /// <summary>
        /// Sets the current working directory for SOLIDWORKS.
        /// </summary>
        /// <remarks>
        /// <para>The function changes the current working directory for the current process.</para>
        /// <para>If the add-in changes the current working directory, make sure that the current working directory is set back to its original value before the add-in is unloaded.</para>
        /// </remarks>
        /// <param name="directory">The directory to set as the current working directory</param>
        /// <returns>True if succeeded false otherwise</returns>
        public bool SetCurrentWorkingDirectory(string directory)
        {
            return _baseObject.SetCurrentWorkingDirectory(directory);
        }

        /// <summary>
        /// Sets a suggested name for a "File Open" or "File Save As" in SolidWorks.
        /// </summary>
        /// <param name="filePath">The suggested file name.</param>
        /// <param name="configurationName">Name of the configuration (only used in File Save As)</param>
        public void SetPromptFilename(string filePath, string configurationName)
        {
            _baseObject.SetPromptFilename2(filePath, configurationName);
        }

        /// <summary>
        /// Sets the dialog box filters and list of suggested filenames to be displayed in the Export, Save As or Open dialog box- for multiple files
        /// </summary>
        /// <param name="fileNames">List of suggested filenames</param>
        public void SetMultipleFilenamesPrompt(List<string> fileNames)
        {
            _baseObject.SetMultipleFilenamesPrompt(fileNames.ToArray());
        }

        /// <summary>
        /// Sets the missing reference path name.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void SetMissingReferencePathName(string filePath)
        {
            _baseObject.SetMissingReferencePathName(filePath);
        }

        /// <summary>
        /// Determines if two objects are the same.
        /// </summary>
        /// <param name="item1">The first object.</param>
        /// <param name="item2">The second object.</param>
        /// <returns>True if it is the same object, false if it isn't</returns>
        public bool IsSame(ISolidWorksObject item1, ISolidWorksObject item2)
        {
            // IsSame returns an integer, and only the value 1 counts as the same object.
            return _baseObject.IsSame(item1?.COMObject, item2?.COMObject) == 1;
        }

        /// <summary>
        /// Gets all of the current scene directories in SolidWorks. This includes the default directory.
        /// </summary>
        /// <param name="includeCustom">Include the custom scene directories as well as the default</param>
        /// <returns>The list of scene directories in SolidWorks, including the default</returns>
        public List<SceneDirectory> GetSceneDirectories(bool includeCustom = true)
        {
            // The built-in scenes folder is derived from the executable path and is always first
            // in the list. Custom folders come from a semicolon-separated preference, with blank
            // entries dropped.
            string defaultDirectory = Path.Combine(GetExecutablePath(), "data", "graphics", "Scenes");
            List<string> directories = new List<string> { defaultDirectory };

            if (includeCustom)
            {
                string customDirectories = GetUserPreferenceStringValue(swUserPreferenceStringValue_e.swFileLocationsScenes);
                string[] customDirectoriesSplit = customDirectories.Split(';');
                foreach (string directory in customDirectoriesSplit)
                {
                    if (!string.IsNullOrWhiteSpace(directory))
                    {
                        directories.Add(directory);
                    }
                }
            }

            // For each directory, get a SceneDirectory
            return directories.Select(path => new SceneDirectory(path, SceneFile.GetSceneFiles(path))).ToList();
        }

        /// <summary>
        /// Gets the value of a specific double user preference.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference value to evaluate.</param>
        /// <returns>The value of the specified parameter.</returns>
        public double GetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e userPreferenceValue)
        {
            return _baseObject.GetUserPreferenceDoubleValue((int)userPreferenceValue);
        }

        /// <summary>
        /// Gets the value of a specific integer user preference.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference value to evaluate.</param>
        /// <returns>The value of the specified parameter.</returns>
        public int GetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e userPreferenceValue)
        {
            return _baseObject.GetUserPreferenceIntegerValue((int)userPreferenceValue);
        }

        /// <summary>
        /// Gets a string that contains a list of values associated with a specific user preference.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue"> The particular user preference to evaluate.</param>
        /// <returns>
        /// String of values separated by semicolons.
        /// </returns>
        public string GetUserPreferenceStringListValue(swUserPreferenceStringListValue_e userPreferenceValue)
        {
            return _baseObject.GetUserPreferenceStringListValue((int)userPreferenceValue);
        }

        /// <summary>
        /// Gets the value of a specific string user preference value.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference value to evaluate.</param>
        /// <returns>The value of the specified parameter.</returns>
        public string GetUserPreferenceStringValue(swUserPreferenceStringValue_e userPreferenceValue)
        {
            return _baseObject.GetUserPreferenceStringValue((int)userPreferenceValue);
        }

        /// <summary>
        /// Gets the value of a specific toggle user preference.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference value to evaluate.</param>
        /// <returns>The value of the specified parameter.</returns>
        public bool GetUserPreferenceToggle(swUserPreferenceToggle_e userPreferenceValue)
        {
            return _baseObject.GetUserPreferenceToggle((int)userPreferenceValue);
        }

        /// <summary>
        /// Sets a value for a specific double user preference value.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference to set.</param>
        /// <param name="value">The new value to set for this user preference.</param>
        /// <returns>True if the operation is successful; otherwise returns False if an error occurs.</returns>
        public bool SetUserPreferenceDoubleValue(swUserPreferenceDoubleValue_e userPreferenceValue, double value)
        {
            return _baseObject.SetUserPreferenceDoubleValue((int)userPreferenceValue, value);
        }

        /// <summary>
        /// Sets a value for a specific integer user preference value.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference to set.</param>
        /// <param name="value">The new value to set for this user preference.</param>
        /// <returns>True if the operation is successful; otherwise returns False if an error occurs.</returns>
        public bool SetUserPreferenceIntegerValue(swUserPreferenceIntegerValue_e userPreferenceValue, int value)
        {
            return _baseObject.SetUserPreferenceIntegerValue((int)userPreferenceValue, value);
        }

        /// <summary>
        /// Sets a value for a specific string list user preference value.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference to set.</param>
        /// <param name="value">The new values to set for this user preference. Must be combined into a single string.</param>
        public void SetUserPreferenceStringListValue(swUserPreferenceStringListValue_e userPreferenceValue, string value)
        {
            _baseObject.SetUserPreferenceStringListValue((int)userPreferenceValue, value);
        }

        /// <summary>
        /// Sets a value for a specific string user preference value.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference to set.</param>
        /// <param name="value">The new value to set for this user preference.</param>
        /// <returns>True if the operation is successful; otherwise returns False if an error occurs.</returns>
        public bool SetUserPreferenceStringValue(swUserPreferenceStringValue_e userPreferenceValue, string value)
        {
            return _baseObject.SetUserPreferenceStringValue((int)userPreferenceValue, value);
        }

        /// <summary>
        /// Sets a value for a specific toggle user preference value.
        /// </summary>
        /// <remarks>
        /// Access this method via the IsolidWorks instance.
        /// </remarks>
        /// <param name="userPreferenceValue">The particular user preference to set.</param>
        /// <param name="value">The new value to set for this user preference.</param>
        public void SetUserPreferenceToggle(swUserPreferenceToggle_e userPreferenceValue, bool value)
        {
            _baseObject.SetUserPreferenceToggle((int)userPreferenceValue, value);
        }

        /// <summary>
        /// Gets an add-in COM object
        /// </summary>
        /// <typeparam name="T">The type to return. Must be assignable from the returned COM object</typeparam>
        /// <param name="clsid">The class GUID for the add-in you want</param>
        /// <returns>The add-in COM object. Null if the add-in isn't loaded</returns>
        public T GetAddInObject<T>(string clsid) where T : class
        {
            return _baseObject.GetAddInObject(clsid) as T;
        }

        /// <summary>
        /// Gets an add-in COM object
        /// </summary>
        /// <typeparam name="T">The type of add-in to return. Must be assignable from the returned COM object</typeparam>
        /// <typeparam name="TResult">The solidworks object to wrap the add-in object. Must be assignable from <see cref="SolidWorksObject{T}"/></typeparam>
        /// <param name="clsid">The class GUID for the add-in you want</param>
        /// <returns>The add-in wrapped in a <see cref="SolidWorksObject{T}"/>. Null if the add-in isn't loaded.</returns>
        public TResult GetAddInObject<T, TResult>(string clsid) where T : class where TResult : SolidWorksObject<T>
        {
            return GetAddInObject<T>(clsid)?.CreateInstance<T, TResult>();
        }

        /// <summary>
        /// Gets the simulation add-in object
        /// </summary>
        /// <param name="loadAddin">Load the add-in even if its not loaded? Defaults to true</param>
        /// <returns>The simulation add-in if loaded. Null otherwise </returns>
        public SolidWorksSimulationAddinCallback GetSimulationAddin(bool loadAddin = true)
        {
            // The add-in is loaded by this name and looked up by the same string. A failed load
            // simply leads to a null result.
            string simulationAddinProgId = "SldWorks.Simulation";
            if (loadAddin) LoadAddIn(simulationAddinProgId);
            return GetAddInObject<CwAddincallback, SolidWorksSimulationAddinCallback>(simulationAddinProgId);
        }

        /// <summary>
        /// Gets the visualize add-in object, loading it if it is installed
        /// </summary>
        /// <returns>The visualize add-in if loaded. Null otherwise </returns>
        public VisualizeAddin GetVisualizeAddin()
        {
            // The add-in is found through the 64-bit registry entries for this SolidWorks year, by
            // a title prefix that ignores case. If it is not installed, the lookup by class name
            // still runs and may return null.
            var visualizeAddin = SolidWorksAddinRegistryKey.GetInstalledVersionSpecificSolidWorksAddins(GetSolidWorksVersion().Year, RegistryView.Registry64)
                .FirstOrDefault(a => a.Title.StartsWith("SOLIDWORKS Visualize", StringComparison.OrdinalIgnoreCase));

            if (visualizeAddin != null)
                LoadAddIn(visualizeAddin.GetAddinPath());

            return GetAddInObject<IVisualizeAddin, VisualizeAddin>("SolidWorks.Visualize.Implementation.VisualizeAddin");
        }

        /// <summary>
        /// Associates an add-in callback object with SolidWorks.
        /// </summary>
        /// <param name="moduleHandle">A handle that SolidWorks sets when the add-in is loaded.</param>
        /// <param name="addinCallbacks">A pointer to the add-in callback object. This is the object that the add-in uses to associate 
        /// SOLIDWORKS callback methods now and in the future, nonblocking commands, status bar tasks, and so forth</param>
        /// <param name="cookie">A unique ID for the add-in within SolidWorks. SolidWorks sets this when the add-in is loaded.</param>
        /// <returns>True if it worked otherwise false</returns>
        public bool SetAddinCallbackInfo(long moduleHandle, ISwAddin addinCallbacks, int cookie)
        {
            return _baseObject.SetAddinCallbackInfo2(moduleHandle, addinCallbacks, cookie);
        }

        /// <summary>
        /// Gets a CommandManager object. A CommandManager controls the display of CommandManager tabs and command buttons in a SOLIDWORKS document window.
        /// </summary>
        /// <param name="cookie">A unique COM ID for your add-in, assigned and returned by SolidWorks.</param>
        /// <returns>The command manager instance for <paramref name="cookie"/>, otherwise null it it doesn't exist</returns>
        public SolidWorksCommandManager GetCommandManager(int cookie)
        {
            return _baseObject.GetCommandManager(cookie) is CommandManager result ? new SolidWorksCommandManager(result) : null;
        }

        /// <summary>
        /// Creates a PropertyManager page in SOLIDWORKS.
        /// </summary>
        /// <param name="title">Title of the PropertyManager page that displays at the top of the PropertyManager page and on the
        /// Pinned PropertyManager pages bar</param>
        /// <param name="options">PropertyManager page options. Set one or more bits to enable the option. The options are:
        ///     swPropertyManagerPageOptions_ShowPinButton - Show a pushpin button in upper right corner of the PropertyManager page
        ///     swPropertyManagerPageOptions_LockedPage- Page always displays and no close button displays
        ///     swPropertyManagerPageOptions_SidebarPage - Page works as sidebar docked to left of the graphics area. No pushpin button displays by default and no close button does not display.
        ///     swPropertyManagerPageOptions_RestoreRememberedPosition- Restore the remembered position of the PropertyManager page
        ///     swPropertyManagerPageOptions_Preview - Preview is on by default
        ///     swPropertyManagerPageOptions_ShowCancel - Cancel button displays
        ///     swPropertyManagerPageOptions_ShowOkay - OK button displays</param>
        /// <param name="handler">Property Manager Page Handler to process messages sent by the PMP and its parameters</param>
        /// <param name="errors">A <see cref="swPropertyManagerPageStatus_e"/> status code that indicates if the method succeeded or failed.
        /// If the method fails, returns one of the following values that represent the reason for the failure:
        ///  swPropertyManagerPageStatus_Error - An error occurred while creating the PropertyManager page.
        ///  swPropertyManagerPageStatus_CreationFailure - An error occurred while registering the Pinned Page Bar to SOLIDWORKS.
        /// </param>
        /// <returns>A SolidWorksPropertyManagerPage COM object if it worked otherwise null</returns>
        public SolidWorksPropertyManagerPage CreatePropertyManagerPage(string title, swPropertyManagerPageOptions_e options, IPropertyManagerPage2Handler9 handler, out swPropertyManagerPageStatus_e errors)
        {

            // The error code starts at -1, so an unwritten value maps to -1 rather than a success
            // code.
            int errorsFromCall = -1;
            var pmp = _baseObject.CreatePropertyManagerPage(title, (int)options, handler, ref errorsFromCall);
            errors = (swPropertyManagerPageStatus_e)errorsFromCall;

            return pmp is PropertyManagerPage2 newPropMan ? new SolidWorksPropertyManagerPage(newPropMan) : null;
        }

        /// <summary>
        /// Creates a Task Pane view in SOLIDWORKS.
        /// </summary>
        /// <param name="imageList">The List of all necessary taskpane images to give a Task Pane view in SOLIDWORKS.</param>
        /// <param name="toolTip">The ToolTip comment to be displayed at Task Pane of SOLIDWORKS.</param>
        /// <returns>A SolidWorksTaskpaneView if the Task Pane view is created in SOLIDWORKS, otherwise null.</returns>
        public SolidWorksTaskpaneView CreateTaskpaneView(List<string> imageList, string toolTip)
        {
            TaskpaneView returnTaskpaneView = _baseObject.CreateTaskpaneView3(imageList.ToArray(), toolTip);
            return returnTaskpaneView == null ? null : new SolidWorksTaskpaneView(returnTaskpaneView);
        }

        /// <summary>
        /// Defines a top-level menu heading for the specific
        /// type of document and sets the default menu position
        /// in SOLIDWORKS.
        /// </summary>
        /// <param name="docType">Document type, as defined in the swDocumentTypes_e.</param>
        /// <param name="menuName">Name of the menu. It may be an empty string ("") unless Customize menus, Save menu as, and Save all menus are used.</param>
        /// <param name="position">Position number.</param>
        /// <returns>True if the menu was added, otherwise false.</returns>
        public bool AddMenu(swDocumentTypes_e docType, string menuName, int position = -1)
        {
            return _baseObject.AddMenu((int)docType, menuName, position) == 1;
        }

        /// <summary>
        /// Defines a menu item for the submenu of the specific type of
        /// document and defines the default menu item position.
        /// </summary>
        /// <param name="docType">Document type, as defined in the swDocumentTypes_e.</param>
        /// <param name="cookie">A unique number for SOLIDWORKS to know to send the callback to your specific add-in.</param>
        /// <param name="menuItemName">Literal menu name, name of the callback function in the add-in that is called when you click the menu item, 
        /// name of the callback function in the add-in that is called when you set the attributes of the menu item, and the status bar hint string. 
        /// The four strings are separated by the vertical pipe "|" character</param>
        /// <param name="menuCallback">The name of the callback function in the add-in that is called when you click the menu item.</param>
        /// <param name="menuEnableMethod">The name of the callback function in the add-in that is called when you set the attributes of the menu item.</param>
        /// <param name="hintString">The status bar hint string.</param>
        /// <param name="imageList">The List of the image files used to display the icon for the menu item. If not NULL, up to six icons can be defined.</param>
        /// <param name="position">Menu position number.</param>
        /// <returns> True if the API method succeeds; otherwise, FALSE.</returns>
        public bool AddMenuItem(swDocumentTypes_e docType, int cookie, string menuItemName, string menuCallback, string menuEnableMethod, string hintString, List<string> imageList, int position = -1)
        {
            int baseObjectResult = _baseObject.AddMenuItem5((int)docType, cookie, menuItemName, position,
                    menuCallback, menuEnableMethod, hintString, imageList?.ToArray());
            // AddMenuItem5 signals failure with -1. Any other value is treated as success.
            return baseObjectResult != -1;
        }

        /// <summary>
        /// Intentionally empty: disposing the wrapper never releases the application COM object or
        /// closes SolidWorks.
        /// </summary>
        public override void Dispose()
        {

        }

        /// <summary>
        /// Get all running solidworks processes.
        /// </summary>
        /// <returns>A list of running solidworks processes.</returns>
        private static List<Process> GetRunningSolidWorksProcesses()
        {
            // GetProcessesByName matches the process name without the .exe extension. This also
            // matches splash processes, which are filtered out later.
            return Process.GetProcessesByName("sldworks").ToList();
        }

        /// <summary> Gets the running instances of SOLIDWORKS.
        /// Exclude other instances from sldworks.exe such as Splash
        /// </summary>
        /// <returns>List of running SOLIDWORKS instances (excluding splash screen)</returns>
        private static List<(int remoteProcessId, SolidWorksApplication solidWorksApp)> GetRunningInstancesOfSolidWorks()
        {
            var remoteHosts = new List<(int, SolidWorksApplication)>();
            var processes = GetRunningSolidWorksProcesses();
            foreach (var proc in processes)
            {
                // Processes without a reachable application object, such as the splash screen,
                // return null and are skipped.
                var swApp = SystemUtils.GetAppByProcessId<SldWorks, SolidWorksApplication>(proc.Id, "");
                if (swApp != null)
                {
                    remoteHosts.Add((proc.Id, swApp));
                }
            }
            return remoteHosts;
        }

        /// <summary>
        /// Gets an instance of the SolidWorks Application COM object.
        /// 1) Get all running instance of SolidWorks
        ///     1.1) If version is null then: Return first result if any
        ///     1.2) If version is provided then: Search for matching version.
        ///     Select matching process Id in version is provided.
        ///     Select first process Id If version is not provided
        /// 2) If not process Id is selected and none is found, Launch new instance of user SolidWorks.
        /// </summary>
        /// <param name="versionRegistryKey">The solidworks version required. Specifying a version will attach to an already running instance if one is available.</param>
        /// <param name="timeout">Seconds before giving up waiting for SolidWorks process to start up when starting a new instance of SolidWorks</param>
        /// <param name="processId">The process ID of the SolidWorks application</param>
        /// <returns>SolidWorksApplication instance.</returns>
        public static SolidWorksApplication GetSolidWorksApplication(
            out int processId,
            SolidWorksVersionRegistryKey versionRegistryKey = null,
            int timeout = 30)
        {
            Diagnostics.Log($"GetSolidWorksApplication called");
            var runningInstances = GetRunningInstancesOfSolidWorks();

            // With no version requested, any running instance is accepted in process enumeration
            // order. Only when none is running is the default version launched.
            if (versionRegistryKey == null)
            {
                Diagnostics.Log($"No version was specified");
                if (runningInstances.Any())
                {
                    Diagnostics.Log($"Running instance(s) of SolidWorks found, attaching to first instance");
                    var (remoteProcessId, solidWorksApp) = runningInstances.First();
                    processId = remoteProcessId;
                    return solidWorksApp;
                }
                Diagnostics.Log($"No running instances of SolidWorks found, launching default version");
            }
            else
            {
                // Each running instance is asked for its revision, and the first one with a
                // matching year wins. The default tuple (0, null) means no match.
                var (remoteProcessId, solidWorksApp) = runningInstances.FirstOrDefault(p => p.solidWorksApp.GetSolidWorksVersion().Year == versionRegistryKey.Year);
                if (remoteProcessId != 0 || solidWorksApp != null)
                {
                    processId = remoteProcessId;
                    Diagnostics.Log($"Running instance(s) of SolidWorks {versionRegistryKey.Year} ({versionRegistryKey.MajorVersion}) found, process id will be used: {processId}");
                    return solidWorksApp;
                }

                Diagnostics.Log($"No running instance(s) of SolidWorks {versionRegistryKey.Year} ({versionRegistryKey.MajorVersion}) found, launching new instance...");
            }

            return LaunchSolidWorksApplication(out processId, versionRegistryKey, timeout);
        }

        /// <summary>
        /// Launches a new instance of SolidWorks
        /// </summary>
        /// <param name="processId">The process ID of the SolidWorks application</param>
        /// <param name="versionRegistryKey">The SolidWorks version required. If not specified it'll launch the default version</param>
        /// <param name="timeout">Seconds before giving up waiting for SolidWorks process to start up</param>
        /// <returns>SolidWorksApplication instance.</returns>
        public static SolidWorksApplication LaunchSolidWorksApplication(
            out int processId, 
            SolidWorksVersionRegistryKey versionRegistryKey = null, 
            int timeout = 30)
        {
            Diagnostics.Log($"LaunchSolidWorksApplication called");
            if (versionRegistryKey == null)
            {
                // Fallback order: the registry default, then the installed version with the
                // highest major version. If nothing is installed, the method returns null with
                // processId -1.
                versionRegistryKey = SolidWorksVersionRegistryKey.GetDefaultVersion(out List<SolidWorksVersionRegistryKey> installedVerions);
                if (versionRegistryKey == null)
                {
                    if (!installedVerions.Any())
                    {
                        Diagnostics.Log($"No installed versions of SolidWorks found");
                        processId = -1;
                        return null;
                    }
                    versionRegistryKey = installedVerions.OrderByDescending(v => v.MajorVersion).First();
                    Diagnostics.Log($"Default versions of SolidWorks not found, defaulting to newest installed version which is SolidWorks {versionRegistryKey.Year}");
                }
            }
            Diagnostics.Log($"SolidWorks {versionRegistryKey.Year} ({versionRegistryKey.MajorVersion}) requested, timeout: {timeout}");

            var proc = Process.Start(versionRegistryKey.GetExePath());
            processId = proc.Id;
            Diagnostics.Log($"Started new process: {versionRegistryKey.GetExePath()}, process id: {processId}");
            // Wait for the application to start up
            DateTime startTime = DateTime.Now;

            SolidWorksApplication solidWorksApp = null;
            // This polls for the COM object with no delay between attempts until it appears, the
            // process exits, or the timeout passes. An exit returns null, and a timeout throws.
            while (solidWorksApp == null)
            {
                if (proc.HasExited)
                {
                    return null;
                }

                var windowElements = SystemUtils.GetOpenWindows()
                    .Where(w => w.Title.Equals("solidworks", StringComparison.OrdinalIgnoreCase))
                    .ToList();
                // Exactly one top-level window titled "solidworks" is taken to be the startup
                // journal prompt and is closed. With zero or several such windows nothing is
                // closed.
                if (windowElements.Count == 1)
                {
                    // SolidWorks has opened a window requesting for journal recording, close it.
                    Diagnostics.Log($"Closing journal dialog window");
                    windowElements.ForEach(w => SystemUtils.CloseWindow(w.Handle));
                }

                // The timeout is checked before each attempt, so at least one attempt is made
                // after the process has started.
                if ((DateTime.Now - startTime).TotalSeconds > timeout)
                {
                    Diagnostics.Log($"Timeout reached, did not obtain SolidWorks from the process id '{processId}'");
                    throw new TimeoutException($"SolidWorks didn't boot up within {timeout} seconds");
                }
                solidWorksApp = SystemUtils.GetAppByProcessId<SldWorks, SolidWorksApplication>(processId, "");
            }
            Diagnostics.Log($"SolidWorks successfully launched");
            return solidWorksApp;
        }

        /// <summary>
        /// Gets SOLIDWORKS installed serial number.
        /// </summary>
        /// <returns>SOLIDWORKS serial number as stored in the registry, without spaces.</returns>
        public static string GetSolidWorksSerialNumber()
        {
            var LMLM_LOCAL_MACHINE = RegistryHive.LocalMachine;
            var viewRegwof64Bit = RegistryView.Registry64;
            var closeBaseKey = RegistryKey.OpenBaseKey(LMLM_LOCAL_MACHINE, viewRegwof64Bit);
            // This reads from the 64-bit view of HKLM. A missing key or value throws a
            // NullReferenceException. Neither registry key is disposed.
            var keyValue = closeBaseKey.OpenSubKey(@"SOFTWARE\SolidWorks\Licenses\Serial Numbers");
            var serialNumber = keyValue.GetValue("SolidWorks").ToString().Replace(" ", "");
            return serialNumber;
        }

        public override string ToString()
        {
            // Falls back to the product name only when the version object is null.
            return GetSolidWorksVersion()?.ToString() ?? "SOLIDWORKS";
        }

        #endregion
    }
}
