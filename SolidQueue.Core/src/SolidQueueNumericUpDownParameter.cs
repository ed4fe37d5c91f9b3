using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  /// <summary>
  /// A number spinner; range, step and snapping are handled by the range base class.
  /// </summary>
  [DataContract]
  public class SolidQueueNumericUpDownParameter< T >
    : SolidQueue.SolidQueueRangeParameter< T >
    where T : struct, IConvertible, IComparable, IFormattable
  {
    [JsonConstructor]
    private SolidQueueNumericUpDownParameter() { }

    public SolidQueueNumericUpDownParameter(
      string id,
      string title,
      string description,
      T minValue,
      T maxValue,
      T interval,
      T defaultValue,
      bool snapToInterval = true
    ) : base( id, title, description, minValue, maxValue, interval, defaultValue, snapToInterval ) { }

    /// <summary>
    /// If set, this is used as a label that appears to the immediate right of the numeric up/down control.
    /// </summary>
    public string UnitLabel { get; set; }

    /// <summary>
    /// The unit label is shown only when it contains non-whitespace text.
    /// </summary>
    public bool ShowUnitLabel => !string.IsNullOrWhiteSpace( UnitLabel );
  }
}
