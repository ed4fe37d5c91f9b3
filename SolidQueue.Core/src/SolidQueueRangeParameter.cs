/*
 * Adds numeric bounds, a step interval and a snap flag to a parameter whose type must be int,
 * double or decimal. The constructor checks the type and range, then stores the settings in
 * readonly fields exposed through getters. The Value setter normalises doubles through decimal
 * before storing them.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// A range parameter, will be rendered in the UserInterface with a number picker
/// </summary>
[DataContract]
public class SolidQueueRangeParameter<T> : SolidQueueParameter<T>
    where T : struct, IConvertible, IComparable, IFormattable
{
    private readonly bool _snapToMultipleOfInterval;
    private readonly T _minValue;
    private readonly T _maxValue;
    private readonly T _interval;

    [JsonConstructor]
    protected SolidQueueRangeParameter()
    {
    }

    public SolidQueueRangeParameter(string id, string title, string description, T minValue, T maxValue, T interval,
        T defaultValue, bool snapToInterval) : base(id, title, description, defaultValue)
    {
        // Better in the constructor than in WPF as the control won't be loaded until the user needs to add an action
        if (typeof(T) == typeof(int))
        {
            // Equal bounds are allowed, and only a minimum above the maximum is rejected. Example:
            // min 0, max 10, default 11 throws for defaultValue, while default 10 passes because
            // the limits are inclusive. The interval is stored without any check.
            if ((int)(object)minValue > (int)(object)maxValue)
            {
                throw new ArgumentException("The minimum value must be less than the maximum value");
            }

            if ((int)(object)defaultValue > (int)(object)maxValue || (int)(object)defaultValue < (int)(object)minValue)
            {
                throw new ArgumentException("The default value must be within the specified range", nameof(defaultValue));
            }
        }
        else if (typeof(T) == typeof(double))
        {
            if ((double)(object)minValue > (double)(object)maxValue)
            {
                throw new ArgumentException("The minimum value must be less than the maximum value");
            }

            if ((double)(object)defaultValue > (double)(object)maxValue || (double)(object)defaultValue < (double)(object)minValue)
            {
                throw new ArgumentException("The default value must be within the specified range", nameof(defaultValue));
            }
        }
        else if (typeof(T) == typeof(decimal))
        {
            if ((decimal)(object)minValue > (decimal)(object)maxValue)
            {
                throw new ArgumentException("The minimum value must be less than the maximum value");
            }

            if ((decimal)(object)defaultValue > (decimal)(object)maxValue || (decimal)(object)defaultValue < (decimal)(object)minValue)
            {
                throw new ArgumentException("The default value must be within the specified range", nameof(defaultValue));
            }
        }
        else
        {
            // Any other T, such as float or long, is rejected here, after the base constructor has
            // already assigned the default.
            throw new ArgumentException("T must be an int, double or decimal");
        }

        _minValue = minValue;
        _maxValue = maxValue;
        _interval = interval;
        _snapToMultipleOfInterval = snapToInterval;
    }

    public bool SnapToMultipleOfInterval => _snapToMultipleOfInterval;

    public T MinValue => _minValue;

    public T MaxValue => _maxValue;

    public T Interval => _interval;

    public override T Value
    {
        get => _value;
        set
        {
            if (typeof(T) == typeof(double))
            {
                // The round trip through decimal keeps at most 15 significant digits, so 0.1 + 0.2
                // (0.30000000000000004) is stored as 0.3. NaN, infinity or magnitudes beyond
                // decimal's range throw OverflowException. Values are not clamped to the bounds,
                // and only SetProperty is called, so ValueChanged is not raised by this setter.
                decimal decimalValue = (decimal)(double)(object)value;
                SetProperty(ref _value, (T)(object)(double)decimalValue);
            }
            else
            {
                SetProperty(ref _value, value);
            }
        }
    }
}
