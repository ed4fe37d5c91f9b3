using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolidQueue
{
	/// <summary>
	/// Read-only converter that turns a saved task into an instance of the current task type. A
	/// null result means the task could not be restored and is reported through the optional
	/// logger.
	/// </summary>
	public class SolidQueueTaskJsonConverter : JsonConverter<ISolidQueueTask>
	{
		private readonly IApplicationData _taskStateData;
		private readonly Action<ConverterMessage>? _converterLogger;

		public SolidQueueTaskJsonConverter(IApplicationData taskStateData, Action<ConverterMessage>? converterLogger = null)
		{
			_taskStateData = taskStateData;
			_converterLogger = converterLogger;
		}

		public override bool CanWrite => false;

		public override ISolidQueueTask? ReadJson(JsonReader reader, Type objectType, ISolidQueueTask? existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			JObject jObject = JObject.Load(reader);

			// A "$ref" entry means the same task was already read earlier in the document, so the
			// earlier instance is returned instead of a new one.
			if(jObject.TryGetValue("$ref", out JToken? token))
			{
				// Reference to existing object found.
				// Find the object and return reference.
				return (ISolidQueueTask?)serializer.ReferenceResolver.ResolveReference(serializer, (string)token);
			}

			// Check type is set.
			var typeString = jObject["$type"]?.ToString();

			if(string.IsNullOrWhiteSpace(typeString))
			{
				throw new JsonSerializationException("Cannot determine type of task to create.");
			}

			// Create instance of task.
			Type? type = Type.GetType(typeString);

			if(type is null)
			{
				// If we can't find the type, check if its trying to find a task with a different build version.
				string[] assemblyQualifiedTypeName = typeString.Split(',', StringSplitOptions.TrimEntries);

				// Only a plain "Type, Assembly" pair is retargeted. A type string carrying version
				// or culture parts splits into more than two pieces and is left unresolved.
				if(assemblyQualifiedTypeName.Length == 2)
				{
					string typeName = assemblyQualifiedTypeName[0];
					string backupAssemblyName = assemblyQualifiedTypeName[1];

					if(typeName.StartsWith("SolidQueue") && backupAssemblyName == "SolidQueue.Tasks")
					{
						// Only the last namespace segment is kept. For example,
						// "SolidQueue.Old.ExportTask" becomes "SolidQueue.Tasks.ExportTask".
						string className = typeName.Split('.', StringSplitOptions.TrimEntries).LastOrDefault()!;

						// If its a SolidQueue task but targeting a different version (retarget to current)
						type = Type.GetType($"SolidQueue.Tasks.{className}, SolidQueue.Tasks");
					}
				}
			}

			if(type is null)
			{
				_converterLogger?.Invoke(new ConverterMessage($"Could not find the task type {typeString}", ConverterMessageTypeE.Error));
				return null;
			}

			ISolidQueueTask? task = Create(type);

			if(task is null)
			{
				_converterLogger?.Invoke(new ConverterMessage($"Failed to create the task type {typeString}", ConverterMessageTypeE.Error));
				return null;
			}

			// Load task parameter array.
			JArray? jArray = (JArray?)jObject.SelectToken("TaskParameters.Parameters");

			// Check stored task parameters match the task parameters in the currently executing dll.
			CheckTaskForChanges(task, jArray!);

			// JObject.Load consumed the original reader, so Populate needs a fresh reader over the
			// loaded object.
			reader = jObject.CreateReader();

			try
			{
				// Now populate fields on the task.
				serializer.Populate(reader, task);
			}
			catch(JsonSerializationException)
			{
				// Deserialize failed.
				// Task will be invalid as it cannot be populated correctly with the saved parameters.
				return null;
			}

			return task;
		}

		/// <summary>
		/// The comparison is order-insensitive but not duplicate-insensitive, because both sides
		/// are sorted lists. Any added, removed or renamed id only raises a warning and never stops
		/// loading.
		/// </summary>
		private void CheckTaskForChanges(ISolidQueueTask task, JArray array)
		{
			// Get parameters from array
			var jsonTaskParameters = GetJsonTaskParameters(array).Select(p => p.ParameterId).ToList();

			// Get task instance paramter ids
			IEnumerable<string> currentTaskParameters = task.TaskParameters.Parameters.Select(p => p.Id);
			
			// add any child parameters
			IEnumerable<string> currentMultiParameters = task.TaskParameters.Parameters.Where(p => p is ISolidQueueMultiParameter)
				.SelectMany(p =>	((ISolidQueueMultiParameter)p).Parameters)
				.Select(p => p.Parameter.Id);

			IEnumerable<string> fullCurrentTaskParameters = currentTaskParameters.Concat(currentMultiParameters);

			// Check if they are identical and generate warning if changes.
			if(!fullCurrentTaskParameters.OrderBy(p => p).SequenceEqual(jsonTaskParameters.OrderBy(p => p)))
			{
				_converterLogger?.Invoke(new ConverterMessage($"Task '{task.Name}' has different parameters in this version of SOLIDQ compared to when it was last saved, please review this task.", ConverterMessageTypeE.Warning));
			}
		}

		private List<(string ParameterId, string ValueType)> GetJsonTaskParameters(JArray array)
		{
			var result = new List<(string ParameterId, string ValueType)>();

			// loop through each
			foreach(var item in array)
			{
				// recursively add
				result.AddRange(GetJsonTaskParameters(item));
			}

			return result;
		}

		private List<(string ParameterId, string ValueType)> GetJsonTaskParameters(JToken jToken)
		{
			// Each saved entry contributes its own id before its children. Nested entries are read
			// from "Parameter" inside each item of "Parameters", which mirrors the multi-parameter
			// children on the live task.
			var ret = new List<(string ParameterId, string ValueType)>(){ ((string?)jToken["Id"], (string?)jToken["$type"])! };
			
			// if there's no parameters then just return
			var parameterArray = jToken["Parameters"] as JArray;

			if(parameterArray == null)
			{
				return ret;
			}

			foreach(var item in parameterArray)
			{
				ret.AddRange(GetJsonTaskParameters(item["Parameter"]!));
			}

			return ret;
		}

		public ISolidQueueTask? Create(Type objectType)
		{
			// Only task types can be created.
			if(!typeof(ISolidQueueTask).IsAssignableFrom(objectType))
			{
				return null;
			}
			// If the object type has a constructor that accepts IApplicationData as a single parameter, create instance as such.
			if(objectType.GetConstructor(new[] { typeof(IApplicationData) }) != null)
			{
				return (ISolidQueueTask?)Activator.CreateInstance(objectType, _taskStateData);
			}

			// Otherwise create without any parameters.
			return (ISolidQueueTask?)Activator.CreateInstance(objectType);
		}

		public override void WriteJson(JsonWriter writer, ISolidQueueTask? value, JsonSerializer serializer)
		{
			throw new NotSupportedException("SolidQueueTaskJsonConverter should only be used while de-serializing.");
		}
	}
}
