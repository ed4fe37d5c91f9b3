/*
 * Abstract base for a named document at a file path that belongs to a task. Derived types decide
 * how it is saved and closed.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;

namespace SolidQueue;

[DataContract]
public abstract class Document : IDocument
{
    /// <summary>
    /// These fields are readonly and are filled by the constructor or by data-contract
    /// serialization.
    /// </summary>
    [DataMember(Name = "Name")]        private readonly string _name;
    [DataMember(Name = "FilePath")]    private readonly string _filePath;
    [DataMember(Name = "Task")] private readonly ISolidQueueTask _task;

    public abstract bool SaveAndClose(IReportLogger logger);

    private Document() {}

    /// <summary>
    /// Name and path must contain non-whitespace text, and the task must not be null.
    /// Whitespace-only strings also raise ArgumentNullException.
    /// </summary>
    public Document(ISolidQueueTask task, string name, string filePath)
    {
        if (string.IsNullOrWhiteSpace(name))
        { throw new ArgumentNullException(nameof(name)); }

        if (string.IsNullOrWhiteSpace(filePath))
        { throw new ArgumentNullException(nameof(filePath)); }

        _name = name;
        _filePath = filePath;
        _task = task ?? throw new ArgumentNullException(nameof(task));
    }

    public string Name => _name;
    public string FilePath => _filePath;

    public ISolidQueueTask Task => _task;
}
