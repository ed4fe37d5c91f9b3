/*
 * Boolean parameter whose default value is false unless the caller passes another.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace SolidQueue
{
  [DataContract]
  public class SolidQueueBooleanParameter : SolidQueue.SolidQueueParameter< bool >
  {
    [JsonConstructor]
    private SolidQueueBooleanParameter() { }

    public SolidQueueBooleanParameter(
      string id,
      string title,
      string description,
      bool defaultValue = false
    ) : base( id, title, description, defaultValue ) { }
  }
}
