/*
 * Specialises the range parameter with one extra DisplayValue flag and inherits the bounds checks
 * and double normalisation. Unlike the range base, which requires the snap flag, it snaps to the
 * interval by default, and ParameterUIType maps it to Slider only for int and double.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// A range parameter, will be rendered in the UserInterface as a slider
/// </summary>
[DataContract]
public class SolidQueueSliderParameter<T> : SolidQueueRangeParameter<T>
    where T : struct, IConvertible, IComparable, IFormattable
{
    private readonly bool _displayValue;

    [JsonConstructor]
    private SolidQueueSliderParameter()
    {
    }

    public SolidQueueSliderParameter(string id, string title, string description, T minValue, T maxValue, T interval, T defaultValue, bool snapToInterval = true, bool displayValue = false)
        : base(id, title, description, minValue, maxValue, interval, defaultValue, snapToInterval)
    {
        _displayValue = displayValue;
    }

    public bool DisplayValue => _displayValue;
}
