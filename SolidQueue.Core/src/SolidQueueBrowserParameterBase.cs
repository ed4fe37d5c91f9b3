/*
 * Shared base for path-browsing parameters. It adds an initial directory that raises change
 * notification through SetProperty, and an existence predicate that subclasses override.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  [DataContract]
  public abstract class SolidQueueBrowserParameterBase
    : SolidQueue.SolidQueueSpecialVariableParameter,
      SolidQueue.ISolidQueueBrowserParameter
  {
    private string _initialDirectory;

    [JsonConstructor]
    protected SolidQueueBrowserParameterBase() { }

    public SolidQueueBrowserParameterBase(
      string id,
      string title,
      string description,
      string watermark = null,
      string initialDirectory = null,
      List<SolidQueue.SpecialVariableItem>  defaultPath = null
    ) : base( id, title, description, watermark, defaultPath )
    {
      // A null initial directory is stored as an empty string, so the getter never returns null
      // when this constructor runs.
      _initialDirectory = initialDirectory ?? string.Empty;
    }

    public string InitialDirectory
    {
      get => _initialDirectory;
      set => SetProperty( ref _initialDirectory, value );
    }

    /// <summary>
    /// Each read returns a predicate that reports whether a file exists at the given path.
    /// </summary>
    public override Func< string, bool > UniqueNumberIncrement { get => s => File.Exists( s )  ; }

  }
}
