using Geo.NET;
using Geo.NET.Geometry;
using Geo.NET.Units;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Provides an object for working with a Model.
    /// </summary>
    public class Model : SolidWorksObject<ModelDoc2>
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of a <see cref="Model"/> object.
        /// </summary>
        /// <param name="model">The model to use internally.</param>
        public Model(IModelDoc2 model) : base((ModelDoc2)model) { }

        /// <summary>
        /// Initialises a new instance of a <see cref="Model"/> object.
        /// </summary>
        /// <param name="model">The model to use internally.</param>
        public Model(ModelDoc2 model) : base(model) { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the fully qualified path and name of the document. This is the path and file name under which the document was most recently opened or saved and does not represent a save target in and of itself.
        /// </summary>
        public string FilePath => _baseObject.GetPathName();

        /// <summary>
        /// Gets the <see cref="FilePath"/> without any path.
        /// </summary>
        public string FileName => System.IO.Path.GetFileNameWithoutExtension(FilePath);

        /// <summary>
        /// Gets a value indicating whether this model has been saved before.
        /// </summary>
        public bool HasBeenSaved => !string.IsNullOrEmpty(FilePath);

        /// <summary>
        /// Gets the type of model.
        /// </summary>
        public swDocumentTypes_e ModelType => (swDocumentTypes_e)_baseObject.GetType();

        /// <summary>
        /// Gets a value indicating whether this model is a part.
        /// </summary>
        public bool IsPart => ModelType == swDocumentTypes_e.swDocPART;

        /// <summary>
        /// Gets a value indicating whether this model is an assembly.
        /// </summary>
        public bool IsAssembly => ModelType == swDocumentTypes_e.swDocASSEMBLY;

        /// <summary>
        /// Gets a value indicating whether this model is a drawing.
        /// </summary>
        public bool IsDrawing => ModelType == swDocumentTypes_e.swDocDRAWING;

        /// <summary>
        /// Gets the <see cref="ModelExtension"/> for this document.
        /// </summary>
        public ModelExtension Extension => new ModelExtension(_baseObject.Extension);

        /// <summary>
        /// Gets the currently active model view.
        /// </summary>
        public SolidWorksModelView ActiveView => (_baseObject.ActiveView as ModelView) is var view && view != null ? new SolidWorksModelView(view) : null;

        /// <summary>
        /// Gets or sets the material of this document using a specific set of values.
        /// </summary>
        public MaterialPropertyValues MaterialPropertyValues
        {
            get
            {
                // Anything other than a double[] from the API, including null, gives a null
                // result.
                if (_baseObject.MaterialPropertyValues is double[] pValues)
                {
                    return MaterialPropertyValues.FromSolidWorksArray(pValues);
                }

                return null;
            }

            // A null value sends null to the API instead of an array.
            set => _baseObject.MaterialPropertyValues = value?.ToSolidWorksArray() ?? null;
        }

        /// <summary>
        /// Gets the <see cref="SolidWorksModelViewManager"/> for this model.
        /// </summary>
        public SolidWorksModelViewManager ModelViewManager => _baseObject.ModelViewManager is var manager && manager != null ? new SolidWorksModelViewManager(manager) : null;

        /// <summary>
        /// Gets the <see cref="ModelSelectionManager"/> for this model.
        /// </summary>
        public ModelSelectionManager SelectionManager => new ModelSelectionManager(_baseObject.ISelectionManager);

        /// <summary>
        /// Gets the <see cref="ModelFeatureManager"/> for this model.
        /// </summary>
        public ModelFeatureManager FeatureManager => new ModelFeatureManager(_baseObject.FeatureManager);

        /// <summary>
        /// Gets the <see cref="ModelSketchManager"/> for this model.
        /// </summary>
        public ModelSketchManager SketchManager => new ModelSketchManager(_baseObject.SketchManager);

        /// <summary>
        /// Gets the <see cref="ModelConfigurationManager"/> for this model.
        /// </summary>
        public ModelConfigurationManager ConfigurationManager => new ModelConfigurationManager(_baseObject.ConfigurationManager);

        /// <summary>
        /// Gets the number of configurations in this model.
        /// </summary>
        [Obsolete("Please use GetConfigurationCount()", true)]
        public int ConfigurationCount => _baseObject.GetConfigurationCount();

        /// <summary>
        /// Gets the names of the configurations in this model.
        /// </summary>
        [Obsolete("Please use GetConfigurationNames()", true)]
        public List<string> ConfigurationNames => ((string[])_baseObject.GetConfigurationNames())?.ToList() ?? new List<string>();

        /// <summary>
        /// Gets or sets a value indicating whether this model is in large assembly mode, which means it is considered an 'auto large assembly'.
        /// </summary>
        public bool LargeAssemblyMode
        {
            get => _baseObject.LargeAssemblyMode;
            set => _baseObject.LargeAssemblyMode = value;
        }

        /// <summary>
        /// Gets or sets the length unit for the display and input of lengths and length-related parameters in a model.
        /// </summary>
        public swLengthUnit_e LengthUnit
        {
            get => (swLengthUnit_e)_baseObject.LengthUnit;
            set => _baseObject.LengthUnit = (int)value;
        }

        /// <summary>
        /// Gets or sets the material name.
        /// </summary>
        public string MaterialIdName
        {
            get => _baseObject.MaterialIdName;
            set => _baseObject.MaterialIdName = value;
        }

        /// <summary>
        /// Gets or sets the visibility of this model.
        /// </summary>
        public bool Visible
        {
            get => _baseObject.Visible;
            set => _baseObject.Visible = value;
        }

        #endregion

        #region Custom Properties

        /// <summary>
        /// Retrieves the value of a custom property by the specified name in the order of priority. Configuration_Specific properties are given priority.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="configuration">The <see cref="ModelConfiguration"/> to query. This value can be <see langword="null"/> for drawings.</param>
        /// <returns>The value of the property.</returns>
        public string GetCustomPropertyValueInPriorityOrder(string name, ModelConfiguration configuration = null)
        {
            // A null configuration means the active one. For a document without configurations,
            // the ?. chain below yields null and the lookup falls through to the extension-level
            // properties.
            if (configuration is null)
            {
                configuration = ConfigurationManager.ActiveConfiguration;
            }

            var value = configuration?.CustomPropertyManager?.Get(name, true)?.Value;

            // A configuration value that is empty or only whitespace counts as missing, so the
            // extension-level value is used instead.
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            // If both lookups miss, the result is an empty string, never null.
            return Extension.CustomPropertyManager("").Get(name, true)?.Value ?? string.Empty;
        }

        /// <summary>
        /// Converts the custom properties syntax to a string using the custom properties and configurations.
        /// </summary>
        /// <param name="syntax">The syntax to convert.</param>
        /// <param name="configuration">The <see cref="ModelConfiguration"/> to use. This value can be <see langword="null"/> for drawings.</param>
        /// <returns></returns>
        public string EvaluateSyntax(string syntax, ModelConfiguration configuration = null)
        {
            // Every property name found in the syntax is resolved with the same configuration
            // priority order as GetCustomPropertyValueInPriorityOrder.
            return Helpers.EvaluateSyntax(syntax, (name) => GetCustomPropertyValueInPriorityOrder(name, configuration));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the title of this document as displayed in the window of this document. If a view selector is used, the active view name is appended to the title.
        /// </summary>
        /// <returns>The title name (for example, "drawing1.slddrw" or "part1.sldprt").</returns>
        public string GetTitle() => _baseObject.GetTitle();

        /// <summary>
        /// Specifies a new 'Save As' name.
        /// </summary>
        /// <param name="fileName">The name of the file to save.</param>
        public void SetSaveAsFileName(string fileName) => _baseObject.SetSaveAsFileName(fileName);

        /// <summary>
        /// Gets the numeric stamp to determine if the model in SolidWorks has been updated.
        /// </summary>
        /// <returns></returns>
        public int GetUpdateStamp() => _baseObject.GetUpdateStamp();

        /// <summary>
        /// Sets the title of the document as displayed in the model window's title bar. If the document has a view selector, then the title changes in proportion to the selected view.
        /// </summary>
        /// <param name="newTitle">The new title.</param>
        /// <returns>A value indicating whether the title changed.</returns>
        public bool SetTitle(string newTitle) => _baseObject.SetTitle2(newTitle);

        /// <summary>
        /// Gets a configuration by name.
        /// </summary>
        /// <param name="name">The name of the model configuration.</param>
        /// <returns>The <see cref="ModelConfiguration"/> with the specified name.</returns>
        public ModelConfiguration GetConfigurationByName(string name) => _baseObject.GetConfigurationByName(name) is Configuration configuration ? new ModelConfiguration(configuration) : null;

        /// <summary>
        /// Gets the number of configurations in this model.
        /// </summary>
        /// <returns>The number of configurations in this model.</returns>
        public int GetConfigurationCount() => _baseObject.GetConfigurationCount();

        /// <summary>
        /// Gets the names of the configurations in this model.
        /// </summary>
        /// <returns>The names of the configurations in the model.</returns>
        public List<string> GetConfigurationNames() => Helpers.GetArrayAsList<string>(_baseObject.GetConfigurationNames() as Array);

        /// <summary>
        /// Gets the <see cref="EquationManager"/> for this model.
        /// </summary>
        /// <returns></returns>
        public EquationManager GetEquationManager() => _baseObject.GetEquationMgr() is EquationMgr mgr ? new EquationManager(mgr) : null;

        /// <summary>
        /// Gets the names of the model views associated with this model.
        /// </summary>
        /// <returns>The list of model views and their names.</returns>
        public List<string> GetModelViewNames() => Helpers.GetArrayAsList<string>(_baseObject.GetModelViewNames() as Array);

        /// <summary>
        /// Saves the active model under a new filename or format.
        /// </summary>
        /// <param name="savePath">The path to save the file at.</param>
        /// <param name="errors">Any errors that occurred during saving.</param>
        /// <param name="warnings">Any warnings that occurred during saving.</param>
        /// <returns></returns>
        [Obsolete("Will be removed in a future version, use ModelExtension::SaveAs", true)]
        public bool SaveAs(string savePath, out swFileSaveError_e errors, out swFileSaveWarning_e warnings)
        {
            int pErrors = 0;
            int pWarnings = 0;

            // This always saves in the current version format and silently, whatever the target
            // format.
            var result = _baseObject.Extension.SaveAs(savePath, (int)swSaveAsVersion_e.swSaveAsCurrentVersion, (int)swSaveAsOptions_e.swSaveAsOptions_Silent, null, ref pErrors, ref pWarnings);
            errors = (swFileSaveError_e)pErrors;
            warnings = (swFileSaveWarning_e)pWarnings;

            return result;
        }

        /// <summary>
        /// Saves the active model under a new filename or format.
        /// </summary>
        /// <param name="errors">Any errors that occurred during saving.</param>
        /// <param name="warnings">Any warnings that occurred during saving.</param>
        /// <param name="saveOptions">The options for saving.</param>
        /// <returns></returns>
        public bool Save(out swFileSaveError_e errors, out swFileSaveWarning_e warnings, swSaveAsOptions_e saveOptions = swSaveAsOptions_e.swSaveAsOptions_Silent)
        {
            int pErrors = 0;
            int pWarnings = 0;

            // Silent is the default, so no dialogs appear unless the caller passes other options.
            var result = _baseObject.Save3((int)saveOptions, ref pErrors, ref pWarnings);
            errors = (swFileSaveError_e)pErrors;
            warnings = (swFileSaveWarning_e)pWarnings;

            return result;
        }

        /// <summary>
        /// The reference plane definition type of a standard plane.
        /// </summary>
        private const int StandardRefPlaneType = 10;

        /// <summary>
        /// Gets the standard planes in this model.
        /// </summary>
        /// <returns>The standard planes in the order of Front, Right, Top.</returns>
        public (ModelReferencePlane front, ModelReferencePlane right, ModelReferencePlane top) GetStandardPlanes()
        {
            List<ModelReferencePlane> planes = new List<ModelReferencePlane>();

            // The loop stops at the first three standard reference planes. Only RefPlane features
            // with definition type StandardRefPlaneType count, so user planes are skipped. If
            // fewer than three are found, the tuple indexing below throws
            // ArgumentOutOfRangeException.
            for (IFeature feature = _baseObject.FirstFeature() as IFeature; feature != null && planes.Count < 3; feature = feature.GetNextFeature() as IFeature)
            {
                if (feature.GetTypeName2() == "RefPlane")
                {
                    if (feature.GetDefinition() is IRefPlaneFeatureData refPlaneDefinition &&
                        refPlaneDefinition.Type == StandardRefPlaneType)
                    {
                        if (feature.GetSpecificFeature2() is IRefPlane refPlane)
                        {
                            planes.Add(new ModelReferencePlane(refPlane));
                        }
                    }
                }
            }

            // The standard planes come in the tree as Front, Top, Right.
            return (front: planes[0], right: planes[2], top: planes[1]);
        }

        /// <summary>
        /// Gets the configurations in this model.
        /// </summary>
        /// <returns>The list of configurations.</returns>
        public List<ModelConfiguration> GetConfigurations()
        {
            List<ModelConfiguration> configurations = new List<ModelConfiguration>();

            // A configuration name that cannot be resolved throws instead of being skipped, so the
            // result always covers every name.
            foreach (string name in GetConfigurationNames())
            {
                var configuration = _baseObject.GetConfigurationByName(name);

                if (configuration is null)
                {
                    throw new Exception($"Configuration '{name}' could not be obtained");
                }

                configurations.Add(new ModelConfiguration((Configuration)configuration));
            }

            return configurations;
        }

        /// <summary>
        /// Gets a <see cref="StorageStream"/> for reading and writing to model-associated storage.
        /// </summary>
        /// <param name="name">The name of the stream.</param>
        /// <param name="readOnly">Whether the stream should be open as read-only.</param>
        /// <returns></returns>
        public StorageStream Get3rdPartyStorageStream(string name, bool readOnly)
        {
            // A name that is empty or only whitespace is rejected with ArgumentNullException as
            // well, not only a null one.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            try
            {
                // The second argument is the storing flag, so a writable stream is requested
                // exactly when readOnly is false.
                var mStream = _baseObject.IGet3rdPartyStorage(name, !readOnly) as IStream;

                if (mStream is null)
                {
                    return null;
                }

                // The stream receives a callback that releases the storage by name. The storage
                // stays held until that callback runs.
                return new StorageStream(mStream, name, readOnly, () => Release3rdPartyStorageStream(name));
            }
            catch (Exception)
            {
                // Any failure while opening releases the storage by name before returning null, so
                // a failed open does not leave it held. Exceptions are not passed to the caller.
                Release3rdPartyStorageStream(name);

                return null;
            }
        }

        /// <summary>
        /// Releases a storage stream.
        /// </summary>
        /// <param name="name">The name of the stream.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Release3rdPartyStorageStream(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            _baseObject.IRelease3rdPartyStorage(name);
        }

        /// <summary>
        /// Get an instance of a <see cref="ModelFeature"/> by it's full name, using the <see cref="FeatureManager"/>.
        /// </summary>
        /// <param name="name">The name of the feature.</param>
        public ModelFeature FeatureByName(string name)
        {
            // Dispatch uses the reported document type. Any other type throws
            // NotSupportedException.
            switch (ModelType)
            {
                case swDocumentTypes_e.swDocPART:

                    return AsPart().FeatureByName(name);
                case swDocumentTypes_e.swDocASSEMBLY:

                    return AsAssembly().FeatureByName(name);
                case swDocumentTypes_e.swDocDRAWING:

                    return AsDrawing().FeatureByName(name);
                default:
                    throw new NotSupportedException("This method only supports assemblies, parts and drawings.");
            }
        }

        /// <summary>
        /// Returns the first feature in the features tree.
        /// </summary>
        public ModelFeature FirstFeature() => (_baseObject.FirstFeature() as IFeature) is var feature && feature != null ? new ModelFeature(feature) : null;

        /// <summary>
        /// Rebuilds the active model.
        /// </summary>
        /// <param name="allConfigurations">Whether to rebuild all configurations or just the active one.</param>
        /// <returns>Whether the rebuild was successful.</returns>
        public bool EditRebuild(bool allConfigurations = false)
        {
            // Drawings have no configurations, so an all-configurations rebuild becomes a rebuild
            // of the active sheet state.
            if (ModelType == swDocumentTypes_e.swDocDRAWING)
            {
                allConfigurations = false;
            }

            if (!allConfigurations)
            {
                return _baseObject.EditRebuild3();
            }

            return _baseObject.Extension.EditRebuildAll();
        }

        /// <summary>
        /// Forces rebuild.
        /// </summary>
        /// <param name="allConfigurations">Whether to rebuild all configurations or just the active one.</param>
        /// <param name="includeSubAssemblies">Whether to include sub-assemblies in the rebuild or not.</param>
        /// <returns></returns>
        public bool ForceRebuild(bool allConfigurations = false, bool includeSubAssemblies = false)
        {
            // Drawings have no configurations, so an all-configurations rebuild becomes a rebuild
            // of the active sheet state.
            if (ModelType == swDocumentTypes_e.swDocDRAWING)
            {
                allConfigurations = false;
            }

            if (!allConfigurations)
            {
                // ForceRebuild3 takes a top-level-only flag, so it is the inverse of
                // includeSubAssemblies.
                return _baseObject.ForceRebuild3(!includeSubAssemblies);
            }

            return _baseObject.Extension.ForceRebuildAll();
        }

        /// <summary>
        /// Suppresses a feature.
        /// </summary>
        public bool EditSuppress() => _baseObject.EditSuppress2();

        /// <summary>
        /// Unsuppresses a feature.
        /// </summary>
        public bool EditUnsuppress() => _baseObject.EditUnsuppress2();

        /// <summary>
        /// Clears all active item selections. If <paramref name="activeSelectionListOnly"/> is <see langword="true" />, all items in the current selection list are cleared.
        /// </summary>
        /// <param name="activeSelectionListOnly">Whether to only deselect the active selection list only.</param>
        public void ClearAllSelections(bool activeSelectionListOnly = false)
        {
            // The flag is inverted for the API. The default (false) passes true to
            // ClearSelection2.
            _baseObject.ClearSelection2(!activeSelectionListOnly);
        }

        /// <summary>
        /// Shows the specified configuration.
        /// </summary>
        /// <param name="configurationName">The name of the configuration.</param>
        /// <returns>Whether the configuration was successfully shown.</returns>
        public bool ShowConfiguration(string configurationName)
        {
            // If the requested configuration is already active, true is returned without calling
            // ShowConfiguration2.
            if (ConfigurationManager.ActiveConfiguration.Name == configurationName)
            {
                return true;
            }

            return _baseObject.ShowConfiguration2(configurationName);
        }

        /// <summary>
        /// Gets the save state of a SolidWorks model.
        /// </summary>
        /// <returns>A value indicating whether the model has been modified.</returns>
        public bool GetSaveFlag() => _baseObject.GetSaveFlag();

        /// <summary>
        /// Forces a <see cref="Model"/> to the modified state, meaning it needs to be saved when closing the client program.
        /// </summary>
        public void SetSaveFlag() => _baseObject.SetSaveFlag();

        /// <summary>
        /// Gets the model from the list of open documents.
        /// </summary>
        public Model GetNext() => _baseObject.GetNext() is ModelDoc2 model ? new Model(model) : null;

        /// <summary>
        /// Get the first model view from the list of open model views
        /// </summary>
        /// <returns>The first model view from the list of open model views</returns>
        public SolidWorksModelView GetFirstModelView() => (_baseObject.GetFirstModelView() as ModelView) is var modelView && modelView != null ? new SolidWorksModelView(modelView) : null;

        /// <summary>
        /// Scales the size and centers the view of the model, drawing sheet, or sketch to fit in the drawing window.
        /// </summary>
        public void ViewZoomToFit() => _baseObject.ViewZoomtofit2();

        /// <summary>
        /// Names a model view.
        /// </summary>
        /// <param name="viewName">The new name for the view.</param>
        public void NameView(string viewName) => _baseObject.NameView(viewName);

        /// <summary>
        /// Removes the specified named view from the specified model.
        /// </summary>
        /// <param name="viewName">The name of the view to remove.</param>
        /// <returns>A value indicating whether the named view was removed.</returns>
        public bool DeleteNamedView(string viewName) => _baseObject.DeleteNamedView(viewName);

        /// <summary>
        /// Switches orientation of the active view of the active model.
        /// </summary>
        /// <param name="standardView">The <see cref="swStandardViews_e"/> to use.</param>
        public void ShowNamedView(swStandardViews_e standardView) => _baseObject.ShowNamedView2(string.Empty, (int)standardView);

        /// <summary>
        /// Switches orientation of the active view of the active model.
        /// </summary>
        /// <param name="viewName">The name of the view to use.</param>
        public void ShowNamedView(string viewName) => _baseObject.ShowNamedView2(viewName, -1);

        /// <summary>
        /// Locks a part or assembly, essentially "turning off" any updates.
        /// </summary>
        public void Lock() => _baseObject.Lock();

        /// <summary>
        /// Unlocks a part or assembly, essentially "turning on" updates.
        /// </summary>
        public void UnLock() => _baseObject.UnLock();

        /// <summary>
        /// Edits the sketch for the chosen feature.
        /// </summary>
        public void EditSketch() => _baseObject.EditSketch();

        /// <summary>
        /// Blanks all selected reference geometry planes, axes, points.
        /// </summary>
        public void BlankRefGeom() => _baseObject.BlankRefGeom();

        /// <summary>
        /// Unblanks all selected reference geometry planes, axes, points.
        /// </summary>
        public void UnBlankRefGeom() => _baseObject.UnBlankRefGeom();

        /// <summary>
        /// Blanks the selected sketch.
        /// </summary>
        public void BlankSketch() => _baseObject.BlankSketch();

        /// <summary>
        /// Unblanks the selected sketch.
        /// </summary>
        public void UnBlankSketch() => _baseObject.UnblankSketch();

        /// <summary>
        /// Activates the selection mode.
        /// </summary>
        public void SetPickMode() => _baseObject.SetPickMode();

        /// <summary>
        /// Edits the selected ordinate dimension.
        /// </summary>
        public void EditOrdinate() => _baseObject.EditOrdinate();

        /// <summary>
        /// Inserts a piece of text as a note.
        /// </summary>
        /// <param name="text">The text to add.</param>
        public ModelNote InsertNote(string text) => _baseObject.InsertNote(text) is Note note ? new ModelNote(note) : null;

        /// <summary>
        /// Gets the layer manager for this document.
        /// </summary>
        public DrawingLayerManager GetLayerMgr() => _baseObject.GetLayerManager() is LayerMgr layerMgr ? new DrawingLayerManager(layerMgr) : null;

        /// <summary>
        /// Gets the version histories for this model.
        /// </summary>
        /// <returns></returns>
        public List<ModelVersionHistory> VersionHistory() => ((string[])_baseObject.VersionHistory()).Select(s => new ModelVersionHistory(s)).ToList();

        /// <summary>
        /// Copies the selection to the SolidWorks Clipboard and deletes the selection from the document.
        /// </summary>
        public void EditCut() => _baseObject.EditCut();

        /// <summary>
        /// Copies the selection to the SolidWorks Clipboard.
        /// </summary>
        public void EditCopy() => _baseObject.EditCopy();

        /// <summary>
        /// Pastes the contents of the SolidWorks Clipboard to the active document.
        /// </summary>
        public void Paste() => _baseObject.Paste();

        /// <summary>
        /// Resizes selected OLE objects (for example, a Microsoft Excel spreadsheet) to an original size and aspect ratio using the size information stored in those items.
        /// </summary>
        public void ObjectResetsize() => _baseObject.ObjectResetsize();

        /// <summary>
        /// Displays selected OLE objects as icons, or displays selected OLE objects full size (not as icons).
        /// </summary>
        public void ObjectDisplayAsIcon() => _baseObject.ObjectDisplayAsIcon();

        /// <summary>
        /// Displays selected OLE objects as icons, or displays selected OLE objects full size (not as icons).
        /// </summary>
        public void ObjectDisplayContent() => _baseObject.ObjectDisplayContent();

        /// <summary>
        /// Attempts to find the design table in the model.
        /// </summary>
        /// <returns></returns>
        public ModelDesignTable GetDesignTable() => _baseObject.GetDesignTable() is DesignTable table ? new ModelDesignTable(table) : null;

        /// <summary>
        /// Indicates whether this document is currently open as read-only.
        /// </summary>
        /// <returns>A value indicating whether the document is open as read-only.</returns>
        public bool IsOpenedReadOnly() => _baseObject.IsOpenedReadOnly();

        /// <summary>
        /// Sets whether the specified model should be opened as read-only or read/write the next time it is opened.
        /// </summary>
        /// <param name="readOnly">The state the file should be opened in.</param>
        /// <returns></returns>
        public bool SetReadOnlyState(bool readOnly) => _baseObject.SetReadOnlyState(readOnly);

        /// <summary>
        /// Indicates whether this model is currently open in View Only (Lightweight) mode.
        /// </summary>
        /// <returns>A value indicating whether the model is open in "View Only" mode.</returns>
        public bool IsOpenedViewOnly() => _baseObject.IsOpenedViewOnly();

        /// <summary>
        /// Gets the state of the <see cref="SheetMetalFeatureData"/> in the model.
        /// </summary>
        /// <remarks>Only applies to sheet metal parts.</remarks>
        /// <returns>The <see cref="swSMBendState_e"/> of the first <see cref="SheetMetalFeatureData"/> found.</returns>
        public swSMBendState_e GetBendState() => (swSMBendState_e)_baseObject.GetBendState();

        /// <summary>
        /// Sets the state of the <see cref="SheetMetalFeatureData"/> in the model.
        /// </summary>
        /// <remarks>Only applies to sheet metal parts.</remarks>
        /// <param name="state">The state to set.</param>
        /// <param name="errorCode">The error that occurred if the method returns <see langword="false"/>.</param>
        /// <returns>A value indicating whether all features in the model's part were successfully set to the given state.</returns>
        public bool SetBendState(swSMBendState_e state, out swSMCommandStatus_e errorCode)
        {
            // The API returns a status code, not a bool. Only swSMErrorNone counts as success, and
            // any other code is passed out through errorCode.
            errorCode = (swSMCommandStatus_e)_baseObject.SetBendState((int)state);

            return errorCode == swSMCommandStatus_e.swSMErrorNone;
        }

        /// <summary>
        /// Performs facet faceting with a single quality parameter.
        /// </summary>
        /// <param name="quality">The tessellation quality.</param>
        public void SetTessellationQuality(int quality) => _baseObject.SetTessellationQuality(quality);

        /// <summary>
        /// Deletes the specified configuration.
        /// </summary>
        /// <param name="configurationName">The configuration to delete.</param>
        /// <returns>A value indicating whether the configuration was deleted.</returns>
        public bool DeleteConfiguration(string configurationName) => _baseObject.DeleteConfiguration2(configurationName);

        /// <summary>
        /// Gets the width of the feature tree or property manager panes in this document.
        /// </summary>
        public int GetFeatureManagerWidth() => _baseObject.GetFeatureManagerWidth();

        /// <summary>
        /// Gets the light source name.
        /// </summary>
        /// <param name="id">The ID of the light source.</param>
        /// <returns></returns>
        public string GetLightSourceName(int id) => _baseObject.GetLightSourceName(id);

        /// <summary>
        /// Gets the number of light sources in this document.
        /// </summary>
        public int GetLightSourceCount() => _baseObject.GetLightSourceCount();

        /// <summary>
        /// Gets the names of the light sources in the document.
        /// </summary>
        /// <returns></returns>
        public List<string> GetLightSourceNames()
        {
            var list = new List<string>();

            // Light ids run from 0 to count − 1. The count is read again on every pass.
            for (int i = 0; i < GetLightSourceCount(); i++)
            {
                list.Add(GetLightSourceName(i));
            }

            return list;
        }

        /// <summary>
        /// Gets the properties of an ambient light.
        /// </summary>
        /// <param name="name">The name of the light.</param>
        /// <returns>The properties of the light.</returns>
        public AmbientLightProperties GetAmbientLightProperties(string name)
        {
            double pAmbient = 0, pDiffuse = 0, pSpecular = 0;
            int pColour = 0;
            bool pEnabled = false, pFixed = false;

            // The ref outputs must be initialised before the call. They are only used when the API
            // reports success; otherwise null is returned.
            if (!_baseObject.GetAmbientLightProperties(name, ref pAmbient, ref pDiffuse, ref pSpecular, ref pColour, ref pEnabled, ref pFixed))
            {
                return null;
            }

            // The colour comes back as a COLORREF integer and is converted with FromColorRef. The
            // setter converts it back with ToColorRef.
            return new AmbientLightProperties(pAmbient, pDiffuse, pSpecular, ColorExtension.FromColorRef(pColour), pEnabled, pFixed);
        }

        /// <summary>
        /// Sets the properties of the specified ambient light.
        /// </summary>
        /// <param name="name">The name of the light.</param>
        /// <param name="properties">The properties to set.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <returns>The properties of the light.</returns>
        public bool SetAmbientLightProperties(string name, AmbientLightProperties properties)
        {
            if (properties is null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            return _baseObject.SetAmbientLightProperties(name, properties.Ambient, properties.Diffuse, properties.Specular, properties.Colour.ToColorRef(), properties.Enabled, properties.Fixed);
        }

        /// <summary>
        /// Gets the properties of a directional light.
        /// </summary>
        /// <param name="name">The name of the light.</param>
        /// <returns>The properties of the light.</returns>
        public DirectionLightProperties GetDirectionLightProperties(string name)
        {
            double pAmbient = 0, pDiffuse = 0, pSpecular = 0, X = 0, Y = 0, Z = 0;
            int pColour = 0;
            bool pEnabled = false, pFixed = false;

            if (!_baseObject.GetDirectionLightProperties(name, ref pAmbient, ref pDiffuse, ref pSpecular, ref pColour, ref pEnabled, ref pFixed, ref X, ref Y, ref Z))
            {
                return null;
            }

            return new DirectionLightProperties(pAmbient, pDiffuse, pSpecular, ColorExtension.FromColorRef(pColour), pEnabled, pFixed, new Vector3D(X, Y, Z));
        }

        /// <summary>
        /// Sets the properties of the specified directional light.
        /// </summary>
        /// <param name="name">The name of the light.</param>
        /// <param name="properties">The properties to set.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <returns>The properties of the light.</returns>
        public bool SetDirectionLightProperties(string name, DirectionLightProperties properties)
        {
            if (properties is null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            // The direction vector's I, J and K components are written in the same slots that the
            // getter reads as X, Y and Z.
            return _baseObject.SetDirectionLightProperties(name, properties.Ambient, properties.Diffuse, properties.Specular, properties.Colour.ToColorRef(), properties.Enabled, properties.Fixed, properties.DirectionVector.I, properties.DirectionVector.J, properties.DirectionVector.K);
        }

        /// <summary>
        /// Gets the properties of a point light.
        /// </summary>
        /// <param name="name">The name of the light.</param>
        /// <returns>The properties of the light.</returns>
        public PointLightProperties GetPointLightProperties(string name)
        {
            double pAmbient = 0, pDiffuse = 0, pSpecular = 0, X = 0, Y = 0, Z = 0;
            int pColour = 0;
            bool pEnabled = false, pFixed = false;

            if (!_baseObject.GetPointLightProperties(name, ref pAmbient, ref pDiffuse, ref pSpecular, ref pColour, ref pEnabled, ref pFixed, ref X, ref Y, ref Z))
            {
                return null;
            }

            return new PointLightProperties(pAmbient, pDiffuse, pSpecular, ColorExtension.FromColorRef(pColour), pEnabled, pFixed, new Point3D(X, Y, Z));
        }

        /// <summary>
        /// Sets the properties of the specified point light.
        /// </summary>
        /// <param name="name">The name of the light.</param>
        /// <param name="properties">The properties to set.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <returns>The properties of the light.</returns>
        public bool SetPointLightProperties(string name, PointLightProperties properties)
        {
            if (properties is null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            return _baseObject.SetPointLightProperties(name, properties.Ambient, properties.Diffuse, properties.Specular, properties.Colour.ToColorRef(), properties.Enabled, properties.Fixed, properties.Location.X, properties.Location.Y, properties.Location.Z);
        }

        /// <summary>
        /// Gets the properties of a spot light.
        /// </summary>
        /// <param name="name">The name of the light.</param>
        /// <returns>The properties of the light.</returns>
        public SpotLightProperties GetSpotLightProperties(string name)
        {
            double pAmbient = 0, pDiffuse = 0, pSpecular = 0, X = 0, Y = 0, Z = 0, tgtX = 0, tgtY = 0, tgtZ = 0, coneAngle = 0;
            int pColour = 0;
            bool pEnabled = false, pFixed = false;

            if (!_baseObject.GetSpotlightProperties(name, ref pAmbient, ref pDiffuse, ref pSpecular, ref pColour, ref pEnabled, ref pFixed, ref X, ref Y, ref Z, ref tgtX, ref tgtY, ref tgtZ, ref coneAngle))
            {
                return null;
            }

            // The cone angle is read as degrees here and written as degrees in
            // SetSpotLightProperties, so the two round-trip.
            return new SpotLightProperties(pAmbient, pDiffuse, pSpecular, ColorExtension.FromColorRef(pColour), pEnabled, pFixed, new Point3D(X, Y, Z), new Point3D(tgtX, tgtY, tgtZ), Angle.FromDegrees(coneAngle));
        }

        /// <summary>
        /// Sets the properties of the specified point light.
        /// </summary>
        /// <param name="name">The name of the light.</param>
        /// <param name="properties">The properties to set.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <returns>The properties of the light.</returns>
        public bool SetSpotLightProperties(string name, SpotLightProperties properties)
        {
            if (properties is null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            return _baseObject.SetSpotlightProperties(name, properties.Ambient, properties.Diffuse, properties.Specular, properties.Colour.ToColorRef(), properties.Enabled, properties.Fixed, properties.Location.X, properties.Location.Y, properties.Location.Z, properties.TargetLocation.X, properties.TargetLocation.Y, properties.TargetLocation.Z, properties.ConeAngle.Degrees);
        }

        /// <summary>
        /// Selects and optionally clears the selection of the given entities.
        /// </summary>
        /// <param name="clearExistingSelection">Whether to clear the current selection before selecting new entities.</param>
        /// <param name="entities">The entities to select.</param>
        /// <returns>A value indicating whether all the entities were successfully selected.</returns>
        public bool SelectEntities(bool clearExistingSelection, params ModelEntity[] entities)
        {
            if (entities is null)
            {
                throw new ArgumentNullException(nameof(entities));
            }
            if (clearExistingSelection)
            {
                // This uses ClearAllSelections with its default, not the active-list-only variant.
                this.ClearAllSelections();
            }
            // Select4 is called with append true, so each entity adds to the selection. Any stops
            // at the first failure: later entities are not attempted, and earlier ones stay
            // selected. A null element throws here.
            return !entities.Any(e => !e.COMObject.Select4(true, null));
        }

        /// <summary>
        /// Selects and optionally clears the selection of the given sketch segments.
        /// </summary>
        /// <param name="clearExistingSelection">Whether to clear the current selection before selecting new sketch segments.</param>
        /// <param name="sketchSegments">The sketch segments to select.</param>
        /// <returns>A value indicating whether all the sketch segments were successfully selected.</returns>
        public bool SelectSketchSegments(bool clearExistingSelection, params ModelSketchSegment[] sketchSegments)
        {
            if (sketchSegments is null)
            {
                throw new ArgumentNullException(nameof(sketchSegments));
            }
            if (clearExistingSelection)
            {
                this.ClearAllSelections();
            }
            // Unlike the entity and point overloads, a null segment counts as a failed selection
            // instead of throwing.
            return !sketchSegments.Any(e => e == null || !e.COMObject.Select4(true, null));
        }

        /// <summary>
        /// Selects and optionally clears the selection of the given sketch points.
        /// </summary>
        /// <param name="clearExistingSelection">Whether to clear the current selection before selecting new sketch segments.</param>
        /// <param name="sketchPoints">The sketch points to select.</param>
        /// <returns>A value indicating whether all the sketch points were successfully selected.</returns>
        public bool SelectSketchPoints(bool clearExistingSelection, params ModelSketchPoint[] sketchPoints)
        {
            if (sketchPoints is null)
            {
                throw new ArgumentNullException(nameof(sketchPoints));
            }
            if (clearExistingSelection)
            {
                this.ClearAllSelections();
            }
            // This behaves like SelectEntities: it stops at the first failure, and a null element
            // throws.
            return !sketchPoints.Any(e => !e.COMObject.Select4(true, null));
        }

        /// <summary>
        /// Creates loft reference geometry between profiles in different parts in an assembly document.
        /// </summary>
        public ModelFeature InsertLoftRefSurface(bool closed, bool keepTangency, bool forceNonRational = false, LoftTangencyTypeE startTangency = LoftTangencyTypeE.None, LoftTangencyTypeE endTangency = LoftTangencyTypeE.None, double tesselationToleranceFactor = 1.0)
        {
            var extension = this.Extension;
            var previousFeature = extension.GetLastFeatureAdded();

            // The arguments are passed in the order the API takes them, which differs from this
            // method's parameter order. The tolerance factor goes fourth, and both tangency values
            // are narrowed to short.
            _baseObject.InsertLoftRefSurface2(closed, keepTangency, forceNonRational, tesselationToleranceFactor, (short)startTangency, (short)endTangency);

            var currentFeature = extension.GetLastFeatureAdded();

            // InsertLoftRefSurface2 returns nothing, so success is detected by comparing the last
            // added feature before and after the call. If it is unchanged, nothing was created and
            // null is returned.
            if (previousFeature == currentFeature)
            {
                return null;
            }

            return currentFeature;
        }

        /// <summary>
        /// Adds geometric relations to sketch entities.
        /// </summary>
        /// <param name="constraint">The geometric relation constraint.</param>
        public void SketchAddConstraints(ModelSketchConstraintE constraint) => _baseObject.SketchAddConstraints(constraint.ToString());

        /// <summary>
        /// Adds a dimension for a sketch entity.
        /// </summary>
        /// <param name="solidWorksApplication">The <see cref="SolidWorksApplication"/> instance.</param>
        /// <param name="dimensionValue">The value of the dimension.</param>
        /// <param name="dimensionPosition">The position of the dimension.</param>
        /// <returns>A <see cref="ModelDisplayDimension"/> of the dimension.</returns>
        public ModelDisplayDimension AddSketchDimension(SolidWorksApplication solidWorksApplication, double dimensionValue, Point3D dimensionPosition)
        {
            return this.AddSketchDimension(solidWorksApplication, dimensionValue, dimensionPosition.X, dimensionPosition.Y, dimensionPosition.Z);
        }

        /// <summary>
        /// Adds a dimension for a sketch entity.
        /// </summary>
        /// <param name="solidWorksApplication">The <see cref="SolidWorksApplication"/> instance.</param>
        /// <param name="dimensionValue">The value of the dimension.</param>
        /// <param name="dimensionPositionX">The X position of the dimension.</param>
        /// <param name="dimensionPositionY">The Y position of the dimension.</param>
        /// <param name="dimensionPositionZ">The Z position of the dimension.</param>
        /// <returns>A <see cref="ModelDisplayDimension"/> of the dimension.</returns>
        public ModelDisplayDimension AddSketchDimension(SolidWorksApplication solidWorksApplication, double dimensionValue, double dimensionPositionX = 0, double dimensionPositionY = 0, double dimensionPositionZ = 0)
        {
            if (solidWorksApplication is null)
            {
                throw new ArgumentNullException(nameof(solidWorksApplication));
            }

            // The dimension is placed on whatever is currently selected. Callers select the sketch
            // entities before calling.
            var dim = this.AddDimension(solidWorksApplication, dimensionPositionX, dimensionPositionY, dimensionPositionZ);

            if (dim is null)
            {
                return null;
            }

            var geomDim = dim.GetDimension();

            if (geomDim is null)
            {
                return null;
            }

            // The value is set after creation, because the input prompt was suppressed during
            // creation. swSetValue_UseCurrentSetting leaves the choice of which configurations
            // change to the document's current setting.
            geomDim.SetValue(dimensionValue, swSetValueInConfiguration_e.swSetValue_UseCurrentSetting);

            return dim;
        }

        /// <summary>
        /// Adds a dimension to the active model.
        /// </summary>
        /// <param name="solidWorksApplication">The <see cref="SolidWorksApplication"/> instance.</param>
        /// <param name="dimensionPosition">The position of the dimension.</param>
        /// <returns>A <see cref="ModelDisplayDimension"/> for the dimension created.</returns>
        public ModelDisplayDimension AddDimension(SolidWorksApplication solidWorksApplication, Point3D dimensionPosition) => this.AddDimension(solidWorksApplication, dimensionPosition.X, dimensionPosition.Y, dimensionPosition.Z);

        /// <summary>
        /// Adds a dimension to the active model.
        /// </summary>
        /// <param name="solidWorksApplication">The <see cref="SolidWorksApplication"/> instance.</param>
        /// <param name="dimensionPositionX">The X position of the dimension. Default is 0.</param>
        /// <param name="dimensionPositionY">The Y position of the dimension. Default is 0.</param>
        /// <param name="dimensionPositionZ">The Z position of the dimension. Default is 0.</param>
        /// <returns>A <see cref="ModelDisplayDimension"/> for the dimension created.</returns>
        public ModelDisplayDimension AddDimension(SolidWorksApplication solidWorksApplication, double dimensionPositionX = 0, double dimensionPositionY = 0, double dimensionPositionZ = 0)
        {
            if (solidWorksApplication is null)
            {
                throw new ArgumentNullException(nameof(solidWorksApplication));
            }
            // An invisible model never gets a dimension here. A null result means either that case
            // or a failed AddDimension2.
            if (!_baseObject.Visible)
            {
                return null;
            }

            // swInputDimValOnCreate is switched off for the duration of AddDimension2 so that
            // creating the dimension does not wait for a value to be typed in. The previous
            // setting is read first and restored at 1060.
            var previousSetting = solidWorksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate);

            solidWorksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate, false);

            var dim = _baseObject.AddDimension2(dimensionPositionX, dimensionPositionY, dimensionPositionZ) as IDisplayDimension;

            var dimension = dim != null ? new ModelDisplayDimension(dim) : null;

            // The preference is restored after the wrapper is built, whether or not a dimension
            // was created.
            solidWorksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate, previousSetting);

            return dimension;
        }

        /// <summary>
        /// Adds a vertical dimension to the active model.
        /// </summary>
        /// <param name="solidWorksApplication">The <see cref="SolidWorksApplication"/> instance.</param>
        /// <param name="dimensionPosition">The position of the dimension.</param>
        /// <returns>A <see cref="ModelDisplayDimension"/> for the dimension created.</returns>
        public ModelDisplayDimension AddVerticalDimension(SolidWorksApplication solidWorksApplication, Point3D dimensionPosition) => this.AddVerticalDimension(solidWorksApplication, dimensionPosition.X, dimensionPosition.Y, dimensionPosition.Z);

        /// <summary>
        /// Adds a vertical dimension to the active model.
        /// </summary>
        /// <param name="solidWorksApplication">The <see cref="SolidWorksApplication"/> instance.</param>
        /// <param name="dimensionPositionX">The X position of the dimension. Default is 0.</param>
        /// <param name="dimensionPositionY">The Y position of the dimension. Default is 0.</param>
        /// <param name="dimensionPositionZ">The Z position of the dimension. Default is 0.</param>
        /// <returns>A <see cref="ModelDisplayDimension"/> for the dimension created.</returns>
        public ModelDisplayDimension AddVerticalDimension(SolidWorksApplication solidWorksApplication, double dimensionPositionX = 0, double dimensionPositionY = 0, double dimensionPositionZ = 0)
        {
            if (solidWorksApplication is null)
            {
                throw new ArgumentNullException(nameof(solidWorksApplication));
            }
            if (!_baseObject.Visible)
            {
                return null;
            }

            // This method saves, switches off and restores the same preference as AddDimension,
            // for the same reason.
            var previousSetting = solidWorksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate);

            solidWorksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate, false);

            var dim = _baseObject.AddVerticalDimension2(dimensionPositionX, dimensionPositionY, dimensionPositionZ) as IDisplayDimension;

            var dimension = dim != null ? new ModelDisplayDimension(dim) : null;

            solidWorksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate, previousSetting);

            return dimension;
        }

        /// <summary>
        /// Adds a horizontal dimension to the active model.
        /// </summary>
        /// <param name="solidWorksApplication">The <see cref="SolidWorksApplication"/> instance.</param>
        /// <param name="dimensionPosition">The position of the dimension.</param>
        /// <returns>A <see cref="ModelDisplayDimension"/> for the dimension created.</returns>
        public ModelDisplayDimension AddHorizontalDimension(SolidWorksApplication solidWorksApplication, Point3D dimensionPosition) => this.AddHorizontalDimension(solidWorksApplication, dimensionPosition.X, dimensionPosition.Y, dimensionPosition.Z);

        /// <summary>
        /// Adds a horizontal dimension to the active model.
        /// </summary>
        /// <param name="solidWorksApplication">The <see cref="SolidWorksApplication"/> instance.</param>
        /// <param name="dimensionPositionX">The X position of the dimension. Default is 0.</param>
        /// <param name="dimensionPositionY">The Y position of the dimension. Default is 0.</param>
        /// <param name="dimensionPositionZ">The Z position of the dimension. Default is 0.</param>
        /// <returns>A <see cref="ModelDisplayDimension"/> for the dimension created.</returns>
        public ModelDisplayDimension AddHorizontalDimension(SolidWorksApplication solidWorksApplication, double dimensionPositionX = 0, double dimensionPositionY = 0, double dimensionPositionZ = 0)
        {
            if (solidWorksApplication is null)
            {
                throw new ArgumentNullException(nameof(solidWorksApplication));
            }
            if (!_baseObject.Visible)
            {
                return null;
            }

            // This method saves, switches off and restores the same preference as AddDimension,
            // for the same reason.
            var previousSetting = solidWorksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate);

            solidWorksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate, false);

            var dim = _baseObject.AddHorizontalDimension2(dimensionPositionX, dimensionPositionY, dimensionPositionZ) as IDisplayDimension;

            var dimension = dim != null ? new ModelDisplayDimension(dim) : null;

            solidWorksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate, previousSetting);

            return dimension;
        }

        /// <summary>
        /// Creates a new <see cref="DrawnHelixFeatureData"/> by drawing a helix feature from the given <see cref="Helix"/>.
        /// </summary>
        /// <param name="helix">The helix to use.</param>
        /// <param name="inMillimetres">Whether the values are in millimetres or in meters.</param>
        /// <param name="convertToSWCoords">Whether to convert the given <see cref="Helix"/> from right-handed Mathematical coordinates to left-handed CAD coordinates.</param>
        /// <param name="helixName">An optional name to use for the helix feature.</param>
        public DrawnHelixFeatureData CreateRefHelix(Helix helix, bool inMillimetres = true, bool convertToSWCoords = false, string helixName = "")
        {
            // Create the Helix Circle Plane
            Plane basePlane = helix.Circle.GetPlane();
            // The plane and the circle sketch are built from the helix before it is scaled or
            // converted at 1173–1177. CreateRefPlane and SketchManager.Draw take inMillimetres and
            // convertToSWCoords and do their own scaling. Moving that block above these calls
            // would scale and convert twice.
            ModelReferencePlane baseCirclePlane = this.CreateRefPlane(basePlane, inMillimetres, convertToSWCoords, $"{helixName} Base Circle Plane");

            // Select it and blank it
            baseCirclePlane.ModelFeature.Select(false);
            // BlankRefGeom hides whatever is selected, so the plane must be selected first, alone
            // (append false), or other selected geometry would be hidden too.
            this.BlankRefGeom();

            // Create a sketch on it
            ModelSketch circleSketch = this.SketchManager.CreateSketch(null, false, false, baseCirclePlane.ModelFeature, $"{helixName} Base Circle Sketch");
            Circle2D circle = helix.Circle.GetCircleIn2D();
            this.SketchManager.Draw(circle, inMillimetres);
            this.SketchManager.CloseSketch(null);
            circleSketch.ModelFeature.Select(false);
            // BlankSketch also acts on the selection. The sketch is selected on its own after it
            // is closed, so only it is hidden.
            this.BlankSketch();

            // Create the helix location
            if (inMillimetres)
            {
                // From here on, the helix values are in metres, as the SolidWorks API expects. For
                // example, a 5 mm pitch becomes 0.005. Only the InsertHelix call and the
                // start-point check below use the scaled helix.
                helix /= 1000;
            }
            if (convertToSWCoords)
            {
                helix = GeoExtensions.ConvertToSolidWorksCoordinateSystem(helix);
            }

            // Now do the inserting
            circleSketch.ModelFeature.Select(false);
            // InsertHelix acts on the current selection, so the sketch is reselected just above,
            // replacing any other selection. The second argument is true only when Direction is
            // -1. The start angle is passed as 0 and corrected afterwards from the real start
            // point.
            _baseObject.InsertHelix(false, (int)helix.Direction == -1, false, false, 0, 0, helix.Pitch, helix.Revolutions, 0, 0);

            // Get the last feature
            var helixFeature = this.Extension.GetLastFeatureAdded();

            // Get the HelixFeatureData from it
            var helixFeatureData = helixFeature.GetDefinition<IHelixFeatureData>();

            if (helixFeatureData is null)
            {
                // If the new feature has no helix definition, the plane and sketch made above are
                // deleted. The helix slot is passed as null, and the method returns null instead
                // of a partly built result.
                new DrawnHelixFeatureData(baseCirclePlane, circleSketch, null).DeleteFeatures(this);
                return null;
            }

            // Check the StartPoint and the Start Angle
            // by replicating what the helix would look like if created it with a Start Angle of 0, then getting
            // The start angle between that helix's StartPoint and our helix's StartPoint.
            var startPoint = helixFeature.GetSpecificFeature<ReferenceCurve, ModelReferenceCurve>().GetFirstSegment().GetStartVertex().GetPoint();

            // Both points are compared in metres here, because the helix was scaled at 1173 when
            // inMillimetres is set. The 0.00001 tolerance is therefore 0.01 mm. When the points
            // already match, no angle correction or redefinition is done.
            if (!startPoint.Is(helix.StartPoint, 0.00001))
            {
                var directionToStartPoint = helix.Circle.Center.VectorTo(helix.StartPoint);
                // The plane is built with its X axis along the centre-to-start direction and its
                // normal along the helix normal. The desired start point therefore has an in-plane
                // angle of 0, and the actual start point's angle is measured against it.
                var circleUserPlane = CoordinateSystem3D.CreateFromXY(helix.Circle.Center, directionToStartPoint, helix.Normal);
                // The start point read from the model is projected into that plane. If the
                // projection fails, the exception below is thrown and the plane, sketch and helix
                // already created stay in the model.
                var canConvert = circleUserPlane.TopPlane.TryGetInPlaneContext(startPoint, out Point2D startPointInPlane);

                if (!canConvert)
                {
                    throw new Exception("Ut-oh!");
                }

                // so CurrentStart + AngleToAdd = Helix Computed DesiredStart
                // CurrentStart will always be 0 (_sketch is drawn along X, and the helix drawn normalised to that X).
                // Thus, CurrentStart + AngleToAdd = DesiredStart IS equivalent to AngleToAdd = DesiredStart - 0
                // So, we get AngleToAdd = (DesiredStart - CurrentStart).Normalise()
                // ...and then just ignore CurrentStart :)
                var startingAngle = ((Angle)helixFeatureData.StartingAngle - startPointInPlane.SignedAngle(RotationDirectionE.Clockwise)).Normalise();

                helixFeatureData.StartingAngle = (double)startingAngle;

                // The value is read back after writing. If it differs from what was written, the
                // same direction is written again as a positive value by adding one full rotation.
                // For example, −90° is written as 270°, which ends at the same place on the
                // circle.
                if ((Angle)helixFeatureData.StartingAngle != startingAngle)
                {
                    // It happens if SW does not compute the negative angles (https://help.solidworks.com/2019/English/api/sldworksapi/Create_Spiral_Example_VBNET.htm)
                    helixFeatureData.StartingAngle = (double)(startingAngle + Angle.FullRotation);
                }

                // Changes to helixFeatureData only reach the model through ModifyDefinition.
                // Without this call the corrected starting angle would be lost.
                helixFeature.ModifyDefinition(helixFeatureData, this);
            }
            // Give it a name
            if (!string.IsNullOrWhiteSpace(helixName))
            {
                helixFeature.Name = helixName;
            }

            return new DrawnHelixFeatureData(baseCirclePlane, circleSketch, helixFeature);
        }

        /// <summary>
        /// Creates a new <see cref="ModelReferencePlane"/> by creating the feature that best describes the given <see cref="Plane"/>.
        /// </summary>
        /// <param name="plane">The plane to use.</param>
        /// <param name="inMillimetres">Whether the values are in millimetres or in meters.</param>
        /// <param name="convertToSWCoords">Whether to convert the given <see cref="Plane"/> from right-handed Mathematical coordinates to left-handed CAD coordinates.</param>
        /// <param name="planeName">An optional name to use for the plane feature.</param>
        public ModelReferencePlane CreateRefPlane(Plane plane, bool inMillimetres = true, bool convertToSWCoords = false, string planeName = "")
        {
            // The coordinate conversion runs before the points are derived, so all three points
            // are in SolidWorks coordinates. Scaling happens afterwards and only changes units.
            if (convertToSWCoords)
            {
                plane = GeoExtensions.ConvertToSolidWorksCoordinateSystem(plane);
            }

            Point3D origin = plane.Origin;
            // Three non-collinear points fix the plane: the origin, and one unit along each
            // in-plane axis. Example: an XY plane with origin (0, 0, 10) in millimetres gives (0,
            // 0, 10), (1, 0, 10) and (0, 1, 10). After dividing by 1000 these become (0, 0, 0.01),
            // (0.001, 0, 0.01) and (0, 0.001, 0.01) metres.
            Point3D pointOnXEq1 = new Point2D(1, 0).GetOnPlane(plane);
            Point3D pointOnYEq1 = new Point2D(0, 1).GetOnPlane(plane);

            if (inMillimetres)
            {
                origin /= 1000;
                pointOnXEq1 /= 1000;
                pointOnYEq1 /= 1000;
            }

            var refPlane = this._baseObject.CreatePlaneFixed2(origin.ToArray(), pointOnXEq1.ToArray(), pointOnYEq1.ToArray(), false) as RefPlane;

            if (refPlane is null)
            {
                return null;
            }

            var referencePlane = new ModelReferencePlane(refPlane);

            // Naming happens only after the feature exists. A blank name keeps the name SolidWorks
            // assigned.
            if (!string.IsNullOrWhiteSpace(planeName))
            {
                referencePlane.ModelFeature.Name = planeName;
            }

            return referencePlane;
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Gets this <see cref="Model"/> as an <see cref="Assembly"/>.
        /// </summary>
        public Assembly AsAssembly() => _baseObject is AssemblyDoc assembly ? new Assembly(assembly) : null;

        /// <summary>
        /// Gets this <see cref="Model"/> as a <see cref="Part"/>.
        /// </summary>
        public Part AsPart() => _baseObject is PartDoc part ? new Part(part) : null;

        /// <summary>
        /// Gets this <see cref="Model"/> as a <see cref="Drawing"/>.
        /// </summary>
        public Drawing AsDrawing() => _baseObject is DrawingDoc drawing ? new Drawing(drawing) : null;

        private AssemblyDoc AsAssemblyDoc() => _baseObject as AssemblyDoc;

        private PartDoc AsPartDoc() => _baseObject as PartDoc;

        private DrawingDoc AsDrawingDoc() => _baseObject as DrawingDoc;

        #endregion

        #region Performance

        /// <summary>
        /// Turns performance mode on or off. The following are changed when on:
        /// <code>Locks the model (and disables updates)</code>
        /// <code>Disabled the Feature Tree Window</code>
        /// <code>Disables the Feature Tree Gui</code>
        /// <code>Disables the Configuration Manager</code>
        /// <code>Disables the Graphics Window</code> 
        /// When off, everything is turned back on, and the feature tree is updated.
        /// </summary>
        /// <param name="on">Whether to turn performance mode on.</param>
        public void PerformanceMode(bool on)
        {
            if (on)
            {
                // Switching on locks the model first, then disables the trees and the view.
                // Switching off undoes these steps in reverse order.
                Lock();
                this.FeatureManager.EnableFeatureTreeWindow = false;
                this.FeatureManager.EnableFeatureTree = false;
                this.ConfigurationManager.EnableConfigurationTree = false;
                // ActiveView can be null, for example with no open window. In that case the
                // graphics step is skipped in both directions.
                if (this.ActiveView is SolidWorksModelView view)
                {
                    view.EnableGraphicsUpdate = false;
                }
            }
            else
            {
                if (this.ActiveView is SolidWorksModelView view)
                {
                    view.EnableGraphicsUpdate = true;
                }
                this.ConfigurationManager.EnableConfigurationTree = true;
                this.FeatureManager.EnableFeatureTree = true;
                // The feature tree is refreshed after it is re-enabled and before its window is
                // shown again, so the window shows changes made while performance mode was on.
                this.FeatureManager.UpdateFeatureTree();
                this.FeatureManager.EnableFeatureTreeWindow = true;
                // Unlocking is the last step, matching the lock taken first when switching on.
                UnLock();
            }
        }

        #endregion

        #region String

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // An unsaved document has no path, so FileName is null or empty and the window title
            // is used instead.
            if (!string.IsNullOrWhiteSpace(FileName))
            {
                return FileName;
            }

            return GetTitle();
        }

        #endregion
    }
}
