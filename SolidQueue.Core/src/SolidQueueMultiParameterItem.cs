using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  [DataContract]
  public class SolidQueueMultiParameterItem
  {
    /// <summary>
    /// "*" is the default width given to every item unless another is passed.
    /// </summary>
    [DataMember] public string Width { get; set; } = "*";

    public SolidQueueMultiParameterItem( SolidQueue.ISolidQueueParameter parameter, string width = "*")
    {
      Parameter = parameter ?? throw new ArgumentNullException( nameof( parameter ) );
      Width = width ?? throw new ArgumentNullException( nameof( width ) );
    }

  /// <summary>
  /// Allows processor to access the parameter used to provide inputs for this parameter created in the case definition.
  /// </summary>
    [DataMember]
    public SolidQueue.ISolidQueueParameter Parameter { get; }
  }
}
