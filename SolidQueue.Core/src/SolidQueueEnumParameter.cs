/*
 * Parameter restricted to an enum type. It builds its combo box entries from the enum's members on
 * first use and keeps them for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  [DataContract]
  public class SolidQueueEnumParameter< T >
    : SolidQueue.SolidQueueParameter< T >
    where T : struct, IConvertible
  {
    [JsonConstructor]
    private SolidQueueEnumParameter() { }

    public SolidQueueEnumParameter(
      string id,
      string title,
      string description,
      T defaultValue = default( T ),
      bool orderAlphabetically = true
    ) : base( id, title, description, defaultValue )
    {
      // The struct and IConvertible constraints still admit types such as int, so non-enum types
      // are rejected here at run time, after the base constructor has already run.
      if( !typeof( T ).IsEnum ) throw new ArgumentException( "T must be an enumerated type" );
      OrderAlphabetically = orderAlphabetically;
    }

    private List< SolidQueue.ComboBoxSourceData< T > > _sourceData;

    public List< SolidQueue.ComboBoxSourceData< T > > SourceData
    {
      get
      {
        // The list is built once, so changes to OrderAlphabetically or to member descriptions made
        // after the first read are not reflected.
        if( _sourceData != null ) return _sourceData;
        
        var result = ComboBoxSourceData< T >.GetEnumSource();

        if( OrderAlphabetically )
        {
          // Sorting by label with the default string comparison; without it, entries keep
          // declaration order.
          result = result.OrderBy( d => d.DisplayName ).ToList();
        }

        _sourceData = result;
        
        return _sourceData;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the source data list is ordered alphabetically
    /// </summary>
    public bool OrderAlphabetically { get; }
  }
}
