using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  /// <summary>
  /// A multi-select drop-down whose value is the list of selected item values.
  /// </summary>
  [DataContract]
  public class SolidQueueMultiSelectComboBoxParameter< T > : SolidQueue.SolidQueueParameter< IEnumerable< T > >
  {
    private List< SolidQueue.ComboBoxSourceData< T > > _sourceData;
    private readonly string _watermark;
    public ObservableCollection< SolidQueue.ComboBoxSourceData< T > > SelectedItems { get; } =
      new ObservableCollection< SolidQueue.ComboBoxSourceData< T > >();

    [JsonConstructor]
    private SolidQueueMultiSelectComboBoxParameter() { }

    public SolidQueueMultiSelectComboBoxParameter(
      string id,
      string title,
      string description,
      IEnumerable< SolidQueue.ComboBoxSourceData< T > > source,
      IEnumerable< T > defaultValues = null,
      string watermark = null,
      bool orderAlphabetically = true
    ) : base( id, title, description, defaultValues )
    {
      OrderAlphabetically = orderAlphabetically;
      SourceData = source.ToList();
      _watermark = watermark ?? title;

      if( defaultValues != null ) SetupSelectedItems( this, defaultValues );

      // SelectedItems and Value are kept in step through these two handlers.
      SelectedItems.CollectionChanged += UpdateValue;
      ValueChanged += SetupSelectedItems;
    }

    private void UpdateValue( object sender, NotifyCollectionChangedEventArgs e )
    {
      // Unsubscribing first stops the Value assignment below from refilling SelectedItems. After
      // any user change, later Value changes no longer update the selection.
      ValueChanged -= SetupSelectedItems;

      Value = SelectedItems.Select( d => d.Value ).ToList();
    }

    private void SetupSelectedItems(
      SolidQueue.ISolidQueueParameter sender,
      object newValue
    )
    {
      // Runs at construction for the defaults and on the first Value change, to seed the selection
      // from saved values. Values with no matching source entry are dropped.
      ValueChanged -= SetupSelectedItems;

      var values = Value.ToList();
      if( SelectedItems.Count > 0 ) SelectedItems.Clear();

      foreach( var selectedItem in values )
      {
        var foundListItem = SourceData.FirstOrDefault( d => d.Value.Equals( selectedItem ) );

        if( foundListItem != null ) SelectedItems.Add( foundListItem );
      }
    }

    /// <summary>
    /// Gets or sets the source list for the combo box. Setting this value will reorder the source according to
    /// OrderAlphabetically
    /// </summary>
    public List< SolidQueue.ComboBoxSourceData< T > > SourceData
    {
      get => _sourceData;
      // Unlike the single-select version, a null source throws here.
      set => SetProperty( ref _sourceData, OrderAlphabetically ? value.OrderBy( d => d.DisplayName ).ToList() : value.ToList() );
    }

    public string Watermark => _watermark;

    /// <summary>
    /// Gets a value indicating whether the source data list is ordered alphabetically
    /// </summary>
    public bool OrderAlphabetically { get; }
  }
}
