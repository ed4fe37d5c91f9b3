using System.Drawing;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  /// <summary>
  /// A colour setting, created by the tasks that register it or read back from JSON.
  /// </summary>
  [DataContract]
  public class SolidQueueColourPickerParameter : SolidQueue.SolidQueueParameter< Color >
  {
    [JsonConstructor]
    private SolidQueueColourPickerParameter() : base() { }

    public SolidQueueColourPickerParameter(string id, string title, string description, bool showAlphaChannel, Color? defaultColour = null)
      : base(id, title, description, defaultColour ?? default) { UsingAlphaChannel = showAlphaChannel; }

    public bool UsingAlphaChannel { get; set; }
  }
}
