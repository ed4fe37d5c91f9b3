/*
 * Groups several parameters into one row by wrapping each in an item that carries a width. Items
 * can be looked up by parameter id or by index, and the row exposes them as a read-only sequence.
 * The title and description are required, and the id goes to the base row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  [DataContract]
  public class SolidQueueMultiParameter : SolidQueue.SolidQueueParameterRow,
    SolidQueue.ISolidQueueMultiParameter
  {
    /// <summary>
    /// The Replace setting makes Json.NET assign a new list on load instead of adding the loaded
    /// items to the empty list created by the initializer.
    /// </summary>
    [DataMember( Name = "Parameters" )]
    [JsonProperty( ObjectCreationHandling = ObjectCreationHandling.Replace )]
    private readonly List< SolidQueue.SolidQueueMultiParameterItem > _parameters =
      new List< SolidQueue.SolidQueueMultiParameterItem >();

    [JsonConstructor]
    protected SolidQueueMultiParameter() { }

    public SolidQueueMultiParameter(
      string id,
      string title,
      string description,
      params SolidQueue.ISolidQueueParameter[] parameters
    ) : base( id )
    {
      // Each bare parameter gets an item with the item type's default width.
      _parameters = parameters.Select( p => new SolidQueueMultiParameterItem( p ) ).ToList() ??
                      throw new ArgumentNullException( nameof( parameters ) );
      // Title and description reject null but accept empty strings.
      Title = title ?? throw new ArgumentNullException( nameof( title ) );
      Description = description ?? throw new ArgumentNullException( nameof( description ) );
    }

    public SolidQueueMultiParameter(
      string id,
      string title,
      string description,
      params SolidQueue.SolidQueueMultiParameterItem[] parameters
    ) : base( id )
    {
      _parameters = parameters.ToList() ?? throw new ArgumentNullException( nameof( parameters ) );
      Title = title ?? throw new ArgumentNullException( nameof( title ) );
      Description = description ?? throw new ArgumentNullException( nameof( description ) );
    }

    /// <summary>
    /// Compares ids exactly, including case. It returns null when no item matches and throws if two
    /// items share the id.
    /// </summary>
    public SolidQueue.SolidQueueMultiParameterItem GetParameterItem( string id )
    {
      return _parameters.SingleOrDefault( p => p.Parameter.Id == id );
    }

    /// <summary>
    /// Out-of-range indexes throw ArgumentOutOfRangeException from the list.
    /// </summary>
    public SolidQueue.SolidQueueMultiParameterItem this[
      int index
    ] =>
      _parameters[ index ];

    public int ParameterCount => _parameters.Count;

    public IEnumerable< SolidQueue.SolidQueueMultiParameterItem > Parameters
    {
      get
      {
        // Yielding keeps callers from casting back to the list and changing it.
        foreach( var d in _parameters ) yield return d;
      }
    }
  }
}
