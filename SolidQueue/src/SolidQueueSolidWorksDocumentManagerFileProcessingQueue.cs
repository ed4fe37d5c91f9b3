/*
 * Runs each queued file through the SolidWorks Document Manager, executing every task held in Data
 * against it and then deciding whether to save the document. The base queue drives the work and
 * calls the overridden hooks here for PDM set-up, pre-processing, per-document processing,
 * post-processing, progress and completion. Most hooks hand their work straight to Data, which
 * owns the tasks and settings shared by all of them. Progress and completion hooks also raise
 * PropertyChanged so bound views refresh their progress, pause and running state.
 */
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using PrivaLor.SolidWorks.PDM;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SolidQueue;

public class SolidQueueSolidWorksDocumentManagerFileProcessingQueue : SolidWorksDocumentManagerFileProcessingQueue, ISolidQueueFileProcessingQueue, IFileProcessingQueue, INotifyPropertyChanged
{
    /// <summary>
    /// Runs the data's files with the data's settings, which serve both the queue and PDM.
    /// </summary>
    public SolidQueueSolidWorksDocumentManagerFileProcessingQueue(SolidQueueFileProcessingQueueData data, Func<SolidWorksDocumentManagerApplicationManager> applicationManagerCreator)
        : base((data ?? throw new ArgumentNullException(nameof(data))).Files, applicationManagerCreator, data.Settings, data.Settings)
    {
        // Kept so every later hook works on the same tasks and settings that were handed to the
        // base constructor.
        Data = data;
    }

    public SolidQueueFileProcessingQueueData Data { get; }
    
    /// <summary>
    /// Runs the tasks in Data.Tasks order on one open document, skipping those that are disabled,
    /// lack Document Manager support or don't match the file's document type. It reports fileSaved
    /// as true only when the file isn't read-only, some executed task needs a save, and the save
    /// returns no error.
    /// </summary>
    protected override void ProcessDocument(DMApplication dmApplication, DMDocument document, IFile file, bool readOnly, IReportLogger fileLogger, out bool fileSaved)
    {
        // The cast throws if the queue was given file items that don't implement IBatchFileItem.
        IBatchFileItem solidQueueFile = (IBatchFileItem)file;
        // Collects the tasks that were attempted, and these alone decide whether the document is
        // saved.
        List<ISolidQueueTask> executedTasks = [];
        
        foreach (var task in Data.Tasks)
        {
            // Each entry this task logs is sent through the worker's progress channel, tagged with
            // both the file and the task.
            var taskReportLogger = new ReportLogger(reportEntry => BackgroundWorker.ReportProgress(ProgressPercentage, new SolidQueueReportItem(reportEntry, solidQueueFile, task)));
            
            // Shared by both the all-configurations path and the single-configuration path; a null
            // configuration reaches the task as a null configuration object.
            void Execute(DMConfiguration configuration)
            {
                taskReportLogger.Log(new ReportEntry($"Running task '{task.Name}'"));
                
                try
                {
                    var processingFile = new DmProcessingFile(solidQueueFile, dmApplication.COMObject, document.COMObject, configuration?.COMObject);

                    // Added before the task runs, so a task that throws still counts toward the
                    // save decision; on the all-configurations path it is added once per
                    // configuration.
                    executedTasks.Add(task);
                    task.Execute(processingFile, taskReportLogger);
                }
                catch (Exception exception)
                {
                    // Catching here lets the remaining configurations and tasks carry on after one
                    // task fails.
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"An exception was thrown during execution of the task: {exception.Message}"));
                }
            }
            
            if (!task.Enabled)
            {
                taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run as it is currently disabled"));
                continue;
            }

            if (!task.GetTaskExecutionMethods().HasFlag(SolidQueueExecutionMethodE.DocumentManager))
            {
                taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run on file '{file.FileName}' as it does not support document manager execution"));
                continue;
            }

            // One extension can map to several document types; the task runs if any of its
            // supported types is among them.
            var possibleDocumentTypes = Constants.GetDocumentTypes(file.FileExtension);
            
            if (!task.SupportedDocumentTypes.Any(t => possibleDocumentTypes.Contains(t)))
            {
                taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Task '{task.Name}' was not run on file '{file.FileName}' as it does not support the document type '{file.FileExtension}'"));
                continue;
            }
            
            // All configurations are used only when the task both supports and requests it and the
            // file is a part, assembly or drawing; otherwise the active configuration is used.
            if (task.SupportsRunOnAllConfigurations && task.RunOnAllConfigurations && (solidQueueFile.FileType is FileTypeE.SolidWorksPart or FileTypeE.SolidWorksAssembly or FileTypeE.SolidWorksDrawing))
            {
                taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, "Task will be run on all configurations"));

                var configurationNames = document.ConfigurationManager.GetConfigurationNames();

                foreach (string configurationName in configurationNames)
                {
                    DMConfiguration configuration = document.ConfigurationManager.GetConfigurationByName(configurationName);

                    if (configuration == null)
                    {
                        // The counter is the one-based position in the name list, for example the
                        // second of three names logs "(2 / 3)".
                        taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to obtain configuration '{configurationName}' ({configurationNames.IndexOf(configurationName) + 1} / {configurationNames.Count})"));
                        continue;
                    }
                    
                    taskReportLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Obtained configuration '{configurationName}' ({configurationNames.IndexOf(configurationName) + 1} / {configurationNames.Count})"));
                    Execute(configuration);
                }
            }
            else
            {
                // Runs the task once, on whichever configuration is currently active.
                Execute(document.ConfigurationManager.GetActiveConfiguration());
            }
        }

        // Read-only files are never saved, whatever the tasks require.
        if (!readOnly)
        {
            if (executedTasks.Any(task => task.RequiresSaveAfterExecution))
            {
                var saveResult = document.Save();

                if (saveResult == SwDmDocumentSaveError.swDmDocumentSaveErrorNone)
                {
                    fileSaved = true;
                    fileLogger.Log(new ReportEntry(ReportEntryTypeE.Information, "File saved successfully"));
                }
                else
                {
                    fileSaved = false;
                    // The join has a single element, so the logged text is just the translated
                    // save error.
                    fileLogger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to save file: " + string.Join(", ", new[] { ErrorChecking.GetDocumentSaveErrorMessage(saveResult) })));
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
    }

    protected override bool PdmInitialised(PdmVault pdmVault, IReportLogger logger)
    {
        // Tasks are given the PDM helper and vault before any file is processed; returning true
        // lets the base continue.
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
    
    protected override bool RequiresSaveAfterProcessing(IFile file, IReportLogger logger)
    {
        // Unlike the check in ProcessDocument, this looks at every task in Data, whether enabled
        // or not and whether it would run on this file.
        return Data.Tasks.Any(t => t.RequiresSaveAfterExecution);
    }

    protected override void PostProcessFile(IFile file, PdmVault pdmVault, bool processedSuccessfully, bool fileSaved, bool fileWasCheckedOutOfPdm, IReportLogger logger)
    {
        // Exported files are checked in whatever the processing or save outcome was.
        Data.CheckInExportedFiles(file, pdmVault, logger);
    }
    
    /// <summary>
    /// Raises the notifications before handing the event to Data, so bindings read the updated
    /// percentage and pause state.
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
        // Data is given a setter so it can write the final percentage, which is then announced
        // along with the running flag.
        Data.QueueCompleted(e, val => ProgressPercentage = val);
        NotifyPropertyChanged(nameof(ProgressPercentage));
        NotifyPropertyChanged(nameof(IsRunning));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name when none is passed.
    /// </summary>
    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Returns false and raises nothing when the value is unchanged; otherwise stores it and
    /// notifies under the caller's name.
    /// </summary>
    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }
        
        field = value;
        NotifyPropertyChanged(propertyName);
        return true;
    }
}
