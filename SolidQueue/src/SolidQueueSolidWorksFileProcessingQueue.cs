/*
 * Runs a SolidWorks file queue that applies a project's tasks to each file, built on the shared
 * SolidWorksFileProcessingQueue through its override hooks. Initialisation rejects tasks that
 * cannot handle the configured assembly or drawing open mode. ApplicationInitialised can reorder
 * files by dependency, in both the base queue's list and the bound Data.Files, and OpenDocOption
 * adds mode flags when each file opens. ProcessModel filters and runs every task on the opened
 * model, then decides whether to save. Progress entries travel through
 * BackgroundWorker.ReportProgress to ReportProgress, which forwards them to Data. Data supplies
 * the files, tasks, settings and tier, and handles the PDM work.
 */
using PrivaLor.SolidWorks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Serilog;
using SolidWorks.Interop.swconst;

namespace SolidQueue
{
    public class SolidQueueSolidWorksFileProcessingQueue : SolidWorksFileProcessingQueue, ISolidQueueFileProcessingQueue
    {
        #region Constructors

        /// <summary>
        /// Runs the data's files with the data's settings, which serve both the queue and PDM.
        /// </summary>
        public SolidQueueSolidWorksFileProcessingQueue(SolidQueueFileProcessingQueueData data, Func<SolidWorksApplicationManager> applicationManagerCreator)
            : base((data ?? throw new ArgumentNullException(nameof(data))).Files, applicationManagerCreator, data.Settings, data.Settings)
        {
            Data = data;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The single source of files, tasks, settings and tier that every override below reads.
        /// </summary>
        public SolidQueueFileProcessingQueueData Data { get; }

        #endregion

        #region Initialisation

        /// <summary>
        /// Every task is checked before returning, so all conflicts are logged at once. If any
        /// check fails, the base initialisation is skipped and the queue does not start. Only file
        /// types actually present in the queue trigger the checks.
        /// </summary>
        protected override bool Initialisation(IReportLogger logger)
        {
            bool hadAssemblies = Data.Files.Any(f => f.File.FileType == FileTypeE.SolidWorksAssembly);
            bool hadDrawings = Data.Files.Any(f => f.File.FileType == FileTypeE.SolidWorksDrawing);

            var supportChecksPassed = true;

            foreach (var solidQueueTask in Data.Tasks)
            {
                if (hadAssemblies && solidQueueTask.SupportsAssemblies)
                {
                    // Relies on the open-mode enum order: a task fails when the configured mode
                    // ranks above the highest mode it supports.
                    if (solidQueueTask.SupportedOpenAssemblyMode < Data.Settings.OpenAssemblyMode)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The task '{solidQueueTask.Name}' requires assemblies to be opened as '{solidQueueTask.SupportedOpenAssemblyMode.GetEnumDescription()}', " +
                            $"settings are set to open assemblies as '{Data.Settings.OpenAssemblyMode.GetEnumDescription()}'. Please adjust the " +
                            $"settings or remove this task."));
                        supportChecksPassed = false;
                    }
                }

                if (hadDrawings && solidQueueTask.SupportsDrawings)
                {
                    if (solidQueueTask.SupportedOpenDrawingMode < Data.Settings.OpenDrawingMode)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The task '{solidQueueTask.Name}' requires drawings to be opened as '{solidQueueTask.SupportedOpenDrawingMode.GetEnumDescription()}', " +
                            $"settings are set to open drawings as '{Data.Settings.OpenDrawingMode.GetEnumDescription()}'. Please adjust the " +
                            $"settings or remove this task."));
                        supportChecksPassed = false;
                    }
                }
            }

            if (!supportChecksPassed)
            {
                return false;
            }

            return base.Initialisation(logger);
        }

        protected override bool ApplicationInitialised(SolidWorksApplication application, IReportLogger logger)
        {
            // None keeps the list order. BottomUp and TopDown are mapped onto the dependency enum,
            // and any other value throws.
            if (Data.Settings.FileProcessingOrder != FileProcessingOrderE.None)
            {
                FileDependencyOrderE order = 
                    Data.Settings.FileProcessingOrder == FileProcessingOrderE.BottomUp ? FileDependencyOrderE.BottomUp: 
                    Data.Settings.FileProcessingOrder == FileProcessingOrderE.TopDown ? FileDependencyOrderE.TopDown : 
                    throw new ArgumentOutOfRangeException(nameof(Data.Settings.FileProcessingOrder));

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"File processing order '{order.GetEnumDescription()}' calculating"));

                // The mapper uses the running application to resolve references between files,
                // keyed by file path.
                var mapper = new FileDependencyMapper(application);
                var orderedFiles = mapper.GetOrderedFiles(Data.Files, f => f.File.FilePath).GetOrderedFiles(order);
                // Replaces the list the base queue works through, so processing follows the
                // dependency order from here on.
                _files = orderedFiles.Cast<IProcessingFile>().ToList();

                // Puts Data.Files into the same order through the UI dispatcher. Invoke is
                // synchronous, so i still holds the current index when the move runs. This relies
                // on orderedFiles holding the same items as Data.Files. Example: [A,B,C] ordered
                // as [C,A,B] moves C from 2 to 0, giving [C,A,B]; later moves stay in place.
                for (var i = 0; i < Data.Files.Count; i++)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(delegate
                    {
                        Data.Files.Move(Data.Files.IndexOf(orderedFiles[i]), i);
                    });
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"File processing order calculated and set as '{order.GetEnumDescription()}'"));
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "File processing order unchanged, files will be processed as ordered in the files list"));
            }

            return base.ApplicationInitialised(application, logger);
        }

        /// <summary>
        /// Starts from the base options and only adds to them. The cast requires each file to be an
        /// IBatchFileItem. Parts, the combined part-and-assembly type and any unlisted type keep
        /// the base options unchanged.
        /// </summary>
        protected override swOpenDocOptions_e OpenDocOption(IFile file, bool readOnly, IReportLogger logger)
        {
            var baseOptions = base.OpenDocOption(file, readOnly, logger);

            switch (((IBatchFileItem)file).FileType)
            {
                case FileTypeE.SolidWorksPart:
                    break;

                case FileTypeE.SolidWorksAssembly:
                    baseOptions |= GetAssemblyOptions();
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Assembly will be opened in '{Data.Settings.OpenAssemblyMode}' mode"));
                    break;

                case FileTypeE.SolidWorksPart | FileTypeE.SolidWorksAssembly:
                    break;

                case FileTypeE.SolidWorksDrawing:
                    baseOptions |= GetDrawingOptions();
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Drawing will be opened in '{Data.Settings.OpenDrawingMode}' mode"));
                    break;
            }

            return baseOptions;
        }

        /// <summary>
        /// Resolved opens silently. Lightweight sets the override flag so the lightweight flag
        /// applies whatever the application default is. Any other mode throws, and the exception
        /// escapes OpenDocOption.
        /// </summary>
        private swOpenDocOptions_e GetAssemblyOptions()
        {
            switch (Data.Settings.OpenAssemblyMode)
            {
                case OpenAssemblyModeE.Resolved:
                    return swOpenDocOptions_e.swOpenDocOptions_Silent;

                case OpenAssemblyModeE.Lightweight:
                    return swOpenDocOptions_e.swOpenDocOptions_OverrideDefaultLoadLightweight | 
                        swOpenDocOptions_e.swOpenDocOptions_LoadLightweight;

                default:
                    throw new ArgumentOutOfRangeException($"Open assembly mode '{Data.Settings.OpenAssemblyMode}' not handled");
            }
        }

        /// <summary>
        /// Same mapping as for assemblies, plus Detailing mode; unhandled modes throw.
        /// </summary>
        private swOpenDocOptions_e GetDrawingOptions()
        {
            switch (Data.Settings.OpenDrawingMode)
            {
                case OpenDrawingModeE.Resolved:
                    return swOpenDocOptions_e.swOpenDocOptions_Silent;

                case OpenDrawingModeE.Lightweight:
                    return swOpenDocOptions_e.swOpenDocOptions_OverrideDefaultLoadLightweight | 
                        swOpenDocOptions_e.swOpenDocOptions_LoadLightweight;

                case OpenDrawingModeE.Detailing:
                    return swOpenDocOptions_e.swOpenDocOptions_DetailingMode;
                
                default:
                    throw new ArgumentOutOfRangeException($"Open drawing mode '{Data.Settings.OpenDrawingMode}' not handled");
            }
        }

        #endregion

        #region Queue Execution

        /// <summary>
        /// Each task passes, in order: enabled, supports application execution, supports the model
        /// type, per-type run toggles, then conditions at Professional tier. A task that fails a
        /// gate is logged and skipped. After all tasks, the model is saved only if it is writable
        /// and an executed task asks for a save. fileSaved is assigned on every path.
        /// </summary>
        protected override void ProcessModel(SolidWorksApplication solidworksApplication, Model model, IFile file, bool readOnly, IReportLogger fileLogger, out bool fileSaved)
        {
            var solidQueueFile = (IBatchFileItem)file;

            var executedTasks = new List<ISolidQueueTask>();

            foreach (var task in Data.Tasks)
            {
                // Each entry is wrapped with this file and task and sent through the background
                // worker at the current percentage; ReportProgress then hands it to Data.
                var taskReportLogger = new ReportLogger(reportEntry => BackgroundWorker.ReportProgress(ProgressPercentage, new SolidQueueReportItem(reportEntry, solidQueueFile, task)));

                if (!task.Enabled)
                {
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run as it is currently disabled"));
                    continue;
                }

                if (!task.GetTaskExecutionMethods().HasFlag(SolidQueueExecutionMethodE.SolidWorksApplication))
                {
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run on file '{file.FileName}' as it does not support solidworks application execution"));
                    continue;
                }

                if (!task.SupportedDocumentTypes.Contains(model.ModelType))
                {
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run on file '{file.FileName}' as it does not support the model type '{model.ModelType}'"));
                    continue;
                }

                if (solidQueueFile.FileType == FileTypeE.SolidWorksAssembly && !task.RunOnAssemblies)
                {
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run on file '{file.FileName}' as it was toggled not to run on assemblies"));
                    continue;
                }

                // The combined part-and-assembly type is governed by the parts toggle, not by the
                // assemblies toggle.
                if ((solidQueueFile.FileType == FileTypeE.SolidWorksPart || solidQueueFile.FileType == (FileTypeE.SolidWorksPart | FileTypeE.SolidWorksAssembly)) && !task.RunOnParts)
                {
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run on file '{file.FileName}' as it was toggled not to run on parts"));
                    continue;
                }

                if (solidQueueFile.FileType == FileTypeE.SolidWorksDrawing && !task.RunOnDrawings)
                {
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run on file '{file.FileName}' as it was toggled not to run on drawings"));
                    continue;
                }

                // Conditions are only evaluated at tier Professional or above; lower tiers run the
                // task without them.
                if (Data.Tier >= SolidQueueTierE.Professional)
                {
                    // check file conditions passed

                    var conditionLogger = new SolidQueueReportItemLogger(reportItem => BackgroundWorker.ReportProgress(ProgressPercentage, new SolidQueueReportItem(reportItem.ReportEntry, solidQueueFile, task, reportItem.Condition)));

                    // The condition logger also tags each entry with the condition that produced
                    // it. The special variables are read from the model before the match.
                    if (!task.ConditionManager.IsMatch(file, solidworksApplication.COMObject, model.COMObject, SpecialVariables.GetSpecialVariables(model.COMObject, taskReportLogger), conditionLogger))
                    {
                        taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run on file '{file.FileName}' as it did not pass all {task.ConditionManager.Conditions.Count} conditions"));
                        continue;
                    }

                    // A pass is logged only when the task has conditions, so tasks without any
                    // produce no extra entry.
                    if (task.ConditionManager.Conditions.Any())
                    {
                        taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' will be run on file '{file.FileName}' as it passed all {task.ConditionManager.Conditions.Count} conditions"));
                    }
                }

                // Applies only to parts, assemblies and the combined type; drawings fall through
                // to a single run. The active configuration is saved first and restored after the
                // loop. A configuration that fails to activate is logged and skipped, and the
                // continue stops the single run from also happening.
                if (task.SupportsRunOnAllConfigurations == true && task.RunOnAllConfigurations == true && 
                    (solidQueueFile.FileType == FileTypeE.SolidWorksPart || solidQueueFile.FileType == FileTypeE.SolidWorksAssembly || 
                    solidQueueFile.FileType == (FileTypeE.SolidWorksPart | FileTypeE.SolidWorksAssembly)))
                {
                    var originalConfiugration = model.ConfigurationManager.ActiveConfiguration.Name;
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task will be run on all configurations"));
                    var names = model.GetConfigurationNames();
                    foreach (var configurationName in names)
                    {
                        if (!model.ShowConfiguration(configurationName))
                        {
                            taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to activate configuration '{configurationName}' ({names.IndexOf(configurationName) + 1} / {names.Count})"));
                            continue;
                        }

                        taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Activated configuration '{configurationName}' ({names.IndexOf(configurationName) + 1} / {names.Count})"));

                        RunTask(ref taskReportLogger);
                    }
                    model.ShowConfiguration(originalConfiugration);
                    continue;
                }

                RunTask(ref taskReportLogger);


                // Adds the task to executedTasks before Execute, so a task that throws still
                // counts toward the save decision. A task run on several configurations is added
                // once per run. Exceptions are caught and logged, so a failing task does not stop
                // the remaining tasks or the file.
                void RunTask(ref ReportLogger taskReportLogger)
                {
                    taskReportLogger.Log(new ReportEntry($"Running task '{task.Title} ({task.Name})'"));

                    try
                    {
                        var processingFile = new SwProcessingFile(solidQueueFile, solidworksApplication.COMObject, model.COMObject);

                        executedTasks.Add(task);

                        task.Execute(processingFile, taskReportLogger);
                    }
                    catch (Exception ex)
                    {
                        taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Error, "An exception was thrown during execution of the task: " + ex.Message));
                    }

                    return;
                }
            }

            if (!readOnly)
            {
                // Only tasks that actually ran are considered; skipped tasks never cause a save.
                if (executedTasks.Any(task => task.RequiresSaveAfterExecution))
                {
                    if (model.IsAssembly && Data.Settings.SaveVirtualComponents)
                    {
                        // Virtual components are saved before the top assembly.
                        SaveVirtualComponents(model.AsAssembly());
                    }

                    if (model.Save(out swFileSaveError_e error, out swFileSaveWarning_e warning, swSaveAsOptions_e.swSaveAsOptions_Silent))
                    {
                        fileSaved = true;
                        fileLogger.Log(new ReportEntry(ReportEntryTypeE.Information, "File saved successfully"));
                    }
                    else
                    {
                        fileSaved = false;
                        fileLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to save file: {string.Join(", ", ErrorChecking.GetFileSaveErrorMessages(error))}"));
                    }
                }
                else
                {
                    fileSaved = false;
                    fileLogger.Log(new ReportEntry(ReportEntryTypeE.Information, "File not saved as executed tasks made no changes to the model"));
                }
            }
            else
            {
                fileSaved = false;
                fileLogger.Log(new ReportEntry(ReportEntryTypeE.Information, "File not saved as settings are set to open files read only"));
            }

            // Recurses into virtual sub-assemblies before saving the component itself, so nested
            // virtual parts are saved first. The component list is copied with ToList before any
            // saves run. Components whose model is not in memory are logged and skipped.
            void SaveVirtualComponents(Assembly assembly)
            {
                foreach (var comp in assembly.GetComponents(true).Where(c => c.IsVirtual).ToList())
                {
                    // Ensure the model is loaded into memory
                    if (comp.Model == null)
                    {
                        fileLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to save virtual component '{comp.Name}': Model not loaded into memory"));
                        continue;
                    }

                    if (comp.Model.IsAssembly)
                    {
                        SaveVirtualComponents(comp.Model.AsAssembly());
                    }

                    if (comp.Model.Save(out swFileSaveError_e error, out swFileSaveWarning_e warning, swSaveAsOptions_e.swSaveAsOptions_Silent))
                    {
                        fileLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Virtual component '{comp.Name}' saved successfully"));
                    }
                    else
                    {
                        fileLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to save virtual component '{comp.Name}': {string.Join(", ", ErrorChecking.GetFileSaveErrorMessages(error))}"));
                    }
                }
            }
        }

        #endregion

        #region PDM Integration

        protected override bool PdmInitialised(PrivaLor.SolidWorks.PDM.PdmVault pdmVault, IReportLogger logger)
        {
            // Hands the base queue's PdmHelper and the vault to Data so the tasks can set up PDM
            // access; this always reports success.
            Data.InitialiseTasks(PdmHelper, pdmVault);
            return true;
        }

        protected override bool PreCheckoutPreProcessFile(IProcessingFile file, IReportItemLogger logger)
        {
            return Data.PreCheckoutPreProcessFile(file, logger);
        }

        protected override bool PreProcessFile(IProcessingFile file, IReportLogger logger)
        {
            return Data.PreProcessFile(file, logger);
        }

        /// <summary>
        /// Checks every task in Data.Tasks, whether or not it runs on this file.
        /// </summary>
        protected override bool RequiresSaveAfterProcessing(IFile file, IReportLogger logger)
        {
            return Data.Tasks.Any(t => t.RequiresSaveAfterExecution);
        }

        /// <summary>
        /// Only checks in exported files; the success, saved and checked-out flags are not used
        /// here.
        /// </summary>
        protected override void PostProcessFile(IFile file, PrivaLor.SolidWorks.PDM.PdmVault pdmVault, bool processedSuccessfully, bool fileSaved, bool fileWasCheckedOutOfPdm, IReportLogger logger)
        {
            Data.CheckInExportedFiles(file, pdmVault, logger);
        }

        #endregion

        #region Queue Progress

        /// <summary>
        /// Runs for each progress report. It raises notifications so bindings re-read the base
        /// state, then passes the report item in e to Data.
        /// </summary>
        protected override void ReportProgress(object sender, ProgressChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(ProgressPercentage));
            NotifyPropertyChanged(nameof(PauseRequested));
            NotifyPropertyChanged(nameof(IsPaused));

            Data.ReportProgress(e);
        }

        protected override void QueueCompleted(RunWorkerCompletedEventArgs e)
        {
            // Data gets a setter so it can write the final ProgressPercentage before the
            // notifications are raised.
            Data.QueueCompleted(e, val => ProgressPercentage = val);

            NotifyPropertyChanged(nameof(ProgressPercentage));
            NotifyPropertyChanged(nameof(IsRunning));
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false without raising a notification when the value is unchanged under the
        /// default comparer.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) 
                return false;

            field = value;
            NotifyPropertyChanged(propertyName);

            return true;
        }

        #endregion
    }
}
