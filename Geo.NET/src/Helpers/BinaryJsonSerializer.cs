using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace Geo.NET.Helpers
{
  /// <summary>
  /// A static class that makes it easy to serialize an object to a binary representation of it's JSON, and also deserialize it back
  /// </summary>
  public static class BinaryJsonSerializer
  {
    /// <summary>
    /// Serializes an object in a binary JSON representation, you may choose to add compression
    /// Type T must have an attribute DataContract
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="compress"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static byte[] Serialize<T>(T obj, bool compress)
    {
      // Only the type argument T is checked, not the runtime type of obj, so a decorated subclass
      // passed as an undecorated base type is rejected.
      if (Attribute.GetCustomAttributes(typeof(T), typeof(DataContractAttribute)).Length == 0)
      {
        throw new ArgumentException("T does not have attribute DataContractAttribute");
      }

      var memoryStream = new MemoryStream();
      // Disposing the writer flushes the BSON and closes memoryStream; ToArray still works on a
      // closed MemoryStream.
      using (var writer = new BsonWriter(memoryStream))
      {
        // Newtonsoft honours DataContract and DataMember, so the private DataMember fields are
        // what gets written. The System.Text.Json attributes on the shapes have no effect here.
        JsonSerializer serializer = new JsonSerializer();
        serializer.Serialize(writer, obj);
      }
      // With compression, the BSON bytes are first turned into Base64 text and that text is
      // gzipped, so Deserialize must unzip and then decode Base64. The flag is not stored in the
      // data, so both sides must pass the same value.
      return compress ? Compress.Zip(Convert.ToBase64String(memoryStream.ToArray())) : memoryStream.ToArray();
    }

    /// <summary>
    /// Deserializes a binary serialized type back to it's counterpart
    /// </summary>
    /// <param name="data"></param>
    /// <param name="compressed"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static T Deserialize<T>(byte[] data, bool compressed)
    {
      if (Attribute.GetCustomAttributes(typeof(T), typeof(DataContractAttribute)).Length == 0)
      {
        throw new ArgumentException("T does not have attribute DataContractAttribute");
      }

      if (compressed)
      {

        data = Convert.FromBase64String(Compress.Unzip(data));
      }
      using (var reader = new BsonReader(new MemoryStream(data)))
      {
        JsonSerializer serializer = new JsonSerializer();
        return serializer.Deserialize<T>(reader);
      }
    }
  }

  /// <summary>
  /// Utilities for compression
  /// </summary>
  public static class Compress
  {
    /// <summary>
    /// Zip compress a string to byte array
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static byte[] Zip(string str)
    {
      using (var inputStream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
      using (var outputStream = new MemoryStream())
      {
        // The gzip stream must be disposed before ToArray so its final block and trailer reach
        // outputStream.
        using (var gzip = new GZipStream(outputStream, CompressionMode.Compress))
        {
          inputStream.CopyTo(gzip);
        }

        return outputStream.ToArray();
      }
    }

    /// <summary>
    /// Inflate gzip to string
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static string Unzip(byte[] bytes)
    {
      using (var inputStream = new MemoryStream(bytes))
      using (var outputStream = new MemoryStream())
      {
        using (var gzip = new GZipStream(inputStream, CompressionMode.Decompress))
        {
          gzip.CopyTo(outputStream);
        }

        // This reverses the UTF-8 encoding used in Zip.
        return Encoding.UTF8.GetString(outputStream.ToArray());
      }
    }
  }

  /// <summary>
  /// Static serialization methods
  /// </summary>
  public static class Serialization
  {
    /// <summary>
    /// Loads an element from a file, you need to make sure that you provide the right Type and file 
    /// Allowed files formats are .json or .geomesh 
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="compressed"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public static T LoadElement<T>(string filePath, bool compressed)
    {
      T element;
      // The extension is matched case-insensitively, so .JSON and .GeoMesh are also accepted.
      var extension = Path.GetExtension(filePath).ToLower();
      switch (extension)
      {
        case ".json":
        {
          string readText;
          using (var reader = new StreamReader(filePath))
          {
            readText = reader.ReadToEnd();
          }

          // compressed is ignored for .json files.
          element = JsonConvert.DeserializeObject<T>(readText);
          break;
        }
        case ".geomesh":
        {
          byte[] blob;
          using (var reader = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
          {
            // The whole file is read into memory in one call.
            blob = reader.ReadBytes((int)reader.BaseStream.Length);
          }

          element = BinaryJsonSerializer.Deserialize<T>(blob, compressed);
          break;
        }
        default:
          throw new ArgumentOutOfRangeException("File extension not handled");
      }

      return element;
    }

    /// <summary>
    /// Save an element to a file (.json or .geomesh, pass along the path and file name with extension)
    /// The extension you write determines the chosen protocol
    /// For example, the path C:/test.geomesh will result in a geomesh and a test.geomesh file in C:/ directory
    /// </summary>
    /// <param name="element"></param>
    /// <param name="savePath"></param>
    /// <param name="compressed"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static void SaveElement<T>(this T element, string savePath, bool compressed)
    {
      var extension = Path.GetExtension(savePath).ToLower();
      switch (extension)
      {
        case ".json":
        {
          // Unlike the .geomesh path, JSON output does not require a DataContract attribute on T.
          var serializedString = JsonConvert.SerializeObject(element);
          // StreamWriter here and File.Create below both replace any existing file at the path.
          using (var writer = new StreamWriter(savePath))
          {
            writer.Write(serializedString);
          }

          break;
        }
        case ".geomesh":
        {
          var blob = BinaryJsonSerializer.Serialize(element, compressed);
          using (var writer = new BinaryWriter(File.Create(savePath)))
          {
            writer.Write(blob);
          }

          break;
        }
        default:
          throw new ArgumentOutOfRangeException("File extension not handled");
      }
    }
  }
}
