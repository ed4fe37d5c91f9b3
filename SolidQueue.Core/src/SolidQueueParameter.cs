/*
 * Provides the typed base for registered parameters: a generic value held in a serialised field,
 * change notification, a pluggable validation hook, and a mapping from the concrete subclass to a
 * UI control kind. Setting Value goes through SetProperty, and ValueChanged is raised only when
 * SetProperty returns true. SetValue and GetValue give untyped access for code that handles
 * parameters through the interface. OnValidate asks DataValidationFunc first and falls back to the
 * base validation.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// The parameters which are registered when the components are initialised
/// </summary>
[DataContract]
public abstract class SolidQueueParameter<T> : SolidQueueParameterRow, ISolidQueueParameter
{
    [DataMember(Name = "Value")]
    protected T _value;

    [JsonConstructor]
    protected SolidQueueParameter()
    {
    }

    public SolidQueueParameter(string id, string title, string description, T defaultValue = default)
        : base(id)
    {
        // A null title or description throws before Value is assigned. Value is virtual, so a
        // subclass override, such as the range parameter's double handling, already runs here
        // before the subclass constructor body.
        Title = title ?? throw new ArgumentNullException(nameof(title));
        Description = description ?? throw new ArgumentNullException(nameof(description));
        Value = defaultValue;
    }

    public virtual T Value
    {
        get => _value;
        set
        {
            if (SetProperty(ref _value, value))
            {
                // Subscribers receive the value now stored, which a subclass override may have
                // adjusted.
                ValueChanged?.Invoke(this, Value);
            }
        }
    }

    public SolidQueueParameterUITypeE ParameterUIType
    {
        get
        {
            // Matching uses exact types, so a subclass of, say, SolidQueueStringParameter is not
            // mapped to TextBox and falls through to later checks or Other. Slider and numeric
            // up-down are recognised only for int and double.
            var thisType = GetType();
            if (thisType == typeof(SolidQueueColourPickerParameter))
            {
                return SolidQueueParameterUITypeE.ColourPicker;
            }

            if (thisType == typeof(SolidQueueSpecialVariableParameter))
            {
                return SolidQueueParameterUITypeE.SpecialVariableTextBox;
            }

            if (thisType == typeof(SolidQueueStringParameter))
            {
                return SolidQueueParameterUITypeE.TextBox;
            }

            if (thisType == typeof(SolidQueueBooleanParameter))
            {
                return SolidQueueParameterUITypeE.CheckBox;
            }

            if (thisType == typeof(SolidQueueSliderParameter<int>) || thisType == typeof(SolidQueueSliderParameter<double>))
            {
                return SolidQueueParameterUITypeE.Slider;
            }

            if (thisType == typeof(SolidQueueNumericUpDownParameter<int>) ||
                thisType == typeof(SolidQueueNumericUpDownParameter<double>))
            {
                return SolidQueueParameterUITypeE.NumericUpDown;
            }

            if (thisType.IsGenericType)
            {
                Type type = thisType.GetGenericTypeDefinition();
                Type[] comboBoxTypes = new[] { typeof(SolidQueueEnumParameter<>), typeof(SolidQueueComboBoxParameter<>) };
                Type[] multiSelectComboBoxTypes =
                    new[] { typeof(SolidQueueMultiSelectEnumParameter<>), typeof(SolidQueueMultiSelectComboBoxParameter<>) };

                if (comboBoxTypes.Any(t => t == type))
                {
                    // When this is not a SolidQueueComboBoxParameter<string>, the cast yields null
                    // and the plain ComboBox kind is returned.
                    var comboBoxParameter = this as SolidQueueComboBoxParameter<string>;
                    if (comboBoxParameter is { IsEditable: true })
                    {
                        return SolidQueueParameterUITypeE.EditableComboBox;
                    }
                    else
                    {
                        return SolidQueueParameterUITypeE.ComboBox;
                    }
                }

                if (multiSelectComboBoxTypes.Any(t => t == type))
                {
                    return SolidQueueParameterUITypeE.MultiSelectComboBox;
                }
            }

            // Browser parameters are matched by interface, so any implementing type, including
            // subclasses, maps to FileBrowser once the exact-type checks above have failed.
            if (typeof(ISolidQueueBrowserParameter).IsAssignableFrom(thisType))
            {
                return SolidQueueParameterUITypeE.FileBrowser;
            }

            return SolidQueueParameterUITypeE.Other;
        }
    }

    /// <summary>
    /// Occurs when the value is changed
    /// </summary>
    public event ValueChangedEventHandler ValueChanged;

    /// <summary>
    /// Sets the value, returns false if the type is incorrect
    /// </summary>
    /// <param name="value"></param>
    public bool SetValue(object value)
    {
        // The type pattern fails for null, so SetValue(null) returns false and leaves Value
        // unchanged even when T is a reference type. A boxed int offered to a double parameter
        // also fails, because no conversion is attempted.
        if (value is T solidQueueValue)
        {
            Value = solidQueueValue;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets the value
    /// </summary>
    /// <returns>The value</returns>
    public object GetValue()
    {
        return Value;
    }

    public U GetValue<U>()
    {
        // The cast throws InvalidCastException when the stored value is not a U. For U = string a
        // null value is replaced by string.Empty.
        U value = (U)GetValue();
        if (typeof(U) == typeof(string))
        {
            return value ?? (U)(object)string.Empty;
        }

        return (U)GetValue();
    }

    public new void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        base.NotifyPropertyChanged(propertyName);
    }

    public Func<T, string> DataValidationFunc { get; set; } = null;

    protected override string OnValidate(string propertyName)
    {
        // A non-blank message from DataValidationFunc wins. An empty or whitespace result, or no
        // function at all, defers to the base validation, so custom functions return string.Empty
        // to mean valid.
        string baseResult = DataValidationFunc?.Invoke(Value);
        return !string.IsNullOrWhiteSpace(baseResult) ? baseResult : base.OnValidate(propertyName);
    }
}
