using System;
using System.IO;
using System.Text;

using Newtonsoft.Json;

namespace SolidQueue;

/// <summary>
/// JSON saving and loading for reports and projects. Files are UTF-16 text; objects are written
/// with their type names and shared references, as the loading settings of the program expect.
/// </summary>
public abstract class JsonSerialise<T> where T : class
{
    /// <summary>
    /// Type names are needed for the interface-typed members; references keep one object shared,
    /// e.g. a task named by many report items, as one object when loaded.
    /// </summary>
    public string ToJson()
    {
        return JsonConvert.SerializeObject(this, new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects
        });
    }

    /// <summary>
    /// Returns null with the reason in error when the file cannot be read or holds no object of
    /// type T. The progress callback receives the share of the file read so far, 0 to 100.
    /// </summary>
    public static T LoadFromJsonFile(string filePath, Action<double> progress, out string error, JsonSerializerSettings settings)
    {
        try
        {
            using ProgressStreamReader streamReader = new ProgressStreamReader(filePath, Encoding.Unicode);
            if (progress != null)
            {
                streamReader.ProgressChanged += (sender, args) => progress(args.Percentage);
            }

            using JsonTextReader jsonReader = new JsonTextReader(streamReader);
            T result = JsonSerializer.Create(settings).Deserialize<T>(jsonReader);

            if (result == null)
            {
                error = $"The file '{filePath}' holds no data";
                return null;
            }

            error = string.Empty;
            return result;
        }
        catch (Exception ex)
        {
            error = ex.Message;
            return null;
        }
    }
}
