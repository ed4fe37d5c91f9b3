using System.Drawing;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  /// <summary>
  /// A colour setting. It has only a deserialisation constructor, so instances come only from JSON.
  /// </summary>
  [DataContract]
  public class SolidQueueColourPickerParameter : SolidQueue.SolidQueueParameter< Color >
  {
    [JsonConstructor]
    private SolidQueueColourPickerParameter() : base() { }

    public bool UsingAlphaChannel { get; set; }
  }
}
