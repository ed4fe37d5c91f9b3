/*
 * Shows a toolbox of conditions. Its IsDragSource flag, false by default, is pushed into a view
 * model that the inner grid binds to.
 */
using System.Windows;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI ;

public partial class ConditionsToolbox : UserControlThemed
{
  #region Fields

  internal ConditionsToolboxViewModel ViewModel { get; } = new();

  #endregion Fields

  #region Constructors

  public ConditionsToolbox()
  {
    InitializeComponent();
    TopGrid.DataContext = ViewModel;
  }

  #endregion Constructors

  #region Properties

  public bool IsDragSource
  {
    get { return (bool)GetValue(IsDragSourceProperty); }
    set { SetValue(IsDragSourceProperty, value); }
  }

  public static readonly DependencyProperty IsDragSourceProperty =
      DependencyProperty.Register(nameof(IsDragSource),
                                  typeof(bool),
                                  typeof(ConditionsToolbox),
                                  new UIPropertyMetadata(false, new PropertyChangedCallback(IsDragSourcePropertyChanged)));

  static void IsDragSourcePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      // The pattern match guards the unboxing. If the new value is not a bool, the view model
      // keeps its previous flag instead of being reset.
      if (e.NewValue is bool value)
      {
        (source as ConditionsToolbox)!.ViewModel.IsDragSource = value;
      }
    }

  #endregion Properties
}
