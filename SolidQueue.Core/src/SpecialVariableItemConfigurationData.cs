using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// You must inherit from this class
/// </summary>
[DataContract]
public abstract class SpecialVariableItemConfigurationData : NotifyBase, ISpecialVariableItemConfigurationData
{
    [DataMember(Name = "DataParameters")]
    private readonly SolidQueueParameters _dataParameters = new();

    /// <summary>
    /// Objects writes each type name into the JSON so FromJson can recreate the concrete subclass
    /// behind the interface.
    /// </summary>
    private readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Objects
    };

    protected SpecialVariableItemConfigurationData()
    {
    }

    public abstract override string ToString();

    public SolidQueueParameters DataParameters => _dataParameters;
    

    /// <summary>
    /// This method is called to assign default values in case the schema of the
    /// object has inadvertently been altered causing this data to be not read in.
    /// </summary>
    /// <param name="context">The <see>StreamingContext</see>.</param>
    [OnDeserialized]
    private void OnDeserializedMethod(StreamingContext context)
    {
        // Requires a public parameterless constructor on the concrete type. The fresh instance's
        // registered parameters, with their validation wiring, receive the deserialised values and
        // then replace this instance's list.
        ISpecialVariableItemConfigurationData defaultConfigData = (ISpecialVariableItemConfigurationData)Activator.CreateInstance(GetType());
        SolidQueueParameters.SetSolidQueueParameterValues(defaultConfigData.DataParameters, DataParameters);
    }

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this, _jsonSerializerSettings);
    }

    public ISpecialVariableItemConfigurationData FromJson(string json)
    {
        // Ignores this instance's state and returns a new object built from the JSON.
        return JsonConvert.DeserializeObject<ISpecialVariableItemConfigurationData>(json, _jsonSerializerSettings);
    }
}
