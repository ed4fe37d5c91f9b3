using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;

namespace SolidQueue
{
    /// <summary>
    /// Read-only converter for the export files of a saved report. The export file class has
    /// moved between assemblies over the versions, so a saved "$type" that no longer resolves is
    /// read as today's export file (SolidQueue.ExportFile in SolidQueue.Core) when its class name
    /// is ExportFile; its fields are stored under fixed names, so they read as before.
    /// </summary>
    public class ExportFileTypeMovedConverter : JsonConverter<IExportFile>
    {
        private const string ExportFileTypeName = "SolidQueue.ExportFile, SolidQueue.Core";

        public override bool CanWrite => false;

        public override IExportFile ReadJson(JsonReader reader, Type objectType, IExportFile existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject jObject = JObject.Load(reader);

            // A "$ref" entry means the same export file was already read earlier in the document.
            if (jObject.TryGetValue("$ref", out JToken reference))
            {
                return (IExportFile)serializer.ReferenceResolver.ResolveReference(serializer, (string)reference);
            }

            string typeString = jObject["$type"]?.ToString();
            Type type = ResolveType(typeString, serializer);
            if (type == null)
            {
                string[] typeAndAssembly = (typeString ?? string.Empty).Split(',', StringSplitOptions.TrimEntries);
                if (typeAndAssembly[0].Split('.')[^1] == "ExportFile")
                {
                    type = Type.GetType(ExportFileTypeName);
                }
            }

            if (type == null || !typeof(IExportFile).IsAssignableFrom(type))
            {
                throw new JsonSerializationException($"Cannot determine the export file type '{typeString}'.");
            }

            return (IExportFile)Populate(jObject, Activator.CreateInstance(type, nonPublic: true), serializer);
        }

        public override void WriteJson(JsonWriter writer, IExportFile value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        #region Helpers

        /// <summary>
        /// Null when the name does not resolve, through the serializer's binder as the default
        /// reading would.
        /// </summary>
        internal static Type ResolveType(string typeString, JsonSerializer serializer)
        {
            if (string.IsNullOrWhiteSpace(typeString))
            {
                return null;
            }

            // Saved names are "Type, Assembly"; the assembly follows the last comma, after any
            // generic arguments.
            int comma = typeString.LastIndexOf(',');
            string typeName = comma < 0 ? typeString : typeString.Substring(0, comma).Trim();
            string assemblyName = comma < 0 ? null : typeString.Substring(comma + 1).Trim();

            try
            {
                return serializer.SerializationBinder.BindToType(assemblyName, typeName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills target from the object's properties and registers it under its "$id", so later
        /// "$ref" entries find it, as the default reading does.
        /// </summary>
        internal static object Populate(JObject jObject, object target, JsonSerializer serializer)
        {
            string id = jObject["$id"]?.ToString();
            if (id != null)
            {
                serializer.ReferenceResolver.AddReference(serializer, id, target);
            }

            jObject.Remove("$id");
            jObject.Remove("$type");

            using JsonReader objectReader = jObject.CreateReader();
            serializer.Populate(objectReader, target);
            return target;
        }

        #endregion
    }
}
