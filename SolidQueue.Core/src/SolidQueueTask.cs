/*
 * Base class for queued SolidWorks tasks. It holds the serialized parameters, conditions and
 * per-document-type run flags, reads display metadata from a class attribute, and gives subclasses
 * helpers that evaluate and validate output paths before Execute writes a file. The process
 * manager calls InitialiseTask through the internal interface, which supplies the document manager
 * and the overwrite, check-out and PDM-existence callbacks; ValidateSavePath needs those callbacks
 * before it can handle an existing file. After deserialization, a fresh instance of the concrete
 * type is built so its registered parameters can be merged with the stored values, and then the
 * events are wired again. Support for each execution method is found by reflection on which
 * Execute overloads the subclass overrides, and that result also drives the generated markdown and
 * the help topic.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using static SolidQueue.SolidQueueTask;

namespace SolidQueue
{
    /// <summary>
    /// Only the DataMember fields and properties are written; everything else is either rebuilt in
    /// the OnDeserialized callback or comes from the type's attribute.
    /// </summary>
    [DataContract]
    public abstract class SolidQueueTask : NotifyBase, ISolidQueueTaskInternal, ICloneable
    {
        #region Constructor

        /// <summary>
        /// Subscribes to the app-domain resolve event once per process; the handler holds no
        /// instance, so instances are not kept alive by it.
        /// </summary>
        static SolidQueueTask()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AppDomain_AssemblyResolve;
        }

        /// <summary>
        /// SolidQueueTaskUI passes null here, so UI tasks carry no application data.
        /// </summary>
        protected SolidQueueTask(IApplicationData applicationData = null)
        {
            ApplicationData = applicationData;

            // GetType() already returns the concrete subclass inside this base constructor, so
            // Name resolves to the subclass's attribute and becomes the default title. Without an
            // attribute, the default title is an empty string.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(_titleParameterId, "Title",
                "The title of the task", "Title", Name));
        }


        #endregion
        #region Serialization

        // Task parameters
        [DataMember(Name = "TaskParameters")]
        private SolidQueueParameters _taskParameters = new SolidQueueParameters();

        // Condition manager
        [DataMember(Name = "ConditionManager")] private ConditionManager _conditionManager = new ConditionManager();

        /// <summary>
        /// Default true. The RunOnAssemblies getter also ANDs this with SupportsAssemblies, so a
        /// stored true has no effect on a type that does not list assemblies.
        /// </summary>
        [DataMember(Name = "RunOnAssemblies")]
        private bool _runOnAssemblies = true;

        /// <summary>
        /// Default true, and gated by SupportsParts in the RunOnParts getter.
        /// </summary>
        [DataMember(Name = "RunOnParts")]
        private bool _runOnParts = true;

        /// <summary>
        /// Default true, and gated by SupportsDrawings in the RunOnDrawings getter.
        /// </summary>
        [DataMember(Name = "RunOnDrawings")]
        private bool _runOnDrawings = true;

        /// <summary>
        /// Runs after the serializer has filled the DataMember fields, and rebuilds the parameter
        /// set and the event handlers from a freshly constructed instance.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            // The concrete type is used so that the fresh instance registers exactly the
            // parameters the subclass constructor defines.
            var type = GetType();

            // GetConstructor with a type array finds only public instance constructors. If the
            // type has one that takes IApplicationData, this instance's ApplicationData is passed
            // to it. Otherwise a public parameterless constructor is required, or Activator
            // throws.
            var newVersion = type.GetConstructor(new[] { typeof(IApplicationData) }) != null
                ? (ISolidQueueTask)Activator.CreateInstance(type, ApplicationData)
                : (ISolidQueueTask)Activator.CreateInstance(type);

            // Subclasses get to adjust the fresh parameter set before the merge runs.
            OnDeserialized(context, newVersion.TaskParameters);

            // Passes the fresh instance's registered parameters first and this instance's
            // deserialized parameters second; the combining itself is done by
            // SetSolidQueueParameterValues.
            SolidQueueParameters.SetSolidQueueParameterValues(newVersion.TaskParameters, TaskParameters);

            // Attached after the merge, so the handler hooks the title parameter that
            // TaskParameters holds at this point.
            RegisterTitleEvent();
            // Goes through the guarded entry point, so subclass handlers are registered at most
            // once per instance.
            SetupParameterEvents();
        }

        protected virtual void OnDeserialized(StreamingContext context, SolidQueueParameters newParameters)
        {
        }

        #endregion
        #region Parameter Events

        private void RegisterTitleEvent()
        {
            // The lambda captures this task, so the title parameter keeps the task reachable while
            // the handler is attached. Every change to the title parameter raises PropertyChanged
            // for Title.
            TaskParameters.GetParameter<SolidQueueStringParameter>(_titleParameterId)
                .PropertyChanged += ((sender, e) => { NotifyPropertyChanged(nameof(Title)); });
        }

        /// <summary>
        /// Set by SetupParameterEvents once RegisterParameterEvents has run.
        /// </summary>
        private bool _eventsRegistered;

        /// <summary>
        /// Override to attach parameter handlers, for example through
        /// RegisterEnabledStateParameterEvent. It is only reached through SetupParameterEvents.
        /// </summary>
        protected virtual void RegisterParameterEvents()
        {
        }

        /// <summary>
        /// Repeated calls do nothing after the first one, so handlers are not attached twice.
        /// </summary>
        public void SetupParameterEvents()
        {
            if (!_eventsRegistered)
            {
                RegisterParameterEvents();
            }

            _eventsRegistered = true;
        }

        /// <summary>
        /// Makes each given row's Enabled follow a checkbox. For example, with invert true, a
        /// checked box disables the rows and an unchecked box enables them.
        /// </summary>
        protected void RegisterEnabledStateParameterEvent(SolidQueueBooleanParameter checkbox, bool invert,
            params ISolidQueueParameterRow[] parameters)
        {
            void ValueChangedEvent(ISolidQueueParameter sender, object newValue)
            {
                foreach (var parameter in parameters)
                {
                    // Every row gets the same computed state; nothing else is read from the rows.
                    parameter.Enabled = invert ? !checkbox.Value : checkbox.Value;
                }
            }

            checkbox.ValueChanged += ValueChangedEvent;
            // Called once right away so the rows match the checkbox's current value before any
            // change happens.
            ValueChangedEvent(checkbox, checkbox.Value);
        }

        #endregion
        #region Assembly Resolver

        /// <summary>
        /// Tries to load a missing assembly from the folder that holds this assembly, using only
        /// the simple name from the request.
        /// </summary>
        private static Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                // A full name such as "Foo, Version=..., Culture=neutral" splits so that parts[0]
                // is "Foo", which the next line turns into Foo.dll.
                var parts = args.Name.Split(',');
                var fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    parts[0] + ".dll");

                // Returning null lets the runtime try other resolve handlers or report the load
                // failure as usual.
                if (!File.Exists(fileName))
                {
                    return null;
                }

                // LoadFrom loads the file from the path that was built, whatever version or key
                // the request named.
                return Assembly.LoadFrom(fileName);
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed name or a load error, counts as not resolved.
                return null;
            }
        }

        #endregion
        #region General

        /// <summary>
        /// Get-only, so it is fixed by the constructor; deserialization rebuilds the fresh instance
        /// with this same value.
        /// </summary>
        public IApplicationData ApplicationData { get; }

        #endregion
        #region To be set by ProcessManager

        /// <summary>
        /// Assigned only by InitialiseTask; null until that has run.
        /// </summary>
        private IDocumentManager _documentManager;

        public IDocumentManager DocumentManager => _documentManager;

        #endregion
        #region Properties

        /// <summary>
        /// Each read reflects over the concrete type's attribute again. A type without the
        /// attribute returns an empty string.
        /// </summary>
        public string Name
        {
            get
            {
                var attribute = GetTaskAttribute();

                if (attribute != null)
                {
                    return attribute.Name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Key of the title parameter in TaskParameters. It is public so other code can look the
        /// parameter up by id.
        /// </summary>
        public const string _titleParameterId = "SolidQueueTask.Title";

        /// <summary>
        /// Reads the title parameter's current value, so renaming a task changes this without
        /// touching Name.
        /// </summary>
        public string Title => TaskParameters.GetParameter<SolidQueueStringParameter>(_titleParameterId).Value;

        /// <summary>
        /// Same attribute lookup as Name; a missing attribute gives an empty string.
        /// </summary>
        public string Category
        {
            get
            {
                var attribute = GetTaskAttribute();

                if (attribute != null)
                {

                    return attribute.Category;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The same attribute text is also written under the Description heading of the generated
        /// markdown.
        /// </summary>
        public string Description
        {
            get
            {
                var attribute = GetTaskAttribute();

                if (attribute != null)
                {
                    return attribute.Description;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the other attribute readers, this returns null without an attribute, which makes
        /// Icon skip loading.
        /// </summary>
        public string Image
        {
            get
            {
                var attribute = GetTaskAttribute();

                if (attribute != null)
                {
                    return attribute.Image;
                }

                return null;
            }
        }

        /// <summary>
        /// Set on the first Icon read so the resource lookup runs once per instance, whether or not
        /// it succeeds.
        /// </summary>
        private bool _iconLoaded = false;
        private byte[] _icon = null;

        public byte[] Icon
        {
            get
            {
                // A null result is cached as well, so a failed load is not retried.
                if (_iconLoaded) return _icon;

                if (!string.IsNullOrWhiteSpace(Image))
                {
                    try
                    {
                        // Image is used as a manifest resource name in the concrete type's
                        // assembly. If there is no such resource, the stream is null and the
                        // Length access throws, which the catch turns into a null icon.
                        using (var stream = GetType().Assembly.GetManifestResourceStream(Image))
                        {
                            byte[] bytes = new byte[stream.Length];
                            stream.Read(bytes, 0, bytes.Length);

                            _icon = bytes;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any read failure leaves the icon null instead of propagating.
                        _icon = null;
                    }
                }

                _iconLoaded = true;
                return _icon;
            }
        }

        /// <summary>
        /// The attribute already falls back to the description when no tooltip was given.
        /// </summary>
        public string Tooltip
        {
            get
            {
                var attribute = GetTaskAttribute();

                if (attribute != null)
                {
                    return attribute.Tooltip;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// A DataMember field, so the parameter values travel with the serialized task.
        /// </summary>
        public SolidQueueParameters TaskParameters => _taskParameters;

        public ConditionManager ConditionManager => _conditionManager;

        /// <summary>
        /// Set on the first Enabled read; after that the cached value is returned.
        /// </summary>
        private bool _enabledSet = false;
        private bool _enabled = false;

        public bool Enabled
        {
            get
            {

                if (!_enabledSet)
                {
                    // IsEnabled is evaluated only once per instance, so later changes to what it
                    // checks are not reflected.
                    _enabled = IsEnabled();
                    _enabledSet = true;
                }

                return _enabled;
            }
        }

        /// <summary>
        /// Builds a new list on every access. Overrides narrow the types, and that narrowing drives
        /// the Supports* properties and the markdown.
        /// </summary>
        public virtual List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>()
        {
            swDocumentTypes_e.swDocASSEMBLY,
            swDocumentTypes_e.swDocDRAWING,
            swDocumentTypes_e.swDocPART
        };

        /// <summary>
        /// SolidQueueTaskUI seals this to report whether a view type was given.
        /// </summary>
        public virtual bool HasCustomView => false;

        /// <summary>
        /// Also decides the "makes changes to / does not make changes to" sentence in the markdown.
        /// </summary>
        public virtual bool RequiresSaveAfterExecution => true;

        /// <summary>
        /// Written beside assemblies and imported assemblies in the supported-types markdown list.
        /// </summary>
        public virtual OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;
        /// <summary>
        /// Written beside drawings in the supported-types markdown list.
        /// </summary>
        public virtual OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

        #endregion
        #region Document Types

        /// <summary>
        /// Each Supports* property scans the virtual list, so overrides take effect immediately.
        /// </summary>
        public bool SupportsAssemblies => SupportedDocumentTypes.Contains(swDocumentTypes_e.swDocASSEMBLY);

        public bool SupportsParts => SupportedDocumentTypes.Contains(swDocumentTypes_e.swDocPART);

        public bool SupportsDrawings => SupportedDocumentTypes.Contains(swDocumentTypes_e.swDocDRAWING);

        /// <summary>
        /// False only when every type is either unsupported or switched off.
        /// </summary>
        public bool RunOnAnyModelType => RunOnAssemblies || RunOnParts || RunOnDrawings;

        /// <summary>
        /// The getter combines support with the stored flag, while the setter stores the flag
        /// whatever the support is. For example, a task that lists only parts reads false here even
        /// when _runOnAssemblies is true.
        /// </summary>
        public bool RunOnAssemblies
        {
            get => SupportsAssemblies && _runOnAssemblies;
            set
            {
                // SetProperty returning true means the value changed, and only then is the
                // combined RunOnAnyModelType change raised.
                if (SetProperty(ref _runOnAssemblies, value))
                {
                    NotifyPropertyChanged(nameof(RunOnAnyModelType));
                }
            }
        }

        public bool RunOnParts
        {
            get => SupportsParts && _runOnParts;
            set
            {
                if (SetProperty(ref _runOnParts, value))
                {
                    NotifyPropertyChanged(nameof(RunOnAnyModelType));
                }
            }
        }

        public bool RunOnDrawings
        {
            get => SupportsDrawings && _runOnDrawings;
            set
            {
                if (SetProperty(ref _runOnDrawings, value))
                {
                    NotifyPropertyChanged(nameof(RunOnAnyModelType));
                }
            }
        }

        #endregion
        #region Execution Methods

        /// <summary>
        /// Virtual, so a subclass can override the reflection-based answer from
        /// GetTaskExecutionMethods.
        /// </summary>
        public virtual bool SupportsSolidWorksApplicationExecution => GetTaskExecutionMethods()
            .HasFlag(SolidQueueExecutionMethodE.SolidWorksApplication);

        public virtual bool SupportsDocumentManagerExecution => GetTaskExecutionMethods()
            .HasFlag(SolidQueueExecutionMethodE.DocumentManager);

        /// <summary>
        /// When both methods are supported, or neither is, both Only* properties read false.
        /// </summary>
        public bool OnlySupportsSolidWorksApplicationExecution => SupportsSolidWorksApplicationExecution &&
                                                                  !SupportsDocumentManagerExecution;

        public bool OnlySupportsDocumentManagerExecution => !SupportsSolidWorksApplicationExecution &&
                                                            SupportsDocumentManagerExecution;

        #endregion
        #region Run on All Configurations

        /// <summary>
        /// Overrides return true to offer the option; the markdown then adds a note about all
        /// configurations.
        /// </summary>
        public virtual bool SupportsRunOnAllConfigurations => false;

        private bool _runOnAllConfigurations;

        /// <summary>
        /// Serialized under its property name; defaults to false.
        /// </summary>
        [DataMember]
        public bool RunOnAllConfigurations
        {
            get => _runOnAllConfigurations;
            set => SetProperty(ref _runOnAllConfigurations, value);
        }

        public virtual bool SupportsSolidTask => false;

        #endregion
        #region Task-Manager-Level Functionality

        /// <summary>
        /// Explicit implementation, so it is reachable only through ISolidQueueTaskInternal. It has
        /// to run before ValidateSavePath reaches an existing file, since the callbacks stored here
        /// are invoked without null checks.
        /// </summary>
        void ISolidQueueTaskInternal.InitialiseTask(IDocumentManager documentManager,
            Func<string, IReportLogger, bool> canFileBeOverwrittenFunc,
            Func<string, IReportLogger, CheckOutFileResult> checkOutFileFunc,
            Func<string, ExistsInPdmResult> existsInPdmFunc)
        {
            _documentManager = documentManager;
            _canFileBeOverwrittenFunc = canFileBeOverwrittenFunc;
            _checkOutFileFunc = checkOutFileFunc;
            _existsInPdmFunc = existsInPdmFunc;
            // Each call starts a new list, which drops any paths recorded by an earlier
            // initialisation.
            _checkedOutFiles = new List<string>();
        }
        private Func<string, IReportLogger, bool> _canFileBeOverwrittenFunc;
        private Func<string, IReportLogger, CheckOutFileResult> _checkOutFileFunc;
        private Func<string, ExistsInPdmResult> _existsInPdmFunc;

        /// <summary>
        /// Private wrappers over the fields that InitialiseTask assigns; they stay null until then.
        /// </summary>
        private Func<string, IReportLogger, bool> CanFileBeOverwrittenFunc => _canFileBeOverwrittenFunc;
        private Func<string, IReportLogger, CheckOutFileResult> CheckOutFileFunc => _checkOutFileFunc;
        private Func<string, ExistsInPdmResult> ExistsInPdmFunc => _existsInPdmFunc;


        /// <summary>
        /// Paths this task checked out of PDM while validating save paths. They are exposed through
        /// the internal interface and stay null before InitialiseTask.
        /// </summary>
        private List<string> _checkedOutFiles;

        List<string> ISolidQueueTaskInternal.CheckedOutFiles => _checkedOutFiles;

        /// <summary>
        /// Passes the logger along, so any message about a locked file is written by the callback,
        /// not here.
        /// </summary>
        private bool EnsureFileCanBeOverwritten(string filePath, IReportLogger logger) =>
            CanFileBeOverwrittenFunc(filePath, logger);

        /// <summary>
        /// Records the path only when the result says it was checked out of PDM. The returned
        /// success comes from ProcessedSuccessfully, independently of that flag.
        /// </summary>
        private bool CheckoutFile(string filePath, IReportLogger logger)
        {
            var checkOutResult = CheckOutFileFunc(filePath, logger);
            if (checkOutResult.CheckedOutOfPdm)
            {
                _checkedOutFiles.Add(filePath);
            }

            return checkOutResult.ProcessedSuccessfully;
        }




        #endregion
        #region Execution

        /// <summary>
        /// Overrides carry out the work on a file opened in the SolidWorks application. The
        /// Document Manager overload further down is optional.
        /// </summary>
        public abstract void Execute(SwProcessingFile file, IReportLogger logger);

        /// <summary>
        /// Builds a full output path from two special-variable templates. For example, the
        /// extension ".PDF" with an evaluated name "Bracket" gives "Bracket.pdf", while
        /// "Bracket.PDF" stays unchanged because the suffix check ignores case. Throws when
        /// specialVariables is null.
        /// </summary>
        protected string GetFilePath(SpecialVariableParameterData folderData,
            SpecialVariableParameterData fileNameData,
            string fileExtension, SpecialVariables specialVariables)
        {
            if (specialVariables == null) throw new ArgumentNullException(nameof(specialVariables));

            // The folder is evaluated with its own increment callback, so the file-name callback
            // below can combine with it.
            var folderPath = specialVariables.ToString(folderData.Items, folderData.UniqueNumberIncrement);

            // Replaces the file name's increment callback on this data object only; the callback
            // stored on the source parameter stays untouched.
            fileNameData.UniqueNumberIncrement = evaluatedFileName =>
            {
                // The candidate gets the same extension rule as the final name, so it is checked
                // under the name that would actually be written.
                if (!evaluatedFileName.EndsWith(fileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    evaluatedFileName = evaluatedFileName + fileExtension.ToLower();
                }

                // The predicate answers whether that candidate already exists on disk in the
                // evaluated folder.
                return File.Exists(PathValidation.ValidateFullFilePath(Path.Combine(folderPath, evaluatedFileName)));
            };

            var fileName = specialVariables.ToString(fileNameData.Items, fileNameData.UniqueNumberIncrement);

            // A name that already ends with the extension in any case is kept; otherwise the
            // extension is appended in lower case.
            if (!fileName.EndsWith(fileExtension, StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName + fileExtension.ToLower();
            }

            var path = Path.Combine(folderPath, fileName);

            // Normalised through PathValidation before it is returned; ValidateSavePath normalises
            // it again.
            path = PathValidation.ValidateFullFilePath(path);

            return path;
        }

        /// <summary>
        /// Looks up the folder and file-name parameters by id and passes snapshots of their items
        /// and callbacks to the core overload.
        /// </summary>
        protected string GetFilePath(string folderParamId, string fileNameParamId, string fileExtension,
            SpecialVariables specialVariables)
        {
            if (specialVariables == null) throw new ArgumentNullException(nameof(specialVariables));

            var folderParam = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(folderParamId);
            var filenameParam = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(fileNameParamId);

            return GetFilePath(new SpecialVariableParameterData(folderParam),
                new SpecialVariableParameterData(filenameParam), fileExtension, specialVariables);
        }

        /// <summary>
        /// Document Manager variant: special variables are built from the document and
        /// configuration only when the caller supplied none.
        /// </summary>
        protected bool ValidateSavePath(string folderParamId, string fileNameParamId, string fileExtension,
            string overwriteParamId, SwDMDocument21 dmDocument, SwDMConfiguration14 dmConfiguration,
            IReportLogger logger, out string saveFilePath, out ValidateSavePathResultE validationResult,
            SpecialVariables specialVariables = null)
        {
            specialVariables = specialVariables ??
                               SpecialVariables.GetSpecialVariables(dmDocument, dmConfiguration, logger);

            return ValidateSavePath(folderParamId, fileNameParamId, fileExtension,  overwriteParamId,
                specialVariables, logger, out saveFilePath, out validationResult);
        }

        /// <summary>
        /// SolidWorks application variant: special variables are built from the open model only
        /// when the caller supplied none.
        /// </summary>
        protected bool ValidateSavePath(string folderParamId, string fileNameParamId, string fileExtension,
            string overwriteParamId, ModelDoc2 modelDoc, IReportLogger logger, out string saveFilePath,
            out ValidateSavePathResultE validationResult, SpecialVariables specialVariables = null)
        {
            specialVariables =
                specialVariables ?? SpecialVariables.GetSpecialVariables(modelDoc, logger);

            return ValidateSavePath(folderParamId, fileNameParamId, fileExtension, overwriteParamId,
                specialVariables, logger, out saveFilePath, out validationResult);
        }

        /// <summary>
        /// Evaluates the folder and file-name pair into a path, reads the overwrite checkbox, and
        /// then applies the shared checks.
        /// </summary>
        protected bool ValidateSavePath(string folderParamId, string fileNameParamId, string fileExtension,
            string overwriteParamId, SpecialVariables specialVariables,
            IReportLogger logger, out string saveFilePath, out ValidateSavePathResultE validationResult)
        {
            // Evaluate save path
            saveFilePath = GetFilePath(folderParamId, fileNameParamId, fileExtension, specialVariables);

            // Evaluate overwrite
            bool overwrite = TaskParameters.GetParameter<SolidQueueBooleanParameter>(overwriteParamId).Value;

            // Evaluate full export path validation
            return ValidateSavePath(ref saveFilePath, overwrite, logger, out validationResult);
        }

        /// <summary>
        /// Document Manager variant of the single save-file-browser form.
        /// </summary>
        protected bool ValidateSavePath(string saveFilePathParamId, string overwriteParamId, SwDMDocument21 dmDocument, 
            SwDMConfiguration14 dmConfiguration, IReportLogger logger,
            out string saveFilePath, out ValidateSavePathResultE validationResult,
            SpecialVariables specialVariables = null)
        {
            specialVariables = specialVariables ??
                               SpecialVariables.GetSpecialVariables(dmDocument, dmConfiguration, logger);

            return ValidateSavePath(saveFilePathParamId, overwriteParamId, specialVariables, logger, out saveFilePath,
                out validationResult);
        }

        /// <summary>
        /// SolidWorks application variant of the single save-file-browser form.
        /// </summary>
        protected bool ValidateSavePath(string saveFilePathParamId, string overwriteParamId, ModelDoc2 modelDoc,
            IReportLogger logger, out string saveFilePath, out ValidateSavePathResultE validationResult,
            SpecialVariables specialVariables = null)
        {
            specialVariables =
                specialVariables ?? SpecialVariables.GetSpecialVariables(modelDoc, logger);

            return ValidateSavePath(saveFilePathParamId, overwriteParamId, specialVariables, logger, out saveFilePath,
                out validationResult);
        }

        /// <summary>
        /// The path comes from one save-file-browser parameter instead of a folder and file-name
        /// pair.
        /// </summary>
        protected bool ValidateSavePath(string saveFilePathParamId, string overwriteParamId,
            SpecialVariables specialVariables,
            IReportLogger logger, out string saveFilePath, out ValidateSavePathResultE validationResult)
        {
            // Evaluate save path
            var browserParam = TaskParameters.GetParameter<SolidQueueSaveFileBrowserParameter>(saveFilePathParamId);

            saveFilePath = browserParam.GetEvaluatedString(specialVariables);

            // A blank result is left as is, so the shared check logs that no path was specified.
            if (!string.IsNullOrWhiteSpace(saveFilePath))
            {
                saveFilePath = PathValidation.ValidateFullFilePath(saveFilePath);
            }

            // Evaluate overwrite
            bool overwrite = TaskParameters.GetParameter<SolidQueueBooleanParameter>(overwriteParamId).Value;

            // Evaluate full export path validation
            return ValidateSavePath(ref saveFilePath, overwrite, logger, out validationResult);
        }

        /// <summary>
        /// Tells the caller which check stopped validation; Valid is set only when all checks pass.
        /// </summary>
        protected enum ValidateSavePathResultE
        {
            Valid,
            PathInvalid,
            FileExists,
            FailedToCreateOutputDirectory,
            FileLocked,
            FailedPDMCheckOut
        }

        /// <summary>
        /// The checks run in a fixed order: blank path, normalisation, qualified path, existing
        /// file (overwrite flag, then lock, then check-out), then output folder. The first failure
        /// logs, sets the result and returns false. Through ref, the caller receives the normalised
        /// path.
        /// </summary>
        protected bool ValidateSavePath(ref string saveFilePath, bool overwrite,
            IReportLogger logger, out ValidateSavePathResultE validationResult)
        {
            if (string.IsNullOrWhiteSpace(saveFilePath))
            {
                // Blank or whitespace paths stop here, before any file-system call.
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The export file path was not specified"));
                validationResult = ValidateSavePathResultE.PathInvalid;
                return false;
            }

            // Normalised again even when the caller already did it; the ref parameter passes this
            // form back.
            saveFilePath = PathValidation.ValidateFullFilePath(saveFilePath);

            // A relative path such as "exports\a.pdf" fails here, since it names no drive or UNC
            // share.
            if (!PathEx.IsPathFullyQualified(saveFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                    "The export file path '" + saveFilePath + "' is not a qualified path (it does not reference a drive or UNC path)"));
                validationResult = ValidateSavePathResultE.PathInvalid;
                return false;
            }

            // There is already a file there
            if (File.Exists(saveFilePath) || (ExistsInPdmFunc != null && ExistsInPdmFunc(saveFilePath).ExistsInLoggedInPdm))
            {
                // With no PDM callback, only the local file counts as existing; with one, a file
                // found only in the logged-in vault counts too. An existing file without overwrite
                // is logged as a warning, not an error.
                if (!overwrite)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning,
                        "The file '" + saveFilePath + "' already exists, and overwrite was not checked. The file will not be exported."));
                    validationResult = ValidateSavePathResultE.FileExists;
                    return false;
                }

                // The callback decides whether the existing file can be replaced; a false result
                // ends validation as FileLocked.
                if (!EnsureFileCanBeOverwritten(saveFilePath, logger))
                {
                    validationResult = ValidateSavePathResultE.FileLocked;
                    return false;
                }

                // Check-out runs only after overwrite and the lock check pass; a successful PDM
                // check-out is recorded in the checked-out list.
                if (!CheckoutFile(saveFilePath, logger))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                        "The file '" + saveFilePath + "' cannot be overwritten as it could not be checked-out of PDM. The file will not be exported."));
                    validationResult = ValidateSavePathResultE.FailedPDMCheckOut;
                    return false;
                }
            }

            // The folder of the normalised path is the one that must exist before the export.
            var folderPath = Path.GetDirectoryName(saveFilePath);

            // If the output folder doesn't exist
            if (!Directory.Exists(folderPath))
            {
                try
                {
                    // CreateDirectory also creates any missing parent folders; an exception
                    // becomes FailedToCreateOutputDirectory with its message logged.
                    Directory.CreateDirectory(folderPath);
                }
                catch (Exception ex)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                        "Failed to create export directory '" + folderPath + "': " + ex.Message));
                    validationResult = ValidateSavePathResultE.FailedToCreateOutputDirectory;
                    return false;
                }
            }

            // Reached only after every check passed and the folder exists; the final path is
            // logged for the report.
            validationResult = ValidateSavePathResultE.Valid;
            logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Evaluated file path to '" + saveFilePath + "'"));
            return true;
        }

        #endregion
        #region Creation of Specialised Components

        /// <summary>
        /// Passes this task to the watcher along with the processing file and logger.
        /// </summary>
        public IRegisterFileWatcher GetRegisterFileWatcher(string path, string filter, IProcessingFile processingFileItem,
            IReportLogger logger) =>
            new RegisterFileWatcher(path, filter, this, processingFileItem, logger);

        #endregion
        #region Documentation

        /// <summary>
        ///     Retrieves the custom attribute associated with this task.
        /// </summary>
        private SolidQueueTaskAttribute GetTaskAttribute() => GetType().GetCustomAttribute<SolidQueueTaskAttribute>();

        /// <summary>
        /// Finds the supported execution methods by reflection. GetMethod returns the most derived
        /// public Execute for each signature, and a DeclaringType other than this class means a
        /// subclass overrides it. The abstract SolidWorks overload must be overridden in any
        /// instantiable type.
        /// </summary>
        public SolidQueueExecutionMethodE GetTaskExecutionMethods()
        {
            bool hasSwAppExecution = GetType().GetMethod(nameof(Execute), new[] { typeof(SwProcessingFile), typeof(IReportLogger) })
                                         .DeclaringType != typeof(SolidQueueTask);
            bool hasDmExecution = GetType().GetMethod(nameof(Execute), new[] { typeof(DmProcessingFile), typeof(IReportLogger) })
                                      .DeclaringType != typeof(SolidQueueTask);

            List<SolidQueueExecutionMethodE> supportedMethods = new List<SolidQueueExecutionMethodE>();

            if (hasSwAppExecution) supportedMethods.Add(SolidQueueExecutionMethodE.SolidWorksApplication);
            if (hasDmExecution) supportedMethods.Add(SolidQueueExecutionMethodE.DocumentManager);

            // ORs the found flags onto None. For example, both overloads overridden gives
            // SolidWorksApplication | DocumentManager, and neither gives None.
            return supportedMethods.Aggregate(SolidQueueExecutionMethodE.None,
                (current, value) => current | value);
        }

        /// <summary>
        /// The default throws; overriding it is what makes GetTaskExecutionMethods report Document
        /// Manager support.
        /// </summary>
        public virtual void Execute(DmProcessingFile file, IReportLogger logger)
        {
            throw new NotSupportedException("This task does not support document manager execution");
        }

        public virtual bool IsLicensed() => false;

        /// <summary>
        /// Read once through the cached Enabled property.
        /// </summary>
        protected virtual bool IsEnabled() => true;

        /// <summary>
        /// Implementations state which tiers include the task; GetTierString asks about the tiers
        /// in a fixed order.
        /// </summary>
        public abstract bool IsIncludedInTier(SolidQueueTierE tier);

        /// <summary>
        /// Returns the first match in the order Standard, Professional, Premium. For example, a
        /// task included in both Professional and Premium gives "Professional", and one included in
        /// none gives "Other".
        /// </summary>
        string ISolidQueueTaskInternal.GetTierString()
        {
            if (IsIncludedInTier(SolidQueueTierE.Standard)) return SolidQueueTierE.Standard.ToString();
            if (IsIncludedInTier(SolidQueueTierE.Professional)) return SolidQueueTierE.Professional.ToString();
            if (IsIncludedInTier(SolidQueueTierE.Premium)) return SolidQueueTierE.Premium.ToString();

            return "Other";
        }

        /// <summary>
        /// Builds the help page line by line in this order: title, description, parameters,
        /// supported document types, processing types, then notes.
        /// </summary>
        List<string> ISolidQueueTaskInternal.GetDocumentationMarkdown()
        {
            var doc = new List<string>();

            doc.Add("# " + Name);
            doc.Add("## Description");
            doc.Add(Description ?? "");

            var paramDoc = MarkdownHelper.GetParametersMarkdown(TaskParameters, 2);

            // The blank separator line is added only when there is parameter text to separate.
            if (paramDoc.Any())
            {
                doc.Add(string.Empty);
            }

            doc.AddRange(paramDoc);

            if (SupportedDocumentTypes.Any())
            {
                doc.AddRange(new[]
                {
                    string.Empty,
                    "## Supported Document Types"
                });

                foreach (var documentType in SupportedDocumentTypes)
                {
                    // A drawing line reads " - Drawing (" followed by the drawing-mode description
                    // and a closing parenthesis. Assemblies and imported assemblies get the
                    // assembly-mode description, and other types get no suffix.
                    doc.Add(" - " + GetUserFriendlyName(documentType) +
                            (documentType == swDocumentTypes_e.swDocDRAWING
                                ? " (" + SupportedOpenDrawingMode.GetEnumDescription() + ")"
                                : "") +
                            ((
                                 documentType == swDocumentTypes_e.swDocASSEMBLY ||
                                 documentType == swDocumentTypes_e.swDocIMPORTED_ASSEMBLY
                             )
                                ? " (" + SupportedOpenAssemblyMode.GetEnumDescription() + ")"
                                : "")
                            + "");
                }
            }

            var executionMethods = GetTaskExecutionMethods();

            // The processing section is written only when the flags value is above zero.
            if ((int)executionMethods > 0)
            {
                doc.AddRange(new[]
                {
                    string.Empty,
                    "## Supported Processing Type"
                });

                if (executionMethods.HasFlag(SolidQueueExecutionMethodE.SolidWorksApplication))
                {
                    doc.Add(" - SolidWorks Application");
                }

                if (executionMethods.HasFlag(SolidQueueExecutionMethodE.DocumentManager))
                {
                    doc.Add(" - Document Manager");
                }
            }

            doc.Add(string.Empty);

            if (SupportsRunOnAllConfigurations)
            {
                doc.Add("> This task can be run on all configurations of the model");
            }

            // The wording follows RequiresSaveAfterExecution.
            doc.Add("> This task " + (RequiresSaveAfterExecution ? "makes changes to" : "does not make changes to") +
                    " the model");

            return doc;
        }

        /// <summary>
        /// Combines the tier folder with the name, replacing spaces with hyphens. For example,
        /// "Export PDF" in the Standard tier gives "Toolbox/Standard/Export-PDF"; other characters
        /// are kept.
        /// </summary>
        public string GetHelpFileTopic() =>
            "Toolbox/" + (this as ISolidQueueTaskInternal).GetTierString() + "/" + Name.Replace(' ', '-');

        #endregion
        #region Private helpers

        /// <summary>
        /// Only used for the supported-types list in the markdown; values not listed map to
        /// "Unknown".
        /// </summary>
        private static string GetUserFriendlyName(swDocumentTypes_e documentType)
        {
            switch (documentType)
            {
                case swDocumentTypes_e.swDocNONE:
                    return "None";
                case swDocumentTypes_e.swDocPART:
                    return PartCategory;
                case swDocumentTypes_e.swDocASSEMBLY:
                    return AssemblyCategory;
                case swDocumentTypes_e.swDocDRAWING:
                    return DrawingCategory;
                case swDocumentTypes_e.swDocSDM:
                    return "SDM";
                case swDocumentTypes_e.swDocLAYOUT:
                    return "Layout";
                case swDocumentTypes_e.swDocIMPORTED_PART:
                    return "Imported Part";
                case swDocumentTypes_e.swDocIMPORTED_ASSEMBLY:
                    return "Imported Assembly";
                default:
                    return "Unknown";
            }
        }

        #endregion
        #region Categories

        /// <summary>
        /// Shared category names for subclasses' attributes; the Part, Assembly and Drawing values
        /// double as the document-type labels in the markdown.
        /// </summary>
        protected const string ModelCategory = "Model";
        protected const string PartCategory = "Part";
        protected const string AssemblyCategory = "Assembly";
        protected const string DrawingCategory = "Drawing";
        protected const string ConfigurationCategory = "Configuration";
        protected const string CustomPropertiesCategory = "Custom Properties";
        protected const string VisualCategory = "Visual";
        protected const string SwoodCategory = "SWOOD";
        protected const string SolidCamCategory = "SolidCAM";

        #endregion

        /// <summary>
        /// Snapshot of a special-variable parameter's items and increment callback, so GetFilePath
        /// can swap the callback without changing the parameter.
        /// </summary>
        protected class SpecialVariableParameterData
        {
            public SpecialVariableParameterData(SolidQueueSpecialVariableParameter parameter)
            {
                // ToList copies the item list, so changes to Items do not alter the parameter's
                // value collection.
                Items = parameter.Value.ToList();
                UniqueNumberIncrement = parameter.UniqueNumberIncrement;
            }

            /// <summary>
            /// This form leaves UniqueNumberIncrement null until a caller sets it.
            /// </summary>
            public SpecialVariableParameterData(IEnumerable<SpecialVariableItem> specialVariableItems)
            {
                Items = specialVariableItems.ToList();
            }

            public List<SpecialVariableItem> Items { get; }
            public Func<string, bool> UniqueNumberIncrement { get; set; }
        }

        /// <summary>
        /// Deep copy by a Json.NET round trip. TypeNameHandling.Objects writes type names so nested
        /// objects come back as their concrete types, and the custom converter gets this task's
        /// application data. The round trip also runs the OnDeserialized callback on the copy.
        /// </summary>
        public object Clone()
        {
            var settings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Objects
            };

            settings.Converters.Add(new SolidQueueTaskJsonConverter(ApplicationData));
            
            var json = JsonConvert.SerializeObject(this, settings);

            // The non-generic deserialize causes problems when the object created here
            // has to be cast as an ISolidQueueTaskUI. By calling the generic below, as the actual type is known,
            // we can return the cloned ISolidQueueTask as any ISolidQueueTask

            Type[] expectedParameters = new[] { typeof(string), typeof(JsonSerializerSettings) };

            // Picks the single public static generic JsonConvert method whose parameters are
            // exactly (string, JsonSerializerSettings) and closes it over the concrete task type.
            // Single throws if there is no match or more than one.
            var deserializeMethod = typeof(JsonConvert)
                .GetMethods()
                .Where(mi => mi.IsGenericMethod &&
                             mi.IsStatic &&
                             mi.IsPublic &&
                             mi.GetParameters()
                                 .Select(pi => pi.ParameterType)
                                 .SequenceEqual(expectedParameters))
                .Single()
                .MakeGenericMethod(GetType());

            object[] parameters = new object[] { json, settings };
            // The method is static, so the invoke target is null; the result is typed as the
            // concrete task.
            return deserializeMethod.Invoke(null, parameters);
        }

        public override string ToString()
        {
            // For example, Title "Front views" with Name "Export PDF" gives "Front views (Export
            // PDF)", while an unchanged title gives just "Export PDF".
            if (Title == Name) return Name;

            return Title + " (" + Name + ")";
        }
    }

    /// <summary>
    /// Read by GetTaskAttribute on the concrete task type; it supplies Name, Image, Category,
    /// Description and Tooltip.
    /// </summary>
    public class SolidQueueTaskAttribute : Attribute
    {
        public SolidQueueTaskAttribute(string name, string image, string category, string description, string tooltip = "")
        {
            Name = name;
            Image = image;
            Category = category;
            Description = description;
            // A blank or missing tooltip falls back to the description, so ("A", "img", "Part",
            // "Exports parts") gives the tooltip "Exports parts".
            Tooltip = string.IsNullOrWhiteSpace(tooltip) ? description : tooltip;
        }

        public string Name { get; }
        public string Image { get; }
        public string Category { get; }
        public string Description { get; }
        public string Tooltip { get; }
    }
}
