/*
 * Holds a single date-time format string as a registered parameter. The format constructor chains
 * to the default one, so registration happens before the value is set, and ToString returns the
 * format, empty when unset.
 */
using System.Runtime.Serialization;

namespace SolidQueue;

[DataContract]
public class SpecialVariableDateTimeConfigurationData : SpecialVariableItemConfigurationData
{
    private const string _formatParamId = "FormatParameter";

    public SpecialVariableDateTimeConfigurationData()
    {
        DataParameters.RegisterParameter(new SolidQueueStringParameter(_formatParamId, "Format", "The format of the datetime string"));
    }

    public SpecialVariableDateTimeConfigurationData(string format) : this()
    {
        FormatParameter.SetValue(format);
    }

    private ISolidQueueParameter FormatParameter => DataParameters.GetSingleParameter(_formatParamId);

    public string Format => FormatParameter.GetValue<string>();

    public override string ToString()
    {
        return Format;
    }
}
