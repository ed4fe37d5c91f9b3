/*
 * Holds a list of special-variable items as its value and turns it into text by passing the list,
 * together with the optional unique-number callback, to an ISpecialVariables instance.
 * RequiresModelData reports whether any item in the list needs model data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// A string parameter, which will be rendered in the UserInterface as a text box and can contain special variables within the string
/// </summary>
[DataContract]
public class SolidQueueSpecialVariableParameter : SolidQueueParameter<List<SpecialVariableItem>>
{
    private string _watermark;
    private bool _allowUniqueNumber;

    [JsonConstructor]
    protected SolidQueueSpecialVariableParameter()
    {
    }

    public SolidQueueSpecialVariableParameter(string id, string title, string description, string watermark = null,
        List<SpecialVariableItem> defaultValue = null)
        : base(id, title, description, defaultValue)
    {
        // Without a watermark, the title is shown instead.
        _watermark = watermark ?? title;
    }

    public string Watermark
    {
        get => _watermark;
        set => SetProperty(ref _watermark, value);
    }

    public virtual Func<string, bool> UniqueNumberIncrement { get; set; } = null;

    public bool AllowUniqueNumber
    {
        // Assigning a UniqueNumberIncrement callback turns AllowUniqueNumber on whatever the
        // stored flag says. Setting it to false then has no visible effect until the callback is
        // cleared.
        get => _allowUniqueNumber || UniqueNumberIncrement != null;
        set => _allowUniqueNumber = value;
    }

    public string GetEvaluatedString(ISpecialVariables specialVariables)
    {
        return specialVariables.ToString(Value, UniqueNumberIncrement);
    }

    public bool RequiresModelData()
    {
        var list = Value;
        // An unset (null) list needs no model data, and an empty list also gives false through
        // Any.
        if (list is null)
        {
            return false;
        }

        return list.Any(v => v.RequiresModelData());
    }
}
