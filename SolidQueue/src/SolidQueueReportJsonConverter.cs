using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SolidQueue
{
    /// <summary>
    /// Read-only converter for the report of a saved project or a saved report. A report is read
    /// into a report created with its title, so collections that an older version did not save
    /// (documents, export files) start empty instead of null; a saved "$type" that no longer
    /// resolves is read as today's SolidQueueReport.
    /// </summary>
    public class SolidQueueReportJsonConverter : JsonConverter<ISolidQueueReport>
    {
        public override bool CanWrite => false;

        public override ISolidQueueReport ReadJson(JsonReader reader, Type objectType, ISolidQueueReport existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject jObject = JObject.Load(reader);

            if (jObject.TryGetValue("$ref", out JToken reference))
            {
                return (ISolidQueueReport)serializer.ReferenceResolver.ResolveReference(serializer, (string)reference);
            }

            Type type = ExportFileTypeMovedConverter.ResolveType(jObject["$type"]?.ToString(), serializer);
            if (type != null && type != typeof(SolidQueueReport) && typeof(ISolidQueueReport).IsAssignableFrom(type))
            {
                return (ISolidQueueReport)ExportFileTypeMovedConverter.Populate(jObject, Activator.CreateInstance(type, nonPublic: true), serializer);
            }

            string title = jObject["Title"]?.ToString() ?? "Processing Report";
            jObject.Remove("Title");
            return (ISolidQueueReport)ExportFileTypeMovedConverter.Populate(jObject, new SolidQueueReport(title), serializer);
        }

        public override void WriteJson(JsonWriter writer, ISolidQueueReport value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
