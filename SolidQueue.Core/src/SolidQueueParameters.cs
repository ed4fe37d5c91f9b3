using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// Parameters used to customise the <see cref="ISolidQueueRuntime"/> and its sequence of tasks
/// </summary>
[DataContract]
public class SolidQueueParameters
{
    /// <summary>
    /// Replace makes Json.NET assign a new list on deserialisation rather than append to the one
    /// created by the field initialiser.
    /// </summary>
    [DataMember(Name = "Parameters")]
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    private readonly List<ISolidQueueParameterRow> _parameters = new();

    internal SolidQueueParameters()
    {
    }

    /// <summary>
    /// Gets the registered parameter with the given id. If there are multiple parameters registered with the given id then an
    /// exception is thrown. To get a list of all parameters with a given id use <see cref="GetParameters{T}"/>
    /// </summary>
    public ISolidQueueParameterRow this[string id]
    {
        get
        {
            // Matches are collected from top-level rows and from the children of multi-parameters,
            // so one id is searched across both levels.
            var foundParameters = new List<ISolidQueueParameterRow>();
            foreach (ISolidQueueParameterRow parameter in Parameters)
            {
                if (parameter.Id == id)
                {
                    foundParameters.Add(parameter);
                }

                if (parameter is ISolidQueueMultiParameter multiParameter)
                {
                    var parameterItem = multiParameter.GetParameterItem(id);
                    if (parameterItem != null)
                    {
                        foundParameters.Add(parameterItem.Parameter);
                    }
                }
            }

            // Returns null when nothing matches, and throws InvalidOperationException when the id
            // matches more than one parameter.
            return foundParameters.SingleOrDefault();
        }
    }

    /// <summary>
    /// Gets a list of all the <see cref="ISolidQueueParameterRow"/> instances within this class
    /// </summary>
    public IEnumerable<ISolidQueueParameterRow> Parameters
    {
        // Yields lazily from the live list, so registering a parameter while enumerating throws
        // InvalidOperationException.
        get
        {
            foreach (ISolidQueueParameterRow parameter in _parameters)
            {
                yield return parameter;
            }
        }
    }

    /// <summary>
    /// Gets the ISolidQueueParameter with a given Id. If multiple parameters exist with the Id provided then an exception
    /// is thrown. To get a list of all parameters with a given Id then instead use <see cref="GetParameters{T}"/>
    /// </summary>
    /// <param name="id">The unique parameter id</param>
    /// <returns>The requested parameter, or null</returns>
    public ISolidQueueParameter GetSingleParameter(string id)
    {
        // Returns null when the id is missing or the row found is not an ISolidQueueParameter,
        // such as a multi-parameter.
        return this[id] as ISolidQueueParameter;
    }

    public ISolidQueueMultiParameter GetMultiParameter(string id)
    {
        return this[id] as ISolidQueueMultiParameter;
    }

    /// <summary>
    /// Gets the parameter with the provided id, unless there are multiple parameters with the id in which case an exception is thrown.
    /// If a list of all parameters with the id is required then <see cref="GetParameters{T}"/> shall be used
    /// </summary>
    public T GetParameter<T>(string id) where T : class, ISolidQueueParameterRow
    {
        return this[id] as T;
    }

    /// <summary>
    /// Gets all the parameters of a given generic type.
    /// </summary>
    /// <param name="includeMultiParameters">If true any child parameters of <see cref="ISolidQueueMultiParameter"/> instances
    /// shall also be included in the results</param>
    /// <typeparam name="T"></typeparam>
    public List<T> GetParameters<T>(bool includeMultiParameters = true) where T : class, ISolidQueueParameterRow
    {
        // When includeMultiParameters is true, a multi-parameter contributes only its children of
        // type T, never itself. When it is false, a multi-parameter is treated like any other row.
        return Parameters.SelectMany(p =>
        {
            if (includeMultiParameters && p is ISolidQueueMultiParameter multiParameter)
            {
                return multiParameter.Parameters.Select(param => param.Parameter).OfType<T>();
            }

            if (p is T solidQueueParameter)
            {
                return new[] { solidQueueParameter, };
            }

            return Array.Empty<T>();
        }).ToList();
    }

    /// <summary>
    /// Registers a parameter
    /// </summary>
    /// <param name="parameter"></param>
    public void RegisterParameter(ISolidQueueParameterRow parameter)
    {
        // Checks run in order: null, blank id, then id clash. A failed registration leaves the
        // list unchanged.
        if (parameter == null)
        {
            throw new ArgumentNullException(nameof(parameter));
        }

        if (string.IsNullOrWhiteSpace(parameter.Id))
        {
            throw new ArgumentException("Parameter id must not be null or white space", nameof(parameter.Id));
        }

        // An id clashes if any existing top-level parameter or multi-parameter child already uses
        // it. For a new multi-parameter, each child id is also checked.
        bool alreadyUsed = this[parameter.Id] != null;
        if (!alreadyUsed && parameter is ISolidQueueMultiParameter multiParameter)
        {
            alreadyUsed = multiParameter.Parameters.Any(p => this[p.Parameter.Id] != null);
        }

        if (alreadyUsed)
        {
            throw new Exception("The id '" + parameter.Id + "' is already in use!");
        }

        _parameters.Add(parameter);
        // SortOrder records the registration position: the first parameter gets 0, the third gets
        // 2.
        parameter.SortOrder = _parameters.Count - 1;
    }

    /// <summary>
    /// Because DataContractJsonSerializer does not preserve the order of the items in the list, we need to serialize the list of parameters
    /// </summary>
    /// <param name="parameters"></param>
    internal void SetParameters(List<ISolidQueueParameterRow> parameters)
    {
        // The contents are replaced rather than the list instance, because the field is readonly.
        _parameters.Clear();
        foreach (var param in parameters)
        {
            _parameters.Add(param);
        }
    }

    /// <summary>
    /// Will set the values of the <paramref name="latestParameters"/> from the <paramref name="deserialisedParameters"/>
    /// </summary>
    /// <param name="latestParameters">The actual registered parameters held within the running process</param>
    /// <param name="deserialisedParameters">The deserialised parameters used to set all the
    /// registered parameters with the correct values</param>
    public static void SetSolidQueueParameterValues(SolidQueueParameters latestParameters,
        SolidQueueParameters deserialisedParameters)
    {
        if (latestParameters == null)
        {
            throw new ArgumentNullException(nameof(latestParameters));
        }

        if (deserialisedParameters == null)
        {
            throw new ArgumentNullException(nameof(deserialisedParameters));
        }

        // Values are copied by id into the registered parameters. Ids with no registered single
        // parameter, and values of the wrong type, are skipped without error.
        foreach (ISolidQueueParameterRow parameter in deserialisedParameters.Parameters)
        {
            // Each child of a multi-parameter is applied separately, looked up by its own id in
            // the registered set.
            if (parameter is ISolidQueueMultiParameter multiParameter)
            {
                foreach (SolidQueueMultiParameterItem paramItem in multiParameter.Parameters)
                {
                    ISolidQueueParameter registeredParam = latestParameters.GetSingleParameter(paramItem.Parameter.Id);
                    registeredParam?.SetValue(paramItem.Parameter.GetValue());
                }

                continue;
            }

            if (parameter is ISolidQueueParameter singleParameter)
            {
                ISolidQueueParameter registeredParam = latestParameters.GetSingleParameter(parameter.Id);
                registeredParam?.SetValue(singleParameter.GetValue());
            }
        }

        // Add the registered parameters to the collection of parameters within the deserialised json parameters so that we
        // get the correct order for the UI when it is populated
        deserialisedParameters.SetParameters(latestParameters.Parameters.ToList());
    }
}
