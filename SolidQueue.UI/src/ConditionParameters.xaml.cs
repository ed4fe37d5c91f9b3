/*
 * Edits the parameters of one condition. Setting Condition hands it to a view model owned by the
 * control, and the inner grid binds to that view model rather than to the control's DataContext.
 */
using System.Windows;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI;

public partial class ConditionParameters : UserControlThemed
{
  #region Fields

  internal ConditionParametersViewModel ViewModel { get; } = new();

  #endregion Fields

  #region Constructors

  public ConditionParameters()
  {
    InitializeComponent();
    TopGrid.DataContext = ViewModel;
  }

  #endregion Constructors

  #region Properties

  public ISolidQueueCondition? Condition
  {
    get { return GetValue(ConditionProperty) as ISolidQueueCondition; }
    set { SetValue(ConditionProperty, value); }
  }

  public static readonly DependencyProperty ConditionProperty =
      DependencyProperty.Register(nameof(Condition),
                                  typeof(ISolidQueueCondition),
                                  typeof(ConditionParameters),
                                  new UIPropertyMetadata(null, new PropertyChangedCallback(ConditionPropertyChanged)));

  /// <summary>
  /// Fires on each change of Condition. A null or non-condition value clears the view model's
  /// condition.
  /// </summary>
  static void ConditionPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ConditionParameters)!.ViewModel.Condition = e.NewValue as ISolidQueueCondition;
  }

  #endregion Properties
}
