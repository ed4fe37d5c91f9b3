using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolidQueue
{
    /// <summary>
    /// Interface specifying a Task available on SolidQueue, this is only the interface used by external
    /// implementation.
    /// </summary>
    public interface ISolidQueueTask : ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Application data shared with the task, including the current tier and the SolidWorks
        /// version registry key lookup.
        /// </summary>
        IApplicationData ApplicationData { get; }

        /// <summary>
        /// Document manager used to track the documents and exported files created by this task. In
        /// the internal interface it is supplied through InitialiseTask.
        /// </summary>
        IDocumentManager DocumentManager { get; }

        /// <summary>
        /// Name of the task, this should also reflect the DLL name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Display name for the task that's shown in the TreeView
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Category associated with the task
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Long description related to the task
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Image associated with this task.
        /// </summary>
        string Image { get; }

        /// <summary>
        /// Icon associated with this task, as raw bytes.
        /// </summary>
        byte[] Icon { get; }

        /// <summary>
        /// Tooltip to display inside the Name TreeView control
        /// </summary>
        string Tooltip { get; }

        /// <summary>
        /// Task parameters list linked to this task. This object is retrieved once the SolidQueue library
        /// has injected it into the Task.
        /// </summary>
        SolidQueueParameters TaskParameters { get; }

        /// <summary>
        /// List of conditions linked too this Task
        /// </summary>
        ConditionManager ConditionManager { get; }

        /// <summary>
        /// Is this task enabled? The Execute task will be processed.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Supported document types by this task compatible with SolidWorks: SolidWorksAssembly, SolidWorksPart and SolidWorksDrawing.
        /// </summary>
        List<swDocumentTypes_e> SupportedDocumentTypes { get; }

        /// <summary>
        /// Does this task have any extended UI associated with it.
        /// </summary>
        bool HasCustomView { get; }

        /// <summary>
        /// Does SolidQueue need to be save the SolidWorks documents once the task has completed
        /// </summary>
        bool RequiresSaveAfterExecution { get; }

        /// <summary>
        /// Does this task support SolidWorks SolidWorksApplication execution
        /// </summary>
        bool SupportsSolidWorksApplicationExecution { get; }

        /// <summary>
        /// Does this task support DocumentManager execution
        /// </summary>
        bool SupportsDocumentManagerExecution { get; }

        /// <summary>
        /// Does this task only support SolidWorks SolidWorksApplication execution
        /// </summary>
        bool OnlySupportsSolidWorksApplicationExecution { get; }

        /// <summary>
        /// Does this task only support DocumentManager execution
        /// </summary>
        bool OnlySupportsDocumentManagerExecution { get; }

        /// <summary>
        /// Does this task support separate configurations in a single SolidWorks document
        /// </summary>
        bool SupportsRunOnAllConfigurations { get; }

        /// <summary>
        /// When set to true, the task should be processed on all the associated documents
        /// </summary>
        bool RunOnAllConfigurations { get; set; }

        /// <summary>
        /// Whether the task supports SolidTask.
        /// </summary>
        bool SupportsSolidTask { get; }

        /// <summary>
        /// True if the task supports processing SolidWorks assemblies
        /// </summary>
        bool SupportsAssemblies { get; }

        /// <summary>
        /// When set to true, the task should be processed on the supported SolidWorks assemblies
        /// </summary>
        bool RunOnAssemblies { get; set; }

        /// <summary>
        /// True if the task supports processing SolidWorks parts
        /// </summary>
        bool SupportsParts { get; }

        /// <summary>
        /// When set to true, the task should be processed on the supported SolidWorks parts
        /// </summary>
        bool RunOnParts { get; set; }

        /// <summary>
        /// True if the task supports processing SolidWorks drawings
        /// </summary>
        bool SupportsDrawings { get; }

        /// <summary>
        /// When set to true, the task should be processed on the supported SolidWorks drawings
        /// </summary>
        bool RunOnDrawings { get; set; }

        /// <summary>
        /// Whether the task runs on any model type, as opposed to only the types selected through
        /// RunOnAssemblies, RunOnParts and RunOnDrawings.
        /// </summary>
        bool RunOnAnyModelType { get; }

        /// <summary>
        /// Returns the methods supported to execute a task: SolidWorksApplication and DocumentManager
        /// </summary>
        /// <returns></returns>
        SolidQueueExecutionMethodE GetTaskExecutionMethods();

        /// <summary>
        /// Performs the bulk of the processing of the task, inside the defined method will the task be
        /// executed with window visible based on SolidWorksApplicationExecute execution method.
        /// 
        /// If DocumentManagerUninvisble executiong method is defined, this method will not be called.
        /// Please see SupportedExecutionMethods readonly accessor for the different execution methods.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="logger"></param>
        void Execute(SwProcessingFile file, IReportLogger logger);

        /// <summary>
        /// Performs the bulk of the processing of the task, inside the defined method will the task be
        /// executed with window invisble based on DocumentManager execution method.
        /// 
        /// If SolidWorksApplicationExecute executiong method is defined, this method will not be called.
        /// Please see SupportedExecutionMethods readonly accessor for the different execution methods.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="logger"></param>
        void Execute(DmProcessingFile file, IReportLogger logger);

        /// <summary>
        /// Whether this task is available in the given tier. The tier passed in may be NotLoaded,
        /// which is lower than every real tier.
        /// </summary>
        bool IsIncludedInTier(SolidQueueTierE tier);

        /// <summary>
        /// Is this task licensed
        /// </summary>
        bool IsLicensed();

        /// <summary>
        /// Relative URL application should open when the Help button is pressed while this task is selected. Set this to null if
        /// there is no HTML file.
        /// </summary>
        /// <returns></returns>
        string GetHelpFileTopic();

        /// <summary>
        /// Override this to change the supported method SolidWorks uses to open assemblies
        /// </summary>
        OpenAssemblyModeE SupportedOpenAssemblyMode { get; }

        /// <summary>
        /// Override this to change the supported method SolidWorks uses to open drawings
        /// </summary>
        OpenDrawingModeE SupportedOpenDrawingMode { get; }
    }

    /// <summary>
    /// Interface specific to internal implementation only
    /// </summary>
    public interface ISolidQueueTaskInternal : ISolidQueueTask, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Initialise the internal task
        /// </summary>
        /// <param name="documentManager"></param>
        /// <param name="canFileBeOverwrittenFunc"></param>
        /// <param name="checkOutFileFunc"></param>
        /// <param name="existsInPdmFunc"></param>
        void InitialiseTask(IDocumentManager documentManager, Func<string, IReportLogger, bool> canFileBeOverwrittenFunc, Func<string, IReportLogger, CheckOutFileResult> checkOutFileFunc, Func<string, ExistsInPdmResult> existsInPdmFunc);

        /// <summary>
        /// List of files that have been checked out from PDM
        /// </summary>
        List<string> CheckedOutFiles { get; }

        /// <summary>
        /// String of the registered tier
        /// </summary>
        /// <returns></returns>
        string GetTierString();

        /// <summary>
        /// Get markdown to dynamically generate HTML page, internal only method; not compatible
        /// with external task library.
        /// </summary>
        /// <returns></returns>
        List<string> GetDocumentationMarkdown();
    }
}
