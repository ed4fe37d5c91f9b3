using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// Class used for the data within the UI
/// </summary>
[DataContract]
public abstract class SolidQueueParameterRow : ValidateNotifyBase, ISolidQueueParameterRow
{
    [JsonConstructor]
    protected SolidQueueParameterRow()
    {
    }

    /// <summary>
    /// The id is the key SolidQueueParameters uses to find parameters and reject duplicates. Only
    /// construction or deserialisation sets it.
    /// </summary>
    protected SolidQueueParameterRow(string id)
    {
        Id = id;
    }

    /// <summary>
    /// Gets the Id in order to add it into a register
    /// </summary>
    [DataMember]
    public string Id { get; private set; }

    public string Title { get; protected set; }

    public string Description { get; protected set; }

    public string Category { get; set; } = "General";

    private bool _enabled = true;
    /// <summary>
    /// Gets or sets whether this parameter is enabled or not
    /// </summary>
    public bool Enabled
    {
        get => _enabled;
        set => SetProperty(ref _enabled, value);
    }

    private bool _visible = true;
    /// <summary>
    /// Gets or sets whether this parameter is visible or not
    /// </summary>
    public bool Visible
    {
        get => _visible;
        set => SetProperty(ref _visible, value);
    }

    /// <summary>
    /// RegisterParameter assigns this from the registration position, so the first registered
    /// parameter gets 0.
    /// </summary>
    private int _sortOrder;

    /// <summary>
    /// Gets or sets the sort order of this parameter within its parent collection of parameters
    /// </summary>
    public int SortOrder
    {
        get => _sortOrder;
        set => SetProperty(ref _sortOrder, value);
    }
}
