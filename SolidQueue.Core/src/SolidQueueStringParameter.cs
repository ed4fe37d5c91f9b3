using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// A string parameter, which will be rendered in the UserInterface as a text box
/// </summary>
[DataContract]
public class SolidQueueStringParameter : SolidQueueParameter<string>
{
    private readonly string _watermark;

    [JsonConstructor]
    private SolidQueueStringParameter()
    {
    }

    public SolidQueueStringParameter(string id, string title, string description, string watermark = null, string defaultValue = null)
        : base(id, title, description, defaultValue)
    {
        // Watermark defaults to the title. A null defaultValue is reported as an empty string by
        // GetValue<string>.
        _watermark = watermark ?? title;
    }

    public string Watermark => _watermark;
}
