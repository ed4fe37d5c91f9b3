/*
 * Browser parameter for folders; it differs from its base only in checking directory existence
 * instead of file existence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  [DataContract]
  public class SolidQueueFolderBrowserParameter : SolidQueue.SolidQueueBrowserParameterBase
  {
    [JsonConstructor]
    private SolidQueueFolderBrowserParameter() { }

    public SolidQueueFolderBrowserParameter(
      string id,
      string title,
      string description,
      string watermark = null,
      string initialDirectory = null,
      List<SolidQueue.SpecialVariableItem> defaultDirectory = null
    ) : base( id, title, description, watermark, initialDirectory, defaultDirectory ) { }

    /// <summary>
    /// For example, the predicate returns true for an existing folder path and false for a path to
    /// a file.
    /// </summary>
    public override Func< string, bool > UniqueNumberIncrement { get => s => Directory.Exists( s )  ; }
  }
}
