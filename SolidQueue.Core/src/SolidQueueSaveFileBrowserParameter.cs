/*
 * Defines a browser parameter for choosing a save location. It adds a required filter and a
 * default extension to the base browser settings, and the UI can read both through read-only
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// An instance of this class will be rendered as a file picker box in it's String form
/// </summary>
[DataContract]
public class SolidQueueSaveFileBrowserParameter : SolidQueueBrowserParameterBase
{
    private readonly string _filter;
    private readonly string _defaultExtension;

    [JsonConstructor]
    protected SolidQueueSaveFileBrowserParameter()
    {
    }

    public SolidQueueSaveFileBrowserParameter(string id, string title, string description, string defaultExtension,
        string filter, string watermark = null, string initialDirectory = null, List<SpecialVariableItem> defaultFilePath = null)
        : base(id, title, description, watermark, initialDirectory, defaultFilePath)
    {
        // A null filter or extension throws during construction; empty strings are accepted.
        _filter = filter ?? throw new ArgumentNullException(nameof(filter));
        _defaultExtension = defaultExtension ?? throw new ArgumentNullException(nameof(defaultExtension));
    }

    public string Filter => _filter;

    public string DefaultExtension => _defaultExtension;
}
