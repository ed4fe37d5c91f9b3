/*
 * Multi-select parameter over an enum whose Value, the list of chosen members, and SelectedItems,
 * the matching combo box entries, are kept in step. SetupSelectedItems builds SelectedItems from
 * Value when defaults are given and on the first Value change, and then unsubscribes itself. After
 * that, every change to SelectedItems rewrites Value through UpdateValue. Change therefore flows
 * from the value to the selection only until the selection is first used, and from the selection
 * to the value afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  [DataContract]
  public class SolidQueueMultiSelectEnumParameter< T >
    : SolidQueue.SolidQueueParameter< IEnumerable< T > >
    where T : struct, IConvertible
  {
    private List< SolidQueue.ComboBoxSourceData< T > > _sourceData;
    private readonly string _watermark;
    /// <summary>
    /// Holds entries taken from SourceData itself, so reference equality with the list items holds.
    /// </summary>
    public ObservableCollection< SolidQueue.ComboBoxSourceData< T > > SelectedItems { get; } =
      new ObservableCollection< SolidQueue.ComboBoxSourceData< T > >();

    [JsonConstructor]
    private SolidQueueMultiSelectEnumParameter() { }

    public SolidQueueMultiSelectEnumParameter(
      string id,
      string title,
      string description,
      IEnumerable< T > defaultValues = null,
      string watermark = null,
      bool orderAlphabetically = true
    ) : base( id, title, description, defaultValues )
    {
      if( !typeof( T ).IsEnum ) throw new ArgumentException( "T must be an enumerated type" );
      _watermark = watermark ?? title;
      OrderAlphabetically = orderAlphabetically;

      // This runs before UpdateValue is attached, so seeding the defaults does not write back to
      // Value.
      if( defaultValues != null ) SetupSelectedItems( this, defaultValues );

      SelectedItems.CollectionChanged += UpdateValue;
      ValueChanged += SetupSelectedItems;
    }

    private void UpdateValue( object sender, NotifyCollectionChangedEventArgs e )
    {
      // Detaching first keeps the assignment below from rebuilding the selection out of the value
      // just derived from it.
      ValueChanged -= SetupSelectedItems;

      Value = SelectedItems.Select( d => d.Value ).ToList();
    }

    private void SetupSelectedItems(
      SolidQueue.ISolidQueueParameter sender,
      object newValue
    )
    {
      // Runs at construction for the defaults and on the first Value change, to seed the selection
      // from saved values. Values with no matching enum entry are dropped.
      ValueChanged -= SetupSelectedItems;

      // Copying is needed because Clear raises CollectionChanged. Once UpdateValue is attached,
      // that event replaces Value with an empty list, and each later Add rewrites Value so that it
      // ends up holding only the matched members.
      var values = Value.ToList();
      if( SelectedItems.Count > 0 ) SelectedItems.Clear();

      foreach( var selectedItem in values )
      {
        // Equals on the enum values compares both type and underlying value.
        var foundListItem = SourceData.FirstOrDefault( d => d.Value.Equals( selectedItem ) );

        if( foundListItem != null ) SelectedItems.Add( foundListItem );
      }
    }

    public List< SolidQueue.ComboBoxSourceData< T > > SourceData
    {
      get
      {
        // The entries are built once from the enum members and ordered by label when
        // OrderAlphabetically is set.
        if( _sourceData != null ) return _sourceData;
        
        var result = ComboBoxSourceData< T >.GetEnumSource();

        if( OrderAlphabetically )
        {
          result = result.OrderBy( d => d.DisplayName ).ToList();
        }

        _sourceData = result;
        
        return _sourceData;
      }
    }

    public string Watermark => _watermark;

    /// <summary>
    /// Gets a value indicating whether the source data list is ordered alphabetically
    /// </summary>
    public bool OrderAlphabetically { get; }
  }
}
