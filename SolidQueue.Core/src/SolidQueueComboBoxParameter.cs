using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
  /// <summary>
  /// A drop-down setting whose choices come from a supplied source list.
  /// </summary>
  [DataContract]
  public class SolidQueueComboBoxParameter< T > : SolidQueue.SolidQueueParameter< T >
  {
    [JsonConstructor]
    private SolidQueueComboBoxParameter() { }

    private List< SolidQueue.ComboBoxSourceData< T > > _sourceData;

    public SolidQueueComboBoxParameter(
      string id,
      string title,
      string description,
      IEnumerable< SolidQueue.ComboBoxSourceData< T > > source,
      T defaultValue = default( T ),
      string watermark = null,
      bool orderAlphabetically = true
    ) : base( id, title, description, defaultValue )
    {
      OrderAlphabetically = orderAlphabetically;
      // OrderAlphabetically must be set before this line, because the SourceData setter reads it
      // to decide whether to sort.
      SourceData = source.ToList();
      // With no watermark given, the title is shown instead.
      _watermark = watermark ?? title;
    }

    public List< SolidQueue.ComboBoxSourceData< T > > SourceData
    {
      get => _sourceData;
      set => SetProperty( ref _sourceData, OrderAlphabetically ? value?.OrderBy( d => d.DisplayName ).ToList() : value?.ToList() );
    }

    private bool _isEditable;

    /// <summary>
    /// If true, user can type into the combobox as well as select from the list
    /// </summary>
    public bool IsEditable
    {
      // Typing is only allowed for string values, whatever flag is set.
      get => _isEditable && typeof( T ) == typeof( string );
      set => SetProperty( ref _isEditable, value );
    }

    private readonly string _watermark;

    public string Watermark => _watermark;

    /// <summary>
    /// Gets a value indicating whether the source data list is ordered alphabetically
    /// </summary>
    public bool OrderAlphabetically { get; }
  }
}
