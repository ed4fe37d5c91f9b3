/*
 * Browser parameter for picking an existing file. It stores a filter string and adds a validation
 * error when a plain typed path names a file that is not on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  [DataContract]
  public class SolidQueueOpenFileBrowserParameter : SolidQueue.SolidQueueBrowserParameterBase
  {
    [JsonConstructor]
    protected SolidQueueOpenFileBrowserParameter() { }

    private readonly string _filter;

    public SolidQueueOpenFileBrowserParameter(
      string id,
      string title,
      string description,
      string filter,
      string watermark = null,
      string initialDirectory = null,
    List<SolidQueue.SpecialVariableItem> defaultFilePath = null
    ) : base( id, title, description, watermark, initialDirectory, defaultFilePath )
    {
      // The filter is stored as given, with no check of its format.
      _filter = filter;
    }

    /// <summary>
    /// Gets the file filter string.
    /// </summary>
    public string Filter
    {
      get => _filter;
    }

    protected override string OnValidate( string propertyName )
    {
      // Only a value made of exactly one item with no special variable is checked against the
      // disk. Values with variables or several items, and null values, go on to the base rules.
      if( propertyName == nameof( Value ) && Value?.Count == 1 &&
      Value.First().Type == SpecialVariableE.None && !File.Exists(Value.First().Text) )
      {
        return "File does not exist";
      }

      return base.OnValidate( propertyName );
    }
  }
}
