/*
 * Shows a list of conditions. The Conditions property is copied into an owned view model that the
 * inner grid binds to. SelectedCondition stays a plain dependency property that binds two-way by
 * default, so a caller's binding receives the user's choice.
 */
using System.Collections.ObjectModel;
using System.Windows;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI;

public partial class ConditionListView : UserControlThemed
{
    #region Fields

    internal ConditionListViewViewModel ViewModel { get; } = new();

    #endregion Fields

    #region Constructors

    public ConditionListView()
    {
      InitializeComponent();
      TopGrid.DataContext = ViewModel;
    }

    #endregion Constructors

    #region Properties

    public ISolidQueueCondition? SelectedCondition
    {
      get { return GetValue(SelectedConditionProperty) as ISolidQueueCondition; }
      set { SetValue(SelectedConditionProperty, value); }
    }

    /// <summary>
    /// Because it binds two-way by default, a plain XAML binding writes the selection back to its
    /// source without Mode=TwoWay. No callback is registered, so this class forwards nothing to the
    /// view model when the selection changes.
    /// </summary>
    public static readonly DependencyProperty SelectedConditionProperty =
        DependencyProperty.Register(nameof(SelectedCondition),
                                    typeof(ISolidQueueCondition),
                                    typeof(ConditionListView),
                                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public ObservableCollection<ISolidQueueCondition>? Conditions
    {
      get { return GetValue(ConditionsProperty) as ObservableCollection<ISolidQueueCondition>; }
      set { SetValue(ConditionsProperty, value); }
    }

    public static readonly DependencyProperty ConditionsProperty =
        DependencyProperty.Register(nameof(Conditions),
                                    typeof(ObservableCollection<ISolidQueueCondition>),
                                    typeof(ConditionListView),
                                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ConditionsPropertyChanged)));

    /// <summary>
    /// Passes the new collection reference to the view model. Only swapping in a whole new
    /// collection comes through here; items added to the same collection later do not.
    /// </summary>
    static void ConditionsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      (source as ConditionListView)!.ViewModel.Conditions = e.NewValue as ObservableCollection<ISolidQueueCondition>;
    }

    #endregion Properties
}
