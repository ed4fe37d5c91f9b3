/*
 * Checks the queue's files, tasks and settings before processing and turns mismatches into error
 * and warning messages for the pre-processing window. Each check sets one boolean flag. GetErrors
 * and GetWarnings read those flags to build message lists, Errors and Warnings join the lists into
 * text, and HasErrors decides whether processing can start. The constructor runs every check once
 * and subscribes to settings changes. After that, a changed setting reruns only its own check,
 * raises notifications for the four summary properties and saves the settings. Nothing here
 * watches the file or task lists, so their changes show up only when a public update method is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PrivaLor.SolidWorks;
using PrivaLor.WpfHelper;

namespace SolidQueue;

internal class PreProcessingWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Evaluated once, when the instance is created, so versions installed later are not listed.
    /// </summary>
    public List<PrivaLor.SolidWorks.SolidWorksVersionRegistryKey> InstalledSolidWorksVersions { get; } = PrivaLor.SolidWorks.SolidWorksVersionRegistryKey.GetInstalledSolidWorksVersions();

    private bool _solidworksVersionWarning;
    private bool _readOnlyWarning;

    private bool _openAssemblyModeError;

    private bool _openDrawingModeNotSupportedByTasksError;
    private bool _openDrawingModeNotSupportedByFileVersionError;

    /// <summary>
    /// Drawings saved in an earlier year raise the file-version error when Detailing is the
    /// selected drawing mode.
    /// </summary>
    private const int YEAR_DETAILING_MODE_ADDED_TO_SOLIDWORKS = 2020;

    public PreProcessingWindowViewModel(SolidQueueFileProcessingQueueData data)
    {
        Data = data;

        data.Settings.PropertyChanged += Settings_PropertyChanged;

        // Runs every check so the window opens with its flags and messages already set.
        UpdateErrorsAndWarnings();
    }

    public SolidQueueFileProcessingQueueData Data { get; }

    public bool SolidWorksVersionWarning
    {
        get => _solidworksVersionWarning;
        set => SetProperty(ref _solidworksVersionWarning, value);
    }

    public bool ReadOnlyWarning
    {
        get => _readOnlyWarning;
        private set => SetProperty(ref _readOnlyWarning, value);
    }

    public bool ContainsAssemblyFiles => Data.Files.Any(f => f.File.FileType == FileTypeE.SolidWorksAssembly);
    public bool ContainsAssemblyTasks => Data.Tasks.Any(t => t.SupportsAssemblies);
    public bool OpenAssemblyModeError
    {
        get => _openAssemblyModeError;
        set => SetProperty(ref _openAssemblyModeError, value);
    }

    /// <summary>
    /// With no assembly-capable tasks, Lightweight is reported. Otherwise the lowest
    /// SupportedOpenAssemblyMode is reported, because a task errors when its supported mode ranks
    /// below the setting. Example: tasks supporting modes ranked 1 and 3 yield 1, the only setting
    /// that neither task ranks below.
    /// </summary>
    public OpenAssemblyModeE RequiredOpenAssemblyMode => !ContainsAssemblyTasks ? OpenAssemblyModeE.Lightweight : Data.Tasks.Where(t => t.SupportsAssemblies).Min(t => t.SupportedOpenAssemblyMode);

    public bool ContainsDrawingFiles => Data.Files.Any(f => f.File.FileType == FileTypeE.SolidWorksDrawing);
    public bool ContainsDrawingTasks => Data.Tasks.Any(t => t.SupportsDrawings);
    public bool OpenDrawingModeNotSupportedByTasksError
    {
        get => _openDrawingModeNotSupportedByTasksError;
        set => SetProperty(ref _openDrawingModeNotSupportedByTasksError, value);
    }

    public bool OpenDrawingModeNotSupportedByFileVersionError
    {
        get => _openDrawingModeNotSupportedByFileVersionError;
        set => SetProperty(ref _openDrawingModeNotSupportedByFileVersionError, value);
    }
    /// <summary>
    /// Same rule as RequiredOpenAssemblyMode, falling back to Detailing when no task supports
    /// drawings.
    /// </summary>
    public OpenDrawingModeE RequiredOpenDrawingMode => !Data.Tasks.Any(t => t.SupportsDrawings) ? OpenDrawingModeE.Detailing : Data.Tasks.Where(t => t.SupportsDrawings).Min(t => t.SupportedOpenDrawingMode);
    /// <summary>
    /// Every error message is non-empty, so this is true exactly when at least one error flag is
    /// set.
    /// </summary>
    public bool HasErrors => !string.IsNullOrWhiteSpace(Errors);
    public bool HasWarnings => !string.IsNullOrWhiteSpace(Warnings);

    /// <summary>
    /// Rebuilt from the flags on every read, so bindings see new text only after a change
    /// notification is raised.
    /// </summary>
    public string Errors => string.Join(Environment.NewLine, GetErrors());
    public string Warnings => string.Join(Environment.NewLine, GetWarnings());

    /// <summary>
    /// Only the check tied to the changed setting reruns. Any other property still falls through to
    /// the notifications and the save below.
    /// </summary>
    private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Settings.OpenFilesReadOnly))
        {
            UpdateReadOnlyWarning();
        }
        else if (e.PropertyName == nameof(Settings.SolidWorksVersion))
        {
            UpdateSolidWorksVersionWarning();
        }
        else if (e.PropertyName == nameof(Settings.OpenAssemblyMode))
        {
            UpdateOpenAssemblyModeError();
        }
        else if (e.PropertyName == nameof(Settings.OpenDrawingMode))
        {
            UpdateOpenDrawingModeErrors();
        }
        // The summary properties are computed, so bindings learn of changes only through these
        // explicit notifications.
        NotifyPropertyChanged(nameof(Errors));
        NotifyPropertyChanged(nameof(Warnings));
        NotifyPropertyChanged(nameof(HasErrors));
        NotifyPropertyChanged(nameof(HasWarnings));

        // Automatically save the settings
        Data.Settings.SaveSettings(out _);
    }

    /// <summary>
    /// Reruns all checks, then notifies the summary properties. It is the way to refresh after the
    /// files or tasks change, since no event here triggers that.
    /// </summary>
    public void UpdateErrorsAndWarnings()
    {
        UpdateReadOnlyWarning();
        UpdateSolidWorksVersionWarning();
        UpdateOpenAssemblyModeError();
        UpdateOpenDrawingModeErrors();

        NotifyPropertyChanged(nameof(Errors));
        NotifyPropertyChanged(nameof(Warnings));
        NotifyPropertyChanged(nameof(HasErrors));
        NotifyPropertyChanged(nameof(HasWarnings));
    }

    public void UpdateReadOnlyWarning()
    {
        // Warns only when files are opened read-only while some task needs to save its result,
        // because those changes would not be persisted.
        ReadOnlyWarning = Data.Settings.OpenFilesReadOnly && Data.Tasks.Any(task => task.RequiresSaveAfterExecution);
    }

    /// <summary>
    /// Opens each queued file read-only through the Document Manager and warns if any was saved in
    /// a later year than the selected version. Any stops at the first such file, and a file whose
    /// document comes back null counts as no mismatch.
    /// </summary>
    public void UpdateSolidWorksVersionWarning()
    {
        try
        {
            var swDocManager = PrivaLor.SolidWorks.DocumentManager.DMApplication.GetDMApplication(PrivaLor.SolidWorks.DocumentManager.DMApplication.GetLicenses());
            SolidWorksVersionWarning = swDocManager != null && Data.Files.Any(f =>
            {
                var document = swDocManager.GetDocument(f.File.FilePath, readOnly: true, out _);
                return document != null &&
                       document.GetVersion().GetSolidWorksVersionYear() > Data.Settings.SolidWorksVersion.Year;

            });
        }
        catch (Exception)
        {
            // If the version check throws, the warning falls back to whether no SOLIDWORKS version
            // is installed at all.
            SolidWorksVersionWarning = !PrivaLor.SolidWorks.SolidWorksVersionRegistryKey.GetInstalledSolidWorksVersions().Any();
        }
    }

    /// <summary>
    /// When Detailing is selected, flags any queued drawing saved before 2020. Any other mode
    /// clears the flag without opening a file.
    /// </summary>
    public void UpdateDrawingInDetailingModeVersionError()
    {
        try
        {
            if (Data.Settings.OpenDrawingMode != OpenDrawingModeE.Detailing)
            {
                OpenDrawingModeNotSupportedByFileVersionError = false;
                return;
            }

            var swDocManager = PrivaLor.SolidWorks.DocumentManager.DMApplication.GetDMApplication(PrivaLor.SolidWorks.DocumentManager.DMApplication.GetLicenses());
            // Example: with Detailing selected, a drawing saved in 2019 sets the flag, while a
            // part saved in 2019 or a drawing saved in 2021 does not.
            OpenDrawingModeNotSupportedByFileVersionError = swDocManager != null && Data.Files.Any(f =>
            {
                var document = swDocManager.GetDocument(f.File.FilePath, readOnly: true, out _);
                return document != null &&
                       f.File.FileType == FileTypeE.SolidWorksDrawing &&
                       document.GetVersion().GetSolidWorksVersionYear() < YEAR_DETAILING_MODE_ADDED_TO_SOLIDWORKS;
            });
        }
        catch (Exception)
        {
            // A failure while reading versions clears this error, so it cannot block processing.
            OpenDrawingModeNotSupportedByFileVersionError = false;
        }
    }
    /// <summary>
    /// The error needs both an assembly in the queue and a task that cannot run in the selected
    /// mode. An assembly task with only parts queued raises nothing.
    /// </summary>
    public void UpdateOpenAssemblyModeError()
    {
        var containsAssemblyFiles = Data.Files.Any(f => f.File.FileType == FileTypeE.SolidWorksAssembly);
        OpenAssemblyModeError = containsAssemblyFiles && Data.Tasks.Any(IsOpenAssemblyModeUnsupportedByTask);
    }

    public void UpdateOpenDrawingModeTasksError()
    {
        var containsDrawingFiles = Data.Files.Any(f => f.File.FileType == FileTypeE.SolidWorksDrawing);
        // Drawing counterpart of UpdateOpenAssemblyModeError: the flag is set when a drawing is
        // queued and some drawing-capable task's supported mode ranks below the selected mode.
        OpenDrawingModeNotSupportedByTasksError = containsDrawingFiles && Data.Tasks.Any(IsOpenDrawingModeUnsupportedByTask);
    }

    public void UpdateOpenDrawingModeErrors()
    {
        UpdateDrawingInDetailingModeVersionError();
        UpdateOpenDrawingModeTasksError();
    }
    /// <summary>
    /// Messages follow a fixed order: assembly mode, drawing mode by tasks, then drawing mode by
    /// file version.
    /// </summary>
    private IEnumerable<string> GetErrors()
    {
        var errors = new List<string>();
        if (OpenAssemblyModeError)
        {
            errors.Add("Open Assembly Mode - The selected tasks require assemblies to be opened in " + RequiredOpenAssemblyMode.GetEnumDescription() + " mode");
        }

        if (OpenDrawingModeNotSupportedByTasksError)
        {
            errors.Add("Open Drawing Mode - The selected tasks require drawings to be opened in " + RequiredOpenDrawingMode.GetEnumDescription() + " mode");
        }

        if (OpenDrawingModeNotSupportedByFileVersionError)
        {
            errors.Add("Open Drawing Mode - There are files in the queue that have been saved in a previous version of SOLIDWORKS that did not support this mode");
        }

        return errors;
    }

    private IEnumerable<string> GetWarnings()
    {
        var warnings = new List<string>();

        if (SolidWorksVersionWarning)
        {
            warnings.Add("SOLIDWORKS Version - There are files in the queue that have been saved in a later version of SOLIDWORKS than is select");
        }

        if (ReadOnlyWarning)
        {
            warnings.Add("Read Only Mode - The selected tasks require the model to be saved for the changes to be persisted. It is recommended that you change the setting to allow the models in the queue to be saved.");
        }

        return warnings;
    }

    private ICommand _processQueueCommand;

    /// <summary>
    /// The command is created lazily and cached, and it can run only while HasErrors is false. It
    /// closes the passed window first, then shows the processing window modally, so the call
    /// returns only after that window is closed.
    /// </summary>
    public ICommand ProcessQueueCommand => _processQueueCommand ?? (_processQueueCommand = new RelayCommand<System.Windows.Window>(window =>
                                                                       {
                                                                           window.Close();

                                                                           var processingWindow = new QueueProcessingWindow(Data);
                                                                           processingWindow.ShowDialog();
                                                                       },
                                                                       window => !HasErrors));

    private ICommand _previewProcessingOrderCommand;

    public ICommand PreviewProcessingOrderCommand => _previewProcessingOrderCommand ?? (_previewProcessingOrderCommand = new RelayCommand<System.Windows.Window>(window =>
                                                                       {
                                                                           // Opens the order preview modally, owned by the
                                                                           // calling window, with the queued files and the
                                                                           // saved processing order.
                                                                           var processingOrderWindow = new ProcessingOrderWindow(Data.Settings, Data.Files.Select(f => f.File), Data.Settings.FileProcessingOrder)
                                                                           {
                                                                               Owner = window
                                                                           };
                                                                           processingOrderWindow.ShowDialog();
                                                                       }));
    /// <summary>
    /// Modes compare by enum rank: a supported mode below the selected one means the task cannot
    /// run in that mode.
    /// </summary>
    private bool IsOpenAssemblyModeUnsupportedByTask(ISolidQueueTask t)
    {
        return t.SupportsAssemblies && t.SupportedOpenAssemblyMode < Data.Settings.OpenAssemblyMode;
    }

    private bool IsOpenDrawingModeUnsupportedByTask(ISolidQueueTask t)
    {
        return t.SupportsDrawings && t.SupportedOpenDrawingMode < Data.Settings.OpenDrawingMode;
    }
}
